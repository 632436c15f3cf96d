/*
 * Adds a recipe through the recipe dialog in add mode. Run checks that a TreeView bound to
 * Base_RecipeInfo exists and then calls DoWork. DoWork disables the runtime's control while the
 * dialog is open. On OK it raises the static OnInsertRecipe event with MCRoot as sender so
 * subscribers can reload, then reports success.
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
    public class InsertAction : ChemicalWeighingAction, IAction
    {
        private RuntimeParameter _runtime;
        private DbMCControl _clientGridControl = null; //客户端显示表格控件

        /// <summary>
        /// 配方添加
        /// </summary>
        public static event System.EventHandler OnInsertRecipe;
        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            _runtime = runtime;
            LoggingService<InsertAction>.Debug("配方管理—添加配方业务...");
            List<DbMCControl> dbControlList = GetDbMCControlByKey(DataSourceFactory.MCDbType.Basic, "Base_RecipeInfo");
            var controlTreeView = dbControlList.Where(x => x.BaseControl is TreeView).FirstOrDefault();

            // Without the tree control the action only logs and returns, and the dialog is never
            // shown.
            if (controlTreeView == null || !(controlTreeView.BaseControl is TreeView))
            {
                LoggingService<RefreshAction>.Error("｛配方管理—添加配方｝缺少配方管理控件...");
                return;
            }
            _clientGridControl = controlTreeView;

            DoWork();
        }

        protected void DoWork()
        {
            //控件禁用，防止重复新建配方。
            _runtime.BaseControl.MCEnabled = false;
            // MCEnabled is restored after the try/catch, so both the OK path and the exception
            // path re-enable the control.
            try
            {
                FrmRecipe frmRecipe = new FrmRecipe(Entity.ActionType.Add);
                frmRecipe.ShowDialog(_runtime.BaseControl.MCRoot as Control);
                if (frmRecipe.DialogResult == DialogResult.OK)
                {
                    // The form is disposed before the event is raised, so subscribers cannot read
                    // anything from it.
                    frmRecipe.Dispose();
                    if (OnInsertRecipe != null) //触发重新加载客户端数据。
                    {
                        OnInsertRecipe(_runtime.BaseControl.MCRoot, EventArgs.Empty);
                    }
                    MessageBox.Show("新配方添加成功！");
                }
                else
                {
                    frmRecipe.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Failures are logged, written through DBLog and shown as a warning. Cancelling
                // the dialog is not treated as an error.
                LoggingService<InsertAction>.Error("添加新配方异常：" + ex.Message, ex);
                this.DBLog(ex.Message);
                MessageBox.Show(ex.Message, LanguageHelper.WarnCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            _runtime.BaseControl.MCEnabled = true;
        }
    }
}
