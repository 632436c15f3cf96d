/*
 * Runs when the recipe-management form loads. It fetches the controls bound to Base_RecipeInfo,
 * Base_RecipeMaterial and Base_CratParam. If the tree, the info grid, the material control or a
 * grid-typed parameter control is missing, it logs an error and stops. Otherwise it stores the
 * material and parameter controls and gives both grids the shared style and a double-click
 * handler. The static IsFirstRun flag only limits the debug message to the first run in the
 * process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Zenrolor.Action.Base;
using ICSharpCode.Core;
using Zenrolor.Basic;
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.entity;
using System.Data;

namespace Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe
{
    public class InitFormAction : ChemicalWeighingAction, IAction
    {
        private RuntimeParameter _runtime;
        private DbMCControl _materialGridControl = null;
        private DbMCControl _cratParamControl = null;

        /// <summary>
        /// Static, so it is shared by every instance and flips to false after the first Run.
        /// </summary>
        public static bool IsFirstRun = true;

        public InitFormAction() { }

        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            if (IsFirstRun)
            {
                IsFirstRun = false;
                LoggingService<InitFormAction>.Debug("配方管理-窗体初始化业务...");
            }

            string caption = string.Empty;

            List<DbMCControl> dbControlList = GetDbMCControlByKey(DataSourceFactory.MCDbType.Basic, "Base_RecipeInfo");
            #region 校验

            // The tree and the info grid are both picked from the same Base_RecipeInfo list by
            // control type, taking the first match of each.
            var recipeControl = dbControlList.Where(x => x.BaseControl is TreeView).FirstOrDefault();
            if (recipeControl == null)
            {
                LoggingService<InitFormAction>.Error("{配方管理-窗体加载} 缺少配方树网格控件...");
                return;
            }
            var recipeInfoControl = dbControlList.Where(x => x.BaseControl is DataGridView).FirstOrDefault();
            if (recipeInfoControl == null)
            {
                LoggingService<InitFormAction>.Error("{配方管理-窗体加载} 缺少配方信息网格控件...");
                return;
            }
            // Unlike the parameter control, this one is not type-checked. If it is not a
            // DataGridView, the cast below yields null and InitGridViewEvent skips it.
            var materialControl = GetDbMCControlByKey(DataSourceFactory.MCDbType.Basic, "Base_RecipeMaterial").FirstOrDefault();
            if (materialControl == null)
            {
                LoggingService<InitFormAction>.Error("{配方管理-窗体加载} 缺少物料列表网格控件...");
                return;
            }
            var cratControl = GetDbMCControlByKey(DataSourceFactory.MCDbType.Basic, "Base_CratParam").FirstOrDefault();
            if (cratControl == null || !(cratControl.BaseControl is DataGridView))
            {
                LoggingService<RefreshAction>.Error("｛配方管理—选择配方｝缺少配方物料显示控件...");
                return;
            }
            #endregion

            // Fields are assigned only after every check passes, so a failed check leaves the
            // previous values in place.
            this._runtime = runtime;
            _materialGridControl = materialControl;
            _cratParamControl = cratControl;

            TreeView treeView = recipeControl.BaseControl as TreeView;
            DataGridView dgv = materialControl.BaseControl as DataGridView;
            DataGridView dgv_crat = cratControl.BaseControl as DataGridView;
            InitGridViewEvent(dgv);
            InitGridViewEvent(dgv_crat);
        }

        /// <summary>
        /// 事件初始化
        /// </summary>
        private void InitGridViewEvent(DataGridView dgv)
        {
            // A null grid is skipped entirely, with no styling and no handler.
            if (dgv != null)
            {
                RecipeHelper.SetDataGridViewStyle(dgv);
                // Each call attaches a new handler, so running this action again on the same grid
                // adds another one.
                dgv.CellDoubleClick += (sender, e) =>
                {
                    // Double-clicking any cell deselects every row of that grid.
                    if (dgv.Rows != null && dgv.Rows.Count > 0)
                    {
                        foreach (DataGridViewRow dr in dgv.Rows)
                        {
                            dr.Selected = false;
                        }
                    }
                };
            }
        }
    }
}
