/*
 * Serializable record of one barcode scan: the equipment code, the scan time held as a string, the
 * scanned barcode and the material, plus nullable Bin, Scan_State and IF_Flag integers. Each
 * property only reads or writes its backing field, with no checks. Because those three integers
 * are nullable, a value that was never filled in stays null instead of becoming 0.
 */
using System;

namespace Zenrolor.Action.ChemicalWeighing.Entity
{
    [Serializable()]
    public class LR_BarcodeLog
    {
        private string _equip_Code;

        public string Equip_Code
        {
            get { return _equip_Code; }
            set { _equip_Code = value; }
        }
        private string _scan_Time;

        public string Scan_Time
        {
            get { return _scan_Time; }
            set { _scan_Time = value; }
        }
        private string _scan_Bar;

        public string Scan_Bar
        {
            get { return _scan_Bar; }
            set { _scan_Bar = value; }
        }
        private string _material;

        public string Material
        {
            get { return _material; }
            set { _material = value; }
        }
        private int? _bin;

        public int? Bin
        {
            get { return _bin; }
            set { _bin = value; }
        }
        private int? _scan_State;

        public int? Scan_State
        {
            get { return _scan_State; }
            set { _scan_State = value; }
        }
        private int? _iF_Flag;

        public int? IF_Flag
        {
            get { return _iF_Flag; }
            set { _iF_Flag = value; }
        }
    }
}
