/*
 * Changes the planned count of the one selected shift plan. Run refuses unless InitFormAction has
 * finished (PlanHelper.IsInit), exactly one row is selected, and that plan is neither terminated
 * nor completed. It reloads the plan to get the produced amount, asks for a new count, and checks
 * that count against the produced amount and the PLC minimum before the user confirms. The change
 * goes to the PLC first; only when the PLC call succeeds is the count saved through PlanHelper,
 * logged, and the static OnModifyPlanNum event raised with the runtime as sender. Any exception
 * ends in an error box.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ICSharpCode.Core;
using Zenrolor.Action.Base;
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Basic;
using Zenrolor.Action.ChemicalWeighing.ChemicalWeighingPlc;

namespace Zenrolor.Action.ChemicalWeighing.Product.PptPlan
{
    /// <summary>
    /// 当班计划—修改计划数
    /// </summary>
    public class ModifyPlanNumAction : ChemicalWeighingAction, IAction
    {
        // 修改计划数事件，参数：runtime
        public static event EventHandler OnModifyPlanNum;

        //运行时环境变量
        private RuntimeParameter _runtime = null;
        // 计划列表控件
        private DbMCControl _clientGridControl = null;

        /// <summary>
        /// 当班计划—修改计划数 按钮的click事件激活该方法对象功能
        /// </summary>
        /// <param name="runtime">运行时参数</param>
        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            _runtime = runtime;
            LoggingService<ModifyPlanNumAction>.Debug("生产计划-修改计划数...");

            try
            {
                string planId = null;
                int planSerial = 0;
                // Passed unchanged to the PLC call as the equipment argument.
                int equipId = 3;
                int planNum = 0, newPlanNum = 0, addValue = 0, realNum = 0;

                #region 检查可用性
                // IsInit is false until InitFormAction has set up the grid, and it stays false if
                // that setup found no grid.
                if (!PlanHelper.IsInit)
                {
                    string message = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Product_PptPlan_ModifyPlanNumAction_msg1"));
                    MessageBox.Show(message, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }

                //获取计划列表控件
                DbMCControl clientGridControl = GetDbMCControlByKey(Zenrolor.Basic.DataSourceFactory.MCDbType.Local, "Base_PlanInfo").FirstOrDefault();
                if (clientGridControl == null)
                {
                    LoggingService<StopAction>.Error("{生产计划-修改计划数}  缺少计划列表网格控件...");
                    return;
                }

                _runtime = runtime;
                this._clientGridControl = clientGridControl;

                DataGridView dgv = this._clientGridControl.BaseControl as DataGridView;

                //判断是否已选择一个计划
                if (dgv.SelectedRows.Count != 1)
                {
                    string message = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Product_PptPlan_ModifyPlanNumAction_msg1_1"));
                    MessageBox.Show(message, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    _runtime.IsReturn = true;
                    return;
                }
                planId = dgv.SelectedRows[0].Cells["Plan_Id"].Value as string;
                planSerial = Convert.ToInt32(dgv.SelectedRows[0].Cells["plan_Id"].Value);
                //计划数
                planNum = Convert.ToInt32(dgv.SelectedRows[0].Cells["plan_Amount"].Value);

                //判断状态
                PlanState state = (PlanState)PlanHelper.StateToValue(dgv.SelectedRows[0].Cells["plan_State"].Value.ToString());

                if (state == PlanState.Terminated)
                {
                    string message = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Product_PptPlan_ModifyPlanNumAction_msg1_2"));
                    MessageBox.Show(message, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }

                if (state == PlanState.Completed)
                {
                    string message = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Product_PptPlan_ModifyPlanNumAction_msg1_3"));
                    MessageBox.Show(message, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }

                #endregion

                #region 修改计划数
                // The produced amount is read from the stored plan, not from the grid row.
                entity.Base_PlanInfo entity = PlanHelper.getPlanInfoByPlanId(planId);
                if (entity == null)
                {
                    LoggingService<ModifyPlanNumAction>.Warn("生产管理-修改计划数-获取当前计划数据失败...");
                    return;
                }

                //已生产数
                realNum = entity.real_Amount;

                FrmModifyPlanNum frmModifyPlanNum = new FrmModifyPlanNum(planNum);
                DialogResult dr = frmModifyPlanNum.ShowDialog();
                if (dr == DialogResult.OK)
                {
                    newPlanNum = frmModifyPlanNum.NewPlanNum;
                    // The dialog is disposed here on OK, after its value has been read, and in the
                    // else branch on cancel.
                    frmModifyPlanNum.Dispose();

                    //新计划数必须大于已生产数
                    if (newPlanNum <= realNum)
                    {
                        string message = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Product_PptPlan_ModifyPlanNumAction_msg1_4"));
                        MessageBox.Show(message, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }

                    //计划数不能小于批量数
                    int minPlanNum = BasePlcHelper.Instance.MinPlanNum;
                    // The lower bound comes from the PLC helper singleton. A count equal to the
                    // minimum passes.
                    if (newPlanNum < minPlanNum)
                    {
                        string message = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Product_PptPlan_ModifyPlanNumAction_msg1_5"));
                        MessageBox.Show(message, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }

                    //字符串插值，用于格式化字符串
                    string msg = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Product_PptPlan_ModifyPlanNumAction_msg1_6"));
                    msg = string.Format(msg, newPlanNum);

                    if (MessageBox.Show(msg, LanguageHelper.Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        // This is the amount still to produce under the new count: a new count of
                        // 100 with 40 produced gives 60.
                        addValue = newPlanNum - realNum;

                        string msgText;
                        List<string> list = new List<string>();

                        //下发PLC命令
                        if (!PlcPlanHelper.ExecModifyPlanNum(planSerial, equipId, newPlanNum, addValue, true, list))
                        {
                            if (list.Count > 0)
                            {
                                DBLog(DataProcessor.CombineMsgList(list));
                            }
                            return;
                        }

                        msgText = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Product_PptPlan_ModifyPlanNumAction_logContent"));
                        // The log text gets the plan ID, the old count from the grid and the new
                        // count, in that order.
                        msgText = string.Format(msgText, planId, planNum, newPlanNum);

                        //控制全局服务，修改计划数
                        PlanHelper.UpdatePlanNum(planId, newPlanNum);
                        DBLog(msgText);

                        //触发修改计划数事件
                        if (OnModifyPlanNum != null)
                        {
                            // Raised only after the PLC and database updates, so subscribers see
                            // the new count.
                            OnModifyPlanNum(runtime, EventArgs.Empty);
                        }
                    }
                }
                else
                {
                    frmModifyPlanNum.Dispose();
                }

                #endregion
            }
            catch (Exception ex)
            {
                // Errors, including a failing Convert.ToInt32 on a grid cell, are logged and shown
                // with the error caption.
                LoggingService<ModifyPlanNumAction>.Error("修改计划数失败：" + ex.Message, ex);
                MessageBox.Show(ex.Message, LanguageHelper.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
    }
}
