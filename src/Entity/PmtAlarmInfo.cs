/*
 * Serializable definition of one alarm point. AlarmPLC, AlarmBlock, AlarmAddress and AlarmBit say
 * where the alarm lives in the PLC: the connection, the data block, the word address and the bit
 * inside that word. The other fields describe the alarm and who recorded it. AlarmSaveHelper.Save
 * gets one of these from CacheHelper.GetPmtAlarmInfoFromCache by PLC, block, word address and bit
 * index. It then uses Alarm_ID to write or update the alarm log row, and Equip_Code for new rows.
 * AlarmName is the exact text added to or removed from the shared AlarmStrList, so two points with
 * the same name share one entry there. Every property is a plain wrapper around its field.
 */
using System;

namespace Zenrolor.Action.ChemicalWeighing.Entity
{
    [Serializable]
    public class PmtAlarmInfo
    {
        private string _GUID;
        private string _equip_Code;
        private int _alarm_ID;
        private string _alarmPLC;
        private string _alarmBlock;
        private int _alarmAddress;
        /// <summary>
        /// Save passes the loop's bit index, 0 to 15, together with the word address when it looks
        /// up an entry.
        /// </summary>
        private int _alarmBit;
        private string _alarmCode;
        private string _alarmName;
        private string _alarmPosition;
        private string _remark;
        private DateTime _recordTime;
        private string _recordUser;
        private string _dataSource;
        private int _Plc_Type;
        private char _save_Flag;

        public string GUID
        {
            get { return this._GUID; }
            set { this._GUID = value; }
        }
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
        public string AlarmPLC
        {
            get { return _alarmPLC; }
            set { _alarmPLC = value; }
        }
        public string AlarmBlock
        {
            get { return _alarmBlock; }
            set { _alarmBlock = value; }
        }
        public int AlarmAddress
        {
            get { return _alarmAddress; }
            set { _alarmAddress = value; }
        }
        public int AlarmBit
        {
            get { return _alarmBit; }
            set { _alarmBit = value; }
        }
        public string AlarmCode
        {
            get { return _alarmCode; }
            set { _alarmCode = value; }
        }
        public string AlarmName
        {
            get { return _alarmName; }
            set { _alarmName = value; }
        }
        public string AlarmPosition
        {
            get { return _alarmPosition; }
            set { _alarmPosition = value; }
        }
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        public DateTime RecordTime
        {
            get { return _recordTime; }
            set { _recordTime = value; }
        }
        public string RecordUser
        {
            get { return _recordUser; }
            set { _recordUser = value; }
        }
        public string DataSource
        {
            get { return _dataSource; }
            set { _dataSource = value; }
        }
        public int PLCType
        {
            get { return _Plc_Type; }
            set { _Plc_Type = value; }
        }
        public char SaveFlag
        {
            get { return _save_Flag; }
            set { _save_Flag = value; }
        }
    }
}
