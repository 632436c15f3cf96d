// Stand-in for Zenrolor.Basic: data source factory, value helpers, user, configuration.
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;
using Zenrolor.Controls.Base;

namespace Zenrolor.Basic
{
    public class DataSourceFactory
    {
        public enum MCDbType
        {
            Basic, Busy, CB, Client, ClientGrid, Current, CW, Cycle, Exchange, Local, LocalDb, LocalMcSqlServer,
            Master, MC_DB, MCOracleDbType, MesPlus, Read, Recipe, Report, SERVER, Sqlserver, SqlServer, System, XingNeng
        }
        public static DataSourceFactory Instance { get { return null; } }
        public DbHelper GetDbHelper(MCDbType dbType) { return null; }
    }
    public static class LanguageHelper
    {
        public static string Caption { get { return null; } }
        public static string WarnCaption { get { return null; } }
        public static string ErrorCaption { get { return null; } }
        public static string PleaseSelect { get { return null; } }
        public static string DataBaseConnectError { get { return null; } }
    }
    public class RunSchema
    {
        public static RunSchema Instance { get { return null; } }
        public T GetConfigValue<T>(string key, T defaultValue) { return defaultValue; }
    }
    public static class AppConfigHelper
    {
        public static T GetAppSettingValue<T>(string key, T defaultValue) { return defaultValue; }
    }
    public class UserInfo
    {
        public static UserInfo Instance { get { return null; } }
        public string UserGUID { get; set; }
        public string UserName { get; set; }
        public int ClassID { get; set; }
    }
    public class DataToFileHandler
    {
        public static DataToFileHandler Instance { get { return null; } }
        public DataSet FromExcel(string path) { return null; }
        public void ToExcel(DataTable table, ref System.IO.Stream stream) { }
    }
    public static class SerializeHandler
    {
        public static T Deserialize<T>(string fileName) { return default(T); }
        public static void Serialize<T>(T obj, string fileName) { }
    }
    public static class DataProcessor
    {
        public static T RowValue<T>(DataRow row, string column, T defaultValue) { return defaultValue; }
        public static bool IsNullOrEmpty(object value) { return false; }
        public static string FillZero(string value, int length) { return value; }
        public static object ChangeType(object value, Type type) { return value; }
        public static string CombineMsgList(List<string> msgList) { return null; }
        public static DataTable GetDataTableFromGridView(DataGridView grid) { return null; }
        public static int ToSiemensInt32(int[] words) { return 0; }
        public static int ToInt32(int[] words) { return 0; }
        public static float ToSiemensFloat(int[] words) { return 0; }
        public static float ToFloat(int[] words) { return 0; }
        public static string ToString(int[] words) { return null; }
        public static string ToString1(int[] words) { return null; }
        public static short Swap(short value) { return value; }
        public static int[] ParseBinaryValue(int value, int bitCount) { return null; }
        public static object SetBitValue(object oldValue, int startPos, int bitCount, object value) { return null; }
        public static object SetBitValue32(object oldValue, int startPos, int bitCount, object value) { return null; }
        public static object[] ToPLCDataArray(int value) { return null; }
        public static object[] ToPLCDataArray(float value) { return null; }
        public static object[] ToPLCDataArray(string value) { return null; }
        public static object[] ToSiemensPLCDataArray(this int value) { return null; }
        public static object[] ToSiemensPLCDataArray(float value) { return null; }
        public static short[] ToPLCInt16Array(int value) { return null; }
        public static short[] ToPLCInt16Array(float value) { return null; }
        public static short[] ToPLCInt16Array(string value) { return null; }
        public static short[] ToPLCInt16Array(DateTime value) { return null; }
        public static short[] ToSiemensPLCInt16Array(int value) { return null; }
        public static short[] ToSiemensPLCInt16Array(float value) { return null; }
        public static short[] ToPLCInt16ArrayFromTimeStr(string value) { return null; }
    }
}
