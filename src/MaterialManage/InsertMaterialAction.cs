/*
 * Opens the material dialog in Add mode and, when it closes with OK, writes the entered material
 * to the database and raises OnInsertMaterial so the list can reload.
 */
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe;
using Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.entity;
using Zenrolor.Action.Base;
using System;
using System.Windows.Forms;

namespace Zenrolor.Action.ChemicalWeighing.MaterialManage
{
    internal class InsertMaterialAction : ChemicalWeighingAction, IAction
    {
        private RuntimeParameter _runtime = null;

        public static event EventHandler OnInsertMaterial;

        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            _runtime = runtime;
            DoWork();
        }

        private void DoWork()
        {
            _runtime.BaseControl.MCEnabled = false;

            FrmMaterial frmMaterial = new FrmMaterial(ActionType.Add);
            // The finally disposes the dialog and re-enables the host even if addMaterial throws;
            // that exception is not caught here and reaches Run's caller.
            try
            {
                // MCRoot becomes the owner only if it is a Control; otherwise the as-cast yields
                // null.
                frmMaterial.ShowDialog(_runtime.BaseControl.MCRoot as Control);
                if (frmMaterial.DialogResult == DialogResult.OK)
                {
                    Base_MaterialInfo material = frmMaterial.Material;
                    MaterialHelper.addMaterial(material);
                    if (OnInsertMaterial != null)
                    {
                        OnInsertMaterial(_runtime.BaseControl.MCRoot, EventArgs.Empty);
                    }
                }
            }
            finally
            {
                frmMaterial.Dispose();

                _runtime.BaseControl.MCEnabled = true;
            }
        }
    }
}
