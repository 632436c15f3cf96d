/*
 * Shows the details of the recipe picked in a recipe tree. Run finds the tree and the recipe info
 * grid among the controls registered under "Base_RecipeInfo", stores them in fields and then calls
 * DoWork. DoWork reads the selected node's Name as the recipe id and looks up the material grid
 * under "Base_RecipeMaterial". It then fills the info grid and the material grid from RecipeHelper
 * queries. Run must come first, since DoWork reads the fields it sets.
 */
using Zenrolor.Action.Base;
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Action.ChemicalWeighing.Product.PptPlan;
using Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.entity;
using Zenrolor.Basic;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ICSharpCode.Core;

namespace Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe
{
    /// <summary>
    /// 配方查看
    /// </summary>
    public class CheckRecipeTree : ChemicalWeighingAction, IAction
    {
        private DbMCControl _recipeTreeGridControl = null;
        private DbMCControl _materialGridControl = null;
        private DbMCControl _recipeInfoGridControl = null;
        private RuntimeParameter _runtime;
        public void Run(RuntimeParameter runtime)
        {
            base.RunIni(runtime);
            _runtime = runtime;
            // Both controls come from the same key: the first TreeView found becomes the recipe
            // tree and the first DataGridView becomes the info grid. If either is absent, Run logs
            // and stops before any field is set.
            List<DbMCControl> MCControls = base.GetDbMCControlByKey(DataSourceFactory.MCDbType.System, "Base_RecipeInfo");//配方管理
            DbMCControl _clientGridControl = MCControls.Where(x => x.BaseControl is TreeView).FirstOrDefault();
            if (_clientGridControl == null || !(_clientGridControl.BaseControl is TreeView))
            {
                LoggingService<RefreshAction>.Error("｛配方管理—删除配方｝缺少配方管理控件...");
                return;
            }
            //配方信息
            DbMCControl _recipeInfoGridControl = MCControls.Where(x => x.BaseControl is DataGridView).FirstOrDefault();
            if (_recipeInfoGridControl == null || !(_recipeInfoGridControl.BaseControl is DataGridView))
            {
                LoggingService<RefreshAction>.Error("｛配方管理—删除配方｝缺少配方管理控件...");
                return;
            }
            _recipeTreeGridControl = _clientGridControl;
            this._recipeInfoGridControl = _recipeInfoGridControl;
            this.DoWork();
        }
        /// <summary>
        /// 执行工作
        /// </summary>
        protected void DoWork()
        {
            //树列表
            TreeView _treeView = _recipeTreeGridControl.BaseControl as TreeView;
            // With no node selected, nothing is queried and both grids keep what they already
            // show.
            if (_treeView.SelectedNode != null)
            {
                //获取配方物料明细
                DbMCControl _materialGridControlTemp = this.GetDbMCControlByKey(DataSourceFactory.MCDbType.System, "Base_RecipeMaterial").FirstOrDefault();
                // If the material grid cannot be found, the method returns before either grid is
                // rebound, so the info grid is not refreshed either.
                if (_materialGridControlTemp == null || !(_materialGridControlTemp.BaseControl is DataGridView))
                {
                    LoggingService<RefreshAction>.Error("｛配方管理—选择配方｝缺少配方物料显示控件...");
                    return;
                }
                _materialGridControl = _materialGridControlTemp;
                // The node's Name carries the recipe id, while its Text is the name shown to the
                // user.
                string recId = _treeView.SelectedNode.Name;
                DataTable recipeInfo = RecipeHelper.GetBaseRecipeInfo(recId);
                lock (string.Empty)
                {
                    if (_recipeInfoGridControl != null && recipeInfo != null)
                    {
                        // The binding is cleared and then set to the fresh table. A null table
                        // from the query skips this step and leaves the old rows on screen.
                        _recipeInfoGridControl.BaseControl.BindDataSource = null;
                        _recipeInfoGridControl.BaseControl.BindDataSource = recipeInfo;
                    }
                }
                DataTable recipeMaterial = RecipeHelper.GetRecipeMaterialInfo(recId);
                lock (string.Empty)
                {
                    if (_materialGridControl != null && recipeMaterial != null)
                    {
                        _materialGridControl.BaseControl.BindDataSource = null;
                        _materialGridControl.BaseControl.BindDataSource = recipeMaterial;
                    }
                }
            }
        }
    }
}
