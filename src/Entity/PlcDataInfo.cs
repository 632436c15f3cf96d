/*
 * Pairs a PLC schema field name with an equipment RunName and a raw value typed as object.
 */
using System;

namespace Zenrolor.Action.ChemicalWeighing.Entity
{
    public class PlcDataInfo
    {
        public string PlcSchemaField
        {
            get;
            set;
        }
        public string EquipRunName
        {
            get;
            set;
        }
        public object PlcDataValue
        {
            get;
            set;
        }
    }
}
