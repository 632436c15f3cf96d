/*
 * Deletes the single plan selected in the Base_PlanInfo grid after checking its state and asking
 * the user to confirm. Run stores the runtime and the grid control in fields and DoWork reads
 * them, so Run must come first. The invoking control stays disabled for the whole operation and is
 * re-enabled in finally on every path. A successful delete raises the static OnDeletePlan event
 * with a null sender so listeners can reload.
 */
using ICSharpCode.Core;
using Zenrolor.Action.Base;
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Action.ChemicalWeighing.Product.PptPlan.entity;
using Zenrolor.Basic;
using static Zenrolor.Basic.DataSourceFactory;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Zenrolor.Action.ChemicalWeighing.Product.PptPlan
{
    public class DeleteAction : ChemicalWeighingAction, IAction
    {
        public static event EventHandler OnDeletePlan;

        /// <summary>
        /// Set by Run and read by DoWork to disable and then re-enable the invoking control.
        /// </summary>
        private RuntimeParameter _runtime;

        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);

            _runtime = runtime;
            LoggingService<DeleteAction>.Debug( "当班计划—删除计划业务...");
            // 计划列表网格
            DbMCControl clientGridControl = GetDbMCControlByKey(MCDbType.CW, "Base_PlanInfo").FirstOrDefault();
            _clientGridControl = clientGridControl;

            DoWork();
        }

        /// <summary>
        /// Grid control looked up by Run; DoWork casts its BaseControl to DataGridView.
        /// </summary>
        private DbMCControl _clientGridControl = null;

        /// <summary>
        /// 真正的工作
        /// </summary>
        protected void  DoWork()
        {
            // The invoking control stays unusable while dialogs are open; the finally block
            // restores it even after an early return or an exception.
            _runtime.BaseControl.MCEnabled = false;
            try
            {
                DataGridView clientGrid = _clientGridControl.BaseControl as DataGridView;

                // Exactly one selected row is required; zero or several selected rows fall through
                // to the msg4 prompt.
                if (clientGrid.SelectedRows.Count == 1)
                {
                    string selectedPlanId = clientGrid.SelectedRows[0].Cells["plan_Id"].Value as string;
                    // The state cell is read in its string form and converted by StateToValue into
                    // a value that is cast to PlanState.
                    PlanState planState = (PlanState)PlanHelper.StateToValue(clientGrid.SelectedRows[0].Cells["Plan_State"].Value.ToString());
                    // Received and Completed plans are both refused with the same msg20 text
                    // formatted with the plan id; every other state goes on to the confirmation
                    // prompt.
                    if (planState == PlanState.Received)    //计划已经下发无法删除
                    {
                        string msg = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Product_PptPlan_DeleteAction_msg20"));
                        msg = string.Format(msg, selectedPlanId);
                        MessageBox.Show(msg, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }

                    if (planState == PlanState.Completed)    //计划已经完成无法删除
                    {
                        string msg = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Product_PptPlan_DeleteAction_msg20"));
                        msg = string.Format(msg, selectedPlanId);
                        MessageBox.Show(msg, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }

                    // The prompt is formatted with the plan id, and only a Yes answer leads to
                    // DeletePlan.
                    string question = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Product_PptPlan_DeleteAction_msg1"));
                    question = string.Format(question, selectedPlanId);
                    var dr = MessageBox.Show(question, LanguageHelper.Caption,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (dr == DialogResult.Yes)
                    {
                        // When DeletePlan returns false, nothing is shown, logged or raised.
                        if (PlanHelper.DeletePlan(selectedPlanId))
                        {
                            if (OnDeletePlan != null)
                            {
                                OnDeletePlan(null, EventArgs.Empty);
                            }

                            LoggingService<DeleteAction>.Debug( "删除计划成功！");
                        }
                    }
                }
                else
                {
                    string msg = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Product_PptPlan_DeleteAction_msg4"));
                    MessageBox.Show(msg, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch (Exception ex)
            {
                 // Any exception, such as a missing column or a control that is not a grid, is
                 // logged and its message shown instead of propagating to the caller.
                 LoggingService<DeleteAction>.Error( "删除计划异常：" + ex.Message, ex);
                 MessageBox.Show(ex.Message, LanguageHelper.WarnCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            finally
            {
                _runtime.BaseControl.MCEnabled = true;
            }
        }


    }
}
