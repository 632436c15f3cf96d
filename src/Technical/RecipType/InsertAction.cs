/*
 * Adds a recipe type. DoWork disables the main control and shows FrmRecipeTypeInfo in Add mode
 * over the root control. On OK it saves the returned type through TechnicalHelper and raises the
 * static OnInsert event, so the type list reloads.
 */
using Zenrolor.Action.Base;
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.entity;
using System;
using System.Windows.Forms;

namespace Zenrolor.Action.ChemicalWeighing.Technical.RecipType
{
    public class InsertAction : ChemicalWeighingAction, IAction
    {
        private RuntimeParameter _runtime;
        public static event EventHandler OnInsert;//空白的事件句柄
        /// <summary>
        /// 响应事件
        /// </summary>
        public void Run(RuntimeParameter runtime)
        {
            base.RunIni(runtime);
            _runtime = runtime;
            this.DoWork();
        }

        #region 私有方法

        private void DoWork()
        {
            //禁用主控件【禁止其它操作，如页签切换】
            this._runtime.BaseControl.MCEnabled = false;
            //弹出界面
            FrmRecipeTypeInfo frmInfo = new FrmRecipeTypeInfo(ActionType.Add,null);
            try
            {
                frmInfo.ShowDialog(this._runtime.BaseControl.MCRoot as Control);
                //判断结果
                if (frmInfo.DialogResult == DialogResult.OK)
                {
                    // After OK, the dialog's RecipeType holds the validated new type.
                    Base_RecipeType _recipeType = frmInfo.RecipeType;

                    TechnicalHelper.addRecipeType(_recipeType);
                    //Send Message [刷新系统维护界面配方类型]
                    if (OnInsert != null)
                    {
                        OnInsert(_runtime.BaseControl.MCRoot, EventArgs.Empty);
                    }
                }
            }
            finally
            {
                // The dialog is disposed and the main control re-enabled even when the save
                // throws. The exception itself is not caught here.
                frmInfo.Dispose();
                //启用
                this._runtime.BaseControl.MCEnabled = true;
            }
        }

        #endregion
    }
}
