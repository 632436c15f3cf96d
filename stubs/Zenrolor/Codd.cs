// Stand-in for Zenrolor.Codd.Session: DbHelper, here on SQLite (Microsoft.Data.Sqlite). SQL Server can't be had:
// the few T-SQL forms that the plug-in's SQL holds are turned into SQLite's before they run.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace Zenrolor.Codd { internal static class NamespaceMarker { } }

namespace Zenrolor.Codd.Entity { internal static class NamespaceMarker { } }

namespace Zenrolor.Codd.Request { internal static class NamespaceMarker { } }

namespace Zenrolor.Codd.Session
{
    public class DbHelper
    {
        static DbHelper() { SQLitePCL.Batteries_V2.Init(); }

        private readonly string _file;
        private readonly List<KeyValuePair<string, object>> _parameters = new List<KeyValuePair<string, object>>();

        public DbHelper(string file) { _file = file; DbSession = new DbSession(); }

        public CommandType CommandType { get; set; }
        public string CommandText { get; set; }
        public DbSession DbSession { get; private set; }
        public void ClearParameter() { _parameters.Clear(); }
        public void AddParameter(string name, object value) { _parameters.Add(new KeyValuePair<string, object>(name, value)); }
        public void AddParameter(string name, object value, DbType dbType) { AddParameter(name, value); }
        public DataTable ToDataTable() { return Execute(CommandText, c => Fill(c.ExecuteReader())); }
        public object ToScalar() { return Execute(CommandText, c => c.ExecuteScalar()); }
        public int ExecuteNonQuery() { return Execute(CommandText, c => c.ExecuteNonQuery()); }
        public DataTable GetDataTableBySql(string sql) { return Execute(sql, c => Fill(c.ExecuteReader()), false); }

        // a transaction: this helper's commands run on one connection until it is committed or rolled back
        private SqliteConnection _connection;
        private SqliteTransaction _transaction;
        public void BeginTransaction() { _connection = Open(); _transaction = _connection.BeginTransaction(); }
        public void CommitTransaction() { if (_transaction != null) _transaction.Commit(); EndTransaction(); }
        public void RollbackTransaction() { if (_transaction != null) _transaction.Rollback(); EndTransaction(); }
        private void EndTransaction()
        {
            if (_connection != null) _connection.Dispose();
            _connection = null;
            _transaction = null;
        }

        private SqliteConnection Open()
        {
            var connection = new SqliteConnection("Data Source=" + _file);
            connection.Open();
            connection.CreateFunction("substr_left", (string text, long n) => text == null ? null : text.Substring(0, (int)Math.Min(n, text.Length)));
            return connection;
        }

        private T Execute<T>(string sql, Func<SqliteCommand, T> run, bool withParameters = true)
        {
            var connection = _connection ?? Open();
            try
            {
                using (var command = connection.CreateCommand())
                {
                    command.Transaction = _transaction;
                    command.CommandText = ToSqlite(sql);
                    if (withParameters)
                    {
                        foreach (var p in _parameters)
                        {
                            string name = p.Key.StartsWith("@") || p.Key.StartsWith(":") ? p.Key : "@" + p.Key;
                            if (command.CommandText.IndexOf(name, StringComparison.OrdinalIgnoreCase) < 0) continue;
                            command.Parameters.AddWithValue(name, ToDbValue(p.Value));
                        }
                    }
                    return run(command);
                }
            }
            finally
            {
                if (connection != _connection) connection.Dispose();
            }
        }

        private static object ToDbValue(object value)
        {
            if (value == null || value == DBNull.Value) return DBNull.Value;
            // SQLite has no datetime type, so a DateTime is stored as text in the yyyy-MM-dd
            // HH:mm:ss form; Fill parses it back only for columns declared with a date type.
            if (value is DateTime) return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            // a time written as DateTime.ToString() (the culture's general form) is kept as SQL Server keeps it in a datetime column
            DateTime time;
            if (value is string && DateTime.TryParseExact((string)value, "G", CultureInfo.CurrentCulture, DateTimeStyles.None, out time))
                return time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            // SQLite has no bit type, so true and false go in as 1 and 0.
            if (value is bool) return (bool)value ? 1 : 0;
            if (value is Enum) return Convert.ToInt32(value);
            return value;
        }

