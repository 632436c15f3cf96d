/*
 * Column whose cell template is the editable combo cell, so its new cells accept typed values.
 */
using System;
using System.Windows.Forms;

namespace Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe
{
    public class DataGridViewComboEditBoxColumn : DataGridViewComboBoxColumn
    {
        public DataGridViewComboEditBoxColumn()
        {
            this.CellTemplate = new DataGridViewComboEditBoxCell();
        }
    }
}
