/*
 * Deletes rows by Alarm_ID from each configured data source's table after the user confirms. It
 * visits every source that has a design source and table, or only the sender's source when the
 * sender is a base control. For each one it opens a helper and finds the controls bound to that
 * source, table and the Alarm_ID column. It then issues one DELETE for each control that holds a
 * value and is in modify mode, and each deletion shows and logs a done message.
 */
using System;
using System.Windows.Forms;
using ICSharpCode.Core;
using Zenrolor.Action.Base;
using Zenrolor.Basic;

namespace Zenrolor.Action.ChemicalWeighing.Alarm.PmtAlarm
{
    internal class DeleteAction : ChemicalWeighingAction, IAction
    {
        /// <summary>
        /// Dialog caption, read from resources once when the action object is built.
        /// </summary>
        string caption = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_Caption"));

        public void Run(RuntimeParameter runtime)
        {
            string msg = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_Default_SynchroData_Delete_msg1"));

            // Any answer other than Yes takes the empty branch, so nothing is initialized or
            // deleted.
            if (MessageBox.Show(msg, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
            }
            else
            {
                RunIni(runtime);

                string targetDataSourceID = string.Empty;

                // When the sender is not a base control, the ID stays empty and every data source
                // is processed.
                if (runtime.Sender is Zenrolor.Controls.Base.IBaseControl)
                {
                    targetDataSourceID = (runtime.Sender as Zenrolor.Controls.Base.IBaseControl).MCDataSourceID;
                }

                ShowMsg(string.Empty);

                foreach (var dbSource in GetAllDbMCSources())
                {
                    // Sources lacking a design source or a table name are skipped, because both
                    // are needed to build the helper and the SQL.
                    if (string.IsNullOrWhiteSpace(dbSource.DesignSource) || string.IsNullOrWhiteSpace(dbSource.DataTable.ToString()))
                    {
                        continue;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(targetDataSourceID))
                        {
                            if (dbSource.MCDataSource.Site.Name != targetDataSourceID)
                            {
                                continue;
                            }
                        }

                        string designSource = dbSource.DesignSource;
                        string designTable = dbSource.DataTable;
                        // A null helper skips only this source; the remaining sources still run.
                        var dhelper = base.NewDbHelper(designSource);

                        if (dhelper == null)
                        {
                            continue;
                        }

                        dhelper.ClearParameter();
                        dhelper.CommandType = System.Data.CommandType.Text;

                        DbMCControlDesignKeyConfig keyConfig = new DbMCControlDesignKeyConfig();

                        // Controls are looked up by a key built from source, table and the
                        // Alarm_ID column, so only controls bound to that column supply IDs.
                        var controls = base.GetDbMCControlByKey(keyConfig.ToString(designSource, designTable, "Alarm_ID"));

                        foreach (var control in controls)
                        {
                            // Controls with a null or blank value supply no ID, and controls not
                            // in modify mode are also passed over.
                            if (control.BaseControl.MCValue == null || string.IsNullOrWhiteSpace(control.BaseControl.MCValue.ToString()))
                            {
                                continue;
                            }
                            else if (base.DbOptionTypesIsModify(control.BaseControl))
                            {
                                string keyid = control.BaseControl.MCValue.ToString();

                                string commandtext = @"DELETE FROM [" + designTable + @"] WHERE Alarm_ID=@Alarm_ID";
                                string paramName = "@Alarm_ID";

                                // For an Oracle provider the table name goes unbracketed and the
                                // parameter uses the ':' prefix; other providers keep the brackets
                                // and '@'.
                                if (dhelper.DbSession.ProviderFactory.GetType().FullName.Contains("OracleClientFactory"))
                                {
                                    commandtext = @"DELETE FROM " + designTable + @" WHERE Alarm_ID=:Alarm_ID";
                                    paramName = ":Alarm_ID";
                                }

                                // Parameters are cleared before each delete so the previous
                                // control's ID is not bound again.
                                dhelper.ClearParameter();
                                dhelper.CommandText = commandtext;
                                dhelper.AddParameter(paramName, keyid);

                                dhelper.ExecuteNonQuery();

                                // The done message is shown and logged once per processed ID,
                                // whether or not the statement removed any rows.
                                string doneMsg = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_Default_SynchroData_Delete_msg2"));
                                base.ShowMsg(doneMsg);
                                DBLog(doneMsg);
                            }
                        }
                    }
                }
            }
        }
    }
}
