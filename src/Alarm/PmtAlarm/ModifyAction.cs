/*
 * Writes edits on the alarm parameter form back to the database. After a confirmation, it
 * validates the form's controls. If the sender has a data source ID, only that source's controls
 * are checked. For each data source with a design source and a table, it builds one UPDATE for
 * each key control that has a value. Each UPDATE sets every modifiable bound field except Alarm_ID
 * through numbered parameters. After each source, LastActionRow records the grid's selected row. A
 * completion message is then shown and logged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Text;
using ICSharpCode.Core;
using Zenrolor.Action.Base;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;
using Zenrolor.Controls.Base;
using Zenrolor.Controls.Default;

namespace Zenrolor.Action.ChemicalWeighing.Alarm.PmtAlarm
{
    /// <summary>
    /// 同步资料--修改.
    /// </summary>
    class ModifyAction : ChemicalWeighingAction, IAction
    {
        private string caption = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_Caption"));

        /// <summary>
        /// 同步资料--修改.
        /// </summary>
        /// <param name="runtime">参数.</param>
        public void Run(RuntimeParameter runtime)
        {
            string msg = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_Default_SynchroData_Update_msg1"));
            DialogResult dlgr = MessageBox.Show(msg, caption, MessageBoxButtons.YesNo,
                MessageBoxIcon.Question);
            if (dlgr != DialogResult.Yes)
                return;
            this.RunIni(runtime);

            // An empty ID means the whole form is in scope for validation and for updating.
            string dataSourceID = string.Empty;
            if (runtime.Sender is IBaseControl)
            {
                dataSourceID = (runtime.Sender as IBaseControl).MCDataSourceID;
            }
            // Validation stops at the first invalid control. In that case a warning is shown and
            // nothing is written.
            bool valid = true;
            List<DbMCControl> dcs = this.GetAllDbMCControls();
            foreach (DbMCControl dc in dcs)
            {
                if (string.IsNullOrEmpty(dataSourceID))
                {
                    if (!dc.BaseControl.IsValid)
                    {
                        valid = false;
                        break;
                    }
                }
                else
                {
                    if (dc.BaseControl.MCDataSourceID == dataSourceID)
                    {
                        if (!dc.BaseControl.IsValid)
                        {
                            valid = false;
                            break;
                        }
                    }

                }

            }
            if (!valid)
            {
                string msg1 = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_Default_SynchroData_Insert_msg2"));
                MessageBox.Show(msg1, caption, MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }
            this.ShowMsg("");

            List<DbMCSource> dss = this.GetAllDbMCSources();
            foreach (DbMCSource ds in dss)
            {
                // Sources with no design source or no table name are skipped.
                if (string.IsNullOrWhiteSpace(ds.DesignSource) || string.IsNullOrWhiteSpace(ds.DataTable.ToString())) continue;
                // When the sender names a data source, only the source whose site name matches it
                // is updated.
                if (!string.IsNullOrEmpty(dataSourceID) && ds.MCDataSource.Site.Name != dataSourceID) continue;
                string designSource = ds.DesignSource;
                string tableName = ds.DataTable;
                DbHelper db = this.NewDbHelper(designSource);
                if (db == null) continue;

                List<DbMCControl> dbControls = GetAllDbMCControls();
                DbMCControlDesignKeyConfig keyConfig = new DbMCControlDesignKeyConfig();
                // Key controls are found by a design key built from the design source, the table
                // and "Alarm_ID".
                List<DbMCControl> keyControls = this.GetDbMCControlByKey(keyConfig.ToString(designSource, tableName, "Alarm_ID"));

                foreach (DbMCControl key in keyControls)
                {
                    // Only Key or KeyNoNullRequired controls with a non-blank value produce a
                    // statement.
                    if (key.BaseControl.DbOptionType != DbOptionTypes.Key &&
                        key.BaseControl.DbOptionType != DbOptionTypes.KeyNoNullRequired)
                        continue;
                    if (key.BaseControl.MCValue == null) continue;
                    if (string.IsNullOrWhiteSpace(key.BaseControl.MCValue.ToString()))
                        continue;
                    string keyValue = key.BaseControl.MCValue.ToString();

                    // The helper is reused for each key, so parameters from the previous key are
                    // cleared here.
                    db.ClearParameter();
                    db.CommandType = CommandType.Text;
                    StringBuilder sqlBuilder = new StringBuilder();
                    // Oracle is detected from the provider factory's type name. It gets an
                    // unbracketed table name and ':' parameter prefixes, while other providers get
                    // [table] and '@'.
                    if (db.DbSession.ProviderFactory.GetType().FullName.Contains("OracleClientFactory"))
                        sqlBuilder.Append("UPDATE ").Append(tableName).Append(" SET ");
                    else
                        sqlBuilder.Append("UPDATE [").Append(tableName).Append("] SET ");

                    // The running number keeps parameter names unique. For example, the fields
                    // Alarm_PLC and then Alarm_Bit give @Alarm_PLC_Para1 and @Alarm_Bit_Para2.
                    int paraIndex = 0;

                    foreach (DbMCControl dc in dbControls)
                    {
                        if (dc.DbMCSource == null ||
                            dc.DbMCSource.DbMCKey != ds.DbMCKey ||
                            string.IsNullOrWhiteSpace(dc.DataField))
                            continue;

                        // Alarm_ID is left out of SET because it is the WHERE key.
                        if (dc.DataField.Equals("Alarm_ID", StringComparison.CurrentCultureIgnoreCase))
                            continue;
                        // Only controls for which DbOptionTypesIsModify returns true add a column
                        // to SET.
                        if (DbOptionTypesIsModify(dc.BaseControl))
                        {
                            paraIndex++;
                            string paraName = "@" + dc.DataField + "_Para" + paraIndex.ToString();
                            if (db.DbSession.ProviderFactory.GetType().FullName.Contains("OracleClientFactory"))
                                paraName = ":" + dc.DataField + "_Para" + paraIndex.ToString();
                            sqlBuilder.Append(dc.DataField).Append("=").Append(paraName).Append(",");
                            db.AddParameter(paraName, dc.BaseControl.MCValue);
                        }
                    }
                    // Drops the trailing comma, so "SET A=@A_Para1," becomes "SET A=@A_Para1".
                    sqlBuilder.Remove(sqlBuilder.Length - 1, 1);
                    string keyParaName = "@Alarm_ID_Key";
                    if (db.DbSession.ProviderFactory.GetType().FullName.Contains("OracleClientFactory"))
                        keyParaName = ":Alarm_ID_Key";
                    sqlBuilder.Append(" WHERE Alarm_ID=").Append(keyParaName);
                    db.AddParameter(keyParaName, keyValue);
                    // If no field was modifiable, no statement runs for this key.
                    if (paraIndex == 0) continue;
                    db.CommandText = sqlBuilder.ToString();
                    db.ExecuteNonQuery();
                }
                // Records the selected row index for this source's grid in the
                // SelectRowIndexControl value.
                new LastActionRow(runtime, ds);
            }

            // The completion message is shown and logged however many rows were updated.
            string msg3 = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_Default_SynchroData_Update_msg3"));
            this.ShowMsg(msg3);
            this.DBLog(msg3);
        }
    }
}
