/*
 * Runs the alarm log query and shows the results. It reads start and end date and time values from
 * the form's Load controls and puts them into the SQL text as an Alarm_OccurTime range. The SQL
 * joins LR_Alarmlog to Pmt_Alarm by Alarm_ID and sorts the newest alarms first. The resulting
 * table is bound to the DataGridView control keyed LR_Alarmlog. If either bound is missing, the
 * action stops before any query runs; if the grid is missing, runtime.IsReturn is set to false.
 */
using Zenrolor.Action.Base;
using Zenrolor.Basic;
using Zenrolor.Controls.Base;
using Zenrolor.Equips;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Zenrolor.Action.ChemicalWeighing.Alarm.LRAlarmLog
{
    /// <summary>
    /// 密炼报警日志-查询
    /// </summary>
    public class SelectAction :ChemicalWeighingAction , IAction
    {
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="runtime"></param>
        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            ICSharpCode.Core.LoggingService<SelectAction>.Debug("报警记录-查询..");

            Codd.Session.DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Read);
            dbHelper.ClearParameter();

            // The join condition sits in WHERE, so each later filter is appended starting with
            // AND, and the trailing space keeps the clauses apart.
            StringBuilder sqlBuilder = new StringBuilder("SELECT Alarm_PLC, Alarm_Cn_Info, Alarm_OccurTime,Alarm_ClearTime, Alarm_Other_Info FROM LR_Alarmlog, Pmt_Alarm WHERE Pmt_Alarm.Alarm_ID=LR_Alarmlog.Alarm_ID ");

            //控件
            List<DbMCControl> dbMCControls = GetAllDbMCControlsByOption(DbOptionTypes.Load);
            // The null-conditional lookup turns a missing key into null, which the check below
            // handles.
            IBaseControl startdateControl = dbMCControls.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "startdate").FirstOrDefault()?.BaseControl;
            IBaseControl starttimeControl = dbMCControls.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "starttime").FirstOrDefault()?.BaseControl;
            if (startdateControl != null && starttimeControl != null)
            {
                // Date and time come from separate controls, joined by a space: the date part of
                // one as yyyy-MM-dd and the time part of the other as HH:mm:ss. For example, a
                // starttime of 00:00:00 yields '<date> 00:00:00'.
                sqlBuilder.AppendLine("AND LR_Alarmlog.Alarm_OccurTime>='" + Convert.ToDateTime(startdateControl.MCValue).ToString("yyyy-MM-dd") + " " + Convert.ToDateTime(starttimeControl.MCValue).ToString("HH:mm:ss") + "' ");
            }
            else
            {
                ICSharpCode.Core.LoggingService<SelectAction>.Debug("{报警记录} 缺少key值为startdate或者starttime的时间查询条件...");
                // Returning here skips both the query and the grid binding and leaves
                // runtime.IsReturn unchanged.
                return;
            }

            IBaseControl enddateControl = dbMCControls.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "enddate").FirstOrDefault()?.BaseControl;
            IBaseControl endtimeControl = dbMCControls.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "endtime").FirstOrDefault()?.BaseControl;
            if (enddateControl != null && endtimeControl != null)
            {
                sqlBuilder.AppendLine("AND LR_Alarmlog.Alarm_OccurTime<='" + Convert.ToDateTime(enddateControl.MCValue).ToString("yyyy-MM-dd") + " " + Convert.ToDateTime(endtimeControl.MCValue).ToString("HH:mm:ss") + "' ");
            }
            else
            {
                ICSharpCode.Core.LoggingService<SelectAction>.Debug("{报警记录} 缺少key值为enddate或者enddate的时间查询条件...");
                return;
            }

            sqlBuilder.Append(" ORDER BY Alarm_OccurTime desc");
            dbHelper.CommandText = sqlBuilder.ToString();
            dbHelper.CommandType = System.Data.CommandType.Text;

            // The query runs here with no parameters, because the range values are already in the
            // command text.
            DataTable dt = dbHelper.ToDataTable();

            //报警记录控件绑定
            DbMCControl dbMCControl = GetDbMCControlByKey(DataSourceFactory.MCDbType.Read, "LR_Alarmlog").FirstOrDefault();
            if (dbMCControl == null || dbMCControl.BaseControl is System.Windows.Forms.DataGridView == false)
            {
                ICSharpCode.Core.LoggingService<SelectAction>.Warn("{报警记录-查询} 缺少报警记录DataGridView控件...");
                runtime.IsReturn = false;
            }   
            else     
                dbMCControl.BaseControl.BindDataSource = dt;
        }

    }
}
