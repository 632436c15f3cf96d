/*
 * Edits the recipe type selected in the grid registered under "Base_RecipeType". Run requires
 * exactly one selected row, copies that row's name, remark and id into a Base_RecipeType, and
 * opens FrmRecipeTypeInfo in Modify mode. When the dialog returns OK and the user confirms, Run
 * writes the edited type through TechnicalHelper. It then raises the static OnModify event, which
 * InitFormAction uses to reload the list.
 */
using Zenrolor.Action.Base;
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.entity;
using Zenrolor.Basic;
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ICSharpCode.Core;

namespace Zenrolor.Action.ChemicalWeighing.Technical.RecipType
{
    public class ModifyAction : ChemicalWeighingAction, IAction
    {
        public static event EventHandler OnModify;
        private RuntimeParameter _runtime;
        private DbMCControl _clientGridControl = null;
        public void Run(RuntimeParameter runtime)
        {
            base.RunIni(runtime);
            _runtime = runtime;
            DbMCControl _clientGridControl = base.GetDbMCControlByKey(DataSourceFactory.MCDbType.System, "Base_RecipeType").FirstOrDefault();
            if (_clientGridControl == null)
            {
                LoggingService<ModifyAction>.Error("缺少配方类别信息列表控件...");
                return;
            }
            this._runtime = runtime;
            this._clientGridControl = _clientGridControl;
            DataGridView _gridView = this._clientGridControl.BaseControl as DataGridView;
            //没有选择一行
            if (_gridView.SelectedRows.Count != 1)
            {
                // Reached with zero rows or several selected rows alike. IsReturn tells the
                // runtime the action ended without a change.
                string ms = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_FrmRecipeType_ModifyAction_msg1"));
                MessageBox.Show(ms, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);

                this._runtime.IsReturn = true;
            }
            else
            {
                Base_RecipeType oldRecipeType = new Base_RecipeType();
                // Cells are read by column name, so the grid must have recipetype_Name, remark and
                // recipetype_Id columns. A null id cell converts to 0.
                oldRecipeType.recipetype_Name = _gridView.SelectedRows[0].Cells["recipetype_Name"].Value as string;
                oldRecipeType.remark = _gridView.SelectedRows[0].Cells["remark"].Value as string;
                oldRecipeType.recipetype_Id = Convert.ToInt32(_gridView.SelectedRows[0].Cells["recipetype_Id"].Value);
                //弹出修改窗口
                FrmRecipeTypeInfo frmInfo = new FrmRecipeTypeInfo(ActionType.Modify, oldRecipeType);
                // Shown without an owner, unlike the insert dialog.
                DialogResult dlgResult = frmInfo.ShowDialog();
                if (dlgResult == DialogResult.OK)
                {
                    // The dialog returns a fresh object without an id, so the selected row's id is
                    // copied onto it to target the same record.
                    Base_RecipeType _recipeType = frmInfo.RecipeType;
                    //配方类别ID是不变的
                    _recipeType.recipetype_Id = oldRecipeType.recipetype_Id;
                    frmInfo.Dispose();

                    //询问是否修改
                    string ms2 = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_FrmRecipeType_ModifyAction_msg2"));
                    // The prompt names the type by its old name, since the new one may differ.
                    ms2 = string.Format(ms2, oldRecipeType.recipetype_Name);
                    DialogResult rs = MessageBox.Show(ms2, LanguageHelper.Caption
                            , MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    // Answering No discards the edits without writing anything or raising the
                    // event.
                    if (rs == DialogResult.Yes)
                    {
                        TechnicalHelper.updateRecipeType(_recipeType);
                        if (OnModify != null)
                        {
                            OnModify(_runtime.BaseControl.MCRoot, EventArgs.Empty);
                        }
                    }
                }
                else
                {
                    frmInfo.Dispose();
                }

            }
        }
    }
}
