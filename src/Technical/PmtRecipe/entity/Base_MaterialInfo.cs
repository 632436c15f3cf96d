using System;

namespace Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.entity
{
    /// <summary>
    /// 物料基本信息
    /// </summary>
    public class Base_MaterialInfo
    {
        /// <summary>
        /// Strings default to null, and materialWeight and putTime to zero, until set.
        /// </summary>
        public string uid { get; set; }
        /// <summary>
        /// 物料编码
        /// </summary>
        public string materialId { get; set; }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string materialName { get; set; }
        /// <summary>
        /// 物料重量
        /// </summary>
        public decimal materialWeight { get; set; }
        /// <summary>
        /// 投入时间
        /// </summary>
        public int putTime { get; set; }
        public string remark { get; set; }
    }
}
