/*
 * Drives the recipe-type screen through the Line helper and checks its grid against the
 * Base_RecipeType table: listing on open, adding, refusing empty or existing names, modifying, a
 * modify the database refuses, deleting, the no-selection messages, and the material screen's
 * barcode preview. Each test queues its dialog answers with Answer before the Click that raises
 * those dialogs, then reads the shown texts back from Dialogs by index.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Zenrolor.Action.ChemicalWeighing.Tests
{
    public class RecipeTypeTests
    {
        /// <summary>
        /// Puts the name into MNameTB and the remark into MCodeTB of the input form handed to an
        /// answer callback.
        /// </summary>
        private static void Fill(Form form, string name, string remark)
        {
            Line.SetText(form, "MNameTB", name);
            Line.SetText(form, "MCodeTB", remark);
        }

        /// <summary>
        /// Rows are inserted before Open so the screen's first load already lists them; callers
        /// dispose the returned Line.
        /// </summary>
        private static Line WithTypes()
        {
            var line = new Line();
            line.Execute("insert into Base_RecipeType (recipetype_Name, remark) values ('胶料', 'A'), ('母胶', 'B')");
            line.Open("RecipeType");
            return line;
        }

        private static string[] GridNames(Line line)
        {
            // Fails unless the grid is bound to a DataTable; names come back in the bound table's
            // row order, not the displayed one.
            return ((DataTable)line.Get<DataGridView>("dgvRecipeType").DataSource).Rows.Cast<DataRow>().Select(r => (string)r["recipetype_Name"]).ToArray();
        }

        [Fact]
        public void OpeningTheScreenListsTheRecipeTypes()
        {
            using (var line = WithTypes())
            {
                Assert.Equal(new[] { "胶料", "母胶" }, GridNames(line));
            }
        }

        [Fact]
        public void AddingARecipeTypeInsertsItAndRefreshesTheList()
        {
            // Starts with an empty recipe-type table, so after the insert the grid must list
            // exactly the new name.
            using (var line = new Line("RecipeType"))
            {
                line.Answer("确认", f => Fill(f, "终炼胶", "备注"));
                line.Click("btnInsertRecipeType");
                Assert.Equal("备注", line.Query("select remark from Base_RecipeType where recipetype_Name = '终炼胶'").Rows[0][0]);
                Assert.Equal(new[] { "终炼胶" }, GridNames(line));
            }
        }

        [Fact]
        public void AnEmptyOrExistingNameIsRefused()
        {
            using (var line = WithTypes())
            {
                // The queued answers script the add loop: confirm an empty name, acknowledge its
                // refusal, confirm the existing name 母胶, acknowledge that refusal, then cancel;
                // Dialogs[1] and Dialogs[3] are therefore the two refusals.
                line.Answer("确认", f => Fill(f, "", ""));
                line.Answer("OK");
                line.Answer("确认", f => Fill(f, "母胶", ""));
                line.Answer("OK");
                line.Answer("取消");
                line.Click("btnInsertRecipeType");
                Assert.Contains("配方类别名不能为空！！", line.Dialogs[1]);
                Assert.Contains("配方类别名已存在！！请更换配方类别名！！", line.Dialogs[3]);
                // The count must come back as a boxed int to equal 2; it stays at the two seeded
                // rows, so neither refused name was written.
                Assert.Equal(2, line.Query("select count(*) from Base_RecipeType").Rows[0][0]);
            }
        }

        [Fact]
        public void ModifyingTheSelectedRecipeTypeAfterConfirmationUpdatesIt()
        {
            using (var line = WithTypes())
            {
                // Row 1 is 母胶, the name the confirmation in Dialogs[1] must carry; Dialogs[0] is
                // the input form.
                line.Select("dgvRecipeType", 1);
                line.Answer("确认", f => Fill(f, "母炼胶", "C"));
                line.Answer("Yes");
                line.Click("btnModifyRecipeType");
                Assert.Contains("确定要修改配方类别【母胶】吗？", line.Dialogs[1]);
                Assert.Equal("C", line.Query("select remark from Base_RecipeType where recipetype_Name = '母炼胶'").Rows[0][0]);
                Assert.Equal(new[] { "胶料", "母炼胶" }, GridNames(line));
            }
        }

        [Fact]
        public void AModifyTheDatabaseRefusesIsShown()
        {
            using (var line = WithTypes())
            {
                // A SQLite trigger aborts every update with this text, so the error follows the
                // input form and the confirmation as Dialogs[2].
                line.Execute("create trigger refuse_update before update on Base_RecipeType begin select raise(abort, '数据库拒绝写入'); end");
                line.Select("dgvRecipeType", 1);
                line.Answer("确认", f => Fill(f, "母炼胶", "C"));
                line.Answer("Yes");
                line.Answer("OK");
                line.Click("btnModifyRecipeType");
                Assert.Contains("数据库拒绝写入", line.Dialogs[2]);
            }
        }

        [Fact]
        public void DeletingTheSelectedRecipeTypeAfterConfirmationRemovesIt()
        {
            using (var line = WithTypes())
            {
                line.Select("dgvRecipeType", 0);
                line.Answer("Yes");
                line.Click("btnDeleteRecipeType");
                Assert.Contains("确定要删除配方类别【胶料】吗？", line.Dialogs[0]);
                Assert.Equal(new[] { "母胶" }, GridNames(line));
                Assert.Equal(1, line.Query("select count(*) from Base_RecipeType").Rows[0][0]);
            }
        }

        [Fact]
        public void ModifyOrDeleteWithNoRowSelectedSaysSo()
        {
            using (var line = WithTypes())
            {
                // Each button gets its own OK queued just before its click, so Dialogs[0] belongs
                // to modify and Dialogs[1] to delete.
                line.Get<DataGridView>("dgvRecipeType").ClearSelection();
                line.Answer("OK");
                line.Click("btnModifyRecipeType");
                line.Answer("OK");
                line.Click("btnDeleteRecipeType");
                Assert.Contains("请选择一条要修改的配方类别！", line.Dialogs[0]);
                Assert.Contains("请选择一条要删除的配方类别！", line.Dialogs[1]);
            }
        }

        [Fact]
        public void TwoSelectedMaterialsPreviewTwoLabelsAndNoneSaysSo()
        {
            using (var line = new Line())
            {
                line.Execute("insert into Base_MaterialInfo (material_Id, material_Name) values ('M01', '炭黑'), ('M02', '硫磺'), ('M03', '氧化锌')");
                line.Open("MaterialManage");
                line.Get<DataGridView>("dgvMaterial").ClearSelection();
                line.Answer("OK");
                line.Click("btnMaterialBarcode");
                Assert.Contains("请至少选择一条要打印预览物料信息!", line.Dialogs[0]);
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f.Name == "PrintPreview");

                // Selects rows 0 and 2, M01 and M03, leaving M02 out.
                line.Select("dgvMaterial", 0, 2);
                line.Click("btnMaterialBarcode");
                var preview = Application.OpenForms.Cast<Form>().Single(f => f.Name == "PrintPreview");
                // Sorted so the check does not depend on the order the selected rows reach the
                // preview.
                var labels = preview.Controls.OfType<DataGridView>().Single().Rows.Cast<DataGridViewRow>()
                    .Select(r => r.Cells[0].Value + " " + r.Cells[1].Value).OrderBy(t => t).ToList();
                // Closed before asserting so a failing check does not leave the form open for
                // later tests.
                preview.Close();
                Assert.Equal(new[] { "M01 炭黑", "M03 氧化锌" }, labels);
            }
        }
    }
}
