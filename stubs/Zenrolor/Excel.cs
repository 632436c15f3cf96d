// Stand-in for Microsoft.Office.Interop.Excel (Excel is a host program): the members the two report exports call,
// handing on to NPOI, so that SaveAs writes a real .xls (BIFF8) workbook; Close and Quit close the open workbooks.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace Microsoft.Office.Interop.Excel
{
    // real PIA: interface Application with [CoClass(typeof(ApplicationClass))]; a class is enough for a stand-in
    public class Application
    {
        private readonly WorkbooksImpl _workbooks;
        public Application() { _workbooks = new WorkbooksImpl(this); }
        public Workbooks Workbooks { get { return _workbooks; } }
        /// <summary>The cells of the active sheet.</summary>
        public Range Cells { get { return ActiveSheet == null ? null : ActiveSheet.Cells; } }
        internal WorksheetImpl ActiveSheet { get; set; }
        /// <summary>Excel quits: the workbooks still open are closed unsaved.</summary>
        public void Quit() { _workbooks.CloseAll(); }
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
        void Close(object SaveChanges, object Filename, object RouteWorkbook);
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

    internal class WorkbooksImpl : Workbooks
    {
        private readonly Application _application;
        private readonly List<WorkbookImpl> _open = new List<WorkbookImpl>();
        public WorkbooksImpl(Application application) { _application = application; }
        public Workbook Add() { return Add(Type.Missing); }
        /// <summary>
        /// Template is ignored: every new workbook gets one sheet named Sheet1, while Excel builds
        /// it from the given template or sheet type.
        /// </summary>
        public Workbook Add(object Template)
        {
            var workbook = new WorkbookImpl(this);
            _open.Add(workbook);
            _application.ActiveSheet = workbook.First;
            return workbook;
        }
        internal void Closed(WorkbookImpl workbook)
        {
            _open.Remove(workbook);
            if (_application.ActiveSheet != null && _application.ActiveSheet.Workbook == workbook) _application.ActiveSheet = null;
        }
        public void CloseAll() { foreach (var workbook in _open.ToArray()) workbook.Close(false, Type.Missing, Type.Missing); }
    }

    /// <summary>A new workbook: one sheet, as Excel opens it.</summary>
    internal class WorkbookImpl : Workbook, Sheets
    {
        private readonly List<WorksheetImpl> _sheets = new List<WorksheetImpl>();
        private readonly WorkbooksImpl _workbooks;
        public WorkbookImpl(WorkbooksImpl workbooks)
        {
            _workbooks = workbooks;
            Book = new HSSFWorkbook();
            _sheets.Add(new WorksheetImpl(this, Book.CreateSheet("Sheet1")));
        }
        public HSSFWorkbook Book { get; private set; }
        public WorksheetImpl First { get { return _sheets[0]; } }
        /// <summary>
        /// Sheets are looked up by number only; Excel also takes a sheet name, which here throws in
        /// Convert.ToInt32.
        /// </summary>
        public Sheets Worksheets { get { return this; } }
        // Excel counts sheets from 1
        public object this[object Index] { get { return _sheets[Convert.ToInt32(Index) - 1]; } }
        /// <summary>Closes the workbook unsaved (the exports save it with SaveAs first).</summary>
        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
            // SaveChanges and Filename are ignored, so nothing is written here; Excel saves to
            // Filename when SaveChanges is true.
            Book.Close();
            _workbooks.Closed(this);
        }
    }

    internal class WorksheetImpl : Worksheet
    {
        public WorksheetImpl(WorkbookImpl workbook, ISheet sheet) { Workbook = workbook; Sheet = sheet; }
        public WorkbookImpl Workbook { get; private set; }
        public ISheet Sheet { get; private set; }
        public Range Cells { get { return new RangeImpl(this, 1, 1, 65536, 256); } }
        public Range get_Range(object Cell1, object Cell2)
        {
            // Only Range objects are taken; Excel also accepts address text such as A1, which
            // fails this cast.
            var a = (RangeImpl)Cell1;
            var b = (RangeImpl)(Cell2 ?? Cell1);
            return new RangeImpl(this, Math.Min(a.Row1, b.Row1), Math.Min(a.Col1, b.Col1), Math.Max(a.Row2, b.Row2), Math.Max(a.Col2, b.Col2));
        }
        public void SaveAs(string Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended,
                           object CreateBackup, object AddToMru, object TextCodepage, object TextVisualLayout, object Local)
        {
            // FileFormat, the passwords and the other options are ignored, so the file is always
            // an .xls workbook; Excel writes the format asked for.
            using (var stream = new FileStream(Filename, FileMode.Create, FileAccess.Write))
            {
                Workbook.Book.Write(stream);
            }
        }

        public ICell Cell(int row, int column)
        {
            IRow r = Sheet.GetRow(row - 1) ?? Sheet.CreateRow(row - 1);
            return r.GetCell(column - 1) ?? r.CreateCell(column - 1);
        }
    }

    /// <summary>A block of cells, rows and columns counted from 1.</summary>
    internal class RangeImpl : Range, Borders
    {
        private readonly WorksheetImpl _sheet;
        public RangeImpl(WorksheetImpl sheet, int row1, int col1, int row2, int col2)
        {
            _sheet = sheet; Row1 = row1; Col1 = col1; Row2 = row2; Col2 = col2;
        }
        public int Row1 { get; private set; }
        public int Col1 { get; private set; }
        public int Row2 { get; private set; }
        public int Col2 { get; private set; }

        /// <summary>The cell at (row, column) of this range; set writes its value as Excel takes typed text.</summary>
        public object this[object RowIndex, object ColumnIndex]
        {
            get { int r = Row1 + Convert.ToInt32(RowIndex) - 1, c = Col1 + Convert.ToInt32(ColumnIndex) - 1; return new RangeImpl(_sheet, r, c, r, c); }
            set { Write(_sheet.Cell(Row1 + Convert.ToInt32(RowIndex) - 1, Col1 + Convert.ToInt32(ColumnIndex) - 1), value); }
        }

        public Range Cells { get { return this; } }
        public Range EntireColumn { get { return new RangeImpl(_sheet, 1, Col1, 65536, Col2); } }

        private CellRangeAddress Address { get { return new CellRangeAddress(Row1 - 1, Row2 - 1, Col1 - 1, Col2 - 1); } }

        public object MergeCells
        {
            get
            {
                for (int i = 0; i < _sheet.Sheet.NumMergedRegions; i++)
                {
                    var region = _sheet.Sheet.GetMergedRegion(i);
                    if (region.FirstRow == Row1 - 1 && region.LastRow == Row2 - 1 && region.FirstColumn == Col1 - 1 && region.LastColumn == Col2 - 1) return true;
                }
                return false;
            }
            // Setting false does nothing here; in Excel it unmerges the range.
            set { if (Convert.ToBoolean(value)) Merge(false); }
        }

        public void Merge(object Across)
        {
            if (Row1 == Row2 && Col1 == Col2) return;
            // Across is ignored, so the whole block becomes one region; Excel with Across true
            // merges each row on its own.
            if (!(bool)MergeCells) _sheet.Sheet.AddMergedRegion(Address);
        }

        /// <summary>Every cell of the range takes the value; a merged block shows it once, in its first cell.</summary>
        public void set_Value(object RangeValueDataType, object value)
        {
            if ((bool)MergeCells) { Write(_sheet.Cell(Row1, Col1), value); return; }
            for (int r = Row1; r <= Row2; r++)
                for (int c = Col1; c <= Col2; c++) Write(_sheet.Cell(r, c), value);
        }

        public object HorizontalAlignment
        {
            // The getter always gives center, and the setter maps any value other than center to
            // General; Excel reads back the real alignment and also sets left, right and others.
            get { return XlVAlign.xlVAlignCenter; }
            set
            {
                var alignment = Convert.ToInt32(value) == (int)XlVAlign.xlVAlignCenter ? NPOI.SS.UserModel.HorizontalAlignment.Center : NPOI.SS.UserModel.HorizontalAlignment.General;
                Style(s => s.Alignment = alignment);
            }
        }

        /// <summary>Widens each column of the range to its longest text (a CJK character counts twice).</summary>
        public object AutoFit()
        {
            for (int c = Col1; c <= Col2; c++)
            {
                int width = 8;
                for (int r = _sheet.Sheet.FirstRowNum; r <= _sheet.Sheet.LastRowNum; r++)
                {
                    var row = _sheet.Sheet.GetRow(r);
                    var cell = row == null ? null : row.GetCell(c - 1);
                    if (cell == null) continue;
                    int w = 0;
                    // Width counts characters of the formatted text and stays at least 8, while
                    // Excel measures the text in the cell's font.
                    foreach (char ch in new DataFormatter(CultureInfo.InvariantCulture).FormatCellValue(cell)) w += ch > 0x2E80 ? 2 : 1;
                    width = Math.Max(width, w + 2);
                }
                _sheet.Sheet.SetColumnWidth(c - 1, Math.Min(width, 255) * 256);
            }
            return true;
        }

        public Borders Borders { get { return this; } }
        public object LineStyle
        {
            // The getter always gives 1, and the setter maps only 1 to a thin border and anything
            // else to none; Excel returns the current style and also draws dashed, dotted and
            // other lines.
            get { return 1; }
            set
            {
                var border = Convert.ToInt32(value) == 1 ? BorderStyle.Thin : BorderStyle.None;
                Style(s => { s.BorderTop = border; s.BorderBottom = border; s.BorderLeft = border; s.BorderRight = border; });
            }
        }

        private void Style(Action<ICellStyle> change)
        {
            // Rows past the last row holding data are left unstyled, unlike Excel, which styles
            // every row of the range.
            for (int r = Row1; r <= Math.Min(Row2, _sheet.Sheet.LastRowNum + 1); r++)
            {
                for (int c = Col1; c <= Col2; c++)
                {
                    var cell = _sheet.Cell(r, c);
                    var style = _sheet.Workbook.Book.CreateCellStyle();
                    style.CloneStyleFrom(cell.CellStyle);
                    change(style);
                    cell.CellStyle = style;
                }
            }
        }

        /// <summary>Text that reads as a number becomes a number, as in Excel; other values stay text.</summary>
        private static void Write(ICell cell, object value)
        {
            if (value == null || value == DBNull.Value) { cell.SetBlank(); return; }
            if (value is IConvertible && !(value is string) && !(value is DateTime) && !(value is bool))
            {
                cell.SetCellValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                return;
            }
            // A DateTime or bool reaches this point and is stored as text; Excel stores a date as
            // a date value and a bool as TRUE or FALSE.
            string text = value.ToString();
            double number;
            if (text.Trim().Length > 0 && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) cell.SetCellValue(number);
            else cell.SetCellValue(text);
        }
    }
}
