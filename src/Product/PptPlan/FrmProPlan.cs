/*
 * Shows the production plans created on a chosen date in a read-only grid, with a summary line of
 * plan count and totals. The constructor builds every control in code and wires both the form's
 * Load event and the query button to LoadData, so the grid fills on opening and again on each
 * query. LoadData reads the Local data source directly, binds the resulting table to the grid,
 * then sums two columns of that same table for the label.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;

namespace Zenrolor.Action.ChemicalWeighing.Product.PptPlan
{
    /// <summary>
    /// 生产计划窗口：按日期查看计划及完成情况
    /// </summary>
    public class FrmProPlan : Form
    {
        private DateTimePicker dtpPlanDate;
        private Button btnQuery;
        private DataGridView dgvProPlan;
        private Label lblTotal;

        public FrmProPlan()
        {
            this.Text = "生产计划";
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(900, 500);

            this.Controls.Add(new Label { Text = "计划日期：", Location = new Point(10, 14), Size = new Size(75, 20) });
            dtpPlanDate = new DateTimePicker { Name = "dtpPlanDate", Location = new Point(90, 10), Size = new Size(150, 24), Format = DateTimePickerFormat.Short };
            btnQuery = new Button { Name = "btnQuery", Text = "查询", Location = new Point(255, 8), Size = new Size(80, 28) };
            lblTotal = new Label { Name = "lblTotal", Location = new Point(350, 14), Size = new Size(530, 20) };
            dgvProPlan = new DataGridView
            {
                Name = "dgvProPlan",
                Location = new Point(10, 45),
                Size = new Size(880, 445),
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect
            };
            PlanHelper.SetDataGridViewStyle(dgvProPlan);
            // Re-running the query uses whatever date is in the picker at click time.
            btnQuery.Click += (sender, e) => LoadData();
            this.Controls.AddRange(new Control[] { dtpPlanDate, btnQuery, lblTotal, dgvProPlan });
            // On first load the picker still holds its default value, so the first query uses that
            // date.
            this.Load += (sender, e) => LoadData();
        }

        /// <summary>
        /// 查询所选日期的计划
        /// </summary>
        private void LoadData()
        {
            // A missing helper throws out of the Load or Click handler rather than showing an
            // empty grid.
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Local);
            if (dbHelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }
            dbHelper.CommandType = CommandType.Text;
            dbHelper.ClearParameter();
            // Columns get Chinese aliases that become the grid headers. The CASE turns state codes
            // 0–3 into text and yields null for any other code. The left join keeps plans whose
            // team has no matching shift row, with an empty shift name.
            dbHelper.CommandText = "select A.plan_order as 序号, A.plan_Id as 计划号, A.recipe_Name as 配方名称, A.plan_Amount as 计划数, A.real_Amount as 完成数, "
                + "case A.plan_State when 0 then '待执行' when 1 then '执行中' when 2 then '已完成' when 3 then '已终止' end as 状态, "
                + "B.Shift_name as 班次, A.plan_beginTime as 开始时间, A.plan_endTime as 结束时间 "
                + "from Base_PlanInfo A left join Pmt_Shiftime B on A.plan_Team = B.Shift_id "
                + "where convert(varchar(10), A.create_time, 23) = @planDate order by A.plan_order";
            // Style 23 in the SQL converts create_time to yyyy-MM-dd, so the parameter must use
            // the same format for the string comparison to match.
            dbHelper.AddParameter("@planDate", dtpPlanDate.Value.ToString("yyyy-MM-dd"));
            DataTable dt = dbHelper.ToDataTable();
            dgvProPlan.DataSource = dt;

            // The totals must read the aliased column names, not the table's own names. For
            // example, rows with 10/8 and 5/5 give 计划数合计15 and 完成数合计13.
            int planTotal = 0, realTotal = 0;
            foreach (DataRow dr in dt.Rows)
            {
                planTotal += DataProcessor.RowValue(dr, "计划数", 0);
                realTotal += DataProcessor.RowValue(dr, "完成数", 0);
            }
            lblTotal.Text = string.Format("计划{0}个，计划数合计{1}，完成数合计{2}", dt.Rows.Count, planTotal, realTotal);
        }
    }
}
