using System;

namespace Zenrolor.Action.ChemicalWeighing.Entity
{
    /// <summary>
    /// 计划状态
    /// </summary>
    public enum PlanState
    {
        /// <summary>
        /// 等待
        /// </summary>
        Waiting,

        /// <summary>
        /// 已接收
        /// </summary>
        Received,

        /// <summary>
        /// 已完成
        /// </summary>
        Completed,

        /// <summary>
        /// 已终止
        /// </summary>
        Terminated
    }
}
