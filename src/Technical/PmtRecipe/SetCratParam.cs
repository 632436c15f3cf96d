/*
 * Opens a dialog to edit process parameters for one recipe and material pair. The pair comes from
 * the recipe tree selection and the single selected row of the material grid. Nothing opens when
 * either is missing or when the recipe is in the plan list. On OK it raises OnSetCratParam so
 * RefreshAction reloads its grids, then shows a success message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrolor.Action.Base;
using Zenrolor.Equips;
using System.Windows.Forms;
using ICSharpCode.Core;
using Zenrolor.Action.ChemicalWeighing.Product.PptPlan;
using Zenrolor.Basic;

namespace Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe
{
    public class SetCratParam : ChemicalWeighingAction, IAction
    {

        /// <summary>
        /// RefreshAction subscribes to this to reload the material and parameter grids.
        /// </summary>
        public static event EventHandler OnSetCratParam;
        private DbMCControl _recipeTreeControl = null;
        private DbMCControl _materialGridControl = null;

        private RuntimeParameter _runtime;

        /// <summary>
        /// Holds the tree node Name from the last successful selection check, which is the recipe
        /// ID for recipe nodes.
        /// </summary>
        private string selectRecipeId = null;
        public void Run(RuntimeParameter runtime)
        {

            RunIni(runtime);
            _runtime = runtime;
            LoggingService<ModifyRecipeAction>.Debug("配方管理-设置工艺参数...");
            List<DbMCControl> list = GetDbMCControlByKey(DataSourceFactory.MCDbType.Sqlserver, "Base_RecipeInfo");
            DbMCControl clientGridControl = list.Where(x => x.BaseControl is TreeView).FirstOrDefault();
            if (clientGridControl == null || !(clientGridControl.BaseControl is TreeView))
            {
                LoggingService<RefreshAction>.Error("｛配方管理—删除配方｝缺少配方树控件...");
                return;
            }
            _recipeTreeControl = clientGridControl;

            DbMCControl materialControl = GetDbMCControlByKey(DataSourceFactory.MCDbType.Sqlserver, "Base_RecipeMaterial").FirstOrDefault();

            if (materialControl == null || !(materialControl.BaseControl is DataGridView))
            {
                LoggingService<RefreshAction>.Error("｛配方管理—删除配方｝缺少配方关联物料信息控件...");
                return;
            }

            _materialGridControl = materialControl;

            TreeView tree = _recipeTreeControl.BaseControl as TreeView;

            DataGridView gridView = _materialGridControl.BaseControl as DataGridView;

            // A tree selection and exactly one grid row are both required. IsReturn is set on
            // refusal so the caller can tell the action stopped.
            if (tree.SelectedNode == null || gridView.SelectedRows.Count != 1)
            {
                MessageBox.Show("请选择一条要修改的配方", LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                _runtime.IsReturn = true;
                return;
            }

            selectRecipeId = tree.SelectedNode.Name;

            // A recipe in the plan list cannot be edited; the check uses the node Name as the
            // recipe ID.
            if (PlanHelper.PlanExistsRecipeName(selectRecipeId))
            {
                MessageBox.Show("该配方正在计划列表中,不能进行修改!", LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                _runtime.IsReturn = true;
                return;
            }
            // With `as string`, a cell value that is not a string, such as a number or DBNull,
            // gives null instead of throwing.
            string selectMaterialId = gridView.SelectedRows[0].Cells["material_Id"].Value as string;
            SetCratParamForm setForm = new SetCratParamForm(selectRecipeId, selectMaterialId);
            
            // Modal and owned by the root control; `as Control` gives null if the root is not a
            // Control, and the dialog then opens without an owner.
            setForm.ShowDialog(_runtime.BaseControl.MCRoot as Control);
            if (setForm.DialogResult == DialogResult.OK)
            {

                // Listeners reload the grids before the success message box appears.
                if (OnSetCratParam != null)
                {
                    OnSetCratParam(_runtime.BaseControl.MCRoot, EventArgs.Empty);
                }
                setForm.Dispose();

                MessageBox.Show("配方参数修改成功！"); 
            }
            else {
                setForm.Dispose();
            }

        }
    }
}
