/*
 * Copies the recipe selected in the Base_RecipeInfo tree by opening the recipe dialog in save-as
 * mode. The selected node's Name is the recipe id. No selection, or a node named "全部", is rejected
 * with a message and IsReturn set. Unlike modification, there is no plan check. On OK the static
 * SaveAsRecipe event is raised before the form is disposed and success is reported, and any
 * exception is logged and shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Zenrolor.Action.Base;
using ICSharpCode.Core;
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.entity;
using Zenrolor.Action.ChemicalWeighing.Product.PptPlan;
using System.Data;
using Zenrolor.Basic;

namespace Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe
{
    public class SaveRecipe : ChemicalWeighingAction, IAction
    {
        private RuntimeParameter _runtime;
        private DbMCControl _clientGridControl = null; //客户端显示表格控件

        /// <summary>
        /// 配方另存
        /// </summary>
        public static event System.EventHandler SaveAsRecipe;
        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            _runtime = runtime;
            LoggingService<ModifyRecipeAction>.Debug("配方管理-另存配方...");
            string recipe_id = null;
            List<DbMCControl> dbControlList = null;
            Base_RecipeInfo recipe = null;
            try
            {
                dbControlList = GetDbMCControlByKey(DataSourceFactory.MCDbType.Basic, "Base_RecipeInfo");
                var controlTreeView = dbControlList.Where(x => x.BaseControl is TreeView).FirstOrDefault();

                if (controlTreeView == null || !(controlTreeView.BaseControl is TreeView))
                {
                    LoggingService<RefreshAction>.Error("｛配方管理—另存配方｝缺少配方管理控件...");
                    return;
                }
                _clientGridControl = controlTreeView;
                _runtime = runtime;
                TreeView treeView = _clientGridControl.BaseControl as TreeView;
                // The null check turns "no selection" into a null id, so the test below handles
                // both cases in one place.
                recipe_id = treeView.SelectedNode == null ? null : treeView.SelectedNode.Name;

                // A node whose Name is "全部" is treated the same as no selection, so it can never
                // be copied.
                if (recipe_id == null || recipe_id == "全部")
                {
                    MessageBox.Show("请选择一条要另存为的配方", LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    _runtime.IsReturn = true;
                    return;
                }
                recipe = RecipeHelper.GetRecipeById(recipe_id);
                // A missing recipe ends the action silently, without a dialog or a message.
                if (recipe != null)
                {
                    FrmRecipe frmRecipe = new FrmRecipe(Entity.ActionType.SaveAs, recipe);
                    frmRecipe.ShowDialog(_runtime.BaseControl.MCRoot as Control);
                    if (frmRecipe.DialogResult == DialogResult.OK)
                    {
                        // The event fires before Dispose, so handlers run while the form still
                        // exists.
                        if (SaveAsRecipe != null) //触发重新加载客户端数据。
                        {
                            SaveAsRecipe(_runtime.BaseControl.MCRoot, EventArgs.Empty);
                        }
                        frmRecipe.Dispose();
                        MessageBox.Show("配方信息另存成功！");
                    }
                    else
                    {
                        frmRecipe.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingService<ModifyRecipeAction>.Error("配方另存失败：" + ex.Message, ex);
                MessageBox.Show(ex.Message, LanguageHelper.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
