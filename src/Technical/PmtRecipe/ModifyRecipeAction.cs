/*
 * Edits the recipe selected in the Base_RecipeInfo tree, using the selected node's Name as the
 * recipe id. It refuses when nothing is selected or the id is found by the plan check, setting
 * IsReturn in both cases. Otherwise it loads the recipe through RecipeHelper and opens the dialog
 * in modify mode. On OK it raises the static OnModifyRecipe event before disposing the form and
 * confirming. Any exception is logged and shown as a message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Zenrolor.Action.Base;
using ICSharpCode.Core;
using Zenrolor.Basic;
using Zenrolor.Action.ChemicalWeighing.Product.PptPlan;
using Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.entity;

namespace Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe
{
    public class ModifyRecipeAction : ChemicalWeighingAction, IAction
    {
        private RuntimeParameter _runtime;
        private DbMCControl _clientGridControl = null; //客户端显示表格控件

        /// <summary>
        /// 配方修改
        /// </summary>
        public static event System.EventHandler OnModifyRecipe;
        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            _runtime = runtime;
            LoggingService<ModifyRecipeAction>.Debug("配方管理-修改配方...");
            try
            {
                string recipe_id = null;
                Base_RecipeInfo recipe = null;
                List<DbMCControl> dbControlList = GetDbMCControlByKey(DataSourceFactory.MCDbType.Basic, "Base_RecipeInfo");
                var controlTreeView = dbControlList.Where(x => x.BaseControl is TreeView).FirstOrDefault();

                if (controlTreeView == null || !(controlTreeView.BaseControl is TreeView))
                {
                    LoggingService<RefreshAction>.Error("｛配方管理—删除配方｝缺少配方管理控件...");
                    return;
                }
                _clientGridControl = controlTreeView;
                _runtime = runtime;
                TreeView treeView = _clientGridControl.BaseControl as TreeView;
                // With no node selected the user is told to pick a recipe, and IsReturn is set for
                // the runtime to see.
                if (treeView.SelectedNode == null)
                {
                    MessageBox.Show("请选择一条要修改的配方", LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    _runtime.IsReturn = true;
                    return;
                }
                recipe_id = treeView.SelectedNode.Name;
                // The plan lookup is given the recipe id taken from the node Name. A match blocks
                // editing before the recipe is even loaded.
                if (PlanHelper.PlanExistsRecipeName(recipe_id))
                {
                    MessageBox.Show("该配方正在计划列表中,不能进行修改!", LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    _runtime.IsReturn = true;
                    return;
                }
                recipe = RecipeHelper.GetRecipeById(recipe_id);
                // If no recipe is found for the id, nothing is shown and no message is given.
                if (recipe != null)
                {
                    FrmRecipe frmRecipe = new FrmRecipe(Entity.ActionType.Modify, recipe);
                    frmRecipe.ShowDialog(_runtime.BaseControl.MCRoot as Control);
                    if (frmRecipe.DialogResult == DialogResult.OK)
                    {
                        // Here the event is raised while the form is still undisposed, which is
                        // the reverse of the order in InsertAction.
                        if (OnModifyRecipe != null) //触发重新加载客户端数据。
                        {
                            OnModifyRecipe(_runtime.BaseControl.MCRoot, EventArgs.Empty);
                        }
                        frmRecipe.Dispose();
                        MessageBox.Show("配方信息修改成功！");
                    }
                    else
                    {
                        frmRecipe.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike InsertAction, exceptions here are only logged and shown, with no DBLog
                // entry and no control disabling.
                LoggingService<ModifyRecipeAction>.Error("修改配方失败：" + ex.Message, ex);
                MessageBox.Show(ex.Message, LanguageHelper.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
