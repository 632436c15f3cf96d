/*
 * Describes one read mapping from the PLC schema: the target table, the PLC field, how many
 * structures to read, a type code, and the per-field items that decode raw values.
 * PlcSchemaHelper.GetCWSSPlcReader fills these from XML attributes. The constructor defaults for
 * count (1) and type (0) match the defaults used there.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.Core;
using System.Windows.Forms;
using Zenrolor.Basic;

namespace Zenrolor.Action.ChemicalWeighing
{
    public class PlcRecipeReader
    {
        public PlcRecipeReader()
        {
            EquipBrand = string.Empty;
            TargetTable = string.Empty;
            PlcFiledName = string.Empty;
            ThisCount = 1;
            ThisType = 0;
            // ItemList starts empty rather than null, so the schema loader can add items straight
            // away.
            ItemList = new List<PlcRecipeReaderItem>();
        }
        /// <summary>
        /// 设备品牌
        /// </summary>
        public string EquipBrand
        {
            get;
            set;
        }

        public string TargetTable
        {
            get;
            set;
        }
        /// <summary>
        /// PLC字段名称
        /// </summary>
        public string PlcFiledName
        {
            get;
            set;
        }
        /// <summary>
        /// 本次需要读写的结构数
        /// </summary>
        public int ThisCount
        {
            get;
            set;
        }

        public int ThisType
        {
            get;
            set;
        }

        public List<PlcRecipeReaderItem> ItemList
        {
            get;
            set;
        }


    }
}
