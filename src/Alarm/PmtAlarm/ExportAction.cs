/*
 * Exports the alarm parameter table to an .xls file the user picks. With a CB helper available, it
 * asks for a file name and reads seven Pmt_Alarm columns. It adds a placeholder row if the result
 * is empty, then writes the table through DataToFileHandler. It reports success or failure by log,
 * DBLog and message box. Without a helper, only an error log entry is written, and a cancelled
 * dialog does nothing.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using ICSharpCode.Core;
using Zenrolor.Action.Base;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;

namespace Zenrolor.Action.ChemicalWeighing.Alarm.PmtAlarm
{
    /// <summary>
    /// 报警参数-导出
    /// </summary>
    public class ExportAction : ChemicalWeighingAction, IAction
    {
        /// <summary>
        /// 报警参数-导出
        /// </summary>
        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);

            LoggingService<ExportAction>.Debug("报警参数-导出...");

            DbHelper dbhelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.CB);
            if (dbhelper == null)
            {
                LoggingService<ExportAction>.Error("获取本地数据连接失败...");
            }
            else
            {
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Filter = "xls files(*.xls)|*.xls";
                // The default name is Pmt_Alarm_ followed by the current date as yyyyMMdd;
                // AddExtension appends .xls when the user types no extension.
                dialog.FileName = string.Format("Pmt_Alarm_{0:yyyyMMdd}", DateTime.Now);
                dialog.AddExtension = true;

                DialogResult dialogResult = dialog.ShowDialog();

                if (dialogResult == DialogResult.OK)
                {
                    // Ordered by block, word and bit only, so rows of different PLCs that share a
                    // block name are interleaved.
                    string cmd = @"SELECT Alarm_ID
                                    ,Alarm_PLC
                                    ,Alarm_Block
                                    ,Alarm_Word
                                    ,Alarm_Bit
                                    ,Alarm_Cn_Info
                                    ,Alarm_Other_Info
                                FROM Pmt_Alarm
                                ORDER BY Alarm_Block, Alarm_Word, Alarm_Bit";

                    DataTable dt = dbhelper.GetDataTableBySql(cmd);

                    // An empty result gets one blank row, with a null ID and word and bit set to
                    // 0, so the exported table is never empty.
                    if (dt.Rows.Count == 0)
                    {
                        DataRow emptyRow = dt.NewRow();
                        emptyRow["Alarm_ID"] = DBNull.Value;
                        emptyRow["Alarm_PLC"] = string.Empty;
                        emptyRow["Alarm_Block"] = string.Empty;
                        emptyRow["Alarm_Word"] = 0;
                        emptyRow["Alarm_Bit"] = 0;
                        emptyRow["Alarm_Cn_Info"] = string.Empty;
                        emptyRow["Alarm_Other_Info"] = string.Empty;
                        dt.Rows.InsertAt(emptyRow, 0);
                    }

                    string filePath = dialog.FileName;

                    if (!string.IsNullOrEmpty(filePath))
                    {
                        try
                        {
                            // FileMode.Create overwrites any existing file of that name.
                            Stream stream = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite);
                            try
                            {
                                // The stream is passed by ref, so the finally block closes
                                // whatever stream the variable refers to after ToExcel returns.
                                DataToFileHandler.Instance.ToExcel(dt, ref stream);
                            }
                            finally
                            {
                                stream.Close();
                            }

                            string msg = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Alarm_PmtAlarm_ExportAction_msg1"));

                            LoggingService<ExportAction>.Info(msg);
                            DBLog(msg);
                            MessageBox.Show(msg, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        catch (System.Exception ex)
                        {
                            // The exception message fills the {0} slot of the resource text;
                            // errors from creating the file or writing the table both land here.
                            string msg = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Alarm_PmtAlarm_ExportAction_msg2"));
                            msg = string.Format(msg, ex.Message);

                            LoggingService<ExportAction>.Error(msg);
                            DBLog(msg);
                            MessageBox.Show(msg, LanguageHelper.WarnCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                            // IsReturn is set only on this failure path; a successful export or a
                            // cancelled dialog leaves it unchanged.
                            runtime.IsReturn = true;
                            return;
                        }
                    }
                }
            }
        }
    }
}
