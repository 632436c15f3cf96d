/*
 * Defines a single-band label report whose barcode text binds to the Material_code field and whose
 * label binds to Material_name of each data row.
 */
using DevExpress.XtraReports.UI;

namespace Zenrolor.Action.ChemicalWeighing.MaterialManage
{
    /// <summary>
    /// 物料条码标签：每个物料一张，条码为物料编码，条码下为物料名称
    /// </summary>
    public class BarcodeReport : XtraReport
    {
        private DetailBand Detail;
        private XRBarCode xrBarCodeMaterial;
        private XRLabel xrLabelMaterialName;

        public BarcodeReport()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.Detail = new DetailBand();
            this.xrBarCodeMaterial = new XRBarCode();
            this.xrLabelMaterialName = new XRLabel();
            //条码：物料编码
            this.xrBarCodeMaterial.Name = "物料条码";
            this.xrBarCodeMaterial.DataBindings.Add("Text", null, "Material_code");
            //物料名称
            this.xrLabelMaterialName.Name = "物料名称";
            this.xrLabelMaterialName.DataBindings.Add("Text", null, "Material_name");
            this.Detail.Controls.AddRange(new XRControl[] { this.xrBarCodeMaterial, this.xrLabelMaterialName });
            this.Bands.Add(this.Detail);
        }
    }
}
