/*
 * Drives the material management screen end to end through Line. Each test starts from its own
 * fresh database, seeds rows with SQL, opens MaterialManage, queues answers for the dialogs a
 * click will open, then clicks and checks both the database and the grid's bound table. Answers
 * must be queued before the click, because the dialogs are modal and are answered from Line's
 * timer while the click is still running. Dialogs then holds their texts in the order they
 * appeared, so a test can pick a message out by its position.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Zenrolor.Action.ChemicalWeighing.Tests
{
    public class MaterialManageTests
    {
        /// <summary>
        /// Runs inside a queued answer, on the add/modify dialog, before its button is pressed.
        /// </summary>
        private static void Fill(Form form, string name, string code)
        {
            Line.SetText(form, "MNameTB", name);
            Line.SetText(form, "MCodeTB", code);
        }

        [Fact]
        public void OpeningTheScreenListsTheMaterials()
        {
            using (var line = new Line())
            {
                // Inserted out of code order on purpose: the expected list, 炭黑 before 硫磺, follows
                // material_Id (M01, M02), not the order of insertion.
                line.Execute("insert into Base_MaterialInfo (material_Id, material_Name) values ('M02', '硫磺'), ('M01', '炭黑')");
                line.Open("MaterialManage");
                var table = (DataTable)line.Get<DataGridView>("dgvMaterial").DataSource;
                Assert.Equal(new[] { "炭黑", "硫磺" }, table.Rows.Cast<DataRow>().Select(r => (string)r["material_Name"]));
            }
        }

        [Fact]
        public void AddingAMaterialInsertsItAndRefreshesTheList()
        {
            using (var line = new Line("MaterialManage"))
            {
                line.Answer("确认", f => Fill(f, "氧化锌", "M10"));
                line.Click("btnInsertMaterial");
                Assert.Equal("氧化锌", line.Query("select material_Name from Base_MaterialInfo where material_Id = 'M10'").Rows[0][0]);
                // The database started empty, so one grid row shows the list was reloaded after
                // the insert.
                Assert.Equal(1, line.Get<DataGridView>("dgvMaterial").Rows.Count);
            }
        }

        [Fact]
        public void AnEmptyNameOrAnExistingCodeIsRefused()
        {
            using (var line = new Line())
            {
                line.Execute("insert into Base_MaterialInfo (material_Id, material_Name) values ('M01', '炭黑')");
                line.Open("MaterialManage");
                // Queued in order: the input dialog with an empty name (Dialogs[0]), its refusal
                // (1), the input dialog again with the taken code M01 (2), that refusal (3), and a
                // cancel for the input dialog shown next, which ends the loop.
                line.Answer("确认", f => Fill(f, "", "M02"));
                line.Answer("OK");
                line.Answer("确认", f => Fill(f, "硫磺", "M01"));
                line.Answer("OK");
                line.Answer("取消");
                line.Click("btnInsertMaterial");
                Assert.Contains("物料名不能为空！！", line.Dialogs[1]);
                Assert.Contains("物料编码已存在！！请更换物料编码！！", line.Dialogs[3]);
                // Only the seeded row remains, so neither refused entry was written.
                Assert.Equal(1, line.Query("select count(*) from Base_MaterialInfo").Rows[0][0]);
            }
        }

        [Fact]
        public void ModifyingTheSelectedMaterialUpdatesIt()
        {
            using (var line = new Line())
            {
                line.Execute("insert into Base_MaterialInfo (material_Id, material_Name) values ('M01', '炭黑')");
                line.Open("MaterialManage");
                line.Select("dgvMaterial", 0);
                line.Answer("确认", f => Fill(f, "炭黑N330", "M01"));
                // Yes answers the confirmation that follows the input dialog; that confirmation is
                // Dialogs[1].
                line.Answer("Yes");
                line.Click("btnModifyMaterial");
                Assert.Contains("炭黑", line.Dialogs[1]);
                Assert.Equal("炭黑N330", line.Query("select material_Name from Base_MaterialInfo where material_Id = 'M01'").Rows[0][0]);
                Assert.Equal("炭黑N330", ((DataTable)line.Get<DataGridView>("dgvMaterial").DataSource).Rows[0]["material_Name"]);
            }
        }

        [Fact]
        public void AWriteTheDatabaseRefusesIsShownAndTheAddButtonStaysUsable()
        {
            using (var line = new Line())
            {
                line.Execute("insert into Base_MaterialInfo (material_Id, material_Name) values ('M01', '炭黑')");
                // These triggers abort every insert and update on the table with the message
                // checked below, so the writes fail in the database itself.
                line.Execute("create trigger refuse_insert before insert on Base_MaterialInfo begin select raise(abort, '数据库拒绝写入'); end");
                line.Execute("create trigger refuse_update before update on Base_MaterialInfo begin select raise(abort, '数据库拒绝写入'); end");
                line.Open("MaterialManage");
                line.Answer("确认", f => Fill(f, "硫磺", "M02"));
                line.Answer("OK");
                line.Click("btnInsertMaterial");
                // The refused insert must not leave the add button disabled.
                Assert.True(line.Get<Button>("btnInsertMaterial").Enabled);
                line.Select("dgvMaterial", 0);
                line.Answer("确认", f => Fill(f, "炭黑N330", "M01"));
                // Dialogs so far: input (0) and error (1) from the insert, then input (2),
                // confirmation (3), and the error from the refused update (4).
                line.Answer("Yes");
                line.Answer("OK");
                line.Click("btnModifyMaterial");
                Assert.Contains("数据库拒绝写入", line.Dialogs[4]);
            }
        }

        [Fact]
        public void ModifyOrDeleteWithNoRowSelectedSaysSo()
        {
            using (var line = new Line("MaterialManage"))
            {
                // The table is empty, so no row can be selected; each click shows one message box.
                line.Answer("OK");
                line.Click("btnModifyMaterial");
                line.Answer("OK");
                line.Click("btnDeleteMaterial");
                Assert.Contains("请选择一条要修改的物料！", line.Dialogs[0]);
                Assert.Contains("请选择一条要删除的物料！", line.Dialogs[1]);
            }
        }

        [Fact]
        public void DeletingTheSelectedMaterialAfterConfirmationRemovesIt()
        {
            using (var line = new Line())
            {
                line.Execute("insert into Base_MaterialInfo (material_Id, material_Name) values ('M01', '炭黑'), ('M02', '硫磺')");
                line.Open("MaterialManage");
                // Row 1 is 硫磺, because rows are ordered by code.
                line.Select("dgvMaterial", 1);
                line.Answer("Yes");
                line.Click("btnDeleteMaterial");
                Assert.Contains("确定要删除物料【硫磺】吗？", line.Dialogs[0]);
                Assert.Equal(new object[] { "M01" }, line.Query("select material_Id from Base_MaterialInfo").Rows.Cast<DataRow>().Select(r => r[0]));
                Assert.Equal(1, line.Get<DataGridView>("dgvMaterial").Rows.Count);
            }
        }
    }
}
