/*
 * Maps one material line of a recipe for a plan and weighing device: its position, material code
 * and name, target weight, tolerance, an absolute error, batch number and remark.
 */
using System;

namespace Zenrolor.Action.ChemicalWeighing.Entity
{
    /// <summary>
    /// 实体类LR_recipe 。(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public class LR_recipe
    {
        #region Model
        private string _plan_id;
        private string _equip_Code;
        private int? _weight_ID;
        private string _material_Code;
        private string _material_Name;
        /// <summary>
        /// Set_Weight and Set_Error are non-nullable floats that read 0 when unset, while CPK_Error
        /// is a nullable decimal. Pmt_weigh holds the same three values as double?, so copying from
        /// it needs explicit casts and a rule for nulls, such as (float)(w.Set_Weight ?? 0).
        /// </summary>
        private float _set_Weight;
        private float _set_Error;
        private decimal? _cPK_Error;
        private string _batch_number;
        private string _remark;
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
        /// 位置
        /// </summary>
        public int? Weight_ID
        {
            set { _weight_ID = value; }
            get { return _weight_ID; }
        }
        /// <summary>
        /// 料码
        /// </summary>
        public string Material_Code
        {
            set { _material_Code = value; }
            get { return _material_Code; }
        }
        /// <summary>
        /// 料名
        /// </summary>
        public string Material_Name
        {
            set { _material_Name = value; }
            get { return _material_Name; }
        }
        /// <summary>
        /// 重量
        /// </summary>
        public float Set_Weight
        {
            set { _set_Weight = value; }
            get { return _set_Weight; }
        }
        /// <summary>
        /// 分值
        /// </summary>
        public float Set_Error
        {
            set { _set_Error = value; }
            get { return _set_Error; }
        }
        /// <summary>
        /// 绝对误差
        /// </summary>
        public decimal? CPK_Error
        {
            set { _cPK_Error = value; }
            get { return _cPK_Error; }
        }
        /// <summary>
        /// 批次号
        /// </summary>
        public string Batch_number
        {
            set { _batch_number = value; }
            get { return _batch_number; }
        }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark
        {
            set { _remark = value; }
            get { return _remark; }
        }
        #endregion Model
    }
}
