// Stand-in for Zenrolor.Codd.Session: DbHelper, here on SQLite.
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;
using Zenrolor.Controls.Base;

namespace Zenrolor.Codd { internal static class NamespaceMarker { } }

namespace Zenrolor.Codd.Entity { internal static class NamespaceMarker { } }

namespace Zenrolor.Codd.Request { internal static class NamespaceMarker { } }

namespace Zenrolor.Codd.Session
{
    public class DbHelper
    {
        public CommandType CommandType { get; set; }
        public string CommandText { get; set; }
        public DbSession DbSession { get; }
        public void ClearParameter() { }
        public void AddParameter(string name, object value) { }
        public void AddParameter(string name, object value, DbType dbType) { }
        public DataTable ToDataTable() { return null; }
        public object ToScalar() { return null; }
        public int ExecuteNonQuery() { return 0; }
        public DataTable GetDataTableBySql(string sql) { return null; }
    }
    public class DbSession
    {
        public System.Data.Common.DbProviderFactory ProviderFactory { get; }
    }
}
