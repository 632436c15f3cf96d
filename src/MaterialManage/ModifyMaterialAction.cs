/*
 * Edits the single material selected in the Base_MaterialInfo grid. Run builds a material from the
 * selected row, shows the dialog in Modify mode and asks for confirmation, naming the original
 * material. Only on Yes does it write the update and raise OnModifyMaterial. Any other selection
 * count shows a hint and sets IsReturn on the runtime.
 */
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe;
using Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.entity;
using Zenrolor.Action.Base;
using ICSharpCode.Core;
using System;
using System.Linq;
using System.Windows.Forms;
using Zenrolor.Basic;

namespace Zenrolor.Action.ChemicalWeighing.MaterialManage
{
    internal class ModifyMaterialAction : ChemicalWeighingAction, IAction
    {
        //默认客户端列表控件
        private DbMCControl _clientGridControl = null;
        private RuntimeParameter _runtime = null;

        public static event EventHandler OnModifyMaterial;

        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            _runtime = runtime;

            var clientGridControl = GetDbMCControlByKey(DataSourceFactory.MCDbType.Recipe, "Base_MaterialInfo").FirstOrDefault();
            // Without the grid, only an error is logged and IsReturn stays untouched.
            if(clientGridControl == null)
            {
                LoggingService.Error("缺少物料信息列表控件...");
                return;
            }
            _runtime = runtime;
            _clientGridControl = clientGridControl;
            DataGridView clientGridView = _clientGridControl.BaseControl as DataGridView;
            // Exactly one row is required, since the dialog edits one material.
            if (clientGridView.SelectedRows.Count != 1)
            {
                string msg = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_MaterialManage_ModifyMaterialAction_msg1"));
                MessageBox.Show(msg, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                _runtime.IsReturn = true;
                return;
            }

            Base_MaterialInfo material = new Base_MaterialInfo()
            {
                materialId = clientGridView.SelectedRows[0].Cells["Material_id"].Value as string,
                materialName = clientGridView.SelectedRows[0].Cells["Material_name"].Value as string
            };

            FrmMaterial buildForm = new FrmMaterial(ActionType.Modify, material);
            DialogResult result = buildForm.ShowDialog();
            if (result == DialogResult.OK)
            {
                Base_MaterialInfo modifiedMaterial = buildForm.Material;
                // uid keeps the original code so the update's WHERE still finds the row after the
                // code is edited; e.g. M01 changed to M02 gives uid M01.
                modifiedMaterial.uid = material.materialId;
                // The form is disposed on both branches, before the confirmation box appears.
                buildForm.Dispose();

                string msg = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_MaterialManage_ModifyMaterialAction_msg2"));
                // The prompt shows the name as it was before editing.
                msg = string.Format(msg, material.materialName);

                if (MessageBox.Show(msg, LanguageHelper.Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // Choosing No discards the edits: nothing is written and no event fires.
                    MaterialHelper.updateMaterial(modifiedMaterial);
                    if (OnModifyMaterial != null)
                    {
                        OnModifyMaterial(_runtime.BaseControl.MCRoot, EventArgs.Empty);
                    }
                }
            }
            else
            {
                buildForm.Dispose();
            }
        }
    }
}
