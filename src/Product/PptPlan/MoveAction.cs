/*
 * Base class for actions that move the selected plan up or down in the execution order of the
 * Base_PlanInfo grid. MovePlan requires exactly one selected row whose creation date is today,
 * asks PlanHelper for the neighbouring plan, and swaps the two plan_order values with two separate
 * updates. Once every check has passed, the static OnMovePlan event is raised with the runtime as
 * sender.
 */
using ICSharpCode.Core;
using Zenrolor.Action.Base;
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Action.ChemicalWeighing.Product.PptPlan.entity;
using Zenrolor.Basic;
using static Zenrolor.Basic.DataSourceFactory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Zenrolor.Action.ChemicalWeighing.Product.PptPlan
{
    /// <summary>
    /// 计划排序基类
    /// </summary>
    public abstract class AbstractMoveAction : ChemicalWeighingAction
    {
        public static event EventHandler OnMovePlan;

        /// <summary>
        /// 移动计划
        /// </summary>
        /// <param name="runtime">运行时参数</param>
        /// <param name="msg">操作文本</param>
        /// <param name="moveType">操作类型：up、down</param>
        public void MovePlan(RuntimeParameter runtime, string msg, MoveType moveType)
        {
            DbMCControl clientGridControl = GetDbMCControlByKey(MCDbType.CW, "Base_PlanInfo").FirstOrDefault();

            // A missing grid, or a control that is not a DataGridView, is only logged and nothing
            // moves.
            if (clientGridControl == null || !(clientGridControl.BaseControl is DataGridView))
            {
                LoggingService<AbstractMoveAction>.Error( "｛当班计划——移动计划｝缺少本机台计划网格控件...");
                return;
            }

            DataGridView clientGrid = clientGridControl.BaseControl as DataGridView;

            // When zero or several rows are selected, the method ends with no message.
            if (clientGrid.SelectedRows.Count == 1)
            {
                DateTime dtNow = DateTime.Now;
                //当前班组
                int shiftId = Global.PublicVar.Instance.globalShiftID;
                //当前选中的计划和日期和计划执行顺序
                string planId = (clientGrid.SelectedRows[0].Cells["plan_id"].Value).ToString();
                string createTime = (clientGrid.SelectedRows[0].Cells["create_time"].Value).ToString();
                int planOrder = Convert.ToInt32(clientGrid.SelectedRows[0].Cells["plan_order"].Value);
                //与当前时间对比不在今天时间，不允许移动
                if (!Convert.ToDateTime(createTime).ToShortDateString().Equals(dtNow.ToShortDateString()))
                {
                    MessageBox.Show("不可移动非当前日期的计划！！", LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }

                if (moveType == MoveType.Up)
                {
                    // Order 1 counts as the top. A null neighbour from PlanHelper is refused with
                    // the same message.
                    if (planOrder == 1)
                    {
                        MessageBox.Show("不能上移");
                        return;
                    }

                    //获取上个计划
                    Base_PlanInfo lastPlanInfo = PlanHelper.getLastPlanInfoByPlanOrder(planOrder);
                    if (lastPlanInfo == null)
                    {
                        MessageBox.Show("不能上移");
                        return;
                    }
                    // Swap example: the selected plan has order 3 and the previous plan has order
                    // 2, so the previous plan receives 3 and the selected plan receives 2.
                    PlanHelper.UpdatePlanOrderByPlanId(new Base_PlanInfo() { plan_Id = lastPlanInfo.plan_Id, plan_order = planOrder });
                    PlanHelper.UpdatePlanOrderByPlanId(new Base_PlanInfo() { plan_Id = planId, plan_order = lastPlanInfo.plan_order });
                }
                else if (moveType == MoveType.Down)
                {
                    // The bottom is taken to be the grid's row count, so the check matches the
                    // last plan only when orders run 1 to RowCount without gaps.
                    if (planOrder == clientGrid.RowCount)
                    {
                        MessageBox.Show("不能下移");
                        return;
                    }

                    //获取下一个计划
                    Base_PlanInfo nextPlanInfo = PlanHelper.getNextPlanInfoByPlanOrder(planOrder);
                    if (nextPlanInfo == null)
                    {
                        MessageBox.Show("不能下移");
                        return;
                    }
                    // Same swap as the upward move: the next plan takes planOrder and the selected
                    // plan takes the next plan's order.
                    PlanHelper.UpdatePlanOrderByPlanId(new Base_PlanInfo() { plan_Id = nextPlanInfo.plan_Id, plan_order = planOrder });
                    PlanHelper.UpdatePlanOrderByPlanId(new Base_PlanInfo() { plan_Id = planId, plan_order = nextPlanInfo.plan_order });
                }
                
                // Raised after the swap, and also when moveType is neither Up nor Down, since only
                // the date check and the neighbour checks return early.
                if (OnMovePlan != null)
                {
                    OnMovePlan(runtime, EventArgs.Empty);
                }
            }
        }
    }
}
