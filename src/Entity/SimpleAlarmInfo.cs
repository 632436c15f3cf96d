/*
 * Describes where one alarm word sits on a PLC (PLC, block and address), along with its last
 * 16-bit value and an array of 16 flags.
 */
using System;

namespace Zenrolor.Action.ChemicalWeighing.Entity
{
    [Serializable]
    public class SimpleAlarmInfo
    {
        /// <summary>
        /// The array has sixteen entries, the same count as the bits in the short AlarmData. The
        /// setter accepts an array of any length, so code that indexes 0 to 15 relies on callers
        /// keeping that size.
        /// </summary>
        private bool[] _isSaveAlarm = new bool[16];

        private string _alarmPLC;
        public string AlarmPLC
        {
            get { return _alarmPLC; }
            set { _alarmPLC = value; }
        }
        private string _alarmBlock;
        public string AlarmBlock
        {
            get { return _alarmBlock; }
            set { _alarmBlock = value; }
        }
        private int _alarmAddress;
        public int AlarmAddress
        {
            get { return _alarmAddress; }
            set { _alarmAddress = value; }
        }
        public bool[] IsSaveAlarm
        {
            get { return _isSaveAlarm; }
            set { _isSaveAlarm = value; }
        }
        private short _alarmData = 0;
        public short AlarmData
        {
            get { return _alarmData; }
            set { _alarmData = value; }
        }
    }
}
