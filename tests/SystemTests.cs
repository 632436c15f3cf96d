/*
 * Covers the system screens: the operation log's period filter, labels and export, deleting users
 * with and without a selection, and editing shift times. The log tests check entries written as
 * side effects, one by deleting an alarm on another screen and one through BaseDataHelper.DBLog,
 * and the export is checked to log itself once. The shift test switches the thread culture for its
 * duration, restores it in finally, and reopens the screen to show the new times were stored and
 * read back.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Zenrolor.Basic;
using Zenrolor.Gui;

namespace Zenrolor.Action.ChemicalWeighing.Tests
{
    /// <summary>系统：操作日志、用户、班次</summary>
    public class SystemTests
    {
        [Fact]
        public void TheOperationLogShowsWhatWasDoneInThePeriod()
        {
            using (var line = new Line())
            {
                // Three days old, so it falls before the default start of yesterday and must not
                // be listed.
                line.Execute("insert into SysLog (GUID, UserName, WorkType, OperDest, Remark, RecordTime) values ('OLD', '张三', '物料管理', '删除', '三天前', '"
                    + DateTime.Now.AddDays(-3).ToString("yyyy-MM-dd HH:mm:ss") + "')");
                // 刚刚在别的画面上做的操作：删除一条报警定义
                line.Execute("insert into Pmt_Alarm (Equip_Code, Alarm_PLC, Alarm_Block, Alarm_Word, Alarm_Bit, Alarm_Cn_Info) values ('01', 'PLC1', 'DB200', 0, 1, '急停')");
                // Deleting this alarm writes the log entry the search should find.
                line.Open("PmtAlarm");
                line.Select("dgvPmtAlarm", 0);
                line.Answer("Yes");
                line.Click("btnDelete");
                line.Screen.Close();
                line.Open("SysLog");
                Assert.Equal("查询", line.Get<Button>("btnSearch").Text);
                Assert.Equal("开始时间：", line.Get<Label>("lblStart").Text);
                Assert.Equal(DateTime.Today.AddDays(-1), line.Get<DateTimePicker>("dtpStartDate").Value.Date);

                line.Click("btnSearch");
                var grid = line.Get<DataGridView>("dgvSysLog");
                // The single row is the alarm deletion; the three-day-old entry is filtered out.
                Assert.Equal(new[] { "删除成功！" }, ((DataTable)grid.DataSource).Rows.Cast<DataRow>().Select(r => (string)r["Remark"]));
                Assert.Equal("报警参数", ((DataTable)grid.DataSource).Rows[0]["WorkType"]);
                Assert.Equal("记录时间", grid.Columns["RecordTime"].HeaderText);
                Assert.Equal("操作描述", grid.Columns["OperDest"].HeaderText);
            }
        }

        [Fact]
        public void TheOperationLogIsExportedToAnXlsFile()
        {
            // Unique temp path, deleted only after the using block has disposed the Line.
            string path = Path.Combine(Path.GetTempPath(), "SysLog_" + Guid.NewGuid().ToString("N") + ".xls");
            using (var line = new Line())
            {
                BaseDataHelper.DBLog("MaterialManage", "物料管理", "btnDeleteMaterial", "删除", string.Empty, "物料管理", "删除", "删除物料M01");
                line.Open("SysLog");
                // Finds the dialog's file name box by its suggested SysLog_ prefix and replaces
                // the text with the temp path.
                line.Answer("Save", f => McScreen.Descendants(f).OfType<ComboBox>().First(c => c.Text.StartsWith("SysLog_")).Text = path);
                line.Answer("OK");
                line.Click("btnExport");
                Assert.Contains("系统日志导出成功！", line.Dialogs[1]);
                var table = DataToFileHandler.Instance.FromExcel(path).Tables[0];
                Assert.Equal(new[] { "RecordTime", "UserName", "WorkType", "FunctionText", "Remark" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
                Assert.Equal("删除物料M01", table.Rows[0]["Remark"]);
                // The export writes its own success entry exactly once.
                Assert.Equal(1, line.Query("select count(*) from SysLog where Remark = '系统日志导出成功！'").Rows[0][0]);
            }
            File.Delete(path);
        }

        [Fact]
        public void DeletingTheSelectedUserAfterConfirmationRemovesIt()
        {
            using (var line = new Line())
            {
                line.Execute("insert into Pst_user (UID, UName, UPwd) values (1, 'admin', '1'), (2, 'zhangsan', '2')");
                line.Open("UserManage");
                // Row 1 is zhangsan, the name the confirmation in Dialogs[0] must carry.
                line.Select("dgvUser", 1);
                line.Answer("Yes");
                line.Click("btnDeleteUser");
                Assert.Contains("确定要删除用户【zhangsan】吗？", line.Dialogs[0]);
                Assert.Equal(new object[] { "admin" }, line.Query("select UName from Pst_user").Rows.Cast<DataRow>().Select(r => r[0]));
                // The grid is reloaded to the one remaining user.
                Assert.Equal(1, line.Get<DataGridView>("dgvUser").Rows.Count);
            }
        }

        [Fact]
        public void DeletingAUserWithNoRowSelectedSaysSo()
        {
            using (var line = new Line())
            {
                line.Execute("insert into Pst_user (UID, UName) values (1, 'admin')");
                line.Open("UserManage");
                // With nothing selected, delete must warn and leave the single user in place.
                line.Get<DataGridView>("dgvUser").ClearSelection();
                line.Answer("OK");
                line.Click("btnDeleteUser");
                Assert.Contains("请选择一个要删除的用户！", line.Dialogs[0]);
                Assert.Equal(1, line.Query("select count(*) from Pst_user").Rows[0][0]);
            }
        }

        [Fact]
        public void ShiftTimesAreShownChangedAndShownAgain()
        {
            // Kept so finally can restore it, leaving later tests on this thread in their own
            // culture.
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("zh-CN");    // 产线的区域设置
            try
            {
                using (var line = new Line("ShiftManage"))
                {
                    Assert.Equal("08:00:00", line.Get<DateTimePicker>("dtpMorningStart").Value.ToString("HH:mm:ss"));
                    // The defaults: morning starts and night ends at 08:00.
                    Assert.Equal("08:00:00", line.Get<DateTimePicker>("dtpNightEnd").Value.ToString("HH:mm:ss"));

                    // 7.5 hours after midnight is 07:30.
                    line.Get<DateTimePicker>("dtpMorningStart").Value = DateTime.Today.AddHours(7.5);
                    line.Get<DateTimePicker>("dtpNightEnd").Value = DateTime.Today.AddHours(7.5);
                    line.Answer("Yes");
                    line.Click("btnModifyShift");
                    // Start and end pairs in Shift_id order, read back as HH:mm:ss strings:
                    // morning start and night end are now 07:30, while the 16:00 and 00:00
                    // boundaries stay as they were.
                    Assert.Equal(new object[] { "07:30:00", "16:00:00", "16:00:00", "00:00:00", "00:00:00", "07:30:00" },
                        line.Query("select Shift_st, Shift_et from Pmt_Shiftime order by Shift_id").Rows.Cast<DataRow>().SelectMany(r => r.ItemArray));

                    // Reopening makes the screen read the times back from Pmt_Shiftime instead of
                    // keeping the edited pickers.
                    line.Screen.Close();
                    line.Open("ShiftManage");
                    Assert.Equal("07:30:00", line.Get<DateTimePicker>("dtpMorningStart").Value.ToString("HH:mm:ss"));
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
