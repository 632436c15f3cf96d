// Stand-in for DevExpress.XtraReports (a renderer: plain stand-in). A report is its detail band's controls, each
// bound to a field of the data rows; ShowPreview shows a plain window listing, for each data row, what each control
// prints (a barcode as its text).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraPrinting.Native { internal static class NamespaceMarker { } }

namespace DevExpress.XtraReports.UI
{
    public class XtraReport : Component
    {
        public XtraReport() { Bands = new List<Band>(); }
        public object DataSource { get; set; }
        public List<Band> Bands { get; private set; }

        /// <summary>The data rows the report prints, one detail band each.</summary>
        internal IEnumerable<object> Rows()
        {
            var table = DataSource as DataTable;
            if (table != null) return table.Rows.Cast<object>();
            var list = DataSource as IEnumerable;
            return list == null ? Enumerable.Empty<object>() : list.Cast<object>();
        }
    }

    public class Band
    {
        public Band() { Controls = new List<XRControl>(); }
        public List<XRControl> Controls { get; private set; }
    }

    public class DetailBand : Band { }

    public class XRControl
    {
        public XRControl() { DataBindings = new XRBindingCollection(); }
        public string Name { get; set; }
        public string Text { get; set; }
        public XRBindingCollection DataBindings { get; private set; }

        /// <summary>What the control prints for a data row: its bound field's value, else its text.</summary>
        internal string TextFor(object row)
        {
            string field = DataBindings.Field("Text");
            if (field == null) return Text;
            object value;
            var dataRow = row as DataRow;
            if (dataRow != null) value = dataRow.Table.Columns.Contains(field) ? dataRow[field] : null;
            else
            {
                var property = TypeDescriptor.GetProperties(row)[field];
                value = property == null ? null : property.GetValue(row);
            }
            return value == null || value == DBNull.Value ? string.Empty : value.ToString();
        }
    }

    public class XRLabel : XRControl { }

    public class XRBarCode : XRControl { }

    public class XRBindingCollection
    {
        private readonly Dictionary<string, string> _fields = new Dictionary<string, string>();
        public void Add(string propertyName, object dataSource, string dataMember) { _fields[propertyName] = dataMember; }
        internal string Field(string propertyName)
        {
            string field;
            return _fields.TryGetValue(propertyName, out field) ? field : null;
        }
    }

    public class ReportPrintTool
    {
        private readonly XtraReport _report;
        public ReportPrintTool(XtraReport report) { _report = report; }

        /// <summary>The print preview: one line per printed detail band, one column per control.</summary>
        public void ShowPreview()
        {
            var controls = _report.Bands.OfType<DetailBand>().SelectMany(b => b.Controls).ToList();
            var grid = new DataGridView
            {
                Name = "previewGrid",
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
            };
            foreach (var control in controls) grid.Columns.Add(control.Name, control.Name);
            foreach (var row in _report.Rows()) grid.Rows.Add(controls.Select(c => (object)c.TextFor(row)).ToArray());
            var form = new Form { Name = "PrintPreview", Text = "打印预览", Width = 600, Height = 400, StartPosition = FormStartPosition.CenterScreen };
            form.Controls.Add(grid);
            form.Show();
        }
    }
}
