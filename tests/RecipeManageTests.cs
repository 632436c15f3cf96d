/*
 * Tests for the recipe management screen, all starting from the fixture built by `WithRecipes`.
 * They click tree nodes and grid rows by calling the controls' protected handlers, fill the recipe
 * and parameter forms through callbacks given with their dialog answers, and assert on the
 * database tables and on the tree and grids. Dialog answers are registered before each click, and
 * the dialogs' texts are checked afterwards by position. Index 0 is usually the form itself and
 * later indexes are the messages it raised.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Zenrolor.Action.ChemicalWeighing.Tests
{
    public class RecipeManageTests
    {
        /// <summary>Two types, three materials, recipe 101 (胶料) with two materials and one parameter, recipe 201 (母胶).</summary>
        private static Line WithRecipes()
        {
            // The returned `Line` is owned by the caller, which disposes it through `using`.
            var line = new Line();
            line.Execute("insert into Base_RecipeType (recipetype_Name) values ('胶料'), ('母胶')");
            line.Execute("insert into Base_MaterialInfo (material_Id, material_Name) values ('M01', '炭黑'), ('M02', '硫磺'), ('M03', '氧化锌')");
            line.Execute("insert into Base_RecipeInfo (recipe_Id, recipe_Name, recipe_Type, recipe_Weight, recipe_State, edit_Time) values "
                + "('101', '配方A', '胶料', 30, 1, '2026-01-01 08:00:00'), ('201', '配方B', '母胶', 5, 1, '2026-01-02 08:00:00')");
            line.Execute("insert into Base_RecipeMaterial (recipe_Id, material_Id, material_Nme, material_Weight, put_Time) values "
                + "('101', 'M01', '炭黑', 10, 1), ('101', 'M02', '硫磺', 20, 2), ('201', 'M03', '氧化锌', 5, 1)");
            line.Execute("insert into Base_RecipeCratParam (param_Id, param_Name, recipe_Id, param_Value) values ('p1', '混料时间', '101', '60')");
            line.Open("RecipeManage");
            return line;
        }

        private static TreeView Tree(Line line) { return line.Get<TreeView>("tvRecipe"); }

        private static DataTable Grid(Line line, string name) { return (DataTable)line.Get<DataGridView>(name).DataSource; }

        private static string[] Column(DataTable table, string column)
        {
            return table.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[column])).ToArray();
        }

        /// <summary>Clicks a tree node as a person would.</summary>
        private static void ClickNode(Line line, string name)
        {
            // `Find` with `true` searches the whole tree by node key, so recipe nodes are found by
            // recipe id under their type node.
            var node = Tree(line).Nodes.Find(name, true).First();
            // Setting `SelectedNode` does not raise `NodeMouseClick`, so the protected
            // `OnNodeMouseClick` is invoked directly to run the screen's click handler.
            typeof(TreeView).GetMethod("OnNodeMouseClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(Tree(line), new object[] { new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 1, 0, 0) });
            // Lets messages posted by the handler be processed before the test reads the grids.
            Application.DoEvents();
        }

        /// <summary>Clicks a row of a grid as a person would.</summary>
        private static void ClickRow(Line line, string grid, int row)
        {
            line.Select(grid, row);
            // Selecting a row does not raise `CellClick`; the protected `OnCellClick` is invoked
            // for column 1 of that row.
            typeof(DataGridView).GetMethod("OnCellClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(line.Get<DataGridView>(grid), new object[] { new DataGridViewCellEventArgs(1, row) });
            Application.DoEvents();
        }

        /// <summary>Fills FrmRecipe: code, name, type and its material rows (name, weight, put time).</summary>
        private static Action<Form> Recipe(string code, string name, string type, params string[][] materials)
        {
            // Returns a callback for `line.Answer` that fills the recipe form before it is
            // confirmed.
            return f =>
            {
                // A null code leaves the id box as the form filled it, as when modifying a recipe
                // whose code is fixed.
                if (code != null) Line.SetText(f, "txtRecipeId", code);
                Line.SetText(f, "txtRecipeName", name);
                McFind<ComboBox>(f, "cmbRecipeType").SelectedItem = type;
                var grid = McFind<DataGridView>(f, "dgvMaterial");
                // Rows the form prefilled are cleared first, so the grid holds exactly the given
                // materials; each array becomes one row of name, weight and put time.
                grid.Rows.Clear();
                foreach (var m in materials) grid.Rows.Add(m);
            };
        }

        private static T McFind<T>(Form form, string name) where T : Control
        {
            return (T)Zenrolor.Gui.McScreen.Descendants(form).First(c => c.Name == name);
        }

        [Fact]
        public void OpeningTheScreenShowsTheRecipesByTypeAndFillsTheGrids()
        {
            using (var line = WithRecipes())
            {
                var root = Tree(line).Nodes.Cast<TreeNode>().Single();
                Assert.Equal("全部", root.Text);
                // Each recipe is expected under the node of its type, written here as type:recipe.
                Assert.Equal(new[] { "胶料:配方A", "母胶:配方B" },
                    root.Nodes.Cast<TreeNode>().SelectMany(t => t.Nodes.Cast<TreeNode>().Select(r => t.Text + ":" + r.Text)));
                Assert.Equal(new[] { "101", "201" }, Column(Grid(line, "dgvRecipeInfo"), "recipe_Id"));
                // A state of 1 is shown as 是.
                Assert.Equal(new[] { "是", "是" }, Column(Grid(line, "dgvRecipeInfo"), "recipe_State"));
                // Before any node is clicked, the material grid holds all three material rows of
                // both recipes.
                Assert.Equal(3, Grid(line, "dgvRecipeMaterial").Rows.Count);
            }
        }

        [Fact]
        public void ClickingARecipeShowsItAndItsMaterials()
        {
            using (var line = WithRecipes())
            {
                ClickNode(line, "101");
                Assert.Equal(new[] { "配方A" }, Column(Grid(line, "dgvRecipeInfo"), "recipe_Name"));
                Assert.Equal(new[] { "炭黑", "硫磺" }, Column(Grid(line, "dgvRecipeMaterial"), "material_Nme"));
            }
        }

        [Fact]
        public void SelectingAMaterialRowShowsItsRecipesParameters()
        {
            using (var line = WithRecipes())
            {
                ClickNode(line, "101");
                ClickRow(line, "dgvRecipeMaterial", 1);
                Assert.Equal(new[] { "混料时间" }, Column(Grid(line, "dgvCratParam"), "param_Name"));
                Assert.Equal(new[] { "60" }, Column(Grid(line, "dgvCratParam"), "param_Value"));
            }
        }

        [Fact]
        public void AddingARecipeSavesItWithItsMaterialsAndShowsItInTheTree()
        {
            using (var line = WithRecipes())
            {
                // Materials are given by name; the saved ids M01 and M03 must be found from those
                // names. The second row has no put time.
                line.Answer("确认", Recipe("301", "配方C", "母胶", new[] { "炭黑", "12.5", "3" }, new[] { "氧化锌", "2", "" }));
                line.Answer("OK");
                line.Click("btnInsertRecipe");
                // Dialogs[0] is the recipe form, so the success message is the second dialog.
                Assert.Contains("新配方添加成功！", line.Dialogs[1]);
                var recipe = line.Query("select recipe_Name, recipe_Type, recipe_Weight, recipe_State from Base_RecipeInfo where recipe_Id = '301'").Rows[0];
                // The recipe weight is the sum of its materials: 12.5 + 2 = 14.5.
                Assert.Equal(new object[] { "配方C", "母胶", 14.5m, 1 }, recipe.ItemArray);
                // An empty put time is expected to be stored as 0. The invariant culture keeps
                // 12.5 from printing with a comma.
                Assert.Equal(new[] { "M01 12.5 3", "M03 2 0" }, line.Query("select material_Id, material_Weight, put_Time from Base_RecipeMaterial where recipe_Id = '301' order by material_Id")
                    .Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray.Select(v => Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)))));
                Assert.Equal("配方C", Tree(line).Nodes.Find("301", true).Single().Text);
                ClickNode(line, "301");
                // Every material row of the new recipe must have an edit time.
                Assert.DoesNotContain("", Column(Grid(line, "dgvRecipeMaterial"), "edit_Time"));
            }
        }

        [Fact]
        public void AnExistingRecipeCodeIsRefused()
        {
            using (var line = WithRecipes())
            {
                // Code 101 already exists. OK closes the error, and 取消 then closes the form it
                // returns to.
                line.Answer("确认", Recipe("101", "配方C", "母胶", new[] { "炭黑", "1", "1" }));
                line.Answer("OK");
                line.Answer("取消");
                line.Click("btnInsertRecipe");
                Assert.Contains("配方编码已存在！！请更换配方编码！！", line.Dialogs[1]);
                // The fixture's two recipes remain and nothing is added.
                Assert.Equal(2, line.Query("select count(*) from Base_RecipeInfo").Rows[0][0]);
            }
        }

        [Fact]
        public void ModifyingARecipeSavesItsNewNameAndMaterials()
        {
            using (var line = WithRecipes())
            {
                ClickNode(line, "101");
                // The form is opened for recipe 101 clicked above, and its two materials are
                // replaced by a single 硫磺 row.
                line.Answer("确认", Recipe(null, "配方A2", "胶料", new[] { "硫磺", "25", "2" }));
                line.Answer("OK");
                line.Click("btnModifyRecipe");
                Assert.Contains("配方信息修改成功！", line.Dialogs[1]);
                Assert.Equal("配方A2", line.Query("select recipe_Name from Base_RecipeInfo where recipe_Id = '101'").Rows[0][0]);
                // Only the new material remains, so the old material rows are replaced and not
                // kept alongside.
                Assert.Equal(new[] { "硫磺" }, Column(line.Query("select material_Nme from Base_RecipeMaterial where recipe_Id = '101'"), "material_Nme"));
                Assert.Equal("配方A2", Tree(line).Nodes.Find("101", true).Single().Text);
            }
        }

        [Fact]
        public void SavingARecipeAsANewOneCopiesItsMaterialsAndParameters()
        {
            using (var line = WithRecipes())
            {
                ClickNode(line, "101");
                // Only code and name are changed; type, materials and parameters must come from
                // recipe 101.
                line.Answer("确认", f =>
                {
                    Line.SetText(f, "txtRecipeId", "102");
                    Line.SetText(f, "txtRecipeName", "配方A副本");
                });
                line.Answer("OK");
                line.Click("btnSaveAsRecipe");
                Assert.Contains("配方信息另存成功！", line.Dialogs[1]);
                Assert.Equal("胶料", line.Query("select recipe_Type from Base_RecipeInfo where recipe_Id = '102'").Rows[0][0]);
                Assert.Equal(new[] { "炭黑", "硫磺" }, Column(line.Query("select material_Nme from Base_RecipeMaterial where recipe_Id = '102' order by material_Id"), "material_Nme"));
                Assert.Equal("60", line.Query("select param_Value from Base_RecipeCratParam where recipe_Id = '102' and param_Name = '混料时间'").Rows[0][0]);
                Assert.Equal("配方A副本", Tree(line).Nodes.Find("102", true).Single().Text);
            }
        }

        [Fact]
        public void DeletingARecipeAfterConfirmationRemovesItsMaterialsAndParameters()
        {
            using (var line = WithRecipes())
            {
                ClickNode(line, "101");
                // "Yes" confirms the delete, and OK closes the success message.
                line.Answer("Yes");
                line.Answer("OK");
                line.Click("btnDeleteRecipe");
                Assert.Contains("确定要删除配方【配方A】吗？", line.Dialogs[0]);
                Assert.Contains("配方删除成功！", line.Dialogs[1]);
                // The recipe, its materials and its parameters are all expected to be gone.
                foreach (var table in new[] { "Base_RecipeInfo", "Base_RecipeMaterial", "Base_RecipeCratParam" })
                {
                    Assert.Equal(0, line.Query("select count(*) from " + table + " where recipe_Id = '101'").Rows[0][0]);
                }
                Assert.Empty(Tree(line).Nodes.Find("101", true));
            }
        }

        [Fact]
        public void ARecipeInAWaitingPlanIsNotDeleted()
        {
            using (var line = WithRecipes())
            {
                // A waiting plan (state 0) that uses recipe 101.
                line.Execute("insert into Base_PlanInfo (plan_Id, recipe_Id, recipe_Name, plan_State) values ('P1', '101', '配方A', 0)");
                ClickNode(line, "101");
                // Only one answer is needed: the refusal appears without a confirmation being
                // asked first.
                line.Answer("OK");
                line.Click("btnDeleteRecipe");
                Assert.Contains("该配方正在计划列表中,不能进行删除!", line.Dialogs[0]);
                Assert.Equal(1, line.Query("select count(*) from Base_RecipeInfo where recipe_Id = '101'").Rows[0][0]);
            }
        }

        [Fact]
        public void SettingProcessParametersSavesAndShowsThem()
        {
            using (var line = WithRecipes())
            {
                // a second recipe screen, with no recipe selected in the first
                var first = line.Screen;
                line.Open("RecipeManage");
                ClickNode(line, "201");
                // Recipe 201 has a single material row, the one selected.
                line.Select("dgvRecipeMaterial", 0);
                object typed = null;
                line.Answer("确定", f =>
                {
                    // In the parameter form, column 1 holds the parameter name and column 2 its
                    // value.
                    var grid = McFind<DataGridView>(f, "DGVCratParam");
                    grid.Rows[0].Cells[1].Value = "混料速度1";
                    grid.Rows[0].Cells[2].Value = "30";
                    grid.Rows.Add();
                    grid.Rows[1].Cells[1].Value = "进料时间";
                    grid.Rows[1].Cells[2].Value = "15";
                    // a name not in the list, typed into the cell's box
                    grid.Rows.Add();
                    grid.CurrentCell = grid.Rows[2].Cells[1];
                    grid.BeginEdit(false);
                    grid.EditingControl.Text = "搅拌温度";
                    // `OnValidating` is called on the editing box by hand so the typed name is
                    // validated and accepted as the cell's value before `EndEdit`.
                    typeof(Control).GetMethod("OnValidating", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid.EditingControl, new object[] { new System.ComponentModel.CancelEventArgs() });
                    grid.EndEdit();
                    grid.Rows[2].Cells[2].Value = "1";
                    // The formatted value is read while the form is still open, checked below to
                    // be the typed name.
                    typed = grid.Rows[2].Cells[1].FormattedValue;
                });
                line.Answer("OK");
                line.Click("btnSetCratParam");
                first.Close();
                Assert.Contains("配方参数修改成功！", line.Dialogs[1]);
                Assert.Equal("搅拌温度", typed);
                // Values are stored as text, so sorting descending gives "30", "15", "1" and fixes
                // the expected order of the three rows.
                Assert.Equal(new[] { "混料速度1=30", "进料时间=15", "搅拌温度=1" }, line.Query("select param_Name, param_Value from Base_RecipeCratParam where recipe_Id = '201' order by param_Value desc")
                    .Rows.Cast<DataRow>().Select(r => r[0] + "=" + r[1]));
                // After saving, the screen's parameter grid shows all three parameters.
                Assert.Equal(3, Grid(line, "dgvCratParam").Rows.Count);
            }
        }

        [Fact]
        public void DuplicateOrEmptyProcessParametersAreRefused()
        {
            using (var line = WithRecipes())
            {
                ClickNode(line, "201");
                line.Select("dgvRecipeMaterial", 0);
                Action<Form> twice = f =>
                {
                    var grid = McFind<DataGridView>(f, "DGVCratParam");
                    grid.Rows.Add();
                    // Every row gets the same name and value, giving two identical parameters.
                    foreach (DataGridViewRow row in grid.Rows) { row.Cells[1].Value = "混料时间"; row.Cells[2].Value = "1"; }
                };
                // The sequence is: the form with duplicates, OK for its error, the form again with
                // row 0's value cleared, OK for that error, and 取消 to close the form.
                line.Answer("确定", twice);
                line.Answer("OK");
                line.Answer("确定", f => McFind<DataGridView>(f, "DGVCratParam").Rows[0].Cells[2].Value = null);
                line.Answer("OK");
                line.Answer("取消");
                line.Click("btnSetCratParam");
                Assert.Contains("已存在相同参数请勿重复添加！", line.Dialogs[1]);
                // Dialogs 1 and 3 are the two error messages; 0 and 2 are the form each time it is
                // shown.
                Assert.Contains("未填写[混料时间]工艺参数值，请重新填写！", line.Dialogs[3]);
                // Neither attempt saves any parameter for recipe 201.
                Assert.Equal(0, line.Query("select count(*) from Base_RecipeCratParam where recipe_Id = '201'").Rows[0][0]);
            }
        }
    }
}
