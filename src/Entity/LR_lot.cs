/*
 * Maps one row of a weighing lot result: the plan and equipment it belongs to, its serial number,
 * the measured weight, error and net weight, several flags and a barcode. It only stores values;
 * nothing here computes or validates them.
 */
using System;

namespace Zenrolor.Action.ChemicalWeighing.Entity
{
    /// <summary>
    /// 实体类LR_lot 。(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public class LR_lot
    {
        #region Model
        /// <summary>
        /// The ID, counter and flag fields are nullable ints, so a missing database value can stay
        /// null.
        /// </summary>
        private int? _dosing_id;
        private string _plan_id;
        private string _equip_Code;
        private int? _serial_Num;
        /// <summary>
        /// The production date is a string, and its format is whatever the setter supplied.
        /// </summary>
        private string _prd_date;
        /// <summary>
        /// The three weight fields are non-nullable floats and read 0.0 when unset, which cannot be
        /// told apart from a real zero weight.
        /// </summary>
        private float _real_weight;
        private float _real_Error;
        private int? _waste_Time;
        private int? _warning_sgn;
        private float _net_Weight;
        private int? _ng_sgn;
        private int? _resetFlag;
        private int? _resetStationNo;
        private string _lot_Barcode;
        public int? Dosing_id
        {
            set { _dosing_id = value; }
            get { return _dosing_id; }
        }
        /// <summary>
        /// 计划ID
        /// </summary>
        public string Plan_id
        {
            set { _plan_id = value; }
            get { return _plan_id; }
        }
        /// <summary>
        /// 称量设备
        /// </summary>
        public string Equip_Code
        {
            set { _equip_Code = value; }
            get { return _equip_Code; }
        }
        /// <summary>
        /// 序号
        /// </summary>
        public int? Serial_Num
        {
            set { _serial_Num = value; }
            get { return _serial_Num; }
        }
        /// <summary>
        /// 日期
        /// </summary>
        public string Prd_date
        {
            set { _prd_date = value; }
            get { return _prd_date; }
        }
        /// <summary>
        /// 实际重量
        /// </summary>
        public float Real_weight
        {
            set { _real_weight = value; }
            get { return _real_weight; }
        }
        /// <summary>
        /// 实测误差
        /// </summary>
        public float Real_Error
        {
            set { _real_Error = value; }
            get { return _real_Error; }
        }
        /// <summary>
        /// 废弃时间
        /// </summary>
        public int? Waste_Time
        {
            set { _waste_Time = value; }
            get { return _waste_Time; }
        }
        /// <summary>
        /// 偏差标识
        /// </summary>
        public int? Warning_sgn
        {
            set { _warning_sgn = value; }
            get { return _warning_sgn; }
        }
        /// <summary>
        /// 净重
        /// </summary>
        public float Net_Weight
        {
            set { _net_Weight = value; }
            get { return _net_Weight; }
        }
        /// <summary>
        /// 0 合格，1 不合格
        /// </summary>
        public int? Ng_sgn
        {
            // Because the field is nullable, a lot that was never judged reads null rather than
            // either of the two listed codes.
            set { _ng_sgn = value; }
            get { return _ng_sgn; }
        }
        public int? ResetFlag
        {
            set { _resetFlag = value; }
            get { return _resetFlag; }
        }
        public int? ResetStationNo
        {
            set { _resetStationNo = value; }
            get { return _resetStationNo; }
        }
        /// <summary>
        /// 胶料条码
        /// </summary>
        public string Lot_Barcode
        {
            set { _lot_Barcode = value; }
            get { return _lot_Barcode; }
        }
        #endregion Model

    }
}
