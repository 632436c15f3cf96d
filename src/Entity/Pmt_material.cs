/*
 * Describes one material: its ID, code, name, remark, batch number and up to three barcodes, each
 * in its own string property.
 */
using System;

namespace Zenrolor.Action.ChemicalWeighing.Entity
{
    [Serializable]
    public class Pmt_material
    {
        private string _iD;
        public string ID
        {
            get { return _iD; }
            set { _iD = value; }
        }
        private string _material_code;
        public string Material_code
        {
            get { return _material_code; }
            set { _material_code = value; }
        }
        private string _material_name;
        public string Material_name
        {
            get { return _material_name; }
            set { _material_name = value; }
        }
        private string _remark;
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        
        private string _batch_number;
        public string Batch_number
        {
            get { return _batch_number; }
            set { _batch_number = value; }
        }
        private string _barcode1;
        public string Barcode1
        {
            get { return _barcode1; }
            set { _barcode1 = value; }
        }
        private string _barcode2;
        public string Barcode2
        {
            get { return _barcode2; }
            set { _barcode2 = value; }
        }
        private string _barcode3;
        public string Barcode3
        {
            get { return _barcode3; }
            set { _barcode3 = value; }
        }

        /// <summary>
        /// Returns only the material name, so controls that display items through ToString list
        /// materials by name. A null name gives an empty string, because string.Format writes
        /// nothing for a null argument.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}", this.Material_name);
        }
    }
}
