/*
 * Loads the material table into the Base_MaterialInfo grid and keeps it current by reloading
 * whenever a material is inserted, modified or deleted. Run subscribes to the three static change
 * events, finds the grid and queries the database. Each event re-enters Run, so a reload also
 * re-subscribes and then raises OnRefreshMaterial for further listeners.
 */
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
    internal class InitMaterialFormAction : ChemicalWeighingAction, IAction
    {
        private DbMCControl _materialGridControl = null;//默认客户端列表控件
        private RuntimeParameter _runtime = null;

        public static event EventHandler OnRefreshMaterial;

        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            _runtime = runtime;

            // Removing before adding keeps at most one subscription of this instance's handler per
            // event, however often Run is repeated.
            InsertMaterialAction.OnInsertMaterial -= new EventHandler(Process_Event);
            InsertMaterialAction.OnInsertMaterial += new EventHandler(Process_Event);
            ModifyMaterialAction.OnModifyMaterial -= new EventHandler(Process_Event);
            ModifyMaterialAction.OnModifyMaterial += new EventHandler(Process_Event);
            DeleteMaterialAction.OnDeleteMaterial -= new EventHandler(Process_Event);
            DeleteMaterialAction.OnDeleteMaterial += new EventHandler(Process_Event);


            var control = GetDbMCControlByKey(DataSourceFactory.MCDbType.Recipe, "Base_MaterialInfo").FirstOrDefault();

            // May be null; requestMaterialInfo then logs a warning instead of binding.
            _materialGridControl = control;
            requestMaterialInfo();
        }

        /// <summary>
        /// 查询物料信息：
        /// </summary>
        protected void requestMaterialInfo()
        {
            var materialTable = MaterialHelper.getMaterial();
            lock (string.Empty)
            {
                if (_materialGridControl != null && _materialGridControl.BaseControl != null)
                {
                    // The old binding is cleared before the freshly queried table is attached.
                    _materialGridControl.BaseControl.BindDataSource = null;
                    _materialGridControl.BaseControl.BindDataSource = materialTable;
                }
                else
                {
                    LoggingService.Warn("刷新物料信息失败：物料数据控件为Null...");
                }
            }
            // Raised whether or not the grid was bound.
            if (OnRefreshMaterial != null)
            {
                OnRefreshMaterial(_runtime.BaseControl.MCRoot, EventArgs.Empty);
            }
        }
        private void Process_Event(object sender, EventArgs e)
        {
            // Any other sender makes the reload reuse the runtime stored by the last Run.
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
