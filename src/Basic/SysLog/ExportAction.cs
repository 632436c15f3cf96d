/*
 * Builds a SysLog query bounded by start and end date-times read from the form's select-option
 * controls, runs it on the local database and writes the rows to an .xls file the user picks. Both
 * bounds are required. If the start or end date/time control is missing, the action stops after a
 * debug log. An empty result only shows an information message. Otherwise a save dialog is shown
 * and the file is written by DataToFileHandler.ToExcel. Success or failure is written to the log,
 * to the database log through DBLog, and shown in a message box.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Zenrolor.Action.Base;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;
using Zenrolor.Controls.Base;
using Zenrolor.Controls.Default;
using Zenrolor.Controls.Default.Properties;
using ICSharpCode.Core;

namespace Zenrolor.Action.ChemicalWeighing.Basic.SysLog
{
    public class ExportAction : ChemicalWeighingAction, IAction
    {
        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            LoggingService<ExportAction>.Debug("系统日志-导出...");
            // WHERE 1=1 lets each range condition below be appended with its own leading AND.
            StringBuilder sql = new StringBuilder("SELECT RecordTime,UserName,WorkType,FunctionText,Remark FROM SysLog WHERE 1=1 ");

            List<DbMCControl> dbList = GetAllDbMCControlsByOption(DbOptionTypes.Select);
            // Keys are compared lower-cased, so "StartDate" also matches; the null-conditional
            // leaves the variable null when no control has the key, and the checks below turn that
            // into an early return.
            IBaseControl sdate = dbList.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "startdate").FirstOrDefault()?.BaseControl;
            IBaseControl stime = dbList.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "starttime").FirstOrDefault()?.BaseControl;
            IBaseControl edate = dbList.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "enddate").FirstOrDefault()?.BaseControl;
            IBaseControl etime = dbList.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "endtime").FirstOrDefault()?.BaseControl;
            if (sdate != null && stime != null)
            {
                // The literal takes only the date part of the date control and only the time of
                // day of the time control, giving the form yyyy-MM-dd HH:mm:ss; a value
                // Convert.ToDateTime cannot parse throws here, outside the try below.
                sql.AppendLine(" AND SysLog.Recordtime>='" + Convert.ToDateTime(sdate.MCValue).ToString("yyyy-MM-dd") + " " + Convert.ToDateTime(stime.MCValue).ToString("HH:mm:ss") + "' ");
            }
            else
            {
                LoggingService<SelectAction>.Debug("{系统日志-导出} 缺少key值为startdate或者starttime的时间查询条件...");
                return;
            }
            if (edate != null && etime != null)
            {
                sql.AppendLine(" AND SysLog.Recordtime<='" + Convert.ToDateTime(edate.MCValue).ToString("yyyy-MM-dd") + " " + Convert.ToDateTime(etime.MCValue).ToString("HH:mm:ss") + "' ");
            }
            else
            {
                LoggingService<SelectAction>.Debug("{系统日志-导出} 缺少key值为enddate或者enddate的时间查询条件...");
                return;
            }
            // Newest records come first; AppendLine ended the previous clause with a newline, and
            // the leading space keeps ORDER BY separate.
            sql.Append(" ORDER BY RecordTime desc");
            DbHelper helper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.LocalDb);
            if (helper == null)
            {
                LoggingService<ExportAction>.Error("获取本地数据连接失败...");
                return;
            }
            helper.CommandText = sql.ToString();
            helper.CommandType = System.Data.CommandType.Text;
            System.Data.DataTable data = helper.ToDataTable();
            // With no rows the user gets a message and no dialog is opened, so no file is created.
            if (data.Rows.Count == 0)
            {
                string msg = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Basic_SysLog_ExportAction_msg3"));
                MessageBox.Show(msg, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "xls files(*.xls)|*.xls";
            // Default name is SysLog_ followed by today's date as eight digits; AddExtension with
            // the filter supplies .xls.
            saveFileDialog.FileName = string.Format("SysLog_{0:yyyyMMdd}", DateTime.Now);
            saveFileDialog.AddExtension = true;
            DialogResult result = saveFileDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                string path = saveFileDialog.FileName;
                if (!string.IsNullOrEmpty(path))
                {
                    try
                    {
                        // FileMode.Create overwrites an existing file of the same name.
                        Stream stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
                        try
                        {
                            // The stream is passed by ref, so ToExcel may swap it; the finally
                            // closes whatever stream the variable holds afterwards, even when
                            // ToExcel throws.
                            DataToFileHandler.Instance.ToExcel(data, ref stream);
                        }
                        finally
                        {
                            stream.Close();
                        }
                        // Success is reported only after the stream has been closed.
                        string msg = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Basic_SysLog_ExportAction_msg1"));
                        LoggingService<ExportAction>.Info(msg);
                        DBLog(msg);
                        MessageBox.Show(msg, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    catch (Exception e)
                    {
                        string msg = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Basic_SysLog_ExportAction_msg2"));
                        // The resource text is used as a format string with the exception message
                        // as its argument.
                        msg = string.Format(msg, e.Message);
                        LoggingService<ExportAction>.Error(msg);
                        DBLog(msg);
                        MessageBox.Show(msg, LanguageHelper.WarnCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        // Only this failure path sets IsReturn to true; success and a cancelled
                        // dialog leave it unchanged.
                        runtime.IsReturn = true;
                        return;
                    }
                }
            }
        }
    }
}
