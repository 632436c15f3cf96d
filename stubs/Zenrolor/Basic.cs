// Stand-in for Zenrolor.Basic: data source factory, value helpers, the signed-in user, configuration, host events.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Zenrolor.Codd.Session;

namespace Zenrolor.Basic
{
    public class DataSourceFactory
    {
        public enum MCDbType
        {
            Basic, Busy, CB, Client, ClientGrid, Current, CW, Cycle, Exchange, Local, LocalDb, LocalMcSqlServer,
            Master, MC_DB, MCOracleDbType, MesPlus, Read, Recipe, Report, SERVER, Sqlserver, SqlServer, System, XingNeng
        }
        private static readonly DataSourceFactory _instance = new DataSourceFactory();
        public static DataSourceFactory Instance { get { return _instance; } }

        /// <summary>The one database file every MCDbType names (set by the host from its config).</summary>
        public static string DatabaseFile { get; set; }

        public DbHelper GetDbHelper(MCDbType dbType) { return string.IsNullOrEmpty(DatabaseFile) ? null : new DbHelper(DatabaseFile); }
    }

    public static class LanguageHelper
    {
        public static string Caption { get { return "提示"; } }
        public static string WarnCaption { get { return "警告"; } }
        public static string ErrorCaption { get { return "错误"; } }
        public static string PleaseSelect { get { return "请选择"; } }
        public static string DataBaseConnectError { get { return "数据库连接失败！"; } }
    }

    /// <summary>The runtime project's settings: the host's appSettings.</summary>
    public class RunSchema
    {
        private static readonly RunSchema _instance = new RunSchema();
        public static RunSchema Instance { get { return _instance; } }
        public T GetConfigValue<T>(string key, T defaultValue) { return AppConfigHelper.GetAppSettingValue(key, defaultValue); }
    }

    public static class AppConfigHelper
    {
        public static T GetAppSettingValue<T>(string key, T defaultValue)
        {
            string value = ConfigurationManager.AppSettings[key];
            if (string.IsNullOrEmpty(value)) return defaultValue;
            try { return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture); }
            catch (FormatException) { return defaultValue; }
        }
    }

    /// <summary>The signed-in user. Sign-in is the host's: the stand-in host signs in the user its config names.</summary>
    public class UserInfo
    {
        private static readonly UserInfo _instance = new UserInfo();
        public static UserInfo Instance { get { return _instance; } }
        public string UserGUID { get; set; }
        public string UserName { get; set; }
        public int ClassID { get; set; }
    }

    /// <summary>Host-wide events the plug-in's screens listen to.</summary>
    public static class InvokeHelper
    {
        public static event EventHandler OnRefreshRecipe;
        public static event EventHandler OnAlarmRefresh;
        public static event EventHandler OnAlarmRefreshExtend;
    }

    public static class SerializeHandler
    {
        public static T Deserialize<T>(string fileName)
        {
            var table = new DataTable();
            table.ReadXml(fileName);
            return (T)(object)table;
        }
        public static void Serialize<T>(T obj, string fileName) { ((DataTable)(object)obj).WriteXml(fileName, XmlWriteMode.WriteSchema); }
    }

    public static partial class DataProcessor
    {
        public static T RowValue<T>(DataRow row, string column, T defaultValue)
        {
            if (row == null || !row.Table.Columns.Contains(column) || IsNullOrEmpty(row[column])) return defaultValue;
            try { return (T)ChangeType(row[column], typeof(T)); }
            catch (Exception) { return defaultValue; }
        }
        public static bool IsNullOrEmpty(object value)
        {
            return value == null || value == DBNull.Value || string.IsNullOrWhiteSpace(value.ToString());
        }
        public static string FillZero(string value, int length) { return (value ?? string.Empty).PadLeft(length, '0'); }
        public static object ChangeType(object value, Type type)
        {
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (IsNullOrEmpty(value)) return target == typeof(string) ? (object)(value == null || value == DBNull.Value ? null : value.ToString()) : (type.IsValueType && target == type ? Activator.CreateInstance(type) : null);
            if (target.IsInstanceOfType(value)) return value;
            if (target.IsEnum) return Enum.ToObject(target, Convert.ToInt32(value, CultureInfo.InvariantCulture));
            if (target == typeof(bool) && !(value is string)) return Convert.ToInt64(value) != 0;
            if (target == typeof(DateTime) && value is string) return DateTime.Parse((string)value, CultureInfo.InvariantCulture);
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
        public static string CombineMsgList(List<string> msgList) { return msgList == null ? string.Empty : string.Join("\r\n", msgList); }
        public static DataTable GetDataTableFromGridView(DataGridView grid)
        {
            var source = grid.DataSource as DataTable;
            if (source != null) return source.Copy();
            var table = new DataTable();
            foreach (DataGridViewColumn column in grid.Columns) table.Columns.Add(column.Name);
            foreach (DataGridViewRow row in grid.Rows)
            {
                if (!row.IsNewRow) table.Rows.Add(row.Cells.Cast<DataGridViewCell>().Select(c => c.Value ?? DBNull.Value).ToArray());
            }
            return table;
        }
    }
}
