// Stand-in for Zenrolor.Basic.DataToFileHandler: tables to and from .xls files through NPOI.
using System;
using System.Data;

namespace Zenrolor.Basic
{
    public class DataToFileHandler
    {
        public static DataToFileHandler Instance { get { return null; } }
        public DataSet FromExcel(string path) { return null; }
        public void ToExcel(DataTable table, ref System.IO.Stream stream) { }
    }
}
