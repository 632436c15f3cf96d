// Stand-in for Zenrolor.Controls.*: the MC WinForms controls a screen is built of (IBaseControl), the grouped-header
// grid, the storage-bin button, the screen timer and the SCADA state widgets.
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

    /// <summary>
    /// A grid with grouped column headers: the top nodes of myColHeaderTreeView are the header groups, their leaves
    /// (ColLists) the grid's columns in order; iNodeLevels is the header depth. Without a tree: plain headers.
    /// </summary>
    public class MultiColHeaderDgv : DataGridView
    {
        private const int LevelHeight = 23;
        private TreeView _tree;

        public MultiColHeaderDgv() { ColLists = new List<TreeNode>(); AllowUserToAddRows = false; ReadOnly = true; }
        public TreeView myColHeaderTreeView { get { return _tree; } set { _tree = value; ApplyHeaderTree(); } }
        public int iNodeLevels { get; set; }
        public List<TreeNode> ColLists { get; private set; }

        protected override void OnDataBindingComplete(DataGridViewBindingCompleteEventArgs e)
        {
            base.OnDataBindingComplete(e);
            ApplyHeaderTree();
        }

        /// <summary>Leaves of the tree, in order, name the columns; the header grows one band per level.</summary>
        private void ApplyHeaderTree()
        {
            ColLists.Clear();
            if (_tree == null) { Invalidate(); return; }
            iNodeLevels = 0;
            foreach (TreeNode node in _tree.Nodes) CollectLeaves(node, 1);
            for (int i = 0; i < Columns.Count && i < ColLists.Count; i++) Columns[i].HeaderText = ColLists[i].Text;
            ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            ColumnHeadersHeight = LevelHeight * Math.Max(1, iNodeLevels);
            Invalidate();
        }

        private void CollectLeaves(TreeNode node, int level)
        {
            iNodeLevels = Math.Max(iNodeLevels, level);
            if (node.Nodes.Count == 0) { ColLists.Add(node); return; }
            foreach (TreeNode child in node.Nodes) CollectLeaves(child, level + 1);
        }

        private static List<TreeNode> PathOf(TreeNode leaf)
        {
            var path = new List<TreeNode>();
            for (var n = leaf; n != null; n = n.Parent) path.Insert(0, n);
            return path;
        }

        /// <summary>Each header cell draws its leaf and its share of every group above it.</summary>
        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex != -1 || e.ColumnIndex < 0 || _tree == null || e.ColumnIndex >= ColLists.Count || iNodeLevels < 2)
            {
                base.OnCellPainting(e);
                return;
            }
            var g = e.Graphics;
            var cell = e.CellBounds;
            int band = cell.Height / iNodeLevels;
            var path = PathOf(ColLists[e.ColumnIndex]);
            var font = ColumnHeadersDefaultCellStyle.Font ?? Font;
            var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter };
            var state = g.Save();
            g.SetClip(cell);
            using (var back = new SolidBrush(ColumnHeadersDefaultCellStyle.BackColor.IsEmpty ? SystemColors.Control : ColumnHeadersDefaultCellStyle.BackColor))
            using (var fore = new SolidBrush(ColumnHeadersDefaultCellStyle.ForeColor.IsEmpty ? SystemColors.ControlText : ColumnHeadersDefaultCellStyle.ForeColor))
            using (var line = new Pen(GridColor))
            {
                g.FillRectangle(back, cell);
                for (int level = 0; level < path.Count; level++)
                {
                    var node = path[level];
                    int first = e.ColumnIndex, last = e.ColumnIndex;
                    if (level < path.Count - 1)
                    {
                        while (first > 0 && PathOf(ColLists[first - 1]).Contains(node)) first--;
                        while (last < ColLists.Count - 1 && PathOf(ColLists[last + 1]).Contains(node)) last++;
                    }
                    int left = cell.X, width = 0;
                    for (int c = first; c < e.ColumnIndex; c++) if (Columns[c].Visible) left -= Columns[c].Width;
                    for (int c = first; c <= last && c < Columns.Count; c++) if (Columns[c].Visible) width += Columns[c].Width;
                    int top = cell.Y + level * band;
                    int height = level == path.Count - 1 ? cell.Bottom - top : band;
                    var rect = new Rectangle(left, top, width, height);
                    g.DrawString(node.Text, font, fore, rect, format);
                    g.DrawRectangle(line, rect.X - 1, rect.Y - 1, rect.Width, rect.Height);
                }
            }
            g.Restore(state);
            e.Handled = true;
        }

        protected override void OnColumnWidthChanged(DataGridViewColumnEventArgs e)
        {
            base.OnColumnWidthChanged(e);
            Invalidate();
        }

        protected override void OnScroll(ScrollEventArgs e)
        {
            base.OnScroll(e);
            Invalidate();
        }
    }

    /// <summary>A screen timer: its bound actions (Click) run every Interval milliseconds while its screen is shown.</summary>
    public class MCTimer : Control, IBaseControl
    {
        private readonly Timer _timer = new Timer { Interval = 1000 };
        public MCTimer()
        {
            _timer.Tick += (o, e) => OnClick(EventArgs.Empty);
            ParentChanged += (o, e) =>
            {
                var form = Parent as Form;
                if (form == null) return;
                form.Shown += (s, a) => _timer.Start();
                form.FormClosed += (s, a) => _timer.Stop();
            };
        }
        public int Interval { get { return _timer.Interval; } set { _timer.Interval = value; } }
        protected override void Dispose(bool disposing) { if (disposing) _timer.Dispose(); base.Dispose(disposing); }
        public string MCKey { get; set; }
        public object MCValue { get { return _timer.Enabled; } set { } }
        public bool MCEnabled { get { return Enabled; } set { Enabled = value; } }
        public bool MCVisible { get { return Visible; } set { Visible = value; } }
        public object MCRoot { get { return FindForm(); } }
        public object BindDataSource { get; set; }
        public string ActionDataSource { get; set; }
        public DbOptionTypes DbOptionType { get; set; }
        public string MCDataSourceID { get; set; }
        public bool IsValid { get { return true; } }
    }

    public class SpecialButton2 : Button
    {
        public int SbvNumber { get; set; }
    }
}

namespace Zenrolor.Controls.Default.GCTS
{
    /// <summary>A SCADA widget bound to a PLC variable (StatusName = its RunName): shows its name and the variable's value.</summary>
    public abstract class PlcStatusWidget : Control
    {
        private readonly Timer _refresh = new Timer { Interval = 1000 };

        protected PlcStatusWidget()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            _refresh.Tick += (o, e) => Invalidate();
            _refresh.Start();
        }

        public string StatusName { get; set; }
        /// <summary>The PLC variable's current value.</summary>
        public object Status { get { return Zenrolor.Equips.Factory.Instance.GetValue(StatusName) ?? 0; } }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.FillRectangle(SystemBrushes.Control, ClientRectangle);
            e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, Width - 1, Height - 1);
            TextRenderer.DrawText(e.Graphics, Text + "\n" + Status, Font, ClientRectangle, ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _refresh.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>Speed widget (click: set a speed).</summary>
    public class XC_GCTS : PlcStatusWidget { }

    /// <summary>Device state widget (click: set the device's state).</summary>
    public class ProjectDebugState_GCTS : PlcStatusWidget { }
}

namespace Zenrolor.Controls.Default.Properties { internal static class NamespaceMarker { } }
