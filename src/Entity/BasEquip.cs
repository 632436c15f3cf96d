/*
 * Holds one piece of weighing or batching equipment (BasEquip) and the measuring units that belong
 * to it (BasUnit) as plain serializable data. A BasEquip carries three separate views of its
 * units: a list of BasUnit objects, a list of strings and a string-keyed dictionary of BasUnit.
 * These are independent fields, and nothing in the class updates one when another changes, so code
 * that fills them has to keep them in step. BasUnit stores its mode settings as strings, so
 * callers compare against text codes such as "0" or "1", not integers.
 */
using System;
using System.Collections.Generic;

namespace Zenrolor.Action.ChemicalWeighing.Entity
{
    [Serializable]
    public class BasEquip
    {
        /// <summary>
        /// All three unit collections start empty, so their getters never return null unless a
        /// caller assigns null through a setter.
        /// </summary>
        private List<BasUnit> unitList = new List<BasUnit>();
        private List<string> strUnitList = new List<string>();
        private Dictionary<string, BasUnit> dicUnitList = new Dictionary<string, BasUnit>();

        private string _GUID;
        /// <summary>
        /// ID
        /// </summary>
        public string GUID
        {
            get { return _GUID; }
            set { _GUID = value; }
        }
        private string _EquipCode;
        /// <summary>
        /// 设备编号
        /// </summary>
        public string EquipCode
        {
            get { return _EquipCode; }
            set { _EquipCode = value; }
        }
        private string _EquipType;
        /// <summary>
        /// 设备类型(1,称量;2,配料)
        /// </summary>
        public string EquipType
        {
            get { return _EquipType; }
            set { _EquipType = value; }
        }
        private string _EquipName;
        /// <summary>
        /// 设备名称
        /// </summary>
        public string EquipName
        {
            get { return _EquipName; }
            set { _EquipName = value; }
        }
        private string _EquipIP;
        /// <summary>
        /// IP
        /// </summary>
        public string EquipIP
        {
            get { return _EquipIP; }
            set { _EquipIP = value; }
        }

        /// <summary>
        /// The setter swaps the whole list reference and does not clear or copy the old list, so
        /// any other holder of the old list keeps its contents.
        /// </summary>
        public List<BasUnit> UnitList
        {
            get { return unitList; }
            set { unitList = value; }
        }

        public List<string> StrUnitList
        {
            get { return strUnitList; }
            set { strUnitList = value; }
        }
        /// <summary>
        /// The dictionary is built with the default string comparer, so key lookups are
        /// case-sensitive; whoever fills it decides which BasUnit value becomes the key.
        /// </summary>
        public Dictionary<string, BasUnit> DicUnitList
        {
            get { return dicUnitList; }
            set { dicUnitList = value; }
        }
    }

    [Serializable]
    public class BasUnit
    {
        /// <summary>
        /// Every field starts null here, except RecordTime, which starts at DateTime.MinValue;
        /// properties are then set one by one.
        /// </summary>
        public BasUnit()
        {
        }
        /// <summary>
        /// Sets only the identity fields; FinishBatchType, ProcessGroup and the other string
        /// settings stay null, and RecordTime stays DateTime.MinValue.
        /// </summary>
        public BasUnit(string GUID, string unitNum, string equipUnitName)
        {
            this.GUID = GUID;
            this.EquipUnitName = equipUnitName;
            this.UnitNum = unitNum;
        }
        /// <summary>
        /// Does the same as the three-argument form and also sets FinishBatchType; ProcessGroup
        /// stays null.
        /// </summary>
        public BasUnit(string GUID, string unitNum, string equipUnitName, string finishBatchType)
        {
            this.GUID = GUID;
            this.UnitNum = unitNum;
            this.EquipUnitName = equipUnitName;
            this.FinishBatchType = finishBatchType;
        }
        /// <summary>
        /// Even this fullest constructor leaves IsNeedJar, JarType and the record fields at their
        /// defaults, so those must be set through properties.
        /// </summary>
        public BasUnit(string GUID, string unitNum, string equipUnitName, string finishBatchType,string processGroup)
        {
            this.GUID = GUID;
            this.UnitNum = unitNum;
            this.EquipUnitName = equipUnitName;
            this.FinishBatchType = finishBatchType;
            this.ProcessGroup = processGroup;
        }

        private string _GUID;
        /// <summary>
        /// GUID
        /// </summary>
        public string GUID
        {
            get { return _GUID; }
            set { _GUID = value; }
        }
        private string _UnitNum;
        /// <summary>
        /// 计量机号
        /// </summary>
        public string UnitNum
        {
            get { return _UnitNum; }
            set { _UnitNum = value; }
        }
        private string _EquipUnitName;
        /// <summary>
        /// 计量机名称
        /// </summary>
        public string EquipUnitName
        {
            get { return _EquipUnitName; }
            set { _EquipUnitName = value; }
        }
        /// <summary>
        /// The value is held as a string, so a test such as IsNeedJar == "1" is a text comparison,
        /// and a null value matches none of the listed codes.
        /// </summary>
        private string _IsNeedJar;
        /// <summary>
        /// 需要称量完成判定(0,不需要称量完成判定;1,需要称量后完成判定;2,需要称量前完成判定)
        /// </summary>
        public string IsNeedJar
        {
            get { return _IsNeedJar; }
            set { _IsNeedJar = value; }
        }
        private string _JarType;
        /// <summary>
        /// 称量方式(0,固定秤量;1,手动培量;2,非固定秤量)
        /// </summary>
        public string JarType
        {
            get { return _JarType; }
            set { _JarType = value; }
        }
        private string _FinishBatchType;
        /// <summary>
        /// 完成类型(0,最后一个称量完成;1,称量前解除绑定;2,累积称量完成;3,按配方字段完成)
        /// </summary>
        public string FinishBatchType
        {
            get { return _FinishBatchType; }
            set { _FinishBatchType = value; }
        }

        private string processGroup;
        /// <summary>
        /// Only the five-argument constructor or this setter gives it a value; every other
        /// construction path leaves it null.
        /// </summary>
        public string ProcessGroup
        {
            get { return processGroup; }
            set { processGroup = value; }
        }

        /// <summary>
        /// DateTime is a struct, so an unset record time reads as DateTime.MinValue rather than
        /// null.
        /// </summary>
        private DateTime _RecordTime;
        /// <summary>
        /// 记录时间
        /// </summary>
        public DateTime RecordTime
        {
            get { return _RecordTime; }
            set { _RecordTime = value; }
        }
        private string _RecordUser;
        /// <summary>
        /// 记录操作人
        /// </summary>
        public string RecordUser
        {
            get { return _RecordUser; }
            set { _RecordUser = value; }
        }
        private string _DataSource;
        /// <summary>
        /// 数据来源
        /// </summary>
        public string DataSource
        {
            get { return _DataSource; }
            set { _DataSource = value; }
        }
        /// <summary>
        /// The flag is stored as a string; this class does not filter or hide units based on it.
        /// </summary>
        private string _DeleteFlag;
        /// <summary>
        /// 删除标志
        /// </summary>
        public string DeleteFlag
        {
            get { return _DeleteFlag; }
            set { _DeleteFlag = value; }
        }
        private string _Remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }
    }
}
