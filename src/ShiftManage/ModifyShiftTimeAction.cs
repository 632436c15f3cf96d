/*
 * Saves the six shift start and end times edited on the shift management form back to the shift
 * table. Run finds the same keyed query controls that the initialization action fills, formats
 * each value as a 24-hour time string, and asks the user to confirm. Only on Yes does it get the
 * current database helper and run one parameterized UPDATE. That statement sets both time columns
 * for shift ids 1, 2 and 3 through CASE expressions, so all three shifts change together.
 */
using ICSharpCode.Core;
using Zenrolor.Action.Base;
using Zenrolor.Basic;
using Zenrolor.Codd;
using Zenrolor.Controls;
using Zenrolor.Controls.Base;
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data;

namespace Zenrolor.Action.ChemicalWeighing.ShiftManage
{
    internal class ModifyShiftTimeAction : ChemicalWeighingAction, IAction
    {
        #region IAction 成员

        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            LoggingService<ModifyShiftTimeAction>.Debug("班次管理-修改班次时间...");

            // Controls come from the Query option set, matching the keys the form is loaded with.
            var dbMCControls = GetAllDbMCControlsByOption(DbOptionTypes.Query);

            IBaseControl MornStart = dbMCControls.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "morningstart").FirstOrDefault().BaseControl;
            IBaseControl MornEnd = dbMCControls.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "morningend").FirstOrDefault().BaseControl;
            IBaseControl NoonStart = dbMCControls.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "noonstart").FirstOrDefault().BaseControl;
            IBaseControl NoonEnd = dbMCControls.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "noonend").FirstOrDefault().BaseControl;
            IBaseControl NightStart = dbMCControls.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "nightstart").FirstOrDefault().BaseControl;
            IBaseControl NightEnd = dbMCControls.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "nightend").FirstOrDefault().BaseControl;

            // Convert.ToDateTime throws on text that is not a date. The format keeps only the time
            // of day, so a value at 7:05 PM becomes "19:05:00".
            string MornStartTime = Convert.ToDateTime(MornStart.MCValue).ToString("HH:mm:ss");
            string MornEndTime = Convert.ToDateTime(MornEnd.MCValue).ToString("HH:mm:ss");
            string NoonStartTime = Convert.ToDateTime(NoonStart.MCValue).ToString("HH:mm:ss");
            string NoonEndTime = Convert.ToDateTime(NoonEnd.MCValue).ToString("HH:mm:ss");
            string NightStartTime = Convert.ToDateTime(NightStart.MCValue).ToString("HH:mm:ss");
            string NightEndTime = Convert.ToDateTime(NightEnd.MCValue).ToString("HH:mm:ss");

            // With a one-character time separator the formatted text is eight characters long, so
            // Substring starts at index 0 and returns the whole string, for example "19:05:00".
            string morningStart = MornStartTime.Substring(MornStartTime.Length - 8);
            string morningEnd = MornEndTime.Substring(MornEndTime.Length - 8);
            string noonStart = NoonStartTime.Substring(NoonStartTime.Length - 8);
            string noonEnd = NoonEndTime.Substring(NoonEndTime.Length - 8);
            string nightStart = NightStartTime.Substring(NightStartTime.Length - 8);
            string nightEnd = NightEndTime.Substring(NightEndTime.Length - 8);

            string message = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_ShiftManage_ModifyShiftTimeAction_msg1"));
            // Nothing is written unless the user answers Yes. On No, the edited values stay only
            // in the controls.
            if (MessageBox.Show(message, LanguageHelper.Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                var dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Current);
                // A null helper is reported as a connection error rather than failing later on a
                // null reference.
                if (dbHelper == null)
                {
                    throw new Exception(LanguageHelper.DataBaseConnectError);
                }

                dbHelper.ClearParameter();
                dbHelper.CommandType = CommandType.Text;

                // Shift_id values 1, 2 and 3 map to morning, noon and night. The WHERE clause
                // limits the update to those rows, because any other id would receive NULL from
                // the CASE expressions.
                StringBuilder sbSql = new StringBuilder(@"UPDATE Pmt_Shiftime SET Shift_st = CASE Shift_id WHEN 1 THEN @mornStart WHEN 2 THEN @noonStart WHEN 3 THEN @nighStart END, 
                                Shift_et = CASE Shift_id WHEN 1 THEN @mornEnd WHEN 2 THEN @noonEnd WHEN 3 THEN @nighEnd END WHERE Shift_id IN (1,2,3)");
                dbHelper.CommandText = sbSql.ToString();

                // Parameter names must match the SQL placeholders exactly, including @nighStart
                // and @nighEnd for the night values. The times are bound as strings.
                dbHelper.AddParameter("@mornStart", morningStart);
                dbHelper.AddParameter("@mornEnd", morningEnd);
                dbHelper.AddParameter("@noonStart", noonStart);
                dbHelper.AddParameter("@noonEnd", noonEnd);
                dbHelper.AddParameter("@nighStart", nightStart);
                dbHelper.AddParameter("@nighEnd", nightEnd);

                dbHelper.ExecuteNonQuery();
            }
        }

        #endregion IAction 成员
    }
}
