using System;

namespace Zenrolor.Action.ChemicalWeighing.Product.PptPlan.entity
{
    /// <summary>
    /// 生产计划信息
    /// </summary>
    [Serializable]
    public class Base_PlanInfo
    {
        /// <summary>
        /// 计划编号（yyMMdd + 3位流水号）
        /// </summary>
        public string plan_Id { get; set; }
        /// <summary>
        /// 配方编号
        /// </summary>
        public string recipe_Id { get; set; }
        /// <summary>
        /// 配方名称
        /// </summary>
        public string recipe_Name { get; set; }
        /// <summary>
        /// 计划数
        /// </summary>
        public int plan_Amount { get; set; }
        /// <summary>
        /// 完成数
        /// </summary>
        public int real_Amount { get; set; }
        /// <summary>
        /// 车数
        /// </summary>
        public int car_Amount { get; set; }
        /// <summary>
        /// 格数
        /// </summary>
        public int grid_Amount { get; set; }
        /// <summary>
        /// 线数
        /// </summary>
        public int line_Amount { get; set; }
        /// <summary>
        /// 计划状态 0待执行 1执行中 2已完成 3已终止
        /// </summary>
        public int plan_State { get; set; }
        /// <summary>
        /// 班次
        /// </summary>
        public string plan_Team { get; set; }
        /// <summary>
        /// 计划顺序
        /// </summary>
        public int plan_order { get; set; }
        /// <summary>
        /// 启动方式 0自动 1手动
        /// </summary>
        public int run_Type { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public string plan_beginTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public string plan_endTime { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime create_time { get; set; }
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime update_Time { get; set; }
    }
}
