/*
 * Runs the same SysLog date-time range query as the export action but returns every column and
 * binds the result to the grid keyed "SysLog". The database helper is obtained and its parameters
 * cleared before the range controls are read. A missing bound control stops the action before any
 * query runs. A missing or non-DataGridView grid is found only after the query has run; it logs a
 * warning, sets IsReturn to false and skips binding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Zenrolor.Action.Base;
using Zenrolor.Controls.Base;
using Zenrolor.Controls.Default;
using ICSharpCode.Core;
using Zenrolor.Basic;

namespace Zenrolor.Action.ChemicalWeighing.Basic.SysLog
{
    public class SelectAction : ChemicalWeighingAction, IAction
    {
        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            LoggingService<SelectAction>.Debug("系统日志-查询...");
            Zenrolor.Codd.Session.DbHelper helper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.LocalDb);
            if (helper == null)
            {
                LoggingService<ExportAction>.Error("获取本地数据连接失败...");
                return;
            }
            // Clears any parameters left on the helper; this command carries its values inline in
            // the text.
            helper.ClearParameter();
            // SELECT * gives the grid every SysLog column, not just the fixed list the export
            // writes.
            StringBuilder sql = new StringBuilder("SELECT * FROM SysLog WHERE 1=1 ");

            List<DbMCControl> dbList = GetAllDbMCControlsByOption(DbOptionTypes.Select);
            IBaseControl sdate = dbList.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "startdate").FirstOrDefault()?.BaseControl;
            IBaseControl stime = dbList.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "starttime").FirstOrDefault()?.BaseControl;
            IBaseControl edate = dbList.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "enddate").FirstOrDefault()?.BaseControl;
            IBaseControl etime = dbList.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "endtime").FirstOrDefault()?.BaseControl;
            // Same bound construction as the export: the date part from the date control plus the
            // time of day from the time control, quoted as yyyy-MM-dd HH:mm:ss.
            if (sdate != null && stime != null)
            {
                sql.AppendLine("AND SysLog.Recordtime>='" + Convert.ToDateTime(sdate.MCValue).ToString("yyyy-MM-dd") + " " + Convert.ToDateTime(stime.MCValue).ToString("HH:mm:ss") + "' ");
            }
            else
            {
                LoggingService<SelectAction>.Debug("{系统日志-查询} 缺少key值为startdate或者starttime的时间查询条件...");
                return;
            }
            if (edate != null && etime != null)
            {
                sql.AppendLine("AND SysLog.Recordtime<='" + Convert.ToDateTime(edate.MCValue).ToString("yyyy-MM-dd") + " " + Convert.ToDateTime(etime.MCValue).ToString("HH:mm:ss") + "' ");
            }
            else
            {
                LoggingService<SelectAction>.Debug("{系统日志-查询} 缺少key值为enddate或者enddate的时间查询条件...");
                return;
            }
            sql.Append(" ORDER BY RecordTime desc");
            helper.CommandText = sql.ToString();
            helper.CommandType = System.Data.CommandType.Text;
            // The query runs before the grid check, so it executes even when there is nowhere to
            // bind the result.
            System.Data.DataTable data = helper.ToDataTable();
            DbMCControl dbControl = GetDbMCControlByKey(DataSourceFactory.MCDbType.LocalDb,"SysLog").FirstOrDefault();
            if (dbControl == null || !(dbControl.BaseControl is System.Windows.Forms.DataGridView))
            {
                LoggingService<SelectAction>.Warn("{系统日志-查询} 缺少系统日志DataGridView控件...");
                runtime.IsReturn = false;
                return;
            }
            // Binding replaces whatever data the grid showed before, including with an empty table
            // when no rows match.
            dbControl.BaseControl.BindDataSource = data;
        }
    }
}
