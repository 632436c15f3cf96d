/*
 * Filters the alarm parameter grid by criteria taken from FrmInsert in query mode. It builds a
 * parameterised SELECT on Pmt_Alarm, runs it on the local database and binds the result to the
 * "Pmt_Alarm" grid. Text criteria match as substrings, while PLC, word and bit must match exactly.
 * Each criterion is used only when it has been set.
 */
using ICSharpCode.Core;
using Zenrolor.Action.Base;
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;
using Zenrolor.Controls.Default;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Linq;

namespace Zenrolor.Action.ChemicalWeighing.Alarm.PmtAlarm
{
    /// <summary>
    /// 报警参数-查询.
    /// </summary>
    public class SelectAction : ChemicalWeighingAction, IAction
    {
        /// <summary>
        /// 报警参数-查询.
        /// </summary>
        /// <param name="runtime">参数.</param>
        public void Run(RuntimeParameter runtime)
        {
            this.RunIni(runtime);
            LoggingService<SelectAction>.Debug("报警参数-查询...");
            // Opens the insert form in query mode, and its fields are read as filter values.
            FrmInsert frm = new FrmInsert(ActionType.Query);
            DialogResult dlgr = frm.ShowDialog();
            if (dlgr == DialogResult.OK)
            {
                DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Local);
                dbHelper.ClearParameter();
                dbHelper.CommandType = CommandType.Text;
                // "1=1" lets every criterion be appended as " AND ..." whichever ones are present.
                StringBuilder sqlBuilder = new StringBuilder("SELECT * FROM Pmt_Alarm WHERE 1=1");
                // The placeholder item from the PLC combo box means no PLC filter.
                if (frm.AlarmPLC != LanguageHelper.PleaseSelect)
                {
                    sqlBuilder.Append(" AND Alarm_PLC = @AlarmPLC");
                    dbHelper.AddParameter("@AlarmPLC", frm.AlarmPLC);
                }
                if (!string.IsNullOrEmpty(frm.AlarmBlock))
                {
                    sqlBuilder.Append(" AND Alarm_Block like @AlarmBlock");
                    // Wrapping the value in % matches it anywhere in the column, so "DB1" matches
                    // any block containing DB1.
                    dbHelper.AddParameter("@AlarmBlock", "%" + frm.AlarmBlock + "%");
                }
                if (!string.IsNullOrEmpty(frm.AlarmName))
                {
                    sqlBuilder.Append(" AND Alarm_Cn_Info like @AlarmName");
                    dbHelper.AddParameter("@AlarmName", "%" + frm.AlarmName + "%");
                }
                if (!string.IsNullOrEmpty(frm.AlarmCode))
                {
                    sqlBuilder.Append(" AND Alarm_ID like @AlarmCode");
                    dbHelper.AddParameter("@AlarmCode", "%" + frm.AlarmCode + "%");
                }
                if (!string.IsNullOrEmpty(frm.AlarmPosition))
                {
                    sqlBuilder.Append(" AND Alarm_Other_Info like @AlarmPosition");
                    dbHelper.AddParameter("@AlarmPosition", "%" + frm.AlarmPosition + "%");
                }
                // A negative word address skips this filter, and the same holds for the bit below.
                if (frm.AlarmAddress >= 0)
                {
                    sqlBuilder.Append(" AND Alarm_Word = @AlarmAddress");
                    dbHelper.AddParameter("@AlarmAddress", frm.AlarmAddress);
                }

                if (frm.AlarmBit >= 0)
                {
                    sqlBuilder.Append(" AND Alarm_Bit = @AlarmBit");
                    dbHelper.AddParameter("@AlarmBit", frm.AlarmBit);
                }

                // Results are sorted by PLC, block, word and bit.
                sqlBuilder.Append(" ORDER BY Alarm_PLC, Alarm_Block, Alarm_Word, Alarm_Bit");
                dbHelper.CommandText = sqlBuilder.ToString();

                DataTable data = dbHelper.ToDataTable();

                DbMCControl dc = GetDbMCControlByKey(DataSourceFactory.MCDbType.Local, "Pmt_Alarm").FirstOrDefault();
                // If the grid is missing or is not a DataGridView, the query result is discarded
                // and IsReturn is set to false.
                if (dc == null || !(dc.BaseControl is DataGridView))
                {
                    LoggingService<InsertAction>.Warn("报警参数-查询-缺少报警参数DataGridView控件...");
                    runtime.IsReturn = false;
                    return;
                }

                dc.BaseControl.BindDataSource = null;
                dc.BaseControl.BindDataSource = data;
            }

        }
    }
}
