/*
 * Tests for the production plan screen: each test seeds plan rows in a fresh `Line`, opens
 * `PptPlan`, drives its buttons and grid, and checks both the database and the grid bound to it.
 * Answers for the dialogs a click will raise are registered before the click, in the order the
 * dialogs appear. The texts those dialogs show are then read back from `line.Dialogs` in the same
 * order. The feeder test also writes a PLC value through `Zenrolor.Equips.Factory.Instance` and
 * reads it back after the screen has written it.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Zenrolor.Gui;

namespace Zenrolor.Action.ChemicalWeighing.Tests
{
    public class PptPlanTests
    {
        /// <summary>
        /// Stamped with the current time in `create_time`, so a seeded plan counts as one of
        /// today's plans.
        /// </summary>
        private static string Today { get { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); } }

        /// <summary>A plan of today in the plan table (state 0 待执行, 1 执行中, 2 已完成, 3 已终止).</summary>
        private static void Plan(Line line, string id, int order, int state, int amount = 10, int real = 0)
        {
            // Placeholders map as {0} id, {1} order, {2} state, {3} planned amount, {4} real
            // amount and {5} the timestamp; recipe, car, grid and line amounts are fixed, so tests
            // vary only what they assert on.
            line.Execute(string.Format("insert into Base_PlanInfo (plan_Id, recipe_Id, recipe_Name, plan_Amount, real_Amount, car_Amount, grid_Amount, line_Amount, plan_State, plan_Team, plan_order, run_Type, create_time) "
                + "values ('{0}', '1001', '配方A', {3}, {4}, 2, 3, 4, {2}, '1', {1}, 1, '{5}')", id, order, state, amount, real, Today));
        }

        private static DataTable Grid(Line line)
        {
            // The grid is bound to a `DataTable`, so rows are read as `DataRow`s with the column
            // names of the plan table.
            return (DataTable)line.Get<DataGridView>("dgvPlan").DataSource;
        }

        private static T Find<T>(Form form, string name) where T : Control
        {
            // Searches every nested control of the form by `Name`; `First` throws if the form has
            // no such control, which fails the test at once.
            return (T)McScreen.Descendants(form).First(c => c.Name == name);
        }

        [Fact]
        public void OpeningTheScreenListsTodaysPlansInOrderWithTheirStates()
        {
            using (var line = new Line())
            {
                // The two plans are inserted out of order so that the grid's order can only come
                // from `plan_order`.
                Plan(line, "100000002", 2, 1);
                Plan(line, "100000001", 1, 0);
                // A waiting plan from an earlier day with order 1; it must not appear, since only
                // today's plans are expected in the grid.
                line.Execute("insert into Base_PlanInfo (plan_Id, plan_State, plan_order, create_time) values ('200101001', 0, 1, '2020-01-01 08:00:00')");
                line.Open("PptPlan");
                var grid = Grid(line);
                Assert.Equal(new[] { "100000001", "100000002" }, grid.Rows.Cast<DataRow>().Select(r => (string)r["plan_Id"]));
                // States show as text: 0 becomes 待执行 and 1 becomes 执行中.
                Assert.Equal(new[] { "待执行", "执行中" }, grid.Rows.Cast<DataRow>().Select(r => (string)r["plan_State"]));
            }
        }

        [Fact]
        public void AddingAPlanSavesItForTheCurrentShiftAtTheEndOfTheList()
        {
            using (var line = new Line())
            {
                line.Execute("insert into Base_RecipeInfo (recipe_Id, recipe_Name) values ('1001', '配方A')");
                Plan(line, "100000001", 1, 0);
                line.Open("PptPlan");
                // The callback fills the add form before it is confirmed with 确定: first recipe, 12
                // planned, 3 cars.
                line.Answer("确定", f =>
                {
                    Find<ComboBox>(f, "cmbRecipe").SelectedIndex = 0;
                    Find<NumericUpDown>(f, "nudPlanAmount").Value = 12;
                    Find<NumericUpDown>(f, "nudCarAmount").Value = 3;
                });
                line.Click("btnInsertPlan");
                var row = line.Query("select * from Base_PlanInfo where plan_Id <> '100000001'").Rows[0];
                int hour = DateTime.Now.Hour;
                // Expected shift from the clock: hours 8 to 15 give "1", 16 to 23 give "2", and 0
                // to 7 give "3". At 17:00, for example, the plan is saved with team "2".
                Assert.Equal(hour >= 8 && hour < 16 ? "1" : hour >= 16 ? "2" : "3", row["plan_Team"]);
                // The existing plan's id has no prefix of today's date, so the new plan is
                // expected to be today's first, e.g. date prefix followed by 001.
                Assert.Equal(DateTime.Now.ToString("yyMMdd") + "001", row["plan_Id"]);
                Assert.Equal("配方A", row["recipe_Name"]);
                Assert.Equal(12, Convert.ToInt32(row["plan_Amount"]));
                // The one existing plan has order 1, so the new one goes to the end with order 2.
                Assert.Equal(2, Convert.ToInt32(row["plan_order"]));
                Assert.Equal(2, Grid(line).Rows.Count);
            }
        }

        [Fact]
        public void DeletingAWaitingPlanRemovesIt()
        {
            using (var line = new Line())
            {
                Plan(line, "100000001", 1, 0);
                line.Open("PptPlan");
                line.Select("dgvPlan", 0);
                // "Yes" answers the confirmation whose text, checked below, names the selected
                // plan.
                line.Answer("Yes");
                line.Click("btnDeletePlan");
                Assert.Contains("100000001", line.Dialogs[0]);
                Assert.Equal(0, Convert.ToInt32(line.Query("select count(*) from Base_PlanInfo").Rows[0][0]));
                Assert.Equal(0, Grid(line).Rows.Count);
            }
        }

        [Fact]
        public void RunningOrCompletedPlansAreNotDeleted()
        {
            using (var line = new Line())
            {
                Plan(line, "100000001", 1, 1);
                Plan(line, "100000002", 2, 2);
                line.Open("PptPlan");
                // One OK for each of the two refusal dialogs, one per delete click.
                line.Answer("OK");
                line.Answer("OK");
                line.Select("dgvPlan", 0);
                line.Click("btnDeletePlan");
                line.Select("dgvPlan", 1);
                line.Click("btnDeletePlan");
                // The running plan is refused with a text containing 不能删除; the completed plan's
                // refusal names its id.
                Assert.Contains("不能删除", line.Dialogs[0]);
                Assert.Contains("100000002", line.Dialogs[1]);
                Assert.Equal(2, Convert.ToInt32(line.Query("select count(*) from Base_PlanInfo").Rows[0][0]));
            }
        }

        [Fact]
        public void MovingAPlanUpOrDownSwapsItWithItsNeighbour()
        {
            using (var line = new Line())
            {
                Plan(line, "100000001", 1, 0);
                Plan(line, "100000002", 2, 0);
                Plan(line, "100000003", 3, 0);
                line.Open("PptPlan");
                line.Select("dgvPlan", 2);
                line.Click("btnMoveUp");
                // Moving the third row up swaps it with the second: 1,2,3 becomes 1,3,2, and
                // moving the first down then gives 3,1,2.
                Assert.Equal(new[] { "100000001", "100000003", "100000002" }, Grid(line).Rows.Cast<DataRow>().Select(r => (string)r["plan_Id"]));
                line.Select("dgvPlan", 0);
                line.Click("btnMoveDown");
                Assert.Equal(new[] { "100000003", "100000001", "100000002" }, Grid(line).Rows.Cast<DataRow>().Select(r => (string)r["plan_Id"]));
                // a culture whose times do not start with the short date (2026. 12. 11.)
                var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("hu-HU");
                try
                {
                    line.Select("dgvPlan", 1);
                    line.Click("btnMoveUp");
                }
                finally
                {
                    // Restored in `finally` so a failing click does not leave the Hungarian
                    // culture on the test thread.
                    System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                }
                // Moving the second row up under that culture still swaps it with the first: 3,1,2
                // becomes 1,3,2.
                Assert.Equal(new[] { "100000001", "100000003", "100000002" }, Grid(line).Rows.Cast<DataRow>().Select(r => (string)r["plan_Id"]));
            }
        }

        [Fact]
        public void MovingTheFirstPlanUpIsRefusedEvenAfterADelete()
        {
            using (var line = new Line())
            {
                // Orders start at 2 with no plan at order 1, as after deleting the first plan, so
                // being first in the list must be judged by position and not by an order value of
                // 1.
                Plan(line, "100000002", 2, 0);
                Plan(line, "100000003", 3, 0);
                line.Open("PptPlan");
                line.Answer("OK");
                line.Select("dgvPlan", 0);
                line.Click("btnMoveUp");
                Assert.Contains("不能上移", line.Dialogs[0]);
                // The refused plan keeps order 2.
                Assert.Equal(2, Convert.ToInt32(line.Query("select plan_order from Base_PlanInfo where plan_Id = '100000002'").Rows[0][0]));
            }
        }

        [Fact]
        public void StoppingAPlanMarksItTerminated()
        {
            using (var line = new Line())
            {
                Plan(line, "100000001", 1, 0);
                line.Open("PptPlan");
                line.Select("dgvPlan", 0);
                line.Answer("Yes");
                line.Click("btnStopPlan");
                Assert.Equal(3, Convert.ToInt32(line.Query("select plan_State from Base_PlanInfo").Rows[0][0]));
                Assert.Equal("已终止", Grid(line).Rows[0]["plan_State"]);
            }
        }

        [Fact]
        public void TheProductionPlanWindowListsTheDaysPlans()
        {
            using (var line = new Line())
            {
                // A completed plan with 10 planned and 10 done gives the totals checked in the
                // window's label.
                Plan(line, "100000001", 1, 2, 10, 10);
                line.Open("PptPlan");
                string total = null;
                // The window is answered with "-" and its callback only reads the summary label
                // before the window closes.
                line.Answer("-", f => total = Find<Label>(f, "lblTotal").Text);
                line.Click("btnProPlanView");
                Assert.Equal("计划1个，计划数合计10，完成数合计10", total);
            }
        }
            [Fact]
        public void FeederBinParametersAreReadFromThePlcAndWrittenBack()
        {
            using (var line = new Line("PptPlan"))
            {
                // the code reads Application.StartupPath\Data\MCProject\PlcSchema.xml: under the test host that is the host's folder
                string schema = Path.Combine(Application.StartupPath, "Data", "MCProject", "PlcSchema.xml");
                Directory.CreateDirectory(Path.GetDirectoryName(schema));
                // The copy overwrites any schema left by an earlier run.
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "MCProject", "PlcSchema.xml"), schema, true);
                // Seeds 19 words: index 0 is 5, index 7 is 100, index 16 is 2, and the rest are as
                // listed.
                Zenrolor.Equips.Factory.Instance.SetValue("FeederParameter2Data", "5,0,0,0,0,0,0,100,10,0,0,3,50,5,0,0,2,0,0");
                decimal shownHighMax = 0;
                line.Answer("确定", f =>
                {
                    // The value shown before editing is captured to prove the form read word 7
                    // (100) from the PLC.
                    shownHighMax = Find<NumericUpDown>(f, "numericUpDown_HighMax").Value;
                    Find<NumericUpDown>(f, "numericUpDown_HighMax").Value = 120;
                    Find<NumericUpDown>(f, "numericUpDown_SmallF").Value = 4;
                });
                // OK closes the success dialog shown after the write.
                line.Answer("OK");
                line.Click("btnFeeder2");
                int[] words;
                Zenrolor.Equips.Factory.Instance.ReadByRunName("FeederParameter2Data", out words);
                Assert.Equal(100, shownHighMax);
                // The first recorded dialog is the settings form answered with 确定 above, and the
                // second is the success message.
                Assert.StartsWith("2号料仓参数设置", line.Dialogs[0]);
                Assert.Contains("料仓参数下传成功", line.Dialogs[1]);
                // Only the edited fields change: word 7 becomes 120 and word 16 becomes 4, while
                // words 0, 8, 11, 12 and 13 keep their seeded 5, 10, 3, 50 and 5.
                Assert.Equal(new[] { 5, 120, 10, 3, 50, 5, 4 }, new[] { words[0], words[7], words[8], words[11], words[12], words[13], words[16] });
            }
        }
    }
}
