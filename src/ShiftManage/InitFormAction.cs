/*
 * Fills the shift management form's six time controls from the shift table when the form is
 * initialized. Run reads every row of Pmt_Shiftime through the current data source, finds the
 * query controls by key, and copies the start and end times from the first three rows into them.
 * Row position decides which shift each control receives, so the query must return at least three
 * rows in morning, noon, night order.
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
    internal class InitFormAction : ChemicalWeighingAction, IAction
    {
        #region IAction 成员

        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            LoggingService<InitFormAction>.Debug("班次管理-窗体初始化...");

            var dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Current);
            // Clears any parameters left on the helper so that none are sent with this
            // parameterless query.
            dbHelper.ClearParameter();

            StringBuilder sbSql = new StringBuilder(@"SELECT * FROM Pmt_Shiftime");

            dbHelper.CommandText = sbSql.ToString();
            dbHelper.CommandType = CommandType.Text;
            // The columns are read by position below: index 2 is the start time and index 3 is the
            // end time of each shift.
            DataTable dt = dbHelper.ToDataTable();

            var dbMCControls = GetAllDbMCControlsByOption(DbOptionTypes.Query);

            // Each lookup matches MCKey case-insensitively by lowercasing it. If a control is
            // missing, FirstOrDefault returns null and the .BaseControl access throws.
            IBaseControl MornStart = dbMCControls.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "morningstart").FirstOrDefault().BaseControl;
            IBaseControl MornEnd = dbMCControls.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "morningend").FirstOrDefault().BaseControl;
            IBaseControl NoonStart = dbMCControls.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "noonstart").FirstOrDefault().BaseControl;
            IBaseControl NoonEnd = dbMCControls.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "noonend").FirstOrDefault().BaseControl;
            IBaseControl NightStart = dbMCControls.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "nightstart").FirstOrDefault().BaseControl;
            IBaseControl NightEnd = dbMCControls.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "nightend").FirstOrDefault().BaseControl;

            // DateTime.Parse reads the cell text in the current culture. Fewer than three rows
            // makes the Rows index throw, and a DBNull cell becomes an empty string, which Parse
            // rejects.
            MornStart.MCValue = DateTime.Parse(dt.Rows[0][2].ToString());
            MornEnd.MCValue = DateTime.Parse(dt.Rows[0][3].ToString());
            NoonStart.MCValue = DateTime.Parse(dt.Rows[1][2].ToString());
            NoonEnd.MCValue = DateTime.Parse(dt.Rows[1][3].ToString());
            NightStart.MCValue = DateTime.Parse(dt.Rows[2][2].ToString());
            NightEnd.MCValue = DateTime.Parse(dt.Rows[2][3].ToString());
        }

        #endregion IAction 成员
    }
}
