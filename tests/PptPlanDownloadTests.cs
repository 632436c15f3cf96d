/*
 * Checks how the plan screen sends plans to the PLC and keeps plan states in step with it.
 * OpenWithPlans seeds one recipe, its materials and process parameters, and today's plans in the
 * given states, then opens PptPlan. Ready sets the PLC's handshake flags directly through
 * Factory.Instance rather than through a values file. Each test then clicks one of the screen's
 * controls, compares the PLC's values using AssertPlanInPlc, and compares the grid's state texts
 * using State.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Zenrolor.Equips;

namespace Zenrolor.Action.ChemicalWeighing.Tests
{
    /// <summary>Plans sent to the PLC stand-in: plan, recipe, amounts, weights and process parameters.</summary>
    public class PptPlanDownloadTests
    {
        /// <summary>
        /// Shortcut to the PLC that these tests share.
        /// </summary>
        private static Factory Plc { get { return Factory.Instance; } }

        // the shift of now; the plans are started by hand (run_Type 1), so the line's own automatic download leaves them
        private static int Shift { get { return Product.ProductHelper.GetCurrentShiftID(); } }

        /// <summary>Recipe 1001 with its five weighed materials and its process parameters, and today's plans.</summary>
        private static Line OpenWithPlans(params int[] states)
        {
            // The caller owns the returned Line and disposes it, as each test does with using.
            var line = new Line();
            line.Execute("insert into Base_RecipeInfo (recipe_Id, recipe_Name) values ('1001', '配方A')");
            line.Execute("insert into Base_RecipeMaterial (recipe_Id, material_Id, material_Nme, material_Weight) values "
                + "('1001', '202205280001', 'VCC', 12.5), ('1001', '202205280002', 'GFA', 8.25), ('1001', '202205280003', '树脂', 3.5), "
                + "('1001', '202205280004', 'VCC二', 1.5), ('1001', '202205280005', 'GFA二', 0.75)");
            // Ten names with matching values; AssertPlanInPlc expects the first five as whole
            // numbers and the next three as floats.
            string[] names = { "混料速度1", "混料速度2", "混料速度3", "进料时间", "混料时间", "罐A加料误差", "罐B加料误差", "树脂加料误差", "VCC加料误差", "GFA加料误差" };
            string[] values = { "18", "20", "22", "12", "17", "0.5", "0.25", "0.1", "0.5", "0.25" };
            for (int i = 0; i < names.Length; i++)
            {
                line.Execute(string.Format("insert into Base_RecipeCratParam (param_Id, param_Name, recipe_Id, param_Value) values ('p{0}', '{1}', '1001', '{2}')", i, names[i], values[i]));
            }
            for (int i = 0; i < states.Length; i++)
            {
                // Plan i+1 gets id 10000000{i+1}, plan_order i+1 and state states[i], so
                // OpenWithPlans(2, 0) seeds 100000001 completed and 100000002 waiting. All are
                // run_Type 1, of the current shift and created now.
                line.Execute(string.Format("insert into Base_PlanInfo (plan_Id, recipe_Id, recipe_Name, plan_Amount, real_Amount, car_Amount, grid_Amount, line_Amount, plan_State, plan_Team, plan_order, run_Type, create_time) "
                    + "values ('10000000{0}', '1001', '配方A', 10, 0, 2, 3, 4, {1}, '{3}', {0}, 1, '{2:yyyy-MM-dd HH:mm:ss}')", i + 1, states[i], DateTime.Now, Shift));
            }
            line.Open("PptPlan");
            return line;
        }

        private static void Ready(bool ready)
        {
            // Online, remote, ready as asked, and not running.
            Plc.SetValue("Sign_Confirm_ConfirmOnline", "1");
            Plc.SetValue("Sign_Confirm_ConfirmRemote", "1");
            Plc.SetValue("Sign_Confirm_ConfirmReady", ready ? "1" : "0");
            Plc.SetValue("Sign_Confirm_ConfirmRun", "0");
        }

        private static void AssertPlanInPlc(int planId)
        {
            // Plan id and recipe code arrive as ints; the car, grid and line amounts come from the
            // plan row (2, 3, 4).
            Assert.Equal(planId, Plc.GetValue("PlanNo"));
            Assert.Equal(1001, Plc.GetValue("Recipe_Code"));
            Assert.Equal(new object[] { 2, 3, 4 }, new[] { Plc.GetValue("set_carnumber"), Plc.GetValue("set_genumber"), Plc.GetValue("set_linenumber") });
            // The first three materials' weights as floats; the second-set weights are checked
            // only where a test needs them.
            Assert.Equal(new object[] { 12.5f, 8.25f, 3.5f }, new[] { Plc.GetValue("vcc_jl"), Plc.GetValue("gfa_jl"), Plc.GetValue("sz_jl") });
            // In the order of the names in OpenWithPlans: speeds 1–3, feed time, mix time.
            Assert.Equal(new object[] { 18, 20, 22, 12, 17 }, new[] { "hlsd1", "hlsd2", "hlsd3", "jl_sj", "hl_sj" }.Select(Plc.GetValue));
            // The errors for 罐A, 罐B and 树脂.
            Assert.Equal(new object[] { 0.5f, 0.25f, 0.1f }, new[] { "vcc_jlwc", "gfa_jlwc", "sz_jlwc" }.Select(Plc.GetValue));
            Assert.Equal(1, Plc.GetValue("PlanDownLoad"));
        }

        private static string State(Line line, int row)
        {
            // The grid's bound table holds the state as display text (待执行, 执行中, 已完成), not as the
            // number stored in the database.
            return (string)((DataTable)line.Get<DataGridView>("dgvPlan").DataSource).Rows[row]["plan_State"];
        }

        [Fact]
        public void DownloadingTheSelectedPlanWritesItToThePlcAndMarksItRunning()
        {
            using (var line = OpenWithPlans(0, 0))
            {
                Ready(true);
                // Row 1 is plan 100000002; it is sent even though plan 100000001 also waits.
                line.Select("dgvPlan", 1);
                line.Click("btnPlanDownload");
                AssertPlanInPlc(100000002);
                // vcc2th_jl and GFA2th_jl carry materials four and five, 1.5 and 0.75.
                Assert.Equal(new object[] { 1.5f, 0.75f }, new[] { Plc.GetValue("vcc2th_jl"), Plc.GetValue("GFA2th_jl") });
                Assert.Equal("执行中", State(line, 1));
                Assert.Equal("待执行", State(line, 0));
            }
        }

        [Fact]
        public void ACompletedPlanOrAPlcThatIsNotReadyRefusesTheDownload()
        {
            using (var line = OpenWithPlans(2, 0))
            {
                Ready(false);
                // One answer for each refusal: first the completed plan, then the waiting plan the
                // unready PLC turns down.
                line.Answer("OK");
                line.Answer("OK");
                line.Select("dgvPlan", 0);
                line.Click("btnPlanDownload");
                line.Select("dgvPlan", 1);
                line.Click("btnPlanDownload");
                Assert.Contains("计划已执行完成请勿重复下传", line.Dialogs[0]);
                Assert.Contains("下位机信号未准备好", line.Dialogs[1]);
                // PlanNo keeps its starting 0, so neither plan reached the PLC.
                Assert.Equal(0, Plc.GetValue("PlanNo"));
                Assert.Equal("待执行", State(line, 1));
            }
        }

        [Fact]
        public void DownloadingThePlanListSendsTheFirstWaitingPlanOfTheDateAndShift()
        {
            using (var line = OpenWithPlans(2, 0, 0))
            {
                Ready(true);
                // Plan 100000001 of this date and shift is completed, so the first waiting one,
                // 100000002, is sent.
                line.Get<ComboBox>("cmbShift").SelectedValue = Shift;
                line.Answer("OK");
                line.Click("btnDownload");
                Assert.Contains("操作成功", line.Dialogs[0]);
                AssertPlanInPlc(100000002);
                Assert.Equal(1, Plc.GetValue("PC_LoadingStatus"));
                Assert.Equal("执行中", State(line, 1));
                Assert.Equal("待执行", State(line, 2));
            }
        }

        [Fact]
        public void TheAutomaticDownloadRunsOnlyWhenThePlcAsksForAPlan()
        {
            using (var line = OpenWithPlans(0))
            {
                Ready(true);
                // Matches the plans' plan_Team, so the automatic download can find them.
                Global.PublicVar.Instance.globalShiftID = Shift;
                // Clicked before PLC_LoadingStatus is set to 1, so nothing is sent yet.
                line.Click("tmrAutoDownload");
                Assert.Equal(0, Plc.GetValue("PlanNo"));
                // The PLC asks for a plan; the next click sends 100000001 and shows the success
                // box.
                Plc.SetValue("PLC_LoadingStatus", "1");
                line.Answer("OK");
                line.Click("tmrAutoDownload");
                Assert.Contains("操作成功", line.Dialogs[0]);
                Assert.Equal(100000001, Plc.GetValue("PlanNo"));
                Assert.Equal(1, Convert.ToInt32(line.Query("select plan_State from Base_PlanInfo").Rows[0][0]));
                Assert.Equal("执行中", State(line, 0));
            }
        }

        [Fact]
        public void TheRunningPlanIsSentAgain()
        {
            using (var line = OpenWithPlans(1))
            {
                line.Select("dgvPlan", 0);
                line.Click("btnReloadPlan");
                AssertPlanInPlc(100000001);
                // Sending the running plan again also fills plan_beginTime.
                Assert.NotEqual(DBNull.Value, line.Query("select plan_beginTime from Base_PlanInfo").Rows[0][0]);
            }
        }

        [Fact]
        public void TheProductionBudgetSendsOnlyTheRunningPlanAgain()
        {
            using (var line = OpenWithPlans(0, 1))
            {
                // First the refusal for the waiting plan in row 0, then the success box for the
                // running plan in row 1.
                line.Answer("OK");
                line.Answer("OK");
                line.Select("dgvPlan", 0);
                line.Click("btnProductionBudget");
                line.Select("dgvPlan", 1);
                line.Click("btnProductionBudget");
                Assert.Contains("仅限重传执行中的计划", line.Dialogs[0]);
                Assert.Contains("计划重传成功", line.Dialogs[1]);
                AssertPlanInPlc(100000002);
            }
        }

        [Fact]
        public void APlcWriteThatFailsIsReportedAndThePlanIsNotMarkedSent()
        {
            using (var line = OpenWithPlans(0, 1))
            {
                // a variable the PLC does not define: its write fails as on a lost connection
                var hlsd1 = BasePlcHelper.Instance.ChemicalWeighing_PC_Hlsd1;
                // The old key is put back in finally because BasePlcHelper.Instance outlives this
                // test.
                BasePlcHelper.Instance.ChemicalWeighing_PC_Hlsd1 = new Entity.DataKeyValue("hlsd1_undefined");
                try
                {
                    Ready(true);
                    // Three failure boxes: the download of waiting plan 100000001, then a reload
                    // and a budget send of running plan 100000002.
                    line.Answer("OK");
                    line.Answer("OK");
                    line.Answer("OK");
                    line.Select("dgvPlan", 0);
                    line.Click("btnPlanDownload");
                    line.Select("dgvPlan", 1);
                    line.Click("btnReloadPlan");
                    line.Select("dgvPlan", 1);
                    line.Click("btnProductionBudget");
                }
                finally
                {
                    BasePlcHelper.Instance.ChemicalWeighing_PC_Hlsd1 = hlsd1;
                }
                Assert.Contains("计划下传失败", line.Dialogs[0]);
                Assert.Contains("计划重传失败", line.Dialogs[1]);
                Assert.Contains("计划重传失败", line.Dialogs[2]);
                Assert.Equal("待执行", State(line, 0));
                Assert.Equal(DBNull.Value, line.Query("select plan_beginTime from Base_PlanInfo where plan_Id = '100000002'").Rows[0][0]);
                // None of the three attempts raised the download flag.
                Assert.Equal(0, Plc.GetValue("PlanDownLoad"));
            }
        }

        [Fact]
        public void ChangingThePlanCountOfTheRunningPlanTellsThePlc()
        {
            using (var line = OpenWithPlans(0, 1))
            {
                // The PLC reports 100000002 as its current plan, which is the plan whose count is
                // changed below.
                Plc.SetValue("PlanNo", "100000002");
                line.Select("dgvPlan", 1);
                // The count dialog's nudNewPlanNum gets 15; Yes then answers the confirmation.
                line.Answer("确定", f => ((NumericUpDown)Zenrolor.Gui.McScreen.Descendants(f).First(c => c.Name == "nudNewPlanNum")).Value = 15);
                line.Answer("Yes");
                line.Click("btnModifyPlanNum");
                Assert.Equal(15, Convert.ToInt32(line.Query("select plan_Amount from Base_PlanInfo where plan_Id = '100000002'").Rows[0][0]));
                Assert.Equal(100000002, Plc.GetValue("HMIChange_PlanId"));
                Assert.Equal(15, Plc.GetValue("HMIChange_PlanNum"));
                // Convert.ToInt64 reads the grid column whatever integer type it holds.
                Assert.Equal(15L, Convert.ToInt64(((DataTable)line.Get<DataGridView>("dgvPlan").DataSource).Rows[1]["plan_Amount"]));
            }
        }

        [Fact]
        public void ANewPlanCountNotAboveTheFinishedCountIsRefused()
        {
            using (var line = OpenWithPlans(0))
            {
                // Six are already finished, so a new count of 6 is not above it and is refused.
                line.Execute("update Base_PlanInfo set real_Amount = 6");
                line.Select("dgvPlan", 0);
                line.Answer("确定", f => ((NumericUpDown)Zenrolor.Gui.McScreen.Descendants(f).First(c => c.Name == "nudNewPlanNum")).Value = 6);
                line.Answer("OK");
                line.Click("btnModifyPlanNum");
                // Dialogs[0] is the count dialog itself; the refusal comes second.
                Assert.Contains("新计划数必须大于已完成数", line.Dialogs[1]);
                Assert.Equal(10, Convert.ToInt32(line.Query("select plan_Amount from Base_PlanInfo").Rows[0][0]));
            }
        }

        [Fact]
        public void UpdatingStatesFromThePlcMarksTheRunningPlanAndCompletesTheFinishedOne()
        {
            using (var line = OpenWithPlans(1, 0))
            {
                // 2 finished × column 5 gives real_Amount 10, equal to plan_Amount 10, so plan
                // 100000001 is completed.
                Plc.SetValue("PlanNo", "100000001");
                Plc.SetValue("SaveFinishedNum", "2");
                Plc.SetValue("SaveCol", "5");
                line.Click("btnUpdatePlanState");
                Assert.Equal("已完成", State(line, 0));
                Assert.Equal(10, Convert.ToInt32(line.Query("select real_Amount from Base_PlanInfo where plan_Id = '100000001'").Rows[0][0]));
                Plc.SetValue("PlanNo", "100000002");
                Plc.SetValue("Sign_Confirm_ConfirmRun", "1");
                // Now plan 100000002 runs: 2 × 3 gives 6 of 10, so it is marked running, not
                // completed.
                Plc.SetValue("SaveCol", "3");
                line.Click("btnUpdatePlanState");
                Assert.Equal("执行中", State(line, 1));
                Assert.Equal(6, Convert.ToInt32(line.Query("select real_Amount from Base_PlanInfo where plan_Id = '100000002'").Rows[0][0]));
            }
        }
    }
}
