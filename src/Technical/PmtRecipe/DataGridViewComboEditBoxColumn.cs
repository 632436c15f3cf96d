using System;
using System.Windows.Forms;

namespace Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe
{
    public class DataGridViewComboEditBoxColumn : DataGridViewComboBoxColumn
    {
        public DataGridViewComboEditBoxColumn()
        {
            DataGridViewComboEditBoxCell comboParemCell = new DataGridViewComboEditBoxCell();
            this.CellTemplate = comboParemCell;
        }
    }
}
