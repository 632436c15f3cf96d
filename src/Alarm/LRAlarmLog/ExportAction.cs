/*
 * Exports the alarm log for a chosen time range to an .xls file. Run reads start and end dates and
 * times from the form's Load controls and builds a query that joins LR_Alarmlog to Pmt_Alarm. It
 * runs that query on the local database and, if any rows come back, asks for a file path and
 * passes the table to DataToFileHandler to write. Success and failure are both logged, written
 * through DBLog and shown in a message box. If a bound or the connection is missing, the run ends
 * with only a log entry and no message to the user.
 */
using System;
using System.IO;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ICSharpCode.Core;
using Zenrolor.Action.Base;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;
using Zenrolor.Controls.Base;

namespace Zenrolor.Action.ChemicalWeighing.Alarm.LRAlarmLog
{
    /// <summary>
    /// 报警日志-导出.
    /// </summary>
    public class ExportAction : ChemicalWeighingAction, IAction
    {
        /// <summary>
        /// 报警日志-导出.
        /// </summary>
        /// <param name="runtime">参数.</param>
        public void Run(RuntimeParameter runtime)
        {
            // Runs the base initialisation with the runtime parameter before the control lookups
            // below.
            this.RunIni(runtime);
            LoggingService<ExportAction>.Debug("报警日志-导出...");
            // Joins each log row to its alarm definition by Alarm_ID. The trailing space lets the
            // AND clauses appended below follow on directly.
            StringBuilder sqlBuilder = new StringBuilder(
                   "SELECT Alarm_PLC, Alarm_Cn_Info, Alarm_OccurTime, Alarm_Other_Info FROM LR_Alarmlog, Pmt_Alarm WHERE Pmt_Alarm.Alarm_ID=LR_Alarmlog.Alarm_ID ");
            // Only controls registered for the Load option are searched for the four time keys.
            var dbControls = GetAllDbMCControlsByOption(DbOptionTypes.Load);

            // Keys are matched without regard to case and controls with a null key are skipped.
            // The first match is used, or null if there is none.
            var startDateControl = dbControls.Where(t =>
                (t.BaseControl.MCKey != null) && t.BaseControl.MCKey.ToLower() == "startdate").FirstOrDefault()?.
                BaseControl;
            var startTimeControl = dbControls.Where(t =>
                (t.BaseControl.MCKey != null) && t.BaseControl.MCKey.ToLower() == "starttime").FirstOrDefault()?.
                BaseControl;

            // Both controls are needed. The date part comes from the date control as yyyy-MM-dd
            // and the time of day from the time control as HH:mm:ss, so a time value of 4:05 PM
            // becomes 16:05:00.
            if (startDateControl != null && startTimeControl != null)
            {
                sqlBuilder.AppendLine("AND LR_Alarmlog.Alarm_OccurTime>='" +
                                          Convert.ToDateTime(startDateControl.MCValue).ToString("yyyy-MM-dd") +
                                          " " +
                                          Convert.ToDateTime(startTimeControl.MCValue).ToString("HH:mm:ss") + "' ");
            }
            else
            {
                // Without a lower bound nothing is exported and the user sees no message.
                LoggingService<SelectAction>.Debug("{报警记录} 缺少key值为startdate或者starttime的时间查询条件...");
                return;
            }

            var endDateControl = dbControls.Where(t =>
                (t.BaseControl.MCKey != null) && t.BaseControl.MCKey.ToLower() == "enddate").FirstOrDefault()?.
                BaseControl;
            var endTimeControl = dbControls.Where(t =>
                (t.BaseControl.MCKey != null) && t.BaseControl.MCKey.ToLower() == "endtime").FirstOrDefault()?.
                BaseControl;

            // The upper bound is inclusive (<=) and is built the same way as the lower bound.
            if (endDateControl != null && endTimeControl != null)
            {
                sqlBuilder.AppendLine("AND LR_Alarmlog.Alarm_OccurTime<='" +
                                          Convert.ToDateTime(endDateControl.MCValue).ToString("yyyy-MM-dd") +
                                          " " +
                                          Convert.ToDateTime(endTimeControl.MCValue).ToString("HH:mm:ss") + "' ");
            }
            else
            {
                LoggingService<SelectAction>.Debug("{报警记录} 缺少key值为enddate或者enddate的时间查询条件...");
                return;
            }
            // Newest entries come first in the exported sheet.
            sqlBuilder.Append(" ORDER BY Alarm_OccurTime desc");
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Local);
            // A null helper means no local connection is available, so the export stops with only
            // an error log.
            if (dbHelper == null)
            {
                LoggingService<ExportAction>.Error("获取本地数据连接失败...");
                return;
            }
            dbHelper.CommandText = sqlBuilder.ToString();
            dbHelper.CommandType = CommandType.Text;


            DataTable data = dbHelper.ToDataTable();
            // With an empty result the user is told and the method returns before any file dialog
            // opens.
            if (data.Rows.Count == 0)
            {
                string msg1 = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Alarm_LRAlarmLog_ExportAction_msg3"));
                MessageBox.Show(msg1, LanguageHelper.Caption,
                    MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                return;
            }

            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "xls files(*.xls)|*.xls";
            // The default name is LRAlarmlog_ followed by today's date as yyyyMMdd. AddExtension
            // appends .xls when the user types no extension.
            dlg.FileName = string.Format("LRAlarmlog_{0:yyyyMMdd}", DateTime.Now);
            dlg.AddExtension = true;
            DialogResult diag = dlg.ShowDialog();
            if (diag == DialogResult.OK)
            {
                string path = dlg.FileName;
                // If the user cancels or leaves the path empty, the method ends without any
                // message.
                if (!String.IsNullOrEmpty(path))
                {
                    try
                    {
                        // FileMode.Create overwrites an existing file of the same name.
                        Stream stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
                        // The finally block closes the stream even when ToExcel throws. The
                        // exception then reaches the outer catch.
                        try
                        {
                            DataToFileHandler.Instance.ToExcel(data, ref stream);
                        }
                        finally
                        {
                            stream.Close();
                        }
                        // The success message is built only after the stream is closed, so it
                        // follows a complete write.
                        string msg1 = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Alarm_LRAlarmLog_ExportAction_msg1"));
                        LoggingService<ExportAction>.Info(msg1);
                        this.DBLog(msg1);
                        MessageBox.Show(msg1, LanguageHelper.Caption,
                            MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                    }
                    catch (Exception ex)
                    {
                        string msg2 = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Alarm_LRAlarmLog_ExportAction_msg2"));
                        // The resource text is used as a format string, with the exception message
                        // filling its {0}.
                        msg2 = string.Format(msg2, ex.Message);
                        LoggingService<ExportAction>.Error(msg2);
                        this.DBLog(msg2);
                        MessageBox.Show(msg2, LanguageHelper.WarnCaption, MessageBoxButtons.OK,
                            MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                        // Only the failure path sets IsReturn to true.
                        runtime.IsReturn = true;
                        return;
                    }
                }
            }
        }
    }
}
