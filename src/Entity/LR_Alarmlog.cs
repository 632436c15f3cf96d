/*
 * Carries one alarm record for a piece of equipment: which alarm it is, when it appeared and
 * cleared, its status and a GUID.
 */
using System;

namespace Zenrolor.Action.ChemicalWeighing.Entity
{
    [Serializable]
    public class LR_Alarmlog
    {
        private string _equip_Code;
        private int _alarm_ID;
        /// <summary>
        /// The occur and clear times are kept as strings, so this class does no date parsing and
        /// does not check that the clear time comes after the occur time.
        /// </summary>
        private string _alarm_OccurTime;
        private string _alarm_ClearTime;
        /// <summary>
        /// Alarm_ID and Alarm_Status are non-nullable ints and read 0 until they are set.
        /// </summary>
        private int _alarm_Status;
        private string _alarm_GUID;
        public string Equip_Code
        {
            get { return _equip_Code; }
            set { _equip_Code = value; }
        }
        public int Alarm_ID
        {
            get { return _alarm_ID; }
            set { _alarm_ID = value; }
        }
        public string Alarm_OccurTime
        {
            get { return _alarm_OccurTime; }
            set { _alarm_OccurTime = value; }
        }
        public string Alarm_ClearTime
        {
            get { return _alarm_ClearTime; }
            set { _alarm_ClearTime = value; }
        }
        public int Alarm_Status
        {
            get { return _alarm_Status; }
            set { _alarm_Status = value; }
        }
        public string Alarm_GUID
        {
            get { return _alarm_GUID; }
            set { _alarm_GUID = value; }
        }
    }
}
