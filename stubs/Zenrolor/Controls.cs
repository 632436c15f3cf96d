// Stand-in for Zenrolor.Controls.*: the MC WinForms controls a screen is built of (IBaseControl), the grouped-header
// grid, the storage-bin button and the SCADA state widgets.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Zenrolor.Controls { internal static class NamespaceMarker { } }

namespace Zenrolor.Controls.Base
{
    public interface IBaseControl
    {
        string MCKey { get; set; }
        object MCValue { get; set; }
        bool MCEnabled { get; set; }
        bool MCVisible { get; set; }
        object MCRoot { get; }
        object BindDataSource { get; set; }
        string ActionDataSource { get; set; }
        DbOptionTypes DbOptionType { get; set; }
        string MCDataSourceID { get; set; }
        bool IsValid { get; }
    }
    public enum DbOptionTypes { None, Form, Key, KeyNoNullRequired, Load, MinuteTime, NoModify, Query, Select, 保存, 保存并提交 }
}

namespace Zenrolor.Controls.Default
{
    using Zenrolor.Controls.Base;

    public class MCDataGridView : DataGridView, IBaseControl
    {
        public MCDataGridView()
        {
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            ReadOnly = true;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            DgvColumn = new List<DataGridViewColumns>();
        }
        public List<DataGridViewColumns> DgvColumn { get; private set; }
        public string MCKey { get; set; }
        public object MCValue { get { return DataSource; } set { BindDataSource = value; } }
        public bool MCEnabled { get { return Enabled; } set { Enabled = value; } }
        public bool MCVisible { get { return Visible; } set { Visible = value; } }
        public object MCRoot { get { return FindForm(); } }
        public object BindDataSource
        {
            get { return DataSource; }
            set
            {
                DataSource = value;
                // a grid with designer columns shows only those (the others stay readable in the cells)
                foreach (DataGridViewColumn c in Columns) c.Visible = DgvColumn.Count == 0 || DgvColumn.Exists(d => d.FiledData == c.Name);
                foreach (var column in DgvColumn)
                {
                    if (Columns.Contains(column.FiledData) && column.DisplayName != null) Columns[column.FiledData].HeaderText = column.DisplayName;
                }
            }
        }
        public string ActionDataSource { get; set; }
        public DbOptionTypes DbOptionType { get; set; }
        public string MCDataSourceID { get; set; }
        public bool IsValid { get { return true; } }
    }

    /// <summary>A designer column of an MC grid: the field it shows and its header.</summary>
    public class DataGridViewColumns
    {
        public string FiledData { get; set; }
        public string DisplayName { get; set; }
    }

    public class MCTextBox : TextBox, IBaseControl
    {
        public string MCKey { get; set; }
        public object MCValue { get { return Text; } set { Text = value == null ? string.Empty : value.ToString(); } }
        public bool MCEnabled { get { return Enabled; } set { Enabled = value; } }
        public bool MCVisible { get { return Visible; } set { Visible = value; } }
        public object MCRoot { get { return FindForm(); } }
        public object BindDataSource { get; set; }
        public string ActionDataSource { get; set; }
        public DbOptionTypes DbOptionType { get; set; }
        public string MCDataSourceID { get; set; }
        public bool IsValid { get { return true; } }
    }

    public class MCLabel : Label, IBaseControl
    {
        public string MCKey { get; set; }
        public object MCValue { get { return Text; } set { Text = value == null ? string.Empty : value.ToString(); } }
        public bool MCEnabled { get { return Enabled; } set { Enabled = value; } }
        public bool MCVisible { get { return Visible; } set { Visible = value; } }
        public object MCRoot { get { return FindForm(); } }
        public object BindDataSource { get; set; }
        public string ActionDataSource { get; set; }
        public DbOptionTypes DbOptionType { get; set; }
        public string MCDataSourceID { get; set; }
        public bool IsValid { get { return true; } }
    }

    public class MCButton : Button, IBaseControl
    {
        public string MCKey { get; set; }
        public object MCValue { get { return Text; } set { Text = value == null ? string.Empty : value.ToString(); } }
        public bool MCEnabled { get { return Enabled; } set { Enabled = value; } }
        public bool MCVisible { get { return Visible; } set { Visible = value; } }
        public object MCRoot { get { return FindForm(); } }
        public object BindDataSource { get; set; }
        public string ActionDataSource { get; set; }
        public DbOptionTypes DbOptionType { get; set; }
        public string MCDataSourceID { get; set; }
        public bool IsValid { get { return true; } }
    }

