/*
 * Runs the line against the PLC that Factory.Instance holds. For batch save, automatic plan
 * download, alarm logging and shift change, tests write PLC values through its values file. They
 * then poll the database, the screen and the PLC until the program's background cycle has reacted.
 * The device-parameter and debug screens are driven by clicks instead, and their effect is read
 * back from the PLC. WaitFor pumps the message loop while it polls, so the screen's timers and the
 * answers Line queues keep running during a wait.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Zenrolor.Equips;

namespace Zenrolor.Action.ChemicalWeighing.Tests
{
    /// <summary>
    /// The PLC line: the PLC side is played through the stand-in's values file, the program answers in its background
    /// cycle (alarm capture, batch save, shift change), and the device-parameter and debug screens read and write the PLC.
    /// </summary>
    [Collection("PLC")]
    public class PlcLineTests
    {
        /// <summary>Sets PLC values as a person would: RunName=value lines in the values file.</summary>
        private static void SetPlc(params string[] lines)
        {
            // Each call rewrites the whole file with just these lines.
            File.WriteAllLines(Factory.Instance.ValuesFile, lines);
            // The write time is set a second ahead of now, so two calls made within the same
            // timestamp tick still each leave a newer time.
            File.SetLastWriteTimeUtc(Factory.Instance.ValuesFile, DateTime.UtcNow.AddSeconds(1));
        }

        /// <summary>Waits (the screen's messages handled) until the condition holds, at most some cycles.</summary>
        private static bool WaitFor(Func<bool> condition, int seconds = 6)
        {
            // Polls every 50 ms until the deadline, so the default 6 seconds gives about 120
            // tries. DoEvents runs first on each try, so UI timers and BeginInvoke calls, Line's
            // dialog answers among them, get to run.
            var until = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < until)
            {
                Application.DoEvents();
                if (condition()) return true;
                Thread.Sleep(50);
            }
            // One last check after the deadline, so a condition met during the final sleep still
            // counts.
            return condition();
        }

        private static object Plc(string runName) { return Factory.Instance.GetValue(runName); }

        [Fact]
        public void BatchReadySignalSavesTheBatchAndAdvancesItsPlan()
        {
            using (var line = new Line("AlarmBanner"))
            {
                line.Execute("insert into Base_MaterialInfo (material_Id, material_Name) values ('202205280001', 'VCC');" +
                             "insert into Base_MaterialInfo (material_Id, material_Name) values ('202205280002', 'GFA');" +
                             "insert into Base_MaterialInfo (material_Id, material_Name) values ('202205280003', '树脂');" +
                             "insert into Base_PlanInfo (plan_Id, recipe_Id, plan_Amount, real_Amount, plan_State) values ('100001', '1', 10, 0, 1)");
                // The PLC's report of a finished batch: plan 100001, recipe code 7, two finished
                // at column 5, set and actual weights for the three tanks, and the ready signal
                // raised.
                SetPlc("SavePlanId=100001", "SaveCode=7", "SaveFinishedNum=2", "SaveRow=1", "SaveCol=5",
                       "SaveVCCSet=12.5", "SaveVCCAct=12.25", "SaveGFASet=8", "SaveGFAAct=8.5", "Save3thSet=3", "Save3thAct=3",
                       "SaveTime=95", "Sign_Confirm_ConfirmSDReady=1");
                // plan_State goes from 1 to 2 because the batch brings real_Amount up to
                // plan_Amount, 10.
                Assert.True(WaitFor(() => Convert.ToInt32(line.Query("select plan_State from Base_PlanInfo").Rows[0][0]) == 2));
                // the PLC lowers its signal once the program has answered RpSaved=1
                Assert.True(WaitFor(() => Convert.ToInt32(Plc("Sign_Confirm_ConfirmSDReady")) == 0));
                // Gives the background cycle time to run again, so the single row counted below
                // also shows the batch was not saved twice.
                Thread.Sleep(1500);

                var batch = line.Query("select * from Record_SaveDataInfo");
                Assert.Equal(1, batch.Rows.Count);
                Assert.Equal("100001", batch.Rows[0]["PlanId"].ToString());
                Assert.Equal(12.25, Convert.ToDouble(batch.Rows[0]["SaveVCCAct"]), 3);
                var weighs = line.Query("select * from LR_weigh order by Weight_ID");
                // One weigh row for each of the three materials seeded above, matched by code.
                Assert.Equal(new[] { "202205280001", "202205280002", "202205280003" }, weighs.Rows.Cast<DataRow>().Select(r => r["Material_Code"].ToString()));
                // Batch_Number comes from SaveCol (5) and Recipe_code from SaveCode (7), both
                // stored as text.
                Assert.All(weighs.Rows.Cast<DataRow>(), r => { Assert.Equal("5", r["Batch_Number"]); Assert.Equal("7", r["Recipe_code"]); });
                var plan = line.Query("select * from Base_PlanInfo").Rows[0];
                // 10 fits SaveFinishedNum × SaveCol = 2 × 5; the plan tests see the same rule give
                // 6 for 2 × 3.
                Assert.Equal(10, Convert.ToInt32(plan["real_Amount"]));
                Assert.Equal(2, Convert.ToInt32(plan["plan_State"]));
            }
        }

        [Fact]
        public void ReadyLineGetsTheNextAutomaticPlanDownloaded()
        {
            using (var line = new Line("AlarmBanner"))
            {
                line.Execute("insert into Base_RecipeInfo (recipe_Id, recipe_Name) values ('1001', '配方A')");
                line.Execute("insert into Base_RecipeMaterial (recipe_Id, material_Id, material_Nme, material_Weight) values "
                    + "('1001', '202205280001', 'VCC', 12.5), ('1001', '202205280002', 'GFA', 8.25), ('1001', '202205280003', '树脂', 3.5), "
                    + "('1001', '202205280004', 'VCC二', 1.5), ('1001', '202205280005', 'GFA二', 0.75)");
                string[] names = { "混料速度1", "混料速度2", "混料速度3", "进料时间", "混料时间", "罐A加料误差", "罐B加料误差", "树脂加料误差" };
                for (int i = 0; i < names.Length; i++)
                {
                    // Parameter values 10 to 17, one per name, so each one can be told apart in
                    // the PLC.
                    line.Execute(string.Format("insert into Base_RecipeCratParam (param_Id, param_Name, recipe_Id, param_Value) values ('p{0}', '{1}', '1001', '{2}')", i, names[i], 10 + i));
                }
                // Plan 100000001 has run_Type 1 and the other two have 0; all three wait (state 0)
                // in plan_order 1, 2, 3.
                line.Execute("insert into Base_PlanInfo (plan_Id, recipe_Id, recipe_Name, plan_Amount, real_Amount, car_Amount, grid_Amount, line_Amount, plan_State, plan_order, run_Type) values "
                    + "('100000001', '1001', '配方A', 10, 0, 2, 3, 4, 0, 1, 1), ('100000002', '1001', '配方A', 10, 0, 2, 3, 4, 0, 2, 0), ('100000003', '1001', '配方A', 10, 0, 2, 3, 4, 0, 3, 0)");

                // Online, remote and ready but not running: the state in which the cycle downloads
                // a plan.
                SetPlc("Sign_Confirm_ConfirmOnline=1", "Sign_Confirm_ConfirmRemote=1", "Sign_Confirm_ConfirmReady=1", "Sign_Confirm_ConfirmRun=0");
                // The first plan in plan_order is passed over for its run_Type 1, so 100000002 is
                // the plan sent.
                Assert.True(WaitFor(() => Convert.ToInt32(Plc("PlanNo")) == 100000002));
                Assert.True(WaitFor(() => line.Query("select plan_Id from Base_PlanInfo where plan_State = 1").Rows.Count == 1));
                // Time for further cycles, so the state check below would catch a second plan
                // being sent as well.
                Thread.Sleep(1500);
                Assert.Equal(new[] { "0", "1", "0" }, line.Query("select plan_State from Base_PlanInfo order by plan_order").Rows.Cast<DataRow>().Select(r => r[0].ToString()));
                Assert.Equal(1, Convert.ToInt32(Plc("PlanDownLoad")));
                // 12.5 is the recipe's weight for material 202205280001, VCC.
                Assert.Equal(12.5f, (float)Plc("vcc_jl"));
            }
        }

        [Fact]
        public void RaisedAlarmBitIsLoggedAndShownInTheBannerAndClearedWhenLowered()
        {
            using (var line = new Line("AlarmBanner"))
            {
                // Two alarm definitions in block 300, word 0 bit 1 with the VCC timeout text and
                // word 1 bit 0; only the first is raised here.
                line.Execute("insert into Pmt_Alarm (Equip_Code, Alarm_PLC, Alarm_Block, Alarm_Word, Alarm_Bit, Alarm_Cn_Info) values ('01', 'GH', '300', 0, 1, 'VCC称量超时');" +
                             "insert into Pmt_Alarm (Equip_Code, Alarm_PLC, Alarm_Block, Alarm_Word, Alarm_Bit, Alarm_Cn_Info) values ('01', 'GH', '300', 1, 0, '气压低')");
                Cache.CacheHelper.ClearAlarmInfo();
                var grid = line.Get<DataGridView>("dgvAlarm");
                var banner = line.Get<Label>("lblAlarmInfoList");

                SetPlc("Alarm_VCCTimeout=1");
                Assert.True(WaitFor(() => grid.Rows.Count == 1));
                Assert.Equal("VCC称量超时", grid.Rows[0].Cells["ShowText"].Value);
                Assert.True(banner.Visible);
                var log = line.Query("select * from LR_Alarmlog");
                Assert.Equal(1, log.Rows.Count);
                // Status 1 marks the open alarm; lowering the bit below sets it to 0 and fills
                // Alarm_ClearTime in the same row.
                Assert.Equal(1, Convert.ToInt32(log.Rows[0]["Alarm_Status"]));

                SetPlc("Alarm_VCCTimeout=0");
                Assert.True(WaitFor(() => !banner.Visible));
                Assert.Equal(0, grid.Rows.Count);
                log = line.Query("select * from LR_Alarmlog");
                Assert.Equal(0, Convert.ToInt32(log.Rows[0]["Alarm_Status"]));
                Assert.NotEqual(DBNull.Value, log.Rows[0]["Alarm_ClearTime"]);

                // the alarm comes again and goes: a second log row, the first keeps its own clear time
                object firstCleared = log.Rows[0]["Alarm_ClearTime"];
                SetPlc("Alarm_VCCTimeout=1");
                Assert.True(WaitFor(() => line.Query("select * from LR_Alarmlog").Rows.Count == 2));
                // Keeps the second clearing at least a second after the first, so an overwrite of
                // the first row's clear time would show in the final comparison.
                Thread.Sleep(1000);
                SetPlc("Alarm_VCCTimeout=0");
                Assert.True(WaitFor(() => line.Query("select * from LR_Alarmlog where Alarm_Status = 0").Rows.Count == 2));
                // The first row is found by its GUID, taken before the alarm came again.
                Assert.Equal(firstCleared, line.Query("select Alarm_ClearTime from LR_Alarmlog where Alarm_GUID = '" + log.Rows[0]["Alarm_GUID"] + "'").Rows[0][0]);
            }
        }

        [Fact]
        public void ExtendBannerShowsTheRaisedAlarm()
        {
            using (var line = new Line("AlarmBannerExtend"))
            {
                // Word 0 bit 0, raised under the run name Alarm_EmergencyStop; the extend screen
                // lists it in a grid and hides a label of the same names when it goes.
                line.Execute("insert into Pmt_Alarm (Equip_Code, Alarm_PLC, Alarm_Block, Alarm_Word, Alarm_Bit, Alarm_Cn_Info) values ('01', 'GH', '300', 0, 0, '急停')");
                Cache.CacheHelper.ClearAlarmInfo();
                SetPlc("Alarm_EmergencyStop=1");
                var grid = line.Get<DataGridView>("dgvAlarm");
                Assert.True(WaitFor(() => grid.Rows.Count == 1));
                Assert.Equal("急停", grid.Rows[0].Cells["ShowText"].Value);
                SetPlc("Alarm_EmergencyStop=0");
                Assert.True(WaitFor(() => !line.Get<Label>("lblAlarmInfoList").Visible));
            }
        }

        [Fact]
        public void ShiftChangeSetsTheCurrentShift()
        {
            using (var line = new Line("AlarmBanner"))
            {
                string now = DateTime.Now.ToString("HH:mm:ss");
                // Picks the shift that holds now by comparing HH:mm:ss texts ordinally. A shift
                // whose start is below its end holds [start, end). Otherwise it crosses midnight
                // and holds times from start on or before end: 20:00:00–08:00:00 holds 02:15:00.
                // First throws if no row matches.
                int expected = line.Query("select Shift_id, Shift_st, Shift_et from Pmt_Shiftime").Rows.Cast<DataRow>()
                    .Where(r => string.CompareOrdinal(r["Shift_st"].ToString(), r["Shift_et"].ToString()) < 0
                        ? string.CompareOrdinal(now, r["Shift_st"].ToString()) >= 0 && string.CompareOrdinal(now, r["Shift_et"].ToString()) < 0
                        : string.CompareOrdinal(now, r["Shift_st"].ToString()) >= 0 || string.CompareOrdinal(now, r["Shift_et"].ToString()) < 0)
                    .Select(r => Convert.ToInt32(r["Shift_id"])).First();
                // Reset to zero so that only the background cycle can bring it to the expected
                // shift.
                Global.PublicVar.Instance.globalShiftID = 0;
                Assert.True(WaitFor(() => Global.PublicVar.Instance.globalShiftID == expected));
            }
        }

        [Fact]
        public void DeviceParametersAreReadFromAndWrittenToThePlc()
        {
            using (var line = new Line())
            {
                // Waits until the PLC has taken these values before opening the screen, whose text
                // boxes are checked right after it opens.
                SetPlc("ConFeq=50", "VccHighWei=12.5", "ResinTimeout=30");
                Assert.True(WaitFor(() => Convert.ToInt32(Plc("ConFeq")) == 50));
                line.Open("DeviceParam");
                Assert.Equal("50", line.Get<TextBox>("ConFeq").Text);
                Assert.Equal("12.5", line.Get<TextBox>("VccHighWei").Text);
                Assert.Equal("30", line.Get<TextBox>("ResinTimeout").Text);

                // Each text box is named after the run name of its PLC value.
                line.Get<TextBox>("ConFeq").Text = "45";
                line.Get<TextBox>("GFAHighWei").Text = "3.75";
                line.Answer("OK");
                line.Click("btnWriteDeviceParam");
                // The success box is the latest dialog answered.
                Assert.Contains("修改成功!", line.Dialogs.Last());
                Assert.Equal(45, Convert.ToInt32(Plc("ConFeq")));
                Assert.Equal(3.75f, (float)Plc("GFAHighWei"));

                // Changed in the PLC after the screen opened, so only the read button brings it
                // into the text box.
                SetPlc("DisTime=12");
                Assert.True(WaitFor(() => Convert.ToInt32(Plc("DisTime")) == 12));
                line.Click("btnReadDeviceParam");
                Assert.Equal("12", line.Get<TextBox>("DisTime").Text);
            }
        }

        [Fact]
        public void DeviceParameterWriteRefusesTextThatIsNoNumberAndReportsAWriteThePlcRejects()
        {
            using (var line = new Line("DeviceParam"))
            {
                // Text that is no number: the write is refused with the failure box.
                line.Get<TextBox>("FanDelay").Text = "x";
                line.Answer("OK");
                line.Click("btnWriteDeviceParam");
                Assert.Contains("修改失败!", line.Dialogs.Last());

                // the PLC takes no writes to its parameter block (read-only): the change is not reported as done
                line.Get<TextBox>("FanDelay").Text = "5";
                // Makes the block that holds FanDelay read-only, so the write to it is refused. It
                // is restored in finally because Factory.Instance is shared by the tests of this
                // collection.
                var block = Factory.Instance.FindByRunName("FanDelay").Group;
                block.Access = FileAccess.Read;
                try
                {
                    line.Answer("OK");
                    line.Click("btnWriteDeviceParam");
                    Assert.Contains("修改失败!", line.Dialogs.Last());
                    // Two dialogs in all: each click showed only its failure box, with no success
                    // box beside it.
                    Assert.Equal(2, line.Dialogs.Count);
                }
                finally { block.Access = FileAccess.ReadWrite; }
            }
        }

        [Fact]
        public void DebugDialogsSetADeviceStateAndASpeed()
        {
            using (var line = new Line("ProjectDebug"))
            {
                // The debug dialog takes its value in txtValue and is confirmed with 确定.
                line.Answer("确定", f => Line.SetText(f, "txtValue", "1"));
                // VCC下料阀 is a control's name on the screen; Click raises its OnClick when it is
                // not a Button.
                line.Click("VCC下料阀");
                Assert.Equal(1, Convert.ToInt32(Plc("Debug_VCCFeeder")));

                line.Answer("确定", f => Line.SetText(f, "txtValue", "1200"));
                line.Click("高混机速度");
                Assert.Equal(1200, Convert.ToInt32(Plc("Debug_MixerSpeed")));
            }
        }
    }
}
