using System;

namespace Zenrolor.Action.ChemicalWeighing.Entity
{
    /// <summary>
    /// 操作类型
    /// </summary>
    public enum ActionType
    {
        /// <summary>
        /// 新增
        /// </summary>
        Add,

        /// <summary>
        /// 修改
        /// </summary>
        Modify,

        /// <summary>
        /// 查询
        /// </summary>
        Query,

        /// <summary>
        /// 另存为新计划
        /// </summary>
        SaveAs
    }
}
