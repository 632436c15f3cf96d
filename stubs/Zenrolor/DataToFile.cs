// Stand-in for Zenrolor.Basic.DataToFileHandler: tables to and from .xls files (Excel 97-2003) through NPOI.
using System;
using System.Data;
using System.Globalization;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace Zenrolor.Basic
{
    public class DataToFileHandler
    {
        private static readonly DataToFileHandler _instance = new DataToFileHandler();
        public static DataToFileHandler Instance { get { return _instance; } }

        /// <summary>Reads every sheet of an .xls file into one table each: first row = column names, cells as text, empty cells DBNull.</summary>
        public DataSet FromExcel(string path)
        {
            var ds = new DataSet();
            using (var file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                IWorkbook workbook = new HSSFWorkbook(file);
                var formatter = new DataFormatter(CultureInfo.InvariantCulture);
                for (int s = 0; s < workbook.NumberOfSheets; s++)
                {
                    ISheet sheet = workbook.GetSheetAt(s);
                    var table = new DataTable(sheet.SheetName);
                    IRow header = sheet.GetRow(sheet.FirstRowNum);
                    if (header != null)
                    {
                        for (int c = 0; c < header.LastCellNum; c++)
                        {
                            ICell cell = header.GetCell(c);
                            string name = cell == null ? string.Empty : formatter.FormatCellValue(cell).Trim();
                            if (name.Length == 0 || table.Columns.Contains(name)) name = "Column" + (c + 1);
                            table.Columns.Add(name, typeof(string));
                        }
                        for (int r = sheet.FirstRowNum + 1; r <= sheet.LastRowNum; r++)
                        {
                            IRow row = sheet.GetRow(r);
                            if (row == null) continue;
                            DataRow dr = table.NewRow();
                            bool any = false;
                            for (int c = 0; c < table.Columns.Count; c++)
                            {
                                ICell cell = row.GetCell(c);
                                if (cell == null || cell.CellType == CellType.Blank) continue;
                                dr[c] = formatter.FormatCellValue(cell);
                                any = true;
                            }
                            if (any) table.Rows.Add(dr);
                        }
                    }
                    ds.Tables.Add(table);
                }
            }
            return ds;
        }

        /// <summary>Writes the table as one sheet: a header row of column names, then one row per data row (numbers as numbers).</summary>
        public void ToExcel(DataTable table, ref Stream stream)
        {
            var workbook = new HSSFWorkbook();
            ISheet sheet = workbook.CreateSheet(string.IsNullOrEmpty(table.TableName) ? "Sheet1" : table.TableName);
            IRow header = sheet.CreateRow(0);
            for (int c = 0; c < table.Columns.Count; c++) header.CreateCell(c).SetCellValue(table.Columns[c].ColumnName);
            for (int r = 0; r < table.Rows.Count; r++)
            {
                IRow row = sheet.CreateRow(r + 1);
                for (int c = 0; c < table.Columns.Count; c++)
                {
                    object value = table.Rows[r][c];
                    if (value == null || value == DBNull.Value) continue;
                    ICell cell = row.CreateCell(c);
                    if (value is byte || value is short || value is int || value is long || value is float || value is double || value is decimal)
                        cell.SetCellValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                    else if (value is DateTime)
                        cell.SetCellValue(((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss"));
                    else
                        cell.SetCellValue(Convert.ToString(value));
                }
            }
            workbook.Write(stream, true);
            stream.Flush();
        }
    }
}
