/*
 * Provides a DataGridView combo-box cell that lets the user type a value that is not in its list
 * and keeps that value. InitializeEditingControl turns the grid's editing control into an editable
 * drop-down and hooks its Validating event. On validation, typed text that is not in the list is
 * added to the current cell's own items and set as its value. GetFormattedValue returns null for a
 * non-blank value missing from Items instead of formatting it through the base cell.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe
{
    public class DataGridViewComboEditBoxCell : DataGridViewComboBoxCell
    {
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            ComboBox comboBox = (ComboBox)DataGridView.EditingControl;

            if (comboBox != null)
            {
                // DropDown style makes the text part editable, which is what lets free text reach
                // the Validating handler.
                comboBox.DropDownStyle = ComboBoxStyle.DropDown;

                comboBox.AutoCompleteMode = AutoCompleteMode.Suggest;

                // The handler is static, so removing it first matches the earlier subscription and
                // keeps exactly one handler when the same editing control is set up for another
                // edit.
                comboBox.Validating -= new CancelEventHandler(comboBox_Validating);
                comboBox.Validating += new CancelEventHandler(comboBox_Validating);
            }
        }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            // Null or blank values go straight to the base. For example, with Items {"A","B"}, the
            // value "X" formats as null, while "A" is formatted normally.
            if (value != null && value.ToString().Trim() != string.Empty)
            {
                if (Items.IndexOf(value) == -1)
                {
                    return null;
                }
            }
            return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
        }

        private static void comboBox_Validating(object sender, CancelEventArgs e)
        {
            DataGridViewComboBoxEditingControl comboBox = ((DataGridViewComboBoxEditingControl)sender);
            // Blank or whitespace-only text is ignored, so no empty item is ever added.
            if (comboBox.Text.Trim() == string.Empty) return;
            DataGridView dataGridView = comboBox.EditingControlDataGridView;
            object newValue = comboBox.Text;
            // The lookup uses the raw text. Typing "C" against {"A","B"} adds "C" to this cell's
            // Items, not the column's, so GetFormattedValue later finds it.
            if (comboBox.Items.IndexOf(newValue) == -1)
            {
                DataGridViewComboBoxColumn comboColumn = (DataGridViewComboBoxColumn)dataGridView.Columns[dataGridView.CurrentCell.ColumnIndex];
                //动态添加  
                ((DataGridViewComboBoxCell)dataGridView.CurrentCell).Items.Add(newValue);
                dataGridView.CurrentCell.Value = newValue;
            }
        }
    }
}
