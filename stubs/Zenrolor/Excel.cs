// Stand-in for Microsoft.Office.Interop.Excel (Excel is a host program: stand-in writing .xls through NPOI).
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;
using Zenrolor.Controls.Base;

namespace Microsoft.Office.Interop.Excel
{
    // real PIA: interface Application with [CoClass(typeof(ApplicationClass))]; a class is enough for a stand-in
    public class Application
    {
        public Workbooks Workbooks { get { return null; } }
        public Range Cells { get { return null; } }
    }
    public class ApplicationClass : Application { }
    public interface Workbooks
    {
        Workbook Add(object Template);
        Workbook Add();
    }
    public interface Workbook
    {
        Sheets Worksheets { get; }
    }
    public interface Sheets
    {
        object this[object Index] { get; }
    }
    public interface _Worksheet
    {
        Range Cells { get; }
        Range get_Range(object Cell1, object Cell2);
        void SaveAs(string Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended,
                    object CreateBackup, object AddToMru, object TextCodepage, object TextVisualLayout, object Local);
    }
    public interface Worksheet : _Worksheet { }
    public interface Range
    {
        object this[object RowIndex, object ColumnIndex] { get; set; }
        Range Cells { get; }
        Range EntireColumn { get; }
        object MergeCells { get; set; }
        object HorizontalAlignment { get; set; }
        Borders Borders { get; }
        void Merge(object Across);
        void set_Value(object RangeValueDataType, object value);
        object AutoFit();
    }
    public interface Borders
    {
        object LineStyle { get; set; }
    }
    public enum XlVAlign { xlVAlignCenter = -4108 }
}
