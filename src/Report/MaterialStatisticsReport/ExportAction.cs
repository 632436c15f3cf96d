/*
 * Exports the weighing rows shown in a grid to an .xls file that the user picks. After a save
 * dialog, it finds the cycle control keyed "LR_weigh", copies the DataTable bound to it, and gives
 * five of its columns Chinese header names. It then writes the copy through
 * DataToFileHandler.ToExcel. Success or failure is reported three ways: to the log, through DBLog
 * and in a message box. If the dialog is cancelled, nothing further happens.
 */
using ICSharpCode.Core;
using Zenrolor.Action.Base;
using Zenrolor.Basic;
using static Zenrolor.Basic.DataSourceFactory;
using Zenrolor.Controls.Base;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Zenrolor.Action.ChemicalWeighing.Report.MaterialStatisticsReport
{
    /// <summary>
    /// 导出事件
    /// </summary>
    class ExportAction : ChemicalWeighingAction, IAction
    {
        #region 全局变量

        /// <summary>
        /// Reassigned on every export that passes the dialog, so it only ever holds the grid found
        /// by the latest call.
        /// </summary>
        DbMCControl _clientDGV = null;
        #endregion

        #region 方法

        /// <summary>
        /// 执行功能
        /// </summary>
        public void Run(RuntimeParameter runtime)
        {
            // Base initialisation runs first, before any base lookups such as GetDbMCControlByKey
            // below.
            RunIni(runtime);
            LoggingService<ExportAction>.Debug("物料统计-导出...");
            SaveFileDialog saveFileDialog = new SaveFileDialog();

            saveFileDialog.Filter = "xls files(*.xls)|*.xls";
            // The yyyyMMdd format appends an eight-digit year-month-day stamp. AddExtension then
            // adds ".xls" when the user types a name without it.
            saveFileDialog.FileName = string.Format("物料统计报表_{0:yyyyMMdd}", DateTime.Now);
            saveFileDialog.AddExtension = true;
            // Any result other than OK, such as Cancel, skips the whole export and leaves
            // runtime.IsReturn untouched.
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Only the first control with this key is used, and its BaseControl must be a
                // DataGridView. Otherwise the export stops with IsReturn set to false.
                _clientDGV = base.GetDbMCControlByKey(MCDbType.Cycle, "LR_weigh").FirstOrDefault();
                if (_clientDGV == null || !(_clientDGV.BaseControl is DataGridView))
                {
                    LoggingService<SelectWeightAction>.Warn("{物料统计报表-导出} 缺少DataGridView控件...");
                    runtime.IsReturn = false;
                    return;
                }
                // The copy is needed because renaming its columns below would otherwise rename the
                // columns of the table the grid is showing.
                DataTable dt = (_clientDGV.BaseControl.BindDataSource as DataTable).Copy();
                // Each of the five source column names must exist in the bound table for these
                // renames to succeed.
                dt.Columns["Recipe_Name"].ColumnName = "配方名";
                dt.Columns["Material_Code"].ColumnName = "物料代码";
                dt.Columns["Material_name"].ColumnName = "物料名";
                dt.Columns["realWeight"].ColumnName = "重量(kg)";
                dt.Columns["Shift_name"].ColumnName = "计划班组";
                string filePath = saveFileDialog.FileName;
                if (!string.IsNullOrEmpty(filePath))
                {
                    try
                    {
                        // FileMode.Create replaces an existing file of the same name. The finally
                        // block closes the stream even when ToExcel throws, and that exception
                        // then reaches the catch below.
                        Stream stream = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite);
                        try
                        {
                            DataToFileHandler.Instance.ToExcel(dt, ref stream);
                        }
                        finally
                        {
                            stream.Close();
                        }

                        // The resource text is expanded by StringParser, then reused unchanged for
                        // the log, the database log and the message box.
                        string s = ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Report_MaterialStatisticsReport_ExportAction_msg1");
                        s = StringParser.Parse(s);
                        LoggingService<ExportAction>.Info(s);
                        DBLog(s);
                        MessageBox.Show(s, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    catch (Exception ex)
                    {
                        string s = ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Report_MaterialStatisticsReport_ExportAction_msg2");
                        s = StringParser.Parse(s);
                        // The failure template receives the exception message in its {0}
                        // placeholder.
                        s = string.Format(s, ex.Message);
                        LoggingService<ExportAction>.Error(s);
                        DBLog(s);
                        MessageBox.Show(s, LanguageHelper.WarnCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        // This path sets IsReturn to true, while the missing-grid path above sets
                        // it to false.
                        runtime.IsReturn = true;
                        return;
                    }
                }
            }
        }

        #endregion
    }
}
