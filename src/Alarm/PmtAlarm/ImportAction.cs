/*
 * Replaces the whole alarm parameter table Pmt_Alarm with rows read from an .xls file chosen by
 * the user. After a Yes/No confirmation it checks the local connection, reads the file through
 * DataToFileHandler and checks for six required columns. It then truncates the table, inserts
 * every row under one transaction, commits and clears the alarm cache. Any exception rolls back
 * and shows a warning. Once a file has been chosen and has passed the column check, the Pmt_Alarm
 * grid is reloaded from its own query, whether the import worked or not.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Linq;
using ICSharpCode.Core;
using Zenrolor.Action.Base;
using Zenrolor.Action.ChemicalWeighing.Cache;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;
using Zenrolor.Controls.Base;

namespace Zenrolor.Action.ChemicalWeighing.Alarm.PmtAlarm
{
    /// <summary>
    /// 报警参数-导入.
    /// </summary>
    public class ImportAction : ChemicalWeighingAction, IAction
    {
        /// <summary>
        /// The dialog caption is resolved when the instance is created and is used for the
        /// confirmation prompt.
        /// </summary>
        private string caption = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_Caption"));
        /// <summary>
        /// 报警参数-导入.
        /// </summary>
        /// <param name="runtime">参数.</param>
        public void Run(RuntimeParameter runtime)
        {
            string msg = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Alarm_PmtAlarm_ImportAction_msg"));
            DialogResult dlgr = MessageBox.Show(msg, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            // Any answer but Yes stops the action before initialisation or logging.
            if (!(dlgr == DialogResult.Yes)) return;
            this.RunIni(runtime);
            LoggingService<ImportAction>.Debug("报警参数-导入...");
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Local);
            if (dbHelper == null)
            {
                LoggingService<ImportAction>.Error("获取本地数据连接失败...");
                return;
            }
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "xls files(*.xls)|*.xls";
            dlg.AddExtension = true;

            DialogResult diag = dlg.ShowDialog();
            if (diag == DialogResult.OK)
            {
                try
                {
                    string path = dlg.FileName;
                    if (!String.IsNullOrEmpty(path))
                    {
                        // Only the first table of the returned DataSet is imported.
                        DataSet ds = DataToFileHandler.Instance.FromExcel(path);
                        // All six columns must be present, while Equip_Code is optional. A missing
                        // column shows a plain message and returns before the transaction starts,
                        // so the table is left as it was and the grid is not refreshed.
                        if (!ds.Tables[0].Columns.Contains("Alarm_PLC") || !ds.Tables[0].Columns.Contains("Alarm_Block") ||
                            !ds.Tables[0].Columns.Contains("Alarm_Word") || !ds.Tables[0].Columns.Contains("Alarm_Bit") ||
                            !ds.Tables[0].Columns.Contains("Alarm_Cn_Info") || !ds.Tables[0].Columns.Contains("Alarm_Other_Info"))
                        {
                            string msg1 = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Alarm_PmtAlarm_ImportAction_msg4"));
                            MessageBox.Show(msg1);
                            return;
                        }

                        // The truncate and the inserts run after BeginTransaction so that
                        // RollbackTransaction in the catch covers all of them.
                        dbHelper.BeginTransaction();
                        string sql = "truncate table Pmt_Alarm";
                        dbHelper.ClearParameter();
                        dbHelper.CommandType = CommandType.Text;
                        dbHelper.CommandText = sql;
                        dbHelper.ExecuteNonQuery();
                        if (ds != null && ds.Tables.Count > 0)
                        {
                            // Sheet columns map to parameters by position: Alarm_Word goes to
                            // @AlarmAddress, Alarm_Cn_Info to @AlarmName and Alarm_Other_Info to
                            // @AlarmPosition.
                            string insertSql = @"insert into Pmt_Alarm(Equip_Code, Alarm_PLC, Alarm_Block, Alarm_Word, Alarm_Bit, Alarm_Cn_Info, Alarm_Other_Info, Plc_Type)
                                  values (@EquipCode, @AlarmPLC, @AlarmBlock, @AlarmAddress, @AlarmBit, @AlarmName, @AlarmPosition,  @PlcType)";
                            foreach (DataRow dr in ds.Tables[0].Rows)
                            {
                                // The helper is reused for every row, so the previous row's
                                // parameters must be cleared first.
                                dbHelper.ClearParameter();
                                dbHelper.CommandType = CommandType.Text;
                                dbHelper.CommandText = insertSql;
                                // Rows from a sheet without an Equip_Code column get the equipment
                                // code "01".
                                dbHelper.AddParameter("@EquipCode", dr.Table.Columns.Contains("Equip_Code") ? dr["Equip_Code"] : "01");
                                dbHelper.AddParameter("@AlarmPLC", dr["Alarm_PLC"]);
                                dbHelper.AddParameter("@AlarmBlock", dr["Alarm_Block"]);
                                dbHelper.AddParameter("@AlarmAddress", dr["Alarm_Word"]);
                                dbHelper.AddParameter("@AlarmBit", dr["Alarm_Bit"]);
                                dbHelper.AddParameter("@AlarmName", dr["Alarm_Cn_Info"]);
                                dbHelper.AddParameter("@AlarmPosition", dr["Alarm_Other_Info"]);
                                // Every imported row gets PLC type 4, the same value InsertAction
                                // uses.
                                dbHelper.AddParameter("@PlcType", 4);
                                dbHelper.ExecuteNonQuery();
                            }
                            dbHelper.CommitTransaction();
                            // The alarm cache is cleared only after the commit succeeds.
                            CacheHelper.ClearAlarmInfo();
                            string msg2 = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Alarm_PmtAlarm_ImportAction_msg1"));
                            LoggingService<ImportAction>.Info(msg2);
                            this.DBLog(msg2);
                            MessageBox.Show(msg2, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        else
                        {
                            string msg2 = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Alarm_PmtAlarm_ImportAction_msg2"));
                            LoggingService<ImportAction>.Warn(msg2);
                            this.DBLog(msg2);
                            MessageBox.Show(msg2, LanguageHelper.WarnCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Undoes the truncate and any rows already inserted, then reports the
                    // exception message through the same {0} format used in the export.
                    dbHelper.RollbackTransaction();
                    string msg2 = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Alarm_PmtAlarm_ImportAction_msg3"));
                    msg2 = string.Format(msg2, ex.Message);
                    LoggingService<ImportAction>.Error(msg2);
                    this.DBLog(msg2);
                    MessageBox.Show(msg2, LanguageHelper.WarnCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                // The grid is looked up by the key "Pmt_Alarm". If it is missing or is not a
                // DataGridView, the action warns and sets IsReturn to false.
                DbMCControl dc = GetDbMCControlByKey(DataSourceFactory.MCDbType.Local, "Pmt_Alarm").FirstOrDefault();
                if (dc == null || !(dc.BaseControl is DataGridView))
                {
                    LoggingService<ImportAction>.Warn("报警参数-导入-缺少报警参数DataGridView控件...");
                    runtime.IsReturn = false;
                    return;
                }
                // Reruns the grid's own ActionDataSource query so the grid shows the table as it
                // now stands.
                DataTable dat = dbHelper.GetDataTableBySql(dc.BaseControl.ActionDataSource);
                dc.BaseControl.BindDataSource = dat;
            }
        }
    }
}
