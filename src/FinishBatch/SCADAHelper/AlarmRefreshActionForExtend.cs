/*
 * Runs the same alarm-refresh cycle as AlarmRefreshAction, but on the extend channel. It clears
 * isFlashFlagExtend, listens to InvokeHelper.OnAlarmRefreshExtend and
 * AlarmSaveHelper.OnAlarmSaveExtend, stores its runtime in AlarmSaveHelper.senderExtend, and
 * raises OnAlarmRefreshExtend. It reads the same Global.PublicVar.Instance.AlarmStrList, so a
 * screen bound here shows the same alarm rows as the main one. Its own flag lets it refresh on its
 * own schedule. When Save changes the list on the PLC thread, it sets both flags and raises both
 * events. Each action reruns its Run on the UI thread and clears only its own flag.
 */
using Zenrolor.Action.Base;
using Zenrolor.Basic;
using Zenrolor.Action.ChemicalWeighing.FinishBatch.SaveHelper;
using Zenrolor.Controls.Default;
using System;
using System.Data;
using static Zenrolor.Action.ChemicalWeighing.Global;

namespace Zenrolor.Action.ChemicalWeighing.FinishBatch.SCADAHelper
{
    public class AlarmRefreshActionForExtend :ChemicalWeighingAction,IAction
    {
        #region - Members -

        /// <summary>
        /// Runtime from the latest Run. Process_Event uses its MCRoot to marshal onto the UI
        /// thread, and DoWork uses it as the sender of the notification.
        /// </summary>
        private RuntimeParameter _runtime;

        private Zenrolor.Controls.Base.IBaseControl _clientGridControl = null;//报警网格控件
        private Zenrolor.Controls.Base.IBaseControl _clientAlarmInfoControl = null;//报警信息控件
        

        /// <summary>方案刷新通知（外部指令所引发）</summary>
        public static event EventHandler OnAlarmRefreshExtend;

        #endregion

        #region - IActive 成员 -

        public void Run(RuntimeParameter runtime)
        {
            // AlarmSaveHelper.Save raises OnAlarmSaveExtend only while this flag is true, so
            // clearing it here waits for the next bit change before another refresh.
            Global.PublicVar.Instance.isFlashFlagExtend = false;

            RunIni(runtime);
            _runtime = runtime;

            // Run is entered again on every refresh, so the handler is removed first. That keeps
            // exactly one subscription for this instance.
            InvokeHelper.OnAlarmRefreshExtend -= new EventHandler(Process_Event);
            InvokeHelper.OnAlarmRefreshExtend += new EventHandler(Process_Event);

            // Save hands this object back as the sender of OnAlarmSaveExtend, and Process_Event
            // passes it straight into Run.
            SaveHelper.AlarmSaveHelper.senderExtend = runtime;
            //监听报警(alarmSave)
            SaveHelper.AlarmSaveHelper.OnAlarmSaveExtend -= new EventHandler(Process_Event);
            SaveHelper.AlarmSaveHelper.OnAlarmSaveExtend += new EventHandler(Process_Event);

            Controls.Base.IBaseControl gridControl = null;
            Controls.Base.IBaseControl alarmInfoControl = null;

            bool isFindGrid = false;
            bool isFindAlarm = false;

            // Controls with a null MCKey are skipped. The loop ends once both keys are matched,
            // and a repeated key seen earlier is overwritten by the later control.
            foreach (Controls.Base.IBaseControl c in base.GetAllMCControls())
            {
                if (c.MCKey == null)
                {
                    continue;
                }
                if (c.MCKey == "alarmDG")
                {
                    gridControl = c;
                    isFindGrid = true;
                }
                if (c.MCKey == "alarmInfoList")
                {
                    alarmInfoControl = c;
                    isFindAlarm = true;
                }

                if (isFindGrid && isFindAlarm)
                {
                    break;
                }
            }

            // A missing or non-DataGridView grid is only logged. Whatever was found is still
            // assigned and used below.
            if (gridControl == null || !(gridControl is System.Windows.Forms.DataGridView))
            {
                ICSharpCode.Core.LoggingService<AlarmRefreshActionForExtend>.Error("｛当班计划—刷新计划｝缺少本机台计划网格控件...");
            }

            _clientGridControl = gridControl;//报警网格控件
            _clientAlarmInfoControl = alarmInfoControl;//报警信息控件

            DoWork();
        }

