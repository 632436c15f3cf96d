/*
 * Keeps a grid's selected row index in a form control keyed "SelectRowIndexControl" so later
 * actions can read it back through Index. The two-argument constructor scans the controls bound to
 * the given data source. For each DataGridView it stores the first selected row's index, or 0 if
 * no row is selected, and a later grid overwrites an earlier one. The one-argument constructor
 * only initialises, which lets Index be read.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Zenrolor.Action.Base;
using Zenrolor.Controls.Base;

namespace Zenrolor.Action.ChemicalWeighing.Alarm.PmtAlarm
{
    /// <summary>
    /// 记录最后操作的行.
    /// </summary>
    public class LastActionRow : DatabaseAction
    {
        public LastActionRow(RuntimeParameter runtime, DbMCSource dbsource)
        {
            base.RunIni(runtime);
            List<DbMCControl> controls = base.GetAllDbMCControls();
            foreach (DbMCControl control in controls)
            {
                // Skips controls with no data source, or with a different DbMCKey, and controls
                // that are not grids.
                if (control.DbMCSource == null || control.DbMCSource.DbMCKey != dbsource.DbMCKey)
                    continue;
                DataGridView grid = control.BaseControl as DataGridView;
                if (grid == null)
                    continue;
                if (grid.SelectedRows.Count > 0)
                {
                    Index = grid.SelectedRows[0].Index;
                }
                else
                {
                    Index = 0;
                }
            }
        }

        public LastActionRow(RuntimeParameter runtime)
        {
            base.RunIni(runtime);
        }

        /// <summary>
        /// Returns 0 when the control is missing or its value does not parse as an integer. The
        /// setter does nothing when the control is missing.
        /// </summary>
        public int Index
        {
            get
            {
                int index = 0;
                IBaseControl control = base.GetMCControlByKey("SelectRowIndexControl").FirstOrDefault();
                if (control != null)
                {
                    int.TryParse(control.MCValue.ToString(), out index);
                }
                return index;
            }
            private set
            {
                IBaseControl control = base.GetMCControlByKey("SelectRowIndexControl").FirstOrDefault();
                if (control != null)
                {
                    control.MCValue = value.ToString();
                }
            }
        }
    }
}
