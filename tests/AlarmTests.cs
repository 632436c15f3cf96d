/*
 * Drives the alarm-definition screen (PmtAlarm) and the alarm-log screen (LRAlarmLog) through a
 * Line, then checks the database, the grids, the alarm cache and exported sheets. Each test seeds
 * rows with AddRows or AddLog, opens a screen, and queues dialog answers with Answer before the
 * Click that raises those dialogs, in the order they appear. Dialogs then holds every dialog's
 * text, so an index counts the form and message dialogs shown so far. File tests write to a unique
 * temporary .xls path and delete it once the Line is disposed.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Zenrolor.Action.ChemicalWeighing.Cache;
using Zenrolor.Basic;
using Zenrolor.Controls.Base;
using Zenrolor.Gui;

namespace Zenrolor.Action.ChemicalWeighing.Tests
{
    /// <summary>报警参数 (Pmt_Alarm) and 报警记录 (LR_Alarmlog) screens.</summary>
    public class AlarmTests
    {
        /// <summary>
        /// The first equipment key from the loaded PLC definitions, so rows and form input name a
        /// PLC that the screen's combo really offers.
        /// </summary>
        private static string Plc { get { return Zenrolor.Equips.Factory.Instance.AllEquips.Keys.First(); } }

        /// <summary>
        /// Seeds three definitions, which get Alarm_IDs 1, 2 and 3 as the delete test's remaining
        /// IDs confirm: two on Plc in DB200 (word 0 bit 1, and word 1 bit 3) and one on a second
        /// PLC in DB201 (word 0 bit 1), so filters by PLC, block, word and bit each leave a
        /// different subset.
        /// </summary>
        private static void AddRows(Line line)
        {
            line.Execute("insert into Pmt_Alarm (Equip_Code, Alarm_PLC, Alarm_Block, Alarm_Word, Alarm_Bit, Alarm_Cn_Info, Alarm_Other_Info, Plc_Type) values "
                + "('01', '" + Plc + "', 'DB200', 0, 1, '急停', '称量区', 4), ('01', '" + Plc + "', 'DB200', 1, 3, '气压低', '气源', 4), ('01', 'PLC2', 'DB201', 0, 1, '门未关', '出料口', 4)");
        }

        /// <summary>Fills the alarm form (FrmInsert): PLC, block, word, bit, text, position.</summary>
        private static Action<Form> Alarm(string plc, string block, string word, string bit, string name, string position = "")
        {
            // The returned action receives the dialog form, so fields are set before the queued
            // button answer closes it.
            return f =>
            {
                // A null plc leaves the combo as the form presents it, which lets a query leave
                // the PLC out of the filter.
                if (plc != null) McScreen.Descendants(f).OfType<ComboBox>().First(c => c.Name == "cmbAlarmPLC").SelectedValue = plc;
                Line.SetText(f, "txtAlarmBlock", block);
                Line.SetText(f, "txtAlarmAddress", word);
                Line.SetText(f, "txtAlarmBit", bit);
                Line.SetText(f, "txtAlarmName", name);
                Line.SetText(f, "txtAlarmPosition", position);
            };
        }

        /// <summary>Types a path into the file dialog's file name box.</summary>
        private static Action<Form> FileName(string path)
        {
            // Matches the exact ComboBox type and skips drop-down-only lists, which picks the
            // editable file-name box rather than the file-type list or a derived combo.
            return f => McScreen.Descendants(f).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle != ComboBoxStyle.DropDownList).Text = path;
        }

        private static string TempXls()
        {
            // The "N" format gives 32 hex digits without hyphens, so parallel or repeated runs
            // never share a file.
            return Path.Combine(Path.GetTempPath(), "alarm-" + Guid.NewGuid().ToString("N") + ".xls");
        }

        private static DataTable Grid(Line line, string name)
        {
            return (DataTable)line.Get<DataGridView>(name).DataSource;
        }

        [Fact]
        public void OpeningDefinitionsListsThemAndFillsThePlcComboFromTheEquipment()
        {
            using (var line = new Line())
            {
                AddRows(line);
                line.Open("PmtAlarm");
                var combo = (DataTable)line.Get<ComboBox>("cmbAlarmPLC").DataSource;
                // The list must start with the please-select item and then follow the equipment
                // keys in their order, with no extra PLC added from the seeded PLC2 row.
                Assert.Equal(new[] { LanguageHelper.PleaseSelect }.Concat(Zenrolor.Equips.Factory.Instance.AllEquips.Keys), combo.Rows.Cast<DataRow>().Select(r => (string)r["ItemValue"]));
                Assert.Equal(3, Grid(line, "dgvPmtAlarm").Rows.Count);
                // Plc is also the PLC of the first seeded row, so this holds whether the combo
                // shows that row or the first equipment.
                Assert.Equal(Plc, line.Get<ComboBox>("cmbAlarmPLC").SelectedValue);
            }
        }

        [Fact]
        public void AddingAnAlarmInsertsItRefreshesTheGridAndDropsTheCache()
        {
            using (var line = new Line("PmtAlarm"))
            {
                // Starting from an empty cache proves that the entries read below come from the
                // insert, not from earlier tests.
                CacheHelper.ClearAlarmInfo();
                Assert.Empty(CacheHelper.AlarmInfoList);
                line.Answer("确认", Alarm(Plc, "DB200", "2", "15", "温度高", "混合机"));
                line.Click("btnInsert");
                var row = line.Query("select * from Pmt_Alarm").Rows.Cast<DataRow>().Single();
                // Equip_Code "01" and Plc_Type 4 are not on the form, so the screen supplies them;
                // word "2" and bit "15" come back as integers.
                Assert.Equal(new object[] { "01", Plc, "DB200", 2, 15, "温度高", "混合机", 4 },
                    new[] { "Equip_Code", "Alarm_PLC", "Alarm_Block", "Alarm_Word", "Alarm_Bit", "Alarm_Cn_Info", "Alarm_Other_Info", "Plc_Type" }.Select(c => row[c]));
                Assert.Equal(1, Grid(line, "dgvPmtAlarm").Rows.Count);
                // The cache holds only the new row after the insert, so the read after the insert
                // reloads it from the table.
                Assert.Equal("DB200", CacheHelper.AlarmInfoList.Single().AlarmBlock);
                Assert.Equal("温度高", CacheHelper.GetPmtAlarmInfoFromCache(Plc, "DB200", 2, 15).AlarmName);
            }
        }

        [Fact]
        public void TheAddFormRefusesAMissingPlcABitOutOfRangeAndDuplicates()
        {
            using (var line = new Line())
            {
                AddRows(line);
                line.Open("PmtAlarm");
                // Four refused forms each raise a form dialog and then an error closed by OK, so
                // errors fall at even offsets plus one: 1, 3, 5 and 7.
                line.Answer("确认", Alarm(LanguageHelper.PleaseSelect, "DB200", "5", "1", "新报警"));
                line.Answer("OK");
                line.Answer("确认", Alarm(Plc, "DB200", "5", "16", "新报警"));
                line.Answer("OK");
                // Word 0 bit 1 in DB200 on Plc is already taken by 急停, which triggers the address
                // check even though the name is new.
                line.Answer("确认", Alarm(Plc, "DB200", "0", "1", "新报警"));
                line.Answer("OK");
                // The address word 5 bit 1 is free, but 急停 is already used on this PLC, which
                // triggers the name check.
                line.Answer("确认", Alarm(Plc, "DB200", "5", "1", "急停"));
                line.Answer("OK");
                // The fifth form is cancelled so the click ends; the table must still hold only
                // the three seeded rows.
                line.Answer("取消");
                line.Click("btnInsert");
                Assert.Contains("请选择报警PLC！", line.Dialogs[1]);
                Assert.Contains("报警位必须是0到15之间的整数！", line.Dialogs[3]);
                Assert.Contains("该PLC区域的报警字、报警位已存在！", line.Dialogs[5]);
                Assert.Contains("该PLC的报警信息已存在！", line.Dialogs[7]);
                Assert.Equal(3, line.Query("select count(*) from Pmt_Alarm").Rows[0][0]);
            }
        }

        [Fact]
        public void QueryingFiltersByTheFilledFieldsAndLeavesBlankNumbersOpen()
        {
            using (var line = new Line())
            {
                AddRows(line);
                line.Open("PmtAlarm");
                // The block "DB2" still matches DB200, while the chosen PLC shuts out the PLC2
                // row, and the blank word and bit do not filter.
                line.Answer("确认", Alarm(Plc, "DB2", "", "", "", ""));
                line.Click("btnSelect");
                Assert.Equal(new[] { "急停", "气压低" }, Grid(line, "dgvPmtAlarm").Rows.Cast<DataRow>().Select(r => (string)r["Alarm_Cn_Info"]));
                // Only bit 1 is given, and the expected rows span both PLCs, so a blank block and
                // the untouched combo narrow nothing.
                line.Answer("确认", Alarm(null, "", "", "1", "", ""));
                line.Click("btnSelect");
                Assert.Equal(new[] { "急停", "门未关" }, Grid(line, "dgvPmtAlarm").Rows.Cast<DataRow>().Select(r => (string)r["Alarm_Cn_Info"]));
            }
        }

        [Fact]
        public void ModifyingTheSelectedRowWritesTheBoundFieldsAfterConfirmation()
        {
            using (var line = new Line())
            {
                AddRows(line);
                line.Open("PmtAlarm");
                line.Select("dgvPmtAlarm", 1);
                Assert.Equal("气压低", line.Get<TextBox>("txtAlarmName").Text);
                line.Get<TextBox>("txtAlarmName").Text = "气压过低";
                line.Get<TextBox>("txtAlarmBit").Text = "4";
                ((IBaseControl)line.Get<TextBox>("txtAlarmWord")).DbOptionType = DbOptionTypes.NoModify;    // a bound field not to be written
                // Marked NoModify just before, so this edit must not reach the database, and the
                // stored word stays 1.
                line.Get<TextBox>("txtAlarmWord").Text = "9";
                line.Answer("Yes");
                line.Click("btnModify");
                var row = line.Query("select * from Pmt_Alarm where Alarm_ID = 2").Rows[0];
                // Name and bit are written, block and word keep their stored values, so a field
                // left NoModify is kept out of the update.
                Assert.Equal(new object[] { "气压过低", 4, "DB200", 1 }, new[] { row["Alarm_Cn_Info"], row["Alarm_Bit"], row["Alarm_Block"], row["Alarm_Word"] });
                Assert.Equal("气压过低", Grid(line, "dgvPmtAlarm").Rows[1]["Alarm_Cn_Info"]);
                // After the grid refresh the edited row, index 1, stays selected.
                Assert.Equal(1, line.Get<DataGridView>("dgvPmtAlarm").SelectedRows[0].Index);
            }
        }

        [Fact]
        public void DeletingTheSelectedRowAfterConfirmationRemovesIt()
        {
            using (var line = new Line())
            {
                AddRows(line);
                line.Open("PmtAlarm");
                line.Select("dgvPmtAlarm", 0);
                // Answering No to the confirmation must leave all three rows.
                line.Answer("No");
                line.Click("btnDelete");
                Assert.Equal(3, line.Query("select count(*) from Pmt_Alarm").Rows[0][0]);
                line.Answer("Yes");
                line.Click("btnDelete");
                // Row 0 of the grid is Alarm_ID 1, so the delete removes the first definition and
                // IDs 2 and 3 remain.
                Assert.Equal(new object[] { 2, 3 }, line.Query("select Alarm_ID from Pmt_Alarm order by Alarm_ID").Rows.Cast<DataRow>().Select(r => r[0]));
                Assert.Equal(2, Grid(line, "dgvPmtAlarm").Rows.Count);
            }
        }

        [Fact]
        public void ExportedDefinitionsImportBackAfterTheTableWasEmptied()
        {
            string path = TempXls();
            using (var line = new Line())
            {
                AddRows(line);
                line.Open("PmtAlarm");
                // Dialogs: 0 save, 1 export success; after the import click, 2 confirm, 3 open, 4
                // import success.
                line.Answer("Save", FileName(path));
                line.Answer("OK");
                line.Click("btnExport");
                Assert.Contains("报警参数导出成功！", line.Dialogs[1]);
                var sheet = DataToFileHandler.Instance.FromExcel(path).Tables[0];
                Assert.Equal(3, sheet.Rows.Count);

                // A stray row stands in the table so the import can be seen to replace it, not
                // append to it.
                line.Execute("delete from Pmt_Alarm; insert into Pmt_Alarm (Alarm_PLC, Alarm_Cn_Info) values ('X', '旧')");
                CacheHelper.ClearAlarmInfo();
                Assert.Null(CacheHelper.GetPmtAlarmInfoFromCache(Plc, "DB200", 1, 3));
                line.Answer("Yes");
                line.Answer("Open", FileName(path));
                line.Answer("OK");
                line.Click("btnImport");
                Assert.Contains("报警参数导入成功！", line.Dialogs[4]);
                var rows = line.Query("select Equip_Code, Alarm_PLC, Alarm_Block, Alarm_Word, Alarm_Bit, Alarm_Cn_Info, Alarm_Other_Info, Plc_Type from Pmt_Alarm order by Alarm_Block, Alarm_Word, Alarm_Bit");
                // Exactly the three exported rows, without the stray row, so the import empties
                // the table before inserting; IDs are left out of the comparison.
                Assert.Equal(new[] { "01|" + Plc + "|DB200|0|1|急停|称量区|4", "01|" + Plc + "|DB200|1|3|气压低|气源|4", "01|PLC2|DB201|0|1|门未关|出料口|4" },
                    rows.Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)));
                Assert.Equal(3, Grid(line, "dgvPmtAlarm").Rows.Count);
                // The import refreshes the cache as well: the lookup that was null before now
                // finds 气压低.
                Assert.Equal("气压低", CacheHelper.GetPmtAlarmInfoFromCache(Plc, "DB200", 1, 3)?.AlarmName);
            }
            File.Delete(path);
        }

        [Fact]
        public void ExportingAnEmptyListWritesOneBlankTemplateRow()
        {
            string path = TempXls();
            using (var line = new Line("PmtAlarm"))
            {
                line.Answer("Save", FileName(path));
                line.Answer("OK");
                line.Click("btnExport");
                Assert.Contains("报警参数导出成功！", line.Dialogs[1]);
                var row = DataToFileHandler.Instance.FromExcel(path).Tables[0].Rows.Cast<DataRow>().Single();
                // With no rows the sheet still gets one row: a null first cell, blank texts and
                // "0" for the two numeric fields.
                Assert.Equal(new object[] { DBNull.Value, "", "", "0", "0", "", "" }, row.ItemArray);
            }
            File.Delete(path);
        }

        [Fact]
        public void AFileWithoutTheAlarmColumnsIsRefusedAndTheTableKept()
        {
            string path = TempXls();
            var table = new DataTable();
            table.Columns.Add("Alarm_PLC");
            table.Rows.Add("GH");
            // A using variable is read-only and cannot be passed by ref, so ToExcel gets a copy of
            // the stream reference.
            using (Stream stream = new FileStream(path, FileMode.Create)) { Stream s = stream; DataToFileHandler.Instance.ToExcel(table, ref s); }
            using (var line = new Line())
            {
                AddRows(line);
                line.Open("PmtAlarm");
                line.Answer("Yes");
                line.Answer("Open", FileName(path));
                line.Answer("OK");
                line.Click("btnImport");
                // Dialogs 0 and 1 are the confirm and open dialogs; the format message follows,
                // and the seeded rows stay.
                Assert.Contains("文件格式不正确", line.Dialogs[2]);
                Assert.Equal(3, line.Query("select count(*) from Pmt_Alarm").Rows[0][0]);
            }
            File.Delete(path);
        }

        [Fact]
        public void AFileWithARowTheDatabaseRejectsKeepsTheOldDefinitions()
        {
            string path = TempXls();
            var table = new DataTable();
            foreach (string c in new[] { "Alarm_PLC", "Alarm_Block", "Alarm_Word", "Alarm_Bit", "Alarm_Cn_Info", "Alarm_Other_Info" }) table.Columns.Add(c);
            // The second row's word "三" is not a number, so the trigger aborts the import at the
            // latest on that row.
            table.Rows.Add(Plc, "DB200", "2", "0", "温度高", "混合机");
            table.Rows.Add(Plc, "DB200", "三", "1", "液位低", "料仓");
            using (Stream stream = new FileStream(path, FileMode.Create)) { Stream s = stream; DataToFileHandler.Instance.ToExcel(table, ref s); }
            using (var line = new Line())
            {
                AddRows(line);
                // SQL Server refuses text in the int column Alarm_Word
                line.Execute("create trigger IntWord before insert on Pmt_Alarm when typeof(new.Alarm_Word) = 'text' begin select raise(abort, 'Alarm_Word'); end");
                line.Open("PmtAlarm");
                line.Answer("Yes");
                line.Answer("Open", FileName(path));
                line.Answer("OK");
                line.Click("btnImport");
                Assert.Contains("报警参数导入失败", line.Dialogs[2]);
                // The old rows stay in ID order and 温度高 is absent, so the delete and any rows
                // already inserted are undone together.
                Assert.Equal(new object[] { "急停", "气压低", "门未关" }, line.Query("select Alarm_Cn_Info from Pmt_Alarm order by Alarm_ID").Rows.Cast<DataRow>().Select(r => r[0]));
            }
            File.Delete(path);
        }

        [Fact]
        public void ClearingTheCacheMakesNewDefinitionsSeenAndIsLogged()
        {
            using (var line = new Line("PmtAlarm"))
            {
                CacheHelper.ClearAlarmInfo();
                Assert.Empty(CacheHelper.BlockWordList);
                AddRows(line);
                // Rows written straight to the table do not enter the cache until it is cleared.
                Assert.Empty(CacheHelper.BlockWordList);
                line.Click("btnClearCache");
                // The three seeded rows give three distinct PLC, block and word entries, (Plc,
                // DB200, 0), (Plc, DB200, 1) and (PLC2, DB201, 0), all loaded by the clear button.
                Assert.Equal(3, CacheHelper.BlockWordList.Count);
                Assert.Equal("清空报警参数缓存", line.Query("select Remark from SysLog").Rows[0][0]);
            }
        }

        /// <summary>An alarm raised (and cleared) as the line's alarm saver writes it: times as DateTime.ToString().</summary>
        private static void AddLog(Line line, int alarmId, DateTime occur, DateTime? clear)
        {
            // The log starts open with an empty clear time; the update then fills it by alarm ID,
            // so each test uses an ID once to reach one log.
            ChemicalWeighing.Alarm.AlarmHelper.InsertAlarmLogData(new Entity.LR_Alarmlog { Equip_Code = "01", Alarm_ID = alarmId, Alarm_OccurTime = occur.ToString(), Alarm_ClearTime = string.Empty, Alarm_Status = 1, Alarm_GUID = Guid.NewGuid().ToString() });
            if (clear != null) ChemicalWeighing.Alarm.AlarmHelper.UpdateAlarmLogData(alarmId, clear.Value.ToString());
        }

        [Fact]
        public void OpeningTheLogShowsTheAlarmsSinceYesterdayMorning()
        {
            using (var line = new Line())
            {
                AddRows(line);
                // Yesterday 08:00 falls inside the default period, while the alarm three days back
                // falls outside it; the grid shows the definition's texts joined by Alarm_ID.
                AddLog(line, 1, DateTime.Today.AddDays(-1).AddHours(8), DateTime.Today.AddDays(-1).AddHours(9));
                AddLog(line, 2, DateTime.Today.AddDays(-3), null);
                line.Open("LRAlarmLog");
                // The default period starts yesterday at 00:00 and ends at 23:59:59.
                Assert.Equal(DateTime.Today.AddDays(-1), line.Get<DateTimePicker>("dtpStartDate").Value.Date);
                Assert.Equal(TimeSpan.Zero, line.Get<DateTimePicker>("dtpStartTime").Value.TimeOfDay);
                Assert.Equal(new TimeSpan(23, 59, 59), line.Get<DateTimePicker>("dtpEndTime").Value.TimeOfDay);
                var rows = Grid(line, "dgvAlarmLog").Rows.Cast<DataRow>().ToList();
                Assert.Equal("急停|称量区", string.Join("|", rows.Select(r => r["Alarm_Cn_Info"] + "|" + r["Alarm_Other_Info"])));
            }
        }

        [Fact]
        public void QueryingThePeriodShowsItsAlarmsNewestFirst()
        {
            using (var line = new Line())
            {
                AddRows(line);
                var day = DateTime.Today.AddDays(-5);
                AddLog(line, 1, day.AddHours(8), day.AddHours(9));
                // 23:59:30 still falls before the 23:59:59 end of the one-day period; the next
                // day's 01:00 alarm falls after it.
                AddLog(line, 3, day.AddHours(23).AddMinutes(59).AddSeconds(30), null);
                AddLog(line, 2, day.AddDays(1).AddHours(1), null);
                line.Open("LRAlarmLog");
                line.Get<DateTimePicker>("dtpStartDate").Value = day;
                line.Get<DateTimePicker>("dtpEndDate").Value = day;
                line.Click("btnSelect");
                var rows = Grid(line, "dgvAlarmLog").Rows.Cast<DataRow>().ToList();
                Assert.Equal(new[] { "门未关", "急停" }, rows.Select(r => (string)r["Alarm_Cn_Info"]));
                // The clear time saved as text comes back as a DateTime equal to 09:00 of that
                // day.
                Assert.Equal(day.AddHours(9), rows[1]["Alarm_ClearTime"]);
            }
        }

        [Fact]
        public void ExportingTheLogWritesThePeriodsAlarmsToAnXlsFile()
        {
            string path = TempXls();
            using (var line = new Line())
            {
                AddRows(line);
                // Today minus 10 hours is yesterday 14:00, inside the default period; four days
                // back is outside it.
                AddLog(line, 1, DateTime.Today.AddHours(-10), null);
                AddLog(line, 2, DateTime.Today.AddDays(-4), null);
                AddLog(line, 3, DateTime.Today.AddHours(23).AddMinutes(59).AddSeconds(30), null);
                line.Open("LRAlarmLog");
                line.Answer("Save", FileName(path));
                line.Answer("OK");
                line.Click("btnExport");
                Assert.Contains("报警记录导出成功！", line.Dialogs[1]);
                var sheet = DataToFileHandler.Instance.FromExcel(path).Tables[0];
                // Today 23:59:30 sorts before yesterday 14:00, so the export keeps the grid's
                // newest-first order.
                Assert.Equal(new[] { "门未关", "急停" }, sheet.Rows.Cast<DataRow>().Select(r => (string)r["Alarm_Cn_Info"]));
            }
            File.Delete(path);
        }
    }
}
