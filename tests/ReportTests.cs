/*
 * Exercises the production report, production analysis, material statistics and barcode log
 * screens against one seeded data set. Tests query through the screens' buttons and read the
 * grids' bound DataTables with Table and Column; for exports they queue a Save answer that types a
 * fresh temp .xls path, then read the file back with NPOI through Sheet and Cell. Several tests
 * add a row at 23:59:30 today to prove the default period's end is inclusive to the second. All
 * seeded times are written as yyyy-MM-dd HH:mm:ss strings built from Today and Yesterday.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;
using Zenrolor.Controls.Default;
using Zenrolor.Gui;

namespace Zenrolor.Action.ChemicalWeighing.Tests
{
    /// <summary>生产报表、物料统计、生产分析、条码扫描记录：今天的计划、批次与称量记录，昨天的一条作对照。</summary>
    public class ReportTests
    {
        /// <summary>
        /// Computed once when the class loads and used both to build seed timestamps and to spell
        /// expected cells.
        /// </summary>
        private static readonly string Today = DateTime.Today.ToString("yyyy-MM-dd");
        private static readonly string Yesterday = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");

        /// <summary>
        /// P1 (配方A, team 1, state 2) has two saved batches and one analysis lot; P2 (配方B, team 1)
        /// has no batches; P3 (配方A, team 2) has one lot; P0 is yesterday's and must drop out of
        /// every today-only query. P1 and P3 each weigh M1 and M2.
        /// </summary>
        private static Line Seeded()
        {
            var line = new Line();
            line.Execute("insert into Base_RecipeInfo (recipe_Id, recipe_Name) values ('1', '配方A'), ('2', '配方B')");
            line.Execute("insert into Base_MaterialInfo (material_Id, material_Name) values ('M1', 'VCC'), ('M2', 'GFA')");
            line.Execute("insert into Base_PlanInfo (plan_Id, recipe_Id, recipe_Name, plan_Amount, real_Amount, plan_State, plan_Team, plan_beginTime, plan_endTime) values " +
                "('P1', '1', '配方A', 2, 2, 2, '1', '" + Today + " 08:10:00', '" + Today + " 09:00:00'), " +
                "('P2', '2', '配方B', 5, 1, 1, '1', '" + Today + " 10:00:00', null), " +
                "('P3', '1', '配方A', 3, 0, 0, '2', '" + Today + " 16:30:00', null), " +
                "('P0', '1', '配方A', 1, 1, 2, '1', '" + Yesterday + " 08:00:00', '" + Yesterday + " 09:00:00')");
            line.Execute("insert into Record_SaveDataInfo (PlanId, SaveFinishedNum, SaveCol, Record_Time, SaveVCCSet, SaveVCCAct, SaveGFASet, SaveGFAAct, Save3thSet, Save3thAct, " +
                "SaveVCC2thSet, SaveVCC2thAct, SaveGFA2thSet, SaveGFA2thAct, SaveSpeed1, SaveSpeed2, SaveTime) values " +
                "('P1', 1, 3, '" + Today + " 08:20:00', 10, 10.5, 20, 19.5, 5, 5, 1, 1.5, 2, 2.5, 30, 40, 60), " +
                "('P1', 2, 4, '" + Today + " 08:40:00', 10, 9.5, 20, 20.5, 5, 6, 1, 0.5, 2, 1.5, 30, 40, 80)");
            // 生产分析：配方A 两个计划，每车两种物料
            line.Execute("insert into LR_plan (Plan_Id, Recipe_Name, Start_Date) values ('P1', '配方A', '" + Today + " 08:10:00'), ('P3', '配方A', '" + Today + " 16:30:00'), ('P0', '配方A', '" + Yesterday + " 08:00:00')");
            line.Execute("insert into LR_recipe (Plan_id, Weight_ID, Material_Code, Material_Name, Set_Weight, Set_Error) values ('P1', 1, 'M1', 'VCC', 10, 0.5), ('P1', 2, 'M2', 'GFA', 20, 1)");
            line.Execute("insert into LR_lot (Plan_id, Serial_Num, Prd_date, Real_weight, Real_Error, Waste_Time, Net_Weight) values " +
                "('P1', 1, '" + Today + " 08:20:00', 30.5, 0.5, 70, 1.25), ('P3', 1, '" + Today + " 16:40:00', 29, -1, 90, 1.5)");
            line.Execute("insert into LR_weigh (Plan_id, Serial_Num, Weight_ID, Material_Code, Real_Weight, Real_Error, Waste_Time, Weight_Time, Recipe_code) values " +
                "('P1', 1, 1, 'M1', 10.5, 0.5, 30, '" + Today + " 08:15:00', '1'), ('P1', 1, 2, 'M2', 20, 0, 40, '" + Today + " 08:18:00', '1'), " +
                "('P3', 1, 1, 'M1', 9, -1, 50, '" + Today + " 16:35:00', '1'), ('P3', 1, 2, 'M2', 20, 0, 40, '" + Today + " 16:38:00', '1'), " +
                "('P0', 1, 1, 'M1', 99, 0, 10, '" + Yesterday + " 08:15:00', '1')");
            return line;
        }

        private static DataTable Table(Line line, string grid) { return (DataTable)line.Get<DataGridView>(grid).DataSource; }

        /// <summary>
        /// Converts with the invariant culture so decimals read as "10.5" whatever the thread
        /// culture; DBNull becomes the empty string, which is how the summary rows' blank cells
        /// compare.
        /// </summary>
        private static string[] Column(DataTable t, string name) { return t.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[name], System.Globalization.CultureInfo.InvariantCulture)).ToArray(); }

        /// <summary>点一下计划表的一行（宿主把行点击绑定到 CellClick）。</summary>
        private static void ClickRow(Line line, string grid, int row)
        {
            // Select alone does not raise CellClick, so the protected OnCellClick is invoked by
            // reflection for column 0 of the row to run the screen's row handler.
            var g = line.Select(grid, row);
            typeof(DataGridView).GetMethod("OnCellClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(g, new object[] { new DataGridViewCellEventArgs(0, row) });
            // Lets queued window messages run before the test reads the batch grid.
            Application.DoEvents();
        }

        /// <summary>保存对话框：填文件名，按 Save。</summary>
        private static string SaveAs(Line line)
        {
            // A fresh name per call, so two exports in one test write distinct files.
            string path = Path.Combine(Path.GetTempPath(), "report-" + Guid.NewGuid().ToString("N") + ".xls");
            // Sets the text of the last descendant whose type is exactly ComboBox, passing over
            // derived combo box types in the dialog.
            line.Answer("Save", f => McScreen.Descendants(f).OfType<ComboBox>().Last(c => c.GetType() == typeof(ComboBox)).Text = path);
            return path;
        }

        private static ISheet Sheet(string path)
        {
            using (var stream = File.OpenRead(path)) return new HSSFWorkbook(stream).GetSheetAt(0);
        }

        private static string Cell(ISheet sheet, int row, int col)
        {
            // Row and column are 1-based as in a spreadsheet; a missing row or cell gives null
            // instead of throwing.
            var cell = sheet.GetRow(row - 1)?.GetCell(col - 1);
            // Formats with the invariant culture, so the text is what the cell displays, e.g.
            // "1.5" or "140".
            return cell == null ? null : new DataFormatter(System.Globalization.CultureInfo.InvariantCulture).FormatCellValue(cell);
        }

        [Fact]
        public void ProductionReportOpensOnTheWholeOfToday()
        {
            using (var line = new Line("ProductionReport"))
            {
                // The default period runs from the first to the last second of the day.
                Assert.Equal("00:00:00", line.Get<DateTimePicker>("dtpStartTime").Value.ToString("HH:mm:ss"));
                Assert.Equal("23:59:59", line.Get<DateTimePicker>("dtpEndTime").Value.ToString("HH:mm:ss"));
            }
        }

        [Fact]
        public void ProductionReportListsThePlansOfThePeriodRecipeAndShift()
        {
            using (var line = Seeded())
            {
                // P4 starts 30 seconds before the default end, to check that the end is inclusive.
                line.Execute("insert into Base_PlanInfo (plan_Id, recipe_Id, recipe_Name, plan_Amount, real_Amount, plan_State, plan_Team, plan_beginTime) values ('P4', '2', '配方B', 1, 0, 0, '2', '" + Today + " 23:59:30')");
                line.Open("ProductionReport");
                line.Click("btnSelectPlan");
                // The default query takes today's four plans, latest first, and leaves out
                // yesterday's P0.
                Assert.Equal(new[] { "P4", "P3", "P2", "P1" }, Column(Table(line, "dgvPlan"), "plan_Id"));
                line.Get<ComboBox>("cmbRecipe").SelectedValue = "配方A";
                line.Get<ComboBox>("cmbShift").SelectedValue = "早";
                line.Click("btnSelectPlan");
                var plans = Table(line, "dgvPlan");
                // Of the 配方A plans only P1 is team 1, which shift 早 selects; P3 is team 2 and P4
                // is 配方B.
                Assert.Equal(new[] { "P1" }, Column(plans, "plan_Id"));
                Assert.Equal("已完成", plans.Rows[0]["plan_State"]);
                Assert.Equal("计划班组", line.Get<DataGridView>("dgvPlan").Columns["Shift_Name"].HeaderText);
            }
        }

        [Fact]
        public void SelectingAPlanShowsItsBatchesWithMaxMinAverageAndSum()
        {
            using (var line = Seeded())
            {
                line.Open("ProductionReport");
                line.Click("btnSelectPlan");
                // Without P4 the grid lists P3, P2, P1, so row 2 is P1 with its two batches.
                ClickRow(line, "dgvPlan", 2);
                var batches = (DataTable)line.Get<MultiColHeaderDgv>("MultiColHeaderDgvRecord").DataSource;
                // Two batch rows are followed by four summary rows with no batch number: maximum,
                // minimum, average and sum.
                Assert.Equal(new[] { "1", "2", "", "", "", "" }, Column(batches, "车数"));
                Assert.Equal("最大值|最小值|平均值|合计", string.Join("|", Column(batches, "记录时间").Skip(2)));
                // From SaveVCCAct 10.5 and 9.5: max 10.5, min 9.5, average 10.0, sum 20.0.
                Assert.Equal(new[] { "10.5", "9.5", "10.5", "9.5", "10.0", "20.0" }, Column(batches, "罐A实配"));
                // From SaveTime 60 and 80: max 80, min 60, average 70, sum 140.
                Assert.Equal(new[] { "60", "80", "80", "60", "70", "140" }, Column(batches, "混料运行时间"));
                // 记录时间为空的批次也列出
                line.Execute("insert into Record_SaveDataInfo (PlanId, SaveFinishedNum, SaveCol, SaveVCCAct) values ('P2', 1, 3, 7.5)");
                // Row 1 is P2; its single batch of 7.5 is also its max, min, average and sum,
                // giving five values.
                ClickRow(line, "dgvPlan", 1);
                batches = (DataTable)line.Get<MultiColHeaderDgv>("MultiColHeaderDgvRecord").DataSource;
                Assert.Equal(new[] { "7.5", "7.5", "7.5", "7.5", "7.5" }, Column(batches, "罐A实配"));
            }
        }

        [Fact]
        public void ProductionReportExportWritesThePlanAndItsBatchesUnderTheirOwnHeaders()
        {
            using (var line = Seeded())
            {
                line.Open("ProductionReport");
                line.Click("btnSelectPlan");
                ClickRow(line, "dgvPlan", 2);
                // Dialogs[0] is the save dialog and Dialogs[1] the success message.
                string path = SaveAs(line);
                line.Answer("OK");
                line.Click("btnExport");
                Assert.Contains("生产报表导出成功！", line.Dialogs[1]);
                var sheet = Sheet(path);
                // Row 2 holds the plan's first six fields; row 3 carries the batch headers,
                // including the second-dose columns and the mixer time in column 16.
                Assert.Equal("P1|配方A|2|2|已完成|" + Today + " 08:10:00", string.Join("|", Enumerable.Range(1, 6).Select(c => Cell(sheet, 2, c))));
                Assert.Equal("罐A二次应配", Cell(sheet, 3, 10));
                Assert.Equal("罐B二次实配", Cell(sheet, 3, 13));
                Assert.Equal("混合机运行时间", Cell(sheet, 3, 16));
                // Row 4 is P1's first batch: SaveVCC2thAct 1.5 in column 11 and SaveTime 60 in
                // column 16.
                Assert.Equal("1.5", Cell(sheet, 4, 11));
                Assert.Equal("60", Cell(sheet, 4, 16));
                // Batches fill rows 4 and 5 and the max, min and average rows 6 to 8, so the sum
                // sits on row 9: 60 + 80 = 140.
                Assert.Equal("合计", Cell(sheet, 9, 3));
                Assert.Equal("140", Cell(sheet, 9, 16));
                // 查询期间没有计划，未选计划就导出
                line.Get<DateTimePicker>("dtpStartDate").Value = DateTime.Today.AddDays(1);
                line.Click("btnSelectPlan");
                line.Answer("OK");
                line.Click("btnExport");
                Assert.Contains("请选择一条要导出的计划", line.Dialogs[2]);
            }
        }

        [Fact]
        public void ProductionAnalysisOpensOnTheWholeOfToday()
        {
            using (var line = new Line("ProductionAnalysisReport"))
            {
                Assert.Equal("00:00:00", line.Get<DateTimePicker>("dtpStartTime").Value.ToString("HH:mm:ss"));
                Assert.Equal("23:59:59", line.Get<DateTimePicker>("dtpEndTime").Value.ToString("HH:mm:ss"));
            }
        }

        [Fact]
        public void ProductionAnalysisShowsEveryBatchOfTheRecipeUnderGroupedHeaders()
        {
            using (var line = Seeded())
            {
                line.Open("ProductionAnalysisReport");
                line.Get<ComboBox>("cmbRecipe").SelectedValue = "配方A";
                line.Click("btnSelectAnalysis");
                var grid = line.Get<MultiColHeaderDgv>("MultiColHeaderDgvAnalysis");
                Assert.Equal(new[] { "物料", "VCC", "GFA", "加和重量", "检量重量" }, grid.myColHeaderTreeView.Nodes.Cast<System.Windows.Forms.TreeNode>().Select(n => n.Text));
                Assert.Equal(2, grid.iNodeLevels);
                Assert.Equal("序号|检量时间|重量(kg)|误差(kg)|时间(s)", string.Join("|", grid.Columns.Cast<DataGridViewColumn>().Take(5).Select(c => c.HeaderText)));
                var t = (DataTable)grid.DataSource;
                // Both lots have Serial_Num 1 in LR_lot, yet the rows are numbered 1 and 2 across
                // P1 and P3; P0 does not appear.
                Assert.Equal(new[] { "1", "2", "", "", "", "" }, Column(t, "Serial_Num"));
                // VCC weights 10.5 (P1) and 9 (P3): max 10.5, min 9, average 9.75, sum 19.5; P0's
                // 99 would change all four.
                Assert.Equal(new[] { "10.5", "9", "10.5", "9", "9.75", "19.5" }, Column(t, "Set_Weight1"));
                // Errors 0.5 and -1 give max 0.5, min -1, average -0.25 and sum -0.5.
                Assert.Equal(new[] { "0.5", "-1", "0.5", "-1", "-0.25", "-0.5" }, Column(t, "SumSet_Error"));
                Assert.Equal(new[] { "0.5", "-1" }, Column(t, "CheckSet_Error").Take(2));
            }
        }

        [Fact]
        public void ProductionAnalysisTakesAPlanStartedInThePeriodsLastMinute()
        {
            using (var line = Seeded())
            {
                // Moves P3 to 30 seconds before the default end; it must still be found, keeping
                // two numbered rows.
                line.Execute("update LR_plan set Start_Date = '" + Today + " 23:59:30' where Plan_Id = 'P3'");
                line.Open("ProductionAnalysisReport");
                line.Get<ComboBox>("cmbRecipe").SelectedValue = "配方A";
                line.Click("btnSelectAnalysis");
                Assert.Equal(new[] { "1", "2", "", "", "", "" }, Column((DataTable)line.Get<MultiColHeaderDgv>("MultiColHeaderDgvAnalysis").DataSource, "Serial_Num"));
            }
        }

        [Fact]
        public void ProductionAnalysisOfAPeriodWithNoPlansSaysSo()
        {
            using (var line = Seeded())
            {
                line.Open("ProductionAnalysisReport");
                // 配方B has no LR_plan row, so the query finds nothing.
                line.Get<ComboBox>("cmbRecipe").SelectedValue = "配方B";
                line.Answer("OK");
                line.Click("btnSelectAnalysis");
                // Single also proves the empty query raised exactly one dialog.
                Assert.Contains("未查询到该时间段的配方计划信息", line.Dialogs.Single());
                // The grid is left unbound rather than showing an empty table.
                Assert.Null(line.Get<MultiColHeaderDgv>("MultiColHeaderDgvAnalysis").DataSource);
                line.Answer("OK");
                line.Click("btnExport");
                // Export without analysis data gives the same message, with no save dialog before
                // it.
                Assert.Contains("未查询到该时间段的配方计划信息", line.Dialogs[1]);
            }
        }

        [Fact]
        public void ProductionAnalysisExportWritesTheGroupedHeadersAndTheFigures()
        {
            using (var line = Seeded())
            {
                line.Open("ProductionAnalysisReport");
                line.Get<ComboBox>("cmbRecipe").SelectedValue = "配方A";
                line.Click("btnSelectAnalysis");
                string path = SaveAs(line);
                line.Answer("OK");
                line.Click("btnExport");
                Assert.Contains("生产分析报表导出成功！", line.Dialogs[1]);
                var sheet = Sheet(path);
                Assert.Equal("配方名|配方A", Cell(sheet, 1, 1) + "|" + Cell(sheet, 1, 2));
                // Group headers start at columns 1, 3, 6, 9 and 12; the sheet holds five merged
                // regions, one count per group header.
                Assert.Equal("物料|VCC|GFA|加和重量|检量重量", string.Join("|", new[] { 1, 3, 6, 9, 12 }.Select(c => Cell(sheet, 2, c))));
                Assert.Equal(5, sheet.NumMergedRegions);
                // Row 3 carries VCC's set weight 10 and set error 0.5 beneath its group.
                Assert.Equal("车次|检量时间|10|0.5|T(s)", string.Join("|", Enumerable.Range(1, 5).Select(c => Cell(sheet, 3, c))));
                // Row 5 is the second batch, P3's lot: lot time 16:40, VCC weight 9, error -1 and
                // weigh time 50.
                Assert.Equal("2|" + Today + " 16:40:00|9|-1|50", string.Join("|", Enumerable.Range(1, 5).Select(c => Cell(sheet, 5, c))));
                // The sum row 9 follows two batches and three statistic rows: 10.5 + 9 = 19.5.
                Assert.Equal("合计|19.5", Cell(sheet, 9, 2) + "|" + Cell(sheet, 9, 3));
            }
        }

        private static string[] Totals(Line line)
        {
            // Joins each row's values with | in the invariant culture and sorts, so comparisons
            // ignore row order in the grid and in the sheet.
            return Table(line, "dgvWeigh").Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray.Select(v => Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)))).OrderBy(x => x).ToArray();
        }

        [Fact]
        public void MaterialStatisticsOpensWithItsListsAndTodaysTotals()
        {
            using (var line = Seeded())
            {
                // An extra M1 weighing for P1 in the last minute of today, to test the default
                // period's end.
                line.Execute("insert into LR_weigh (Plan_id, Serial_Num, Weight_ID, Material_Code, Real_Weight, Real_Error, Waste_Time, Weight_Time, Recipe_code) values ('P1', 2, 1, 'M1', 1, 0, 30, '" + Today + " 23:59:30', '1')");
                line.Open("MaterialStatisticsReport");
                Assert.Equal(new[] { "--", "早", "中", "晚" }, line.Get<ComboBox>("MCCombobox1").Items.Cast<object>().Select(o => o.ToString()));
                Assert.Equal(new[] { "--", "配方A", "配方B" }, line.Get<ComboBox>("MCCombobox2").Items.Cast<object>().Select(o => o.ToString()));
                Assert.Equal(new[] { "--", "VCC", "GFA" }, line.Get<ComboBox>("MCCombobox3").Items.Cast<object>().Select(o => o.ToString()));
                // Shift follows the plan's team: P1 is 早 with M1 10.5 + 1 = 11.5, P3 is 中 with 9,
                // and M2 is 20 in each; P0 from yesterday is excluded.
                Assert.Equal(new[] { "配方A|M1|VCC|11.5|早", "配方A|M1|VCC|9|中", "配方A|M2|GFA|20|中", "配方A|M2|GFA|20|早" }, Totals(line));
            }
        }

        [Fact]
        public void MaterialStatisticsQueryTotalsOneShiftAndMaterialOverThePeriod()
        {
            using (var line = Seeded())
            {
                // Two more M1 weighings for P1: 11 at 08:45 and 1 in the last minute.
                line.Execute("insert into LR_weigh (Plan_id, Serial_Num, Weight_ID, Material_Code, Real_Weight, Real_Error, Waste_Time, Weight_Time, Recipe_code) values ('P1', 2, 1, 'M1', 11, 1, 30, '" + Today + " 08:45:00', '1'), ('P1', 3, 1, 'M1', 1, 0, 30, '" + Today + " 23:59:30', '1')");
                line.Open("MaterialStatisticsReport");
                line.Get<DateTimePicker>("dtpStartDate").Value = DateTime.Today.AddDays(-1);
                line.Get<ComboBox>("MCCombobox1").SelectedItem = "早";
                line.Get<ComboBox>("MCCombobox2").SelectedItem = "配方A";
                line.Get<ComboBox>("MCCombobox3").SelectedItem = "VCC";
                line.Click("btnSelectWeight");
                // From yesterday on, for 早 and VCC: P1's 10.5 + 11 + 1 plus P0's 99 = 121.5; P3 is
                // 中 and drops out.
                Assert.Equal(new[] { "配方A|M1|VCC|121.5|早" }, Totals(line));
            }
        }

        [Fact]
        public void MaterialStatisticsExportWritesTheTotalsUnderChineseHeadersAgainAndAgain()
        {
            using (var line = Seeded())
            {
                line.Open("MaterialStatisticsReport");
                string first = SaveAs(line);
                line.Answer("OK");
                line.Click("btnExport");
                string second = SaveAs(line);
                line.Answer("OK");
                line.Click("btnExport");
                // Dialogs run save, OK, save, OK, so index 3 is the second success message.
                Assert.Contains("物料统计报表导出成功！", line.Dialogs[3]);
                var sheet = Sheet(second);
                Assert.Equal("配方名|物料代码|物料名|重量(kg)|计划班组", string.Join("|", Enumerable.Range(1, 5).Select(c => Cell(sheet, 1, c))));
                // Data rows 2 to 5 are sorted like Totals, so the sheet must hold exactly the
                // grid's four totals.
                var rows = Enumerable.Range(2, 4).Select(r => string.Join("|", Enumerable.Range(1, 5).Select(c => Cell(sheet, r, c)))).OrderBy(x => x);
                Assert.Equal(Totals(line), rows);
                // The first export's file is still there after the second.
                Assert.True(File.Exists(first));
            }
        }

        [Fact]
        public void BarcodeLogListsTheScansOfThePeriod()
        {
            using (var line = new Line())
            {
                line.Execute("insert into LR_BarcodeLog (Equip_Code, Scan_Time, Scan_Bar, Material, Bin, Scan_State) values " +
                    "('01', '" + Today + " 09:00:00', 'B001', 'VCC', 1, 1), ('01', '" + Today + " 09:05:00', 'B002', 'GFA', 2, 0), ('01', '" + Yesterday + " 09:00:00', 'B000', 'VCC', 1, 1), ('01', '" + Today + " 23:59:30', 'B003', 'VCC', 1, 1)");
                line.Open("BarcodeReport");
                line.Get<DateTimePicker>("dtpStartDate").Value = DateTime.Today;
                line.Get<DateTimePicker>("dtpStartTime").Value = DateTime.Today;
                line.Get<DateTimePicker>("dtpEndDate").Value = DateTime.Today;
                line.Get<DateTimePicker>("dtpEndTime").Value = DateTime.Today.AddHours(23);
                line.Click("btnSelectBarcode");
                var scans = Table(line, "dgvBarcode");
                // End time 23:00:00 leaves out B003 at 23:59:30, and B000 is yesterday's.
                Assert.Equal(new[] { "B001", "B002" }, Column(scans, "Scan_Bar"));
                Assert.Equal(new[] { "通过", "不通过" }, Column(scans, "state"));
                // 86399 seconds is 23:59:59, the last second of the day, which takes in B003.
                line.Get<DateTimePicker>("dtpEndTime").Value = DateTime.Today.AddSeconds(86399);
                line.Click("btnSelectBarcode");
                Assert.Equal(new[] { "B001", "B002", "B003" }, Column(Table(line, "dgvBarcode"), "Scan_Bar"));
            }
        }
    }
}
