/*
 * Deletes the recipe selected in the recipe tree after checks and a confirmation. Run finds the
 * TreeView registered under "Base_RecipeInfo", keeps it and the runtime in fields, and calls
 * DoWork. DoWork disables the main control for the whole operation and refuses when nothing is
 * selected or the recipe name appears in the plan list. After a Yes confirmation it removes the
 * recipe and its weighing and CratParam rows through RecipeHelper, then raises the static
 * OnDeleteRecipe event. Exceptions are logged, written to the database log and shown, and the main
 * control is re-enabled in every case.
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
using System.Text;
using System.Windows.Forms;
using ICSharpCode.Core;

namespace Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe
{
    /// <summary>
    /// 配方删除
    /// </summary>
    public class DeleteAction : ChemicalWeighingAction, IAction
    {
        /// <summary>
        /// 配方删除事件句柄
        /// </summary>
        public static event EventHandler OnDeleteRecipe;

        private DbMCControl _clientGridControl = null;
        private RuntimeParameter _runtime;

        public void Run(RuntimeParameter runtime)
        {
            base.RunIni(runtime);
            _runtime = runtime;
            //删除当前选中的行
            LoggingService<DeleteAction>.Debug("配方管理—删除配方业务...");
            // Only the first TreeView among the controls under this key is used. Without one, Run
            // logs and returns, so DoWork never runs with a null tree.
            List<DbMCControl> MCControls = base.GetDbMCControlByKey(DataSourceFactory.MCDbType.System, "Base_RecipeInfo");//配方管理
            DbMCControl _clientGridControl = MCControls.Where(x => x.BaseControl is TreeView).FirstOrDefault();
            if (_clientGridControl == null || !(_clientGridControl.BaseControl is TreeView))
            {
                LoggingService<RefreshAction>.Error("｛配方管理—删除配方｝缺少配方管理控件...");
                return;
            }
            this._clientGridControl = _clientGridControl;
            this.DoWork();
        }
        /// <summary>
        /// 执行工作
        /// </summary>
        protected void DoWork()
        {
            //禁用主控件【禁止其它操作，如页签切换】
            this._runtime.BaseControl.MCEnabled = false;
            try
            {
                TreeView _treeView = this._clientGridControl.BaseControl as TreeView;//树列表
                string recipeName = null;    //配方名称
                string recipeID = null;     //配方Id
                Base_RecipeInfo recipe = null;//配方实体
                if (_treeView.SelectedNode == null)
                {
                    MessageBox.Show("请选择一条要删除的配方!", LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // IsReturn is set on each early refusal, so the runtime knows the action ended
                    // without a change. A No answer to the confirmation returns without setting
                    // it.
                    this._runtime.IsReturn = true;
                    return;
                }
                else
                {
                    // The node's Text is the recipe name, used for the plan check (which matches
                    // by name, not id) and for the prompt. Its Name is the id used for the lookup
                    // and the deletion.
                    recipeName = _treeView.SelectedNode.Text;
                    recipeID = _treeView.SelectedNode.Name;
                }
                //计划管理判断该配方是否正在使用
                if (PlanHelper.PlanExistsRecipeName(recipeName))
                {
                    MessageBox.Show("该配方正在计划列表中,不能进行删除!", LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this._runtime.IsReturn = true;
                    return;
                }
                //消息提示
                string message = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Technical_PmtRecipe_DeleteAction_msg1"));
                // The resource text is a format string whose placeholder receives the recipe name.
                message = string.Format(message, recipeName);
                DialogResult dr = MessageBox.Show(message, LanguageHelper.Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                //删除
                if (dr == DialogResult.Yes)
                {
                    // The recipe is reloaded by id. If it no longer exists, nothing is deleted, no
                    // event fires and no message is shown.
                    recipe = RecipeHelper.GetRecipeById(recipeID);
                    if (recipe != null)
                    {
                        // The three deletions run one after another with the id from the reloaded
                        // entity. An exception from any of them skips the remaining deletions, the
                        // event and the success message, and goes to the catch.
                        RecipeHelper.DeleteRecipe(recipe.recipeId);  //删除配方信息
                        RecipeHelper.DelWeighByRecipeID(recipe.recipeId);//删除对应的称量方式
                        RecipeHelper.DelCratParamByRecipeId(recipe.recipeId);//删除对应的桶秤
                        //发送消息,刷新配方管理界面
                        if (OnDeleteRecipe != null)
                        {
                            // The sender is the root control, not this action.
                            OnDeleteRecipe(this._runtime.BaseControl.MCRoot, EventArgs.Empty);
                        }
                        MessageBox.Show("配方删除成功！");
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingService<InsertAction>.Error("删除计划异常：" + ex.Message, ex);
                DBLog(ex.Message);

                MessageBox.Show(ex.Message, LanguageHelper.WarnCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                //启用
                this._runtime.BaseControl.MCEnabled = true;
            }


        }
    }
}
