/*
 * Adds a plan for the current shift. Run stores the runtime and the plan grid and asks
 * ProductHelper for the shift ID, stopping with a message when that ID is 0; otherwise DoWork
 * shows the add dialog. On OK the entity gets the shift as its team and an order one past the last
 * grid row. It is then saved through PlanHelper, the static OnInsertPlan event is raised with the
 * root control as sender, and the new ID is written to the operation log.
 */
using ICSharpCode.Core;
using Zenrolor.Action.Base;
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Basic;
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Zenrolor.Action.ChemicalWeighing.Product.PptPlan
{
    /// <summary>
    /// 当班计划 - 添加计划
    /// </summary>
    public class InsertAction : ChemicalWeighingAction, IAction
    {
        // 添加计划事件，参数：runtime.BaseControl.MCRoot
        public static event EventHandler OnInsertPlan;

        //运行时环境变量
        private RuntimeParameter _runtime = null;
      
        // 计划列表控件
        private DbMCControl _clientGridControl = null;

        /// <summary>
        /// 当班计划-工厂布局图  按钮的click事件激活该方法对象功能
        /// </summary>
        /// <param name="runtime">运行时参数</param>
        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            _runtime = runtime;

            LoggingService<InsertAction>.Debug("当班计划—添加计划业务...");
            //获取计划列表控件
            DbMCControl clientGridControl = GetDbMCControlByKey(Zenrolor.Basic.DataSourceFactory.MCDbType.Local, "Base_PlanInfo").FirstOrDefault();

            this._clientGridControl = clientGridControl;

            DateTime planDate = DateTime.Now;

            //获取班次ID
            int shiftID = ProductHelper.GetCurrentShiftID();
            // A shift ID of 0 means there is no current shift. IsReturn is set on the runtime and
            // the method returns without opening the dialog.
            if (shiftID == 0)
            {
                string msg = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Product_PptPlan_InsertAction_msg1"));
                MessageBox.Show(msg, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                _runtime.IsReturn = true;
                return;
            }

            //弹出添加计划对话框
            DoWork(planDate, shiftID);
        }

        /// <summary>
        /// 弹出添加计划对话框
        /// </summary>
        /// <param name="planDate">当前日期</param>
        /// <param name="shiftID">班次编号</param>
        protected void DoWork(DateTime planDate, int shiftID)
        {
            DataGridView dgv = _clientGridControl.BaseControl as DataGridView;
            // The calling control stays disabled while the modal dialog runs. It is re-enabled
            // after the try/catch, so it comes back after both success and failure.
            _runtime.BaseControl.MCEnabled = false;

            try
            {
                //通用“计划”对话框
                FrmPlan frmPlan = new FrmPlan(ActionType.Add);
                frmPlan.ShowDialog(_runtime.BaseControl.MCRoot as Control);
                if (frmPlan.DialogResult == DialogResult.OK)
                {
                    //要提交数据库的计划实体
                    entity.Base_PlanInfo entity = frmPlan.PlanInfo;
                    entity.plan_Team = shiftID.ToString();

                    int order = 0;
                    if (dgv.RowCount >0)
                    {
                        // The new plan goes after the last displayed row: if that row's plan_order
                        // is 5, the new plan gets 6, and an empty grid gives 1.
                        order = Convert.ToInt32(dgv.Rows[dgv.RowCount - 1].Cells["plan_order"].Value);
                    }
                    entity.plan_order = order + 1;

                    //插入计划
                    string planId = PlanHelper.SaveBasePlanInfo(entity);
                    
                    //触发添加计划事件
                    if (OnInsertPlan != null)
                    {
                        // Raised only after the save has returned, so subscribers see the new
                        // plan. The sender is MCRoot, not the runtime.
                        OnInsertPlan(_runtime.BaseControl.MCRoot, EventArgs.Empty);
                    }

                    //计划添加成功，记录操作日志
                    string insertPlanlogtext = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Product_PptPlan_InsertAction_logContent_10"));
                    insertPlanlogtext = string.Format(insertPlanlogtext, planId);
                    DBLog(insertPlanlogtext);
                }

                frmPlan.Dispose();
            }
            catch (Exception ex)
            {
                // Any failure in the dialog, the save or the logging is written to the log file
                // and the database log, and shown in a warning box.
                LoggingService<InsertAction>.Error("添加计划异常：" + ex.Message, ex);
                DBLog(ex.Message);
                MessageBox.Show(ex.Message, LanguageHelper.WarnCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

            }

            _runtime.BaseControl.MCEnabled = true;
        }
    }
}
