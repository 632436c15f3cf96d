/*
 * Builds barcode labels for every row selected in the Base_MaterialInfo grid and opens a
 * DevExpress print preview of them. Run finds the grid and caches its DataGridView. DoWork then
 * copies each row's code and name into a list of label entities, which becomes the BarcodeReport's
 * data source. With no row selected, only a hint is shown, and any exception is logged and
 * displayed. The host control is disabled meanwhile and re-enabled in a finally block.
 */
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe;
using Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.entity;
using Zenrolor.Action.Base;
using ICSharpCode.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Zenrolor.Basic;

namespace Zenrolor.Action.ChemicalWeighing.MaterialManage
{
    internal class MaterialBarcodeAction : ChemicalWeighingAction, IAction
    {
        //默认客户端列表控件
        private DbMCControl _clientGridControl = null;
        /// <summary>
        /// Set by Run before DoWork, which reads it without rechecking.
        /// </summary>
        private DataGridView clientGridView = null;
        private RuntimeParameter _runtime = null;

        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            _runtime = runtime;

            var control = GetDbMCControlByKey(DataSourceFactory.MCDbType.Recipe, "Base_MaterialInfo").FirstOrDefault();
            if (control == null)
            {
                LoggingService.Error("预览物料条码信息失败：未找到控件");
                return;
            }
            _clientGridControl = control;

            clientGridView = _clientGridControl.BaseControl as DataGridView;
            DoWork();
        }

        protected void DoWork()
        {
            _runtime.BaseControl.MCEnabled = false;
            try
            {
                // Unlike delete and modify, several rows are allowed, and each selected row gives
                // one label entity.
                if (clientGridView.SelectedRows.Count >= 1)
                {
                    List<Pmt_material> labelMaterials = new List<Pmt_material>();
                    for (int i = 0; i < clientGridView.SelectedRows.Count; i++)
                    {
                        Pmt_material entity = new Pmt_material();
                        // material_Id becomes the label's code; a cell value that is not a string
                        // becomes null.
                        entity.Material_code = clientGridView.SelectedRows[i].Cells["material_Id"].Value as string;
                        entity.Material_name = clientGridView.SelectedRows[i].Cells["Material_name"].Value as string;
                        labelMaterials.Add(entity);
                    }
                    // The report receives the list in SelectedRows order.
                    BarcodeReport report = new BarcodeReport();
                    report.DataSource = labelMaterials;
                    DevExpress.XtraReports.UI.ReportPrintTool tool = new DevExpress.XtraReports.UI.ReportPrintTool(report);
                    tool.ShowPreview();
                }
                else
                {
                    string msg = "请至少选择一条要打印预览物料信息!";

                    MessageBox.Show(msg, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch (Exception exception)
            {
                LoggingService.Error("物料信息打印预览异常：" + exception.Message, exception);
                MessageBox.Show(exception.Message, LanguageHelper.WarnCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                _runtime.BaseControl.MCEnabled = true;
            }
        }
    }
}
