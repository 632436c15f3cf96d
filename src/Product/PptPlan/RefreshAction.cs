/*
 * Keeps the on-screen list of today's plans current. Run finds the plan grid and makes this
 * instance the single active refresher by unsubscribing the previous one. It then subscribes one
 * handler to every plan-change event and loads the grid once. Later events from other actions or
 * PLC handlers call Process_Event, which reruns DoWork on the grid's UI thread. The static
 * _current is the state shared across openings of the screen.
 */
using ICSharpCode.Core;
using Zenrolor.Action.Base;
using Zenrolor.Action.ChemicalWeighing.ChemicalWeighingPlc;
using Zenrolor.Action.ChemicalWeighing.FinishBatch;
using Zenrolor.Action.ChemicalWeighing.Product;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace Zenrolor.Action.ChemicalWeighing.Product.PptPlan
{
    /// <summary>
    /// 当班计划—刷新计划
    /// </summary>
    public class RefreshAction : ChemicalWeighingAction, IAction
    {
        // 当前界面的刷新动作（界面重新打开时替换）
        private static RefreshAction _current = null;

        //运行时环境变量
        private RuntimeParameter _runtime = null;
        // 计划列表控件
        private DbMCControl _clientGridControl = null;

        /// <summary>
        /// 当班计划—刷新计划：界面加载时绑定计划列表，并在计划变化时刷新
        /// </summary>
        /// <param name="runtime">运行时参数</param>
        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            LoggingService<RefreshAction>.Debug("当班计划—刷新计划...");

            // Without the grid, the action stops before subscribing, so no events point at this
            // instance.
            DbMCControl clientGridControl = GetDbMCControlByKey(Zenrolor.Basic.DataSourceFactory.MCDbType.Local, "Base_PlanInfo").FirstOrDefault();
            if (clientGridControl == null)
            {
                LoggingService<RefreshAction>.Error("{当班计划-刷新计划} 缺少计划列表网格控件...");
                return;
            }
            _runtime = runtime;
            _clientGridControl = clientGridControl;

            // Locking the type serialises the swap, so two screens opening at once can't both stay
            // subscribed.
            lock (typeof(RefreshAction))
            {
                // The old instance is removed from every static event; otherwise it would keep
                // refreshing a closed screen's grid.
                if (_current != null)
                {
                    _current.Unsubscribe();
                }
                _current = this;
                // Every event shares one handler, so a change of any kind reloads the whole list.
                InsertAction.OnInsertPlan += Process_Event;
                DeleteAction.OnDeletePlan += Process_Event;
                AbstractMoveAction.OnMovePlan += Process_Event;
                ModifyPlanNumAction.OnModifyPlanNum += Process_Event;
                StopAction.OnStopPlan += Process_Event;
                DownloadAction.DownloadPlan += Process_Event;
                AutoDownloadAction.DownloadPlan += Process_Event;
                PlanDownloadAction.DownloadPlan += Process_Event;
                ReloadPlanInfo.ReloadPlan += Process_Event;
                PlcPlanHelper.OnUpdatePlanStateFromPlc += Process_Event;
                FinishBatchHelper.GHOnUpdatePlanStateFromPlc += Process_Event;
            }

            DoWork();
        }

        private void Unsubscribe()
        {
            InsertAction.OnInsertPlan -= Process_Event;
            DeleteAction.OnDeletePlan -= Process_Event;
            AbstractMoveAction.OnMovePlan -= Process_Event;
            ModifyPlanNumAction.OnModifyPlanNum -= Process_Event;
            StopAction.OnStopPlan -= Process_Event;
            DownloadAction.DownloadPlan -= Process_Event;
            AutoDownloadAction.DownloadPlan -= Process_Event;
            PlanDownloadAction.DownloadPlan -= Process_Event;
            ReloadPlanInfo.ReloadPlan -= Process_Event;
            PlcPlanHelper.OnUpdatePlanStateFromPlc -= Process_Event;
            FinishBatchHelper.GHOnUpdatePlanStateFromPlc -= Process_Event;
        }

        /// <summary>
        /// 计划变化事件：刷新计划列表（非界面线程时转到界面线程）
        /// </summary>
        private void Process_Event(object sender, EventArgs e)
        {
            // Events raised after the grid is closed are ignored.
            DataGridView dgv = _clientGridControl.BaseControl as DataGridView;
            if (dgv == null || dgv.IsDisposed)
            {
                return;
            }
            // PLC and download events may arrive on worker threads. BeginInvoke queues DoWork on
            // the grid's thread without blocking the caller.
            if (dgv.InvokeRequired)
            {
                dgv.BeginInvoke(new MethodInvoker(DoWork));
            }
            else
            {
                DoWork();
            }
        }

        /// <summary>
        /// 查询当日计划，按执行顺序绑定到计划列表
        /// </summary>
        private void DoWork()
        {
            try
            {
                DataGridView dgv = _clientGridControl.BaseControl as DataGridView;
                DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Local);
                if (dbHelper == null)
                {
                    throw new Exception(LanguageHelper.DataBaseConnectError);
                }
                dbHelper.CommandType = CommandType.Text;
                dbHelper.ClearParameter();
                // plan_State and run_Type are returned as text, which PlanHelper.SetBackColor and
                // StateToValue in StopAction rely on. Any run_Type other than 0 shows as manual.
                dbHelper.CommandText = "select plan_order, plan_Id, recipe_Id, recipe_Name, plan_Amount, real_Amount, car_Amount, grid_Amount, line_Amount, "
                    + "case plan_State when 0 then '待执行' when 1 then '执行中' when 2 then '已完成' when 3 then '已终止' end as plan_State, "
                    + "plan_Team, case run_Type when 0 then '自动' else '手动' end as run_Type, plan_beginTime, plan_endTime, create_time "
                    + "from Base_PlanInfo where convert(varchar(10), create_time, 23) = @planDate order by plan_order";
                dbHelper.AddParameter("@planDate", DateTime.Now.ToString("yyyy-MM-dd"));
                DataTable dt = dbHelper.ToDataTable();

                // Setting null first forces a full rebind even if the binding layer would skip
                // reassigning a source.
                _clientGridControl.BaseControl.BindDataSource = null;
                _clientGridControl.BaseControl.BindDataSource = dt;
                // Colours are reapplied after every rebind, since a new data source brings fresh
                // rows.
                PlanHelper.SetBackColor(dgv);
            }
            catch (Exception ex)
            {
                // Failures are only logged, so an event-driven refresh never surfaces an error
                // dialog.
                LoggingService<RefreshAction>.Error("刷新本地计划失败：" + ex.Message, ex);
            }
        }
    }
}
