/*
 * Builds the recipe management view. It loads all recipe rows, groups them by recipe type into a
 * tree under one root node, binds the recipe and material grids, then raises OnRefreshRecipe. Run
 * finds the three controls, keeps them in fields and subscribes handlers to static events from the
 * insert, delete, modify, save-as, parameter and invoke actions. Those handlers later rebuild the
 * whole view, reload only the material grid for the selected tree node, or reload the process
 * parameter grid. Run must succeed once before the stored controls used by the handlers exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrolor.Action.Base;
using System.Windows.Forms;
using Zenrolor.Equips;
using ICSharpCode.Core;
using System.Data;
using Zenrolor.Basic;


namespace Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe
{
    /// <summary>
    /// Its handlers read state saved by the last Run, so they only work after one Run.
    /// </summary>
    public class RefreshAction : ChemicalWeighingAction, IAction
    {
        private static bool IsFirstRun=true;//是否首次加载
        private DbMCControl _clientGridControl = null;
        private DbMCControl _materialControl = null;
        private DbMCControl _recipeGridControl = null;
        /// <summary>
        /// Saved by Run so that event handlers, which get no runtime argument, can reach the root
        /// control and pass it to refresh.
        /// </summary>
        private RuntimeParameter _runtime;

        /// <summary>
        /// Raised at the end of DoWork, after both grids are rebound; the sender is the runtime
        /// root control, not this action.
        /// </summary>
        public static event EventHandler OnRefreshRecipe;


        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            _runtime = runtime;
            LoggingService<RefreshAction>.Debug("配方管理—刷新配方业务...");

            // Each event is unsubscribed before it is subscribed, so running Run again on the same
            // instance leaves this handler attached once, not stacked. The static events keep this
            // instance alive and call it from then on.
            InvokeHelper.OnRefreshRecipe -= Process_Event;
            InvokeHelper.OnRefreshRecipe += Process_Event;

            InsertAction.OnInsertRecipe -= RecipeChanged_Event;
            InsertAction.OnInsertRecipe += RecipeChanged_Event;

            DeleteAction.OnDeleteRecipe -= RecipeChanged_Event;
            DeleteAction.OnDeleteRecipe += RecipeChanged_Event;
            
            ModifyRecipeAction.OnModifyRecipe -= RecipeChanged_Event;
            ModifyRecipeAction.OnModifyRecipe += RecipeChanged_Event;

            SetCratParam.OnSetCratParam -= SetCratParam_Event;
            SetCratParam.OnSetCratParam += SetCratParam_Event;

            SaveRecipe.SaveAsRecipe -= RecipeChanged_Event;
            SaveRecipe.SaveAsRecipe += RecipeChanged_Event;

           IsFirstRun = false;
            // One key can match several controls, so the tree and the recipe grid are told apart
            // by their control type.
            List<DbMCControl> list = GetDbMCControlByKey(DataSourceFactory.MCDbType.Sqlserver, "Base_RecipeInfo");
            DbMCControl clientGridControl = list.Where(x => x.BaseControl is TreeView).FirstOrDefault();
            if (clientGridControl == null || !(clientGridControl.BaseControl is TreeView))
            {
                LoggingService<RefreshAction>.Error("｛配方管理—刷新配方｝缺少配方树网格控件...");
                return;
            }
            DbMCControl recipeGridControl = list.Where(x => x.BaseControl is DataGridView).FirstOrDefault();
            if (recipeGridControl == null || !(recipeGridControl.BaseControl is DataGridView))
            {
                LoggingService<RefreshAction>.Error("｛配方管理—刷新配方｝缺少配方信息网格控件...");
                return;
            }

            DbMCControl materialControl = GetDbMCControlByKey(DataSourceFactory.MCDbType.Sqlserver, "Base_RecipeMaterial").FirstOrDefault();


            if (materialControl == null || !(materialControl.BaseControl is DataGridView))
            {
                LoggingService<RefreshAction>.Error("｛配方管理—刷新配方｝缺少物料信息网格控件...");
                return;
            }

            // The fields are set only after all three checks pass. A failed Run leaves them as
            // they were, which is null before any successful run.
            _clientGridControl = clientGridControl;
            _materialControl = materialControl;
            _recipeGridControl = recipeGridControl;
            DoWork();

        }

        /// <summary>
        /// 操作
        /// </summary>
        protected void DoWork()
        {
            string _currEquipCode = CurrEquipCode;
            // One table feeds both the tree and the recipe grid, so the two always show the same
            // rows.
            DataTable dtData = RecipeHelper.GetBaseRecipeInfo("");
            TreeNode firstNode = new TreeNode();
            firstNode.Name = "全部";
            firstNode.Text = "全部";
            

            // Adds one type node for each distinct recipe_Type; ContainsKey matches on node Name,
            // which is the type text. For example, rows of types A, A, B: the first row adds A
            // with both A recipes, the second is skipped, the third adds B.
            foreach (DataRow dr in dtData.Rows)
            {
                string strRecipeType = dr["recipe_Type"].ToString();
                if (firstNode.Nodes.Count > 0)
                {
                    if (!firstNode.Nodes.ContainsKey(strRecipeType))
                    {
                        BindTreeData(firstNode, dtData, strRecipeType);
                    }
                }
                else
                {
                    BindTreeData(firstNode, dtData, strRecipeType);
                }
            }
            TreeView tv = _clientGridControl.BaseControl as TreeView;

            // The whole tree is replaced on every refresh, not merged with the old nodes.
            tv.Nodes.Clear();
            tv.Nodes.Add(firstNode);
            tv.ExpandAll();
          
            lock (string.Empty) {
                if (_recipeGridControl != null && _recipeGridControl.BaseControl != null)
                {
                    _recipeGridControl.BaseControl.BindDataSource = null;
                    _recipeGridControl.BaseControl.BindDataSource = dtData; 
                }
                else
                {
                    LoggingService<RefreshAction>.Warn("刷新配方信息失败：配方信息控件为Null...");
                }
            }

            DataTable materialData = RecipeHelper.GetRecipeMaterialInfo("");
            lock (string.Empty) {
                if (_materialControl != null && _materialControl.BaseControl != null)
                {
                    _materialControl.BaseControl.BindDataSource = null;
                    _materialControl.BaseControl.BindDataSource = materialData; 
                }
                else{
                    LoggingService<RefreshAction>.Warn("刷新配方信息失败：物料信息控件为Null...");
                }
            }
            // The null check avoids raising the event when nothing is subscribed.
            if (OnRefreshRecipe != null)
            {
                OnRefreshRecipe(_runtime.BaseControl.MCRoot, EventArgs.Empty);
            }
        }
        /// <summary>
        /// 添加树节点
        /// </summary>
        /// <param name="tn"></param>
        /// <param name="dtData"></param>
        /// <param name="strValue"></param>
        private void BindTreeData(TreeNode tn, DataTable dtData, string strValue)
        {
            TreeNode tnNewNode = new TreeNode();
            tnNewNode.Name = strValue;
            tnNewNode.Text = strValue;
            tn.Nodes.Add(tnNewNode);
            // Apostrophes are doubled so the type fits the quoted Select filter. For example, a
            // type of O'K becomes recipe_Type='O''K'.
            DataRow[] drs = dtData.Select(string.Format("recipe_Type='{0}'", strValue.Replace("'", "''")));
            if (drs.Length != 0)
            {
                foreach (DataRow dr in drs)
                {
                    TreeNode tnNode = new TreeNode();
                    // Recipe nodes take the recipe ID as Name and the recipe name as Text. refresh
                    // and SetCratParam read SelectedNode.Name as the recipe ID. The root and type
                    // nodes carry text there instead.
                    tnNode.Name = dr["recipe_Id"].ToString();
                    tnNode.Text = dr["recipe_Name"].ToString();
                    tnNewNode.Nodes.Add(tnNode);

                }
            }

        }

        /// <summary>
        /// A RuntimeParameter sender starts a full Run: new lookups, new subscriptions and a
        /// rebuild. Any other sender only reloads the material grid for the selected node, using
        /// the saved runtime.
        /// </summary>
        private void Process_Event(object sender, EventArgs e)
        {
            if (sender is RuntimeParameter)
            {
                Run(sender as RuntimeParameter);
            }
            else
            {
                refresh(_runtime);
            }

        }

        private void RecipeChanged_Event(object sender, EventArgs e) {
            //Run 因缺少控件提前返回时事件已订阅，无配方树可刷新
            if (_clientGridControl == null)
            {
                return;
            }
            DoWork();
        }
        /// <summary>
        /// Reloads the material grid for the selected recipe, then looks up the controls again,
        /// including the process parameter grid, and fills that grid for the selected recipe.
        /// </summary>
        private void SetCratParam_Event(object sender, EventArgs e) {
            refresh(_runtime);
            LoggingService<RefreshAction>.Debug("配方管理—刷新配方业务...");
            List<DbMCControl> list = GetDbMCControlByKey(DataSourceFactory.MCDbType.Sqlserver, "Base_RecipeInfo");
            DbMCControl clientGridControl = list.Where(x => x.BaseControl is TreeView).FirstOrDefault();
            if (clientGridControl == null || !(clientGridControl.BaseControl is TreeView))
            {
                LoggingService<RefreshAction>.Error("｛配方管理—刷新配方｝缺少配方树网格控件...");
                return;
            }
            DbMCControl recipeGridControl = list.Where(x => x.BaseControl is DataGridView).FirstOrDefault();
            if (recipeGridControl == null || !(recipeGridControl.BaseControl is DataGridView))
            {
                LoggingService<RefreshAction>.Error("｛配方管理—刷新配方｝缺少配方信息网格控件...");
                return;
            }

            DbMCControl materialControl = GetDbMCControlByKey(DataSourceFactory.MCDbType.Sqlserver, "Base_RecipeMaterial").FirstOrDefault();


            if (materialControl == null || !(materialControl.BaseControl is DataGridView))
            {
                LoggingService<RefreshAction>.Error("｛配方管理—刷新配方｝缺少物料信息网格控件...");
                return;
            }
            DbMCControl cratParamControl = GetDbMCControlByKey(DataSourceFactory.MCDbType.Sqlserver, "Base_CratParam").FirstOrDefault();
            if (cratParamControl == null || !(cratParamControl.BaseControl is DataGridView))
            {
                LoggingService<RefreshAction>.Error("｛配方管理—刷新配方｝缺少物料参数信息网格控件...");
                return;
            }

            TreeView treeView = clientGridControl.BaseControl as TreeView;
            DataGridView cratParamGridView = cratParamControl.BaseControl as DataGridView;
            //本界面未选中配方（如另一个配方管理界面设置了工艺参数），无参数可刷新
            if (treeView.SelectedNode == null)
            {
                return;
            }
            // This is the recipe ID only when a recipe node is selected. A type or root node gives
            // its label text.
            string recipeId = treeView.SelectedNode.Name;

            DataTable dtData = RecipeHelper.GetCratParamByRecipeAndMaterial(recipeId, "");
            lock (string.Empty)
            {
                if (cratParamControl != null && cratParamControl.BaseControl != null)
                {
                    cratParamControl.BaseControl.BindDataSource = null;
                    cratParamControl.BaseControl.BindDataSource = dtData;
                }
                else
                {
                    LoggingService<RefreshAction>.Warn("刷新配方信息失败：物料信息控件为Null...");
                }
            }
        }
      /// <summary>
      /// Any of the three lookups failing ends the refresh with only a log entry. The local lookups
      /// serve only as presence checks; the data is bound into the _materialControl field saved by
      /// Run.
      /// </summary>
      void refresh(RuntimeParameter runtime) {
          LoggingService<RefreshAction>.Debug("配方管理—刷新配方业务...");
          List<DbMCControl> list = GetDbMCControlByKey(DataSourceFactory.MCDbType.Sqlserver, "Base_RecipeInfo");
          DbMCControl clientGridControl = list.Where(x => x.BaseControl is TreeView).FirstOrDefault();
          if (clientGridControl == null || !(clientGridControl.BaseControl is TreeView))
          {
              LoggingService<RefreshAction>.Error("｛配方管理—刷新配方｝缺少配方树网格控件...");
              return;
          }
          DbMCControl recipeGridControl = list.Where(x => x.BaseControl is DataGridView).FirstOrDefault();
          if (recipeGridControl == null || !(recipeGridControl.BaseControl is DataGridView))
          {
              LoggingService<RefreshAction>.Error("｛配方管理—刷新配方｝缺少配方信息网格控件...");
              return;
          }

          DbMCControl materialControl = GetDbMCControlByKey(DataSourceFactory.MCDbType.Sqlserver, "Base_RecipeMaterial").FirstOrDefault();


          if (materialControl == null || !(materialControl.BaseControl is DataGridView))
          {
              LoggingService<RefreshAction>.Error("｛配方管理—刷新配方｝缺少物料信息网格控件...");
              return;
          }

          try
          {
              TreeView treeView = clientGridControl.BaseControl as TreeView;
              // With no node selected, SelectedNode is null. The exception is caught below and
              // logged as a warning, so the grid keeps its old data.
              string recipeId = treeView.SelectedNode.Name;
              DataTable dtData = RecipeHelper.GetRecipeMaterialInfo(recipeId);
              lock (string.Empty)
              {
                  if (_materialControl != null && _materialControl.BaseControl != null)
                  {
                      _materialControl.BaseControl.BindDataSource = null;
                      _materialControl.BaseControl.BindDataSource = dtData;
                  }
                  else
                  {
                      LoggingService<RefreshAction>.Warn("刷新配方信息失败：物料信息控件为Null...");
                  }
              }
          }
          catch (Exception ex)
          {
              LoggingService<RefreshAction>.Warn("刷新配方物料信息失败：" + ex.Message);
          }
        }
    }
}
