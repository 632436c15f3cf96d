/*
 * Maps one storage bin of a weighing device: its serial, dosing ID, the material it holds,
 * capacity, baseline, residual amount, a use flag and IF_FLAG. Every numeric field is a nullable
 * int, so these fields hold whole numbers only, and null when the source has no value.
 */
using System;

namespace Zenrolor.Action.ChemicalWeighing.Entity
{
    [Serializable]
    public class Pmt_Bin
    {
        private string _equip_Code;
        public string Equip_Code
        {
            get { return _equip_Code; }
            set { _equip_Code = value; }
        }
        private int? _bin_Serial;
        public int? Bin_Serial
        {
            get { return _bin_Serial; }
            set { _bin_Serial = value; }
        }
        private int? _dosing_ID;
        public int? Dosing_ID
        {
            get { return _dosing_ID; }
            set { _dosing_ID = value; }
        }
        private string _material_ID;
        public string Material_ID
        {
            get { return _material_ID; }
            set { _material_ID = value; }
        }
        private int? _bin_Capacity;
        public int? Bin_Capacity
        {
            get { return _bin_Capacity; }
            set { _bin_Capacity = value; }
        }
        private int? _bin_Baseline;
        public int? Bin_Baseline
        {
            get { return _bin_Baseline; }
            set { _bin_Baseline = value; }
        }
        /// <summary>
        /// Nothing here relates Bin_Residua to Bin_Capacity or Bin_Baseline, so any bounds check
        /// has to be done by the caller.
        /// </summary>
        private int? _bin_Residua;
        public int? Bin_Residua
        {
            get { return _bin_Residua; }
            set { _bin_Residua = value; }
        }
        private int? _bin_UseFlag;
        public int? Bin_UseFlag
        {
            get { return _bin_UseFlag; }
            set { _bin_UseFlag = value; }
        }
        private int? _iF_FLAG;
        public int? IF_FLAG
        {
            get { return _iF_FLAG; }
            set { _iF_FLAG = value; }
        }
    }
}
