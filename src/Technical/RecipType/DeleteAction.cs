/*
 * Deletes the recipe type selected in the Base_RecipeType grid once the user confirms a Yes/No
 * prompt. Run finds the grid on the master data source and keeps it and the runtime in fields.
 * DoWork then reads the id and name from the single selected row, calls
 * TechnicalHelper.deleteRecipeType and raises the static OnDelete event. The host control is
 * disabled for the whole operation and re-enabled in finally, and any exception is logged and
 * shown as a warning.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Zenrolor.Action.Base;
using Zenrolor.Basic;
using Zenrolor.Action.ChemicalWeighing.Technical;
using ICSharpCode.Core;

namespace Zenrolor.Action.ChemicalWeighing.Technical.RecipType
{
    public class DeleteAction : ChemicalWeighingAction, IAction
    {
        #region Implementation of IAction

        private DbMCControl _clientGridControl = null;
        private RuntimeParameter _runtime;
        /// <summary>
        /// Static, so it is shared by all instances; after a delete, subscribers get the root
        /// control MCRoot as sender and EventArgs.Empty.
        /// </summary>
        public static event EventHandler OnDelete;
        public void Run(RuntimeParameter runtime)
        {
            // RunIni runs first, before the inherited GetDbMCControlByKey lookup.
            RunIni(runtime);
            _runtime = runtime;
            DbMCControl _controlGrid = GetDbMCControlByKey(DataSourceFactory.MCDbType.Master, "Base_RecipeType").FirstOrDefault();
            // With no grid found, the error is only logged and nothing is disabled or shown.
            if (_controlGrid == null)
            {
                LoggingService<DeleteAction>.Error("删除配方类别失败：未知列表项");
                return;
            }
            _clientGridControl = _controlGrid;
            DoWork();
        }

        protected void DoWork()
        {
            _runtime.BaseControl.MCEnabled = false;
            try
            {
                DataGridView _dgv = _clientGridControl.BaseControl as DataGridView;
                // Exactly one selected row is required; zero rows or several rows show the
                // information message instead.
                if (_dgv.SelectedRows.Count == 1)
                {
                    int id = Convert.ToInt32(_dgv.SelectedRows[0].Cells["recipetype_Id"].Value);
                    string _name = _dgv.SelectedRows[0].Cells["recipetype_Name"].Value as string;
                    string _msg = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_FrmRecipeType_DeleteAction_msg1"));
                    // The recipe type name is substituted into the resource text through
                    // string.Format.
                    _msg = string.Format(_msg, _name);
                    DialogResult result = MessageBox.Show(_msg, LanguageHelper.Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (result == DialogResult.Yes)
                    {
                        TechnicalHelper.deleteRecipeType(id);
                        // The event is raised only when deleteRecipeType returned without
                        // throwing.
                        if (OnDelete != null)
                        {
                            OnDelete(_runtime.BaseControl.MCRoot, EventArgs.Empty);
                        }
                    }
                }
                else
                {
                    string _msg = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_FrmRecipeType_DeleteAction_msg2"));
                    MessageBox.Show(_msg, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // Returning inside try still runs the finally block, so the control is
                    // re-enabled.
                    return;
                }
            }
            catch (Exception ex)
            {
                LoggingService<DeleteAction>.Error("删除配方类别异常：" + ex.Message, ex);
                MessageBox.Show(ex.Message, LanguageHelper.WarnCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                _runtime.BaseControl.MCEnabled = true;
            }
        }

        #endregion
    }
}
