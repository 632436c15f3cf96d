using System;

namespace Zenrolor.Action.ChemicalWeighing.Entity
{
    /// <summary>
    /// Holds one alarm read window of a PLC: address, block, start word, word count and the raw
    /// words. The setters store values as given. Nothing here checks that Data holds Length words.
    /// </summary>
    public class AlarmInfo
    {
        /// <summary>
        /// 报警PLC地址
        /// </summary>
        private string _alarmPLC;
        /// <summary>
        /// 报警区域块
        /// </summary>
        private string _alarmBlock;
        /// <summary>
        /// 报警开始字
        /// </summary>
        private int _start;
        /// <summary>
        /// 报警长度
        /// </summary>
        private int _length;
        /// <summary>
        /// 报警数据
        /// </summary>
        private short[] _data;

        /// <summary>
        /// 报警PLC地址
        /// </summary>
        public string AlarmPLC
        {
            get { return _alarmPLC; }
            set { _alarmPLC = value; }
        }

        /// <summary>
        /// 报警区域块
        /// </summary>
        public string AlarmBlock
        {
            get { return _alarmBlock; }
            set { _alarmBlock = value; }
        }

        /// <summary>
        /// 报警开始字
        /// </summary>
        public int Start
        {
            get { return _start; }
            set { _start = value; }
        }

        /// <summary>
        /// 报警长度
        /// </summary>
        public int Length
        {
            get { return _length; }
            set { _length = value; }
        }

        /// <summary>
        /// 报警数据
        /// </summary>
        public short[] Data
        {
            // Returns the stored array itself, so changes a caller makes to it show up in this
            // instance.
            get { return _data; }
            set { _data = value; }
        }
    }
}
