/*
 * Deletes the one material row selected in the recipe database's Base_MaterialInfo grid after a
 * Yes/No confirmation, then raises OnDeleteMaterial so listeners can reload the list. Run finds
 * the grid and stores it along with the runtime, and DoWork uses both, so Run must come first. The
 * host control is disabled for the whole operation and re-enabled in a finally block. Any
 * exception from the delete is logged and shown rather than passed to the caller.
 */
using Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe;
using Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.entity;
using Zenrolor.Action.Base;
using ICSharpCode.Core;
using System;
using System.Linq;
using System.Windows.Forms;
using Zenrolor.Basic;
using Zenrolor.Action.ChemicalWeighing.Entity;

namespace Zenrolor.Action.ChemicalWeighing.MaterialManage
{
    internal class DeleteMaterialAction : ChemicalWeighingAction, IAction
    {
        //默认客户端列表控件
        private DbMCControl _clientGridControl = null;
        private RuntimeParameter _runtime = null;

        /// <summary>
        /// Static, so subscribers receive deletions from any instance; the sender passed is the
        /// host's MCRoot, not the action.
        /// </summary>
        public static event EventHandler OnDeleteMaterial;

        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            _runtime = runtime;

            // If no grid is registered under this key, nothing is deleted and only an error is
            // logged.
            var control = GetDbMCControlByKey(DataSourceFactory.MCDbType.Recipe, "Base_MaterialInfo").FirstOrDefault();
            if (control == null)
            {
                LoggingService.Error("删除物料失败：未知列表项");
                return;
            }
            _clientGridControl = control;
            DoWork();
        }

        protected void DoWork()
        {
            _runtime.BaseControl.MCEnabled = false;
            try
            {
                DataGridView clientGridView = _clientGridControl.BaseControl as DataGridView;
                // Zero or several selected rows fall to the else branch, which shows a hint and
                // deletes nothing.
                if (clientGridView.SelectedRows.Count == 1)
                {
                    string id = clientGridView.SelectedRows[0].Cells["material_Id"].Value as string;
                    string name = clientGridView.SelectedRows[0].Cells["material_Name"].Value as string;
                    string msg = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_MaterialManage_DeleteMaterialAction_msg1"));
                    msg = string.Format(msg, name);
                    if (MessageBox.Show(msg, LanguageHelper.Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        // Deletion is by material_Id; the event fires only after this call returns
                        // without throwing.
                        MaterialHelper.deleteMaterial(id);
                        if (OnDeleteMaterial != null)
                        {
                            OnDeleteMaterial(_runtime.BaseControl.MCRoot, EventArgs.Empty);
                        }
                    }
                }
                else
                {
                    string msg = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_MaterialManage_DeleteMaterialAction_msg2"));
                    MessageBox.Show(msg, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch (Exception exception)
            {
                LoggingService.Error("删除物料异常：" + exception.Message, exception);
                MessageBox.Show(exception.Message, LanguageHelper.WarnCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                _runtime.BaseControl.MCEnabled = true;
            }
        }
    }
}