    /// <summary>A combo bound to a table of ItemName/ItemValue rows, or holding plain text.</summary>
    public class MCCombobox : ComboBox, IBaseControl
    {
        public string MCKey { get; set; }
        public object MCValue
        {
            get { return DataSource != null && SelectedValue != null ? SelectedValue : Text; }
            set
            {
                if (DataSource != null) SelectedValue = value ?? string.Empty;
                if (DataSource == null || SelectedValue == null) Text = value == null ? string.Empty : value.ToString();
            }
        }
        public bool MCEnabled { get { return Enabled; } set { Enabled = value; } }
        public bool MCVisible { get { return Visible; } set { Visible = value; } }
        public object MCRoot { get { return FindForm(); } }
        public object BindDataSource
        {
            get { return DataSource; }
            set
            {
                var table = value as DataTable;
                if (table != null && table.Columns.Contains("ItemName") && table.Columns.Contains("ItemValue"))
                {
                    DisplayMember = "ItemName";
                    ValueMember = "ItemValue";
                }
                DataSource = value;
            }
        }
        public string ActionDataSource { get; set; }
        public DbOptionTypes DbOptionType { get; set; }
        public string MCDataSourceID { get; set; }
        public bool IsValid { get { return true; } }
    }

    /// <summary>A date or time picker: its value is a DateTime.</summary>
    public class MCDateTimePicker : DateTimePicker, IBaseControl
    {
        public string MCKey { get; set; }
        public object MCValue { get { return Value; } set { Value = Convert.ToDateTime(value); } }
        public bool MCEnabled { get { return Enabled; } set { Enabled = value; } }
        public bool MCVisible { get { return Visible; } set { Visible = value; } }
        public object MCRoot { get { return FindForm(); } }
        public object BindDataSource { get; set; }
        public string ActionDataSource { get; set; }
        public DbOptionTypes DbOptionType { get; set; }
        public string MCDataSourceID { get; set; }
        public bool IsValid { get { return true; } }
    }

    public class MCCheckBox : CheckBox, IBaseControl
    {
        public string MCKey { get; set; }
        public object MCValue { get { return Checked; } set { Checked = value != null && Convert.ToBoolean(value); } }
        public bool MCEnabled { get { return Enabled; } set { Enabled = value; } }
        public bool MCVisible { get { return Visible; } set { Visible = value; } }
        public object MCRoot { get { return FindForm(); } }
        public object BindDataSource { get; set; }
        public string ActionDataSource { get; set; }
        public DbOptionTypes DbOptionType { get; set; }
        public string MCDataSourceID { get; set; }
        public bool IsValid { get { return true; } }
    }

    public class MCTreeView : TreeView, IBaseControl
    {
        public string MCKey { get; set; }
        public object MCValue { get { return SelectedNode == null ? null : SelectedNode.Tag; } set { } }
        public bool MCEnabled { get { return Enabled; } set { Enabled = value; } }
        public bool MCVisible { get { return Visible; } set { Visible = value; } }
        public object MCRoot { get { return FindForm(); } }
        public object BindDataSource { get; set; }
        public string ActionDataSource { get; set; }
        public DbOptionTypes DbOptionType { get; set; }
        public string MCDataSourceID { get; set; }
        public bool IsValid { get { return true; } }
    }

    public class MultiColHeaderDgv : DataGridView
    {
        public MultiColHeaderDgv() { ColLists = new List<TreeNode>(); AllowUserToAddRows = false; ReadOnly = true; }
        public TreeView myColHeaderTreeView { get; set; }
        public int iNodeLevels { get; set; }
        public List<TreeNode> ColLists { get; private set; }
    }

    public class SpecialButton2 : Button
    {
        public int SbvNumber { get; set; }
    }
}

namespace Zenrolor.Controls.Default.GCTS
{
    public class XC_GCTS : Control
    {
        public string StatusName { get; set; }
        public object Status { get; set; }
    }
    public class ProjectDebugState_GCTS : Control
    {
        public string StatusName { get; set; }
        public object Status { get; set; }
    }
}

namespace Zenrolor.Controls.Default.Properties { internal static class NamespaceMarker { } }
