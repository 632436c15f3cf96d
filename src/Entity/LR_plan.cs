/*
 * Maps one row of a production plan: plan identity and serial, the recipe and version to run, the
 * line, shift and class, planned and finished counts, timing, two staff fields, batch, state and
 * IF_FLAG. Unlike most entities in this namespace it has no [Serializable] attribute, so binary
 * serialization cannot include it. RT_Plan repeats these properties and adds Recipe_ID and
 * Plan_StateText; nothing here converts between the two.
 */
using System;
namespace Zenrolor.Action.ChemicalWeighing.Entity
{
    /// <summary>
    /// 实体类LR_plan 。(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    public class LR_plan
    {
        #region Model
        /// <summary>
        /// Numeric fields are nullable ints so that database nulls survive; every text field,
        /// including the dates, is a plain string.
        /// </summary>
        private int? _dosing_Id;
        private string _plan_Id;
        private string _equip_Code;
        private int? _plan_Serial;
        private string _recipe_Code;
        private string _recipe_Name;
        private string _version;
        private string _mixer_Line;
        private int? _recipe_Type;
        private string _shift_Id;
        private string _shift_Class;
        /// <summary>
        /// Plan_Num and Real_Num are independent; nothing here keeps Real_Num at or below Plan_Num,
        /// or stops it from being null while Plan_Num is set.
        /// </summary>
        private int? _plan_Num;
        private int? _real_Num;
        /// <summary>
        /// This class fixes no unit for Duration_Time; it is just an int.
        /// </summary>
        private int? _duration_Time;
        /// <summary>
        /// The start and end times are strings, so ordering them needs parsing. Plain string
        /// comparison only orders them correctly under one fixed, zero-padded format; for example,
        /// "9:00" sorts after "10:00" because '9' &gt; '1'.
        /// </summary>
        private string _start_Date;
        private string _end_Date;
        private string _weight_Man;
        private string _stock_Man;
        private string _plan_Batch;
        /// <summary>
        /// Plan_State is a bare number; RT_Plan holds a separate text form of the state alongside
        /// it.
        /// </summary>
        private int? _plan_State;
        private string _plan_Date;
        private int? _iF_FLAG;
        public int? Dosing_Id
        {
            set { _dosing_Id = value; }
            get { return _dosing_Id; }
        }
        /// <summary>
        /// 计划ID
        /// </summary>
        public string Plan_Id
        {
            set { _plan_Id = value; }
            get { return _plan_Id; }
        }
        /// <summary>
        /// 设备编号
        /// </summary>
        public string Equip_Code
        {
            set { _equip_Code = value; }
            get { return _equip_Code; }
        }
        /// <summary>
        /// 计划序号
        /// </summary>
        public int? Plan_Serial
        {
            set { _plan_Serial = value; }
            get { return _plan_Serial; }
        }
        /// <summary>
        /// 配方标识
        /// </summary>
        public string Recipe_Code
        {
            set { _recipe_Code = value; }
            get { return _recipe_Code; }
        }
        /// <summary>
        /// 配方名称
        /// </summary>
        public string Recipe_Name
        {
            set { _recipe_Name = value; }
            get { return _recipe_Name; }
        }
        /// <summary>
        /// 版本
        /// </summary>
        public string Version
        {
            set { _version = value; }
            get { return _version; }
        }
        /// <summary>
        /// 生产机台
        /// </summary>
        public string Mixer_Line
        {
            set { _mixer_Line = value; }
            get { return _mixer_Line; }
        }
        /// <summary>
        /// 配方类型
        /// </summary>
        public int? Recipe_Type
        {
            set { _recipe_Type = value; }
            get { return _recipe_Type; }
        }
        /// <summary>
        /// 班组ID
        /// </summary>
        public string Shift_Id
        {
            set { _shift_Id = value; }
            get { return _shift_Id; }
        }
        /// <summary>
        /// 班次ID
        /// </summary>
        public string Shift_Class
        {
            set { _shift_Class = value; }
            get { return _shift_Class; }
        }
        /// <summary>
        /// 计划车数
        /// </summary>
        public int? Plan_Num
        {
            set { _plan_Num = value; }
            get { return _plan_Num; }
        }
        /// <summary>
        /// 完成车数
        /// </summary>
        public int? Real_Num
        {
            set { _real_Num = value; }
            get { return _real_Num; }
        }
        /// <summary>
        /// 计划时间
        /// </summary>
        public int? Duration_Time
        {
            set { _duration_Time = value; }
            get { return _duration_Time; }
        }
        /// <summary>
        /// 计划开始时间
        /// </summary>
        public string Start_Date
        {
            set { _start_Date = value; }
            get { return _start_Date; }
        }
        /// <summary>
        /// 计划结束时间
        /// </summary>
        public string End_Date
        {
            set { _end_Date = value; }
            get { return _end_Date; }
        }
        /// <summary>
        /// 称量人
        /// </summary>
        public string Weight_Man
        {
            set { _weight_Man = value; }
            get { return _weight_Man; }
        }
        /// <summary>
        /// 投料人
        /// </summary>
        public string Stock_Man
        {
            set { _stock_Man = value; }
            get { return _stock_Man; }
        }
        /// <summary>
        /// 计划批次号
        /// </summary>
        public string Plan_Batch
        {
            set { _plan_Batch = value; }
            get { return _plan_Batch; }
        }
        /// <summary>
        /// 状态
        /// </summary>
        public int? Plan_State
        {
            set { _plan_State = value; }
            get { return _plan_State; }
        }
        /// <summary>
        /// 日期
        /// </summary>
        public string Plan_Date
        {
            set { _plan_Date = value; }
            get { return _plan_Date; }
        }
        /// <summary>
        /// 操作标志
        /// </summary>
        public int? IF_FLAG
        {
            set { _iF_FLAG = value; }
            get { return _iF_FLAG; }
        }
        #endregion Model

    }
}