        /// <summary>The T-SQL forms the plug-in writes, in SQLite's words.</summary>
        public static string ToSqlite(string sql)
        {
            if (sql == null) return null;
            string s = Regex.Replace(sql, @"\bisnull\s*\(", "ifnull(", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"\bgetdate\s*\(\s*\)", "datetime('now','localtime')", RegexOptions.IgnoreCase);
            // SQLite has no truncate table, so it becomes delete from; unlike SQL Server's
            // truncate, this does not reset an identity column's seed.
            s = Regex.Replace(s, @"\btruncate\s+table\b", "delete from", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"\bleft\s*\(", "substr_left(", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"\blen\s*\(", "length(", RegexOptions.IgnoreCase);
            // convert(type, value[, style]) keeps the value; a date style of 23 or 120 is cut to its text
            s = Regex.Replace(s, @"\bconvert\s*\(\s*\w+(\s*\(\s*\d+\s*\))?\s*,\s*([^,()]+(\([^()]*\))?)\s*(,\s*(\d+)\s*)?\)", m =>
                m.Groups[5].Value == "23" ? "substr(" + m.Groups[2].Value + ",1,10)" :
                m.Groups[5].Value == "120" ? "substr(" + m.Groups[2].Value + ",1,19)" : m.Groups[2].Value, RegexOptions.IgnoreCase);
            // a number run into the next keyword (where 1=1and …): SQL Server reads them apart, SQLite does not
            s = Regex.Replace(s, @"\b(\d+)(and|or)\b", "$1 $2", RegexOptions.IgnoreCase);
            // select top N … → select … limit N
            var top = Regex.Match(s, @"^\s*select\s+(distinct\s+)?top\s*\(?\s*(\d+)\s*\)?\s", RegexOptions.IgnoreCase);
            // Only a top at the very start of the statement is rewritten; a top inside a subquery
            // or after a union is passed through as is.
            if (top.Success)
            {
                s = "select " + top.Groups[1].Value + s.Substring(top.Length);
                s = s.TrimEnd().TrimEnd(';') + " limit " + top.Groups[2].Value;
            }
            return s;
        }

        /// <summary>Rows with SQL Server's types, taken from the declared column types.</summary>
        private static DataTable Fill(SqliteDataReader reader)
        {
            using (reader)
            {
                var table = new DataTable();
                var types = new Type[reader.FieldCount];
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    types[i] = TypeOf(reader.GetDataTypeName(i));
                    string name = reader.GetName(i);
                    while (table.Columns.Contains(name)) name += "1";
                    table.Columns.Add(name, types[i]);
                }
                while (reader.Read())
                {
                    var values = new object[reader.FieldCount];
                    for (int i = 0; i < values.Length; i++)
                    {
                        object v = reader.GetValue(i);
                        if (v == DBNull.Value) { values[i] = v; continue; }
                        if (types[i] == typeof(object) && v is long && (long)v <= int.MaxValue && (long)v >= int.MinValue) v = (int)(long)v;
                        values[i] = types[i] == typeof(object) ? v : ChangeType(v, types[i]);
                    }
                    table.Rows.Add(values);
                }
                return table;
            }
        }

        private static object ChangeType(object v, Type type)
        {
            // SQL Server stores '' written to a datetime column as 1900-01-01
            if (type == typeof(DateTime) && v is string) return ((string)v).Length == 0 ? new DateTime(1900, 1, 1) : DateTime.Parse((string)v, CultureInfo.InvariantCulture);
            if (type == typeof(bool)) return Convert.ToInt64(v) != 0;
            return Convert.ChangeType(v, type, CultureInfo.InvariantCulture);
        }

        private static Type TypeOf(string declared)
        {
            string d = (declared ?? "").ToLowerInvariant();
            if (d == "") return typeof(object);
            if (d.StartsWith("bigint")) return typeof(long);
            if (d.StartsWith("int") || d.StartsWith("smallint") || d.StartsWith("tinyint") || d == "integer") return typeof(int);
            if (d.StartsWith("bit")) return typeof(bool);
            if (d.StartsWith("decimal") || d.StartsWith("numeric") || d.StartsWith("money")) return typeof(decimal);
            if (d.StartsWith("float") || d.StartsWith("real") || d.StartsWith("double")) return typeof(double);
            if (d.StartsWith("datetime") || d == "date" || d.StartsWith("smalldatetime")) return typeof(DateTime);
            return typeof(string);
        }
    }

    public class DbSession
    {
        public System.Data.Common.DbProviderFactory ProviderFactory { get { return SqliteFactory.Instance; } }
    }
}
