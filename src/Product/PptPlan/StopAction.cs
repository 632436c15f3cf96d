/*
 * Terminates the plan selected in the current-shift grid. It validates the selection and state,
 * then asks for confirmation. For an executing plan it first sends a cancel signal to the PLC.
 * Only after that does it mark the plan terminated in the database and raise OnStopPlan, which
 * RefreshAction listens to in order to reload the grid.
 */
using ICSharpCode.Core;
using Zenrolor.Action.Base;
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Action.ChemicalWeighing.Product.PptPlan.entity;
using Zenrolor.Basic;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Zenrolor.Action.ChemicalWeighing.Product.PptPlan
{
    /// <summary>
    /// 当班计划—终止计划
    /// </summary>
    public class StopAction : ChemicalWeighingAction, IAction
    {
        // 终止计划事件，参数：runtime.BaseControl.MCRoot
        public static event EventHandler OnStopPlan;

        /// <summary>
        /// 当班计划—终止计划 按钮的click事件激活该方法对象功能
        /// </summary>
        /// <param name="runtime">运行时参数</param>
        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            LoggingService<StopAction>.Debug("当班计划—终止计划业务...");

            DbMCControl clientGridControl = GetDbMCControlByKey(Zenrolor.Basic.DataSourceFactory.MCDbType.Local, "Base_PlanInfo").FirstOrDefault();
            if (clientGridControl == null)
            {
                LoggingService<StopAction>.Error("{当班计划-终止计划} 缺少计划列表网格控件...");
                return;
            }

            try
            {
                DataGridView dgv = clientGridControl.BaseControl as DataGridView;
                // Termination applies to exactly one plan. Zero or several selected rows set
                // IsReturn and stop.
                if (dgv.SelectedRows.Count != 1)
                {
                    MessageBox.Show("请选择一条要终止的计划！", LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    runtime.IsReturn = true;
                    return;
                }
                string planId = dgv.SelectedRows[0].Cells["plan_Id"].Value as string;
                // The grid cell holds the state text produced by RefreshAction's query, and
                // StateToValue turns it back into the code. Unknown text throws into the catch
                // below.
                PlanState state = (PlanState)PlanHelper.StateToValue(dgv.SelectedRows[0].Cells["plan_State"].Value.ToString());
                // Completed and terminated plans are final, so the method returns here without
                // asking for confirmation.
                if (state == PlanState.Completed || state == PlanState.Terminated)
                {
                    MessageBox.Show(string.Format("计划{0}已完成或已终止，不能终止！", planId), LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                if (MessageBox.Show(string.Format("确定要终止计划{0}吗？", planId), LanguageHelper.Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return;
                }

                //执行中的计划通知PLC取消
                if (state == PlanState.Received)
                {
                    if (!BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_RpCancel, new object[] { 1 }))
                    {
                        MessageBox.Show("计划终止信号下传PLC失败！", LanguageHelper.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                }

                // The full row is reloaded because UpdateBasePlanStateInfo writes real_Amount and
                // both time fields, and the grid row doesn't carry them all as entity values.
                Base_PlanInfo plan = PlanHelper.getPlanInfoByPlanId(planId);
                plan.plan_State = (int)PlanState.Terminated;
                plan.plan_endTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                PlanHelper.UpdateBasePlanStateInfo(plan);
                DBLog(string.Format("终止计划：{0}", planId));

                // The event fires only after the database update, so subscribers reload data that
                // already shows the plan as terminated.
                if (OnStopPlan != null)
                {
                    OnStopPlan(runtime.BaseControl.MCRoot, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                LoggingService<StopAction>.Error("终止计划失败：" + ex.Message, ex);
                MessageBox.Show(ex.Message, LanguageHelper.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
    }
}