        #endregion

        #region - IActionExtend 成员 -

        protected void DoWork()
        {
            //刷新本地计划
            DataTable newDt = null;

            newDt = DataListShow();
            
            lock (string.Empty)
            {
                // Binding needs both controls. If either is null, only a warning is logged, and
                // OnAlarmRefreshExtend is still raised afterwards.
                if (_clientGridControl != null && _clientAlarmInfoControl != null)
                {
                    if (newDt != null)
                    {
                        //通过BindDataSource = null方式进行刷新以提高性能
                        _clientGridControl.BindDataSource = null;
                        _clientGridControl.BindDataSource = newDt;
                        //增加故障总提示
                        if(Global.PublicVar.Instance.AlarmStrList != null && Global.PublicVar.Instance.AlarmStrList.Count > 0)
                        {
                            _clientAlarmInfoControl.MCVisible = true;
                        }
                        else
                        {
                            _clientAlarmInfoControl.MCVisible = false;
                        }

                    } else
                    {
                        // Binds null, which empties the grid when there are no alarms.
                        _clientGridControl.BindDataSource = newDt;
                        _clientAlarmInfoControl.MCVisible = false;
                    }
                }
                else
                {
                    ICSharpCode.Core.LoggingService<AlarmRefreshActionForExtend>.Warn("刷新本地计划失败：本地计划控件为Null...");
                }
            }

            //发送通知
            if (null != OnAlarmRefreshExtend)
            {
                // Fires on every DoWork, with MCRoot as the sender, even when the controls were
                // not found.
                OnAlarmRefreshExtend(_runtime.BaseControl.MCRoot, EventArgs.Empty);
            }
        }

        void Process_Event(object sender, EventArgs e)
        {
            System.Windows.Forms.Control root = this._runtime.BaseControl.MCRoot as System.Windows.Forms.Control;//报警在PLC读取线程上通知，界面在界面线程上刷新
            // A disposed root drops the event. Otherwise the call is queued to the UI thread with
            // the same arguments and this invocation returns at once.
            if (root != null && root.InvokeRequired) { if (!root.IsDisposed) root.BeginInvoke(new EventHandler(Process_Event), sender, e); return; }
            // Senders that are not a RuntimeParameter fall back to the runtime stored by the last
            // Run.
            if (sender is RuntimeParameter)
            {
                Run(sender as RuntimeParameter);
            }
            else
            {
                Run(this._runtime);
            }
        }

        /// <summary>
        /// 获取要显示的本地报警信息
        /// </summary>
        /// <returns></returns>
        private DataTable DataListShow()
        {
            // Null for a null or empty list. Otherwise there is one row per alarm text, with
            // SerialNum counting from 1; for example, three alarms give "1", "2" and "3".
            DataTable newDt = null;

            if (Global.PublicVar.Instance.AlarmStrList != null && Global.PublicVar.Instance.AlarmStrList.Count>0)
            {
                newDt = new DataTable();
                DataColumn dc = new DataColumn("SerialNum", Type.GetType("System.String"));
                DataColumn dc2 = new DataColumn("ShowText", Type.GetType("System.String"));

                newDt.Columns.Add(dc);
                newDt.Columns.Add(dc2);

                //报警容器在PLC读取线程上增删，加锁读取
                lock (Global.PublicVar.Instance.AlarmStrList)
                {
                    for (int i = 0; i < Global.PublicVar.Instance.AlarmStrList.Count; i++)
                    {
                        DataRow dr = newDt.NewRow();
                        dr["SerialNum"] = (i + 1).ToString();
                        dr["ShowText"] = Global.PublicVar.Instance.AlarmStrList[i];
                        newDt.Rows.Add(dr);
                    }
                }
            }

            return newDt;
        }

        #endregion

    }
}
