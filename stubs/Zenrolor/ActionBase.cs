// Stand-in for the Zenrolor runtime action base (Zenrolor.Action.Base): actions, runtime parameter, screen lookups.
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;
using Zenrolor.Controls.Base;

namespace Zenrolor.Action.Base
{
    public interface IAction
    {
        void Run(RuntimeParameter runtime);
    }
    public class RuntimeParameter
    {
        public IBaseControl BaseControl { get; set; }
        public bool IsReturn { get; set; }
        public object Sender { get; set; }
        public string ProjectWizardName { get; set; }
    }
    public class BaseAction
    {
        public enum NetTypes { Client, Server }
        public void RunIni(RuntimeParameter runtime) { }
        public List<DbMCControl> GetDbMCControlByKey(DataSourceFactory.MCDbType dbType, string key) { return null; }
        public List<DbMCControl> GetDbMCControlByKey(string designKey) { return null; }
        public List<DbMCControl> GetAllDbMCControlsByOption(DbOptionTypes option) { return null; }
        public List<DbMCControl> GetAllDbMCControls() { return null; }
        public List<DbMCSource> GetAllDbMCSources() { return null; }
        public List<Control> GetAllControls() { return null; }
        public List<IBaseControl> GetAllMCControls() { return null; }
        public List<IBaseControl> GetMCControlByKey(string mcKey) { return null; }
        public Control GetControlById(string id) { return null; }
        public List<T> GetTControls<T>() { return null; }
        public bool DbOptionTypesIsModify(IBaseControl control) { return false; }
        public void ShowMsg(string msg) { }
        public DbHelper NewDbHelper(string designSource) { return null; }
        public string GetConfigValue(string key, string defaultValue) { return defaultValue; }
        public string FormGUID { get; set; }
        public string FormText { get; set; }
        public string FunctionGUID { get; set; }
        public string FunctionText { get; set; }
        public string CurrEquipCode { get; set; }
    }
    public class DatabaseAction : BaseAction { }
    public class DbMCControl
    {
        public IBaseControl BaseControl { get; set; }
        public DbMCSource DbMCSource { get; set; }
        public string DataField { get; set; }
    }
    public class DbMCSource
    {
        public string DbMCKey { get; set; }
        public string DesignSource { get; set; }
        public string DataTable { get; set; }
        public System.ComponentModel.Component MCDataSource { get; set; }
    }
    public class DbMCControlDesignKeyConfig
    {
        public string ToString(string designSource, string tableName, string fieldName) { return null; }
    }
}
