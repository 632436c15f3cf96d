// Stand-in for DevExpress.XtraReports (a renderer: plain stand-in).
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;
using Zenrolor.Controls.Base;

namespace DevExpress.XtraPrinting.Native { internal static class NamespaceMarker { } }

namespace DevExpress.XtraReports.UI
{
    public class XtraReport : System.ComponentModel.Component
    {
        public object DataSource { get; set; }
    }
    public class ReportPrintTool
    {
        public ReportPrintTool(XtraReport report) { }
        public void ShowPreview() { }
    }
}
