/*
 * Loads the recipe type list into its grid and reloads it after inserts, edits and deletes. Run
 * hooks Process_Event to the static OnInsert, OnModify and OnDelete events and finds the grid
 * registered under "Base_RecipeType". It then calls requestRecipeTypeInfo, which binds a fresh
 * table from TechnicalHelper and raises OnRefreshRecipeType for other listeners.
 */
using ICSharpCode.Core;
using Zenrolor.Action.Base;
using Zenrolor.Basic;
using System;
using System.Data;
using System.Linq;

namespace Zenrolor.Action.ChemicalWeighing.Technical.RecipType
{
    public class InitFormAction : ChemicalWeighingAction, IAction
    {
        private DbMCControl _recipeTypeGridControl = null;
        private RuntimeParameter _runtime;
        public static event EventHandler OnRefreshRecipeType;
        public void Run(RuntimeParameter runtime)
        {
            base.RunIni(runtime);
            this._runtime = runtime;
            // Removing the handler before adding it stops a repeated Run on the same instance,
            // including one from Process_Event, from registering the handler twice.
            InsertAction.OnInsert -= new EventHandler(Process_Event);//加载事件句柄
            InsertAction.OnInsert += new EventHandler(Process_Event);
            ModifyAction.OnModify -= new EventHandler(Process_Event);
            ModifyAction.OnModify += new EventHandler(Process_Event);
            DeleteAction.OnDelete -= new EventHandler(Process_Event);
            DeleteAction.OnDelete += new EventHandler(Process_Event);
            DbMCControl recipeTypeGridControl = base.GetDbMCControlByKey(DataSourceFactory.MCDbType.System, "Base_RecipeType").FirstOrDefault();


            this._recipeTypeGridControl = recipeTypeGridControl;

            requestRecipeTypeInfo();
        }
        /// <summary>
        /// 请求配方类别信息
        /// </summary>
        protected void requestRecipeTypeInfo()
        {
            DataTable recipeTypeInfo = TechnicalHelper.getRecipeType();
            lock (string.Empty)
            {
                // Without the grid, the table is still fetched and OnRefreshRecipeType still
                // fires. Only the binding is skipped, with a warning.
                if (this._recipeTypeGridControl != null && this._recipeTypeGridControl.BaseControl != null)
                {
                    this._recipeTypeGridControl.BaseControl.BindDataSource = null;
                    this._recipeTypeGridControl.BaseControl.BindDataSource = recipeTypeInfo;
                }
                else
                {
                    LoggingService<MaterialManage.InitMaterialFormAction>.Warn("刷新物料类别信息失败：物料类别数据控件为Null...");
                }
            }
            if (OnRefreshRecipeType != null)
            {
                OnRefreshRecipeType(_runtime.BaseControl.MCRoot, EventArgs.Empty);
            }
        }

        private void Process_Event(object sender, EventArgs e)
        {
            // A RuntimeParameter sender replaces the stored runtime. Any other sender, such as the
            // root control passed by the actions, reruns with the runtime from the last Run.
            if (sender is RuntimeParameter)
            {
                Run(sender as RuntimeParameter);
            }
            else
            {
                Run(_runtime);
            }
        }
    }
}
