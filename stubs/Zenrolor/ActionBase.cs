// Stand-in for the Zenrolor runtime's action base (Zenrolor.Action.Base): the action contract, the runtime parameter,
// and the lookups of an action into the screen that fired it (Zenrolor.Gui.McScreen).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;
using Zenrolor.Controls.Base;
using Zenrolor.Gui;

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

        private McScreen _screen;

        /// <summary>Binds the action to the screen of the control that fired it.</summary>
        public void RunIni(RuntimeParameter runtime)
        {
            _screen = runtime.BaseControl as McScreen ?? (runtime.BaseControl == null ? null : runtime.BaseControl.MCRoot as McScreen);
            if (_screen == null) return;
            FormGUID = _screen.Name;
            FormText = _screen.Text;
            var function = runtime.BaseControl as Control;
            FunctionGUID = function == null ? string.Empty : function.Name;
            FunctionText = function == null ? string.Empty : function.Text;
        }

        private IEnumerable<DbMCControl> DbControls { get { return _screen == null ? Enumerable.Empty<DbMCControl>() : _screen.DbControls; } }

        // the code names one database under many MCDbTypes, so the type does not narrow the search
        public List<DbMCControl> GetDbMCControlByKey(DataSourceFactory.MCDbType dbType, string key)
        {
            return DbControls.Where(c => string.Equals(c.Key, key, StringComparison.OrdinalIgnoreCase)).ToList();
        }
        public List<DbMCControl> GetDbMCControlByKey(string designKey)
        {
            return DbControls.Where(c => string.Equals(c.DesignKey, designKey, StringComparison.OrdinalIgnoreCase)).ToList();
        }
        public List<DbMCControl> GetAllDbMCControlsByOption(DbOptionTypes option)
        {
            return DbControls.Where(c => c.BaseControl.DbOptionType == option).ToList();
        }
        public List<DbMCControl> GetAllDbMCControls() { return DbControls.ToList(); }
        public List<DbMCSource> GetAllDbMCSources() { return _screen == null ? new List<DbMCSource>() : _screen.DbSources.ToList(); }
        public List<Control> GetAllControls() { return _screen == null ? new List<Control>() : McScreen.Descendants(_screen).ToList(); }
        public List<IBaseControl> GetAllMCControls() { return GetAllControls().OfType<IBaseControl>().ToList(); }
        public List<IBaseControl> GetMCControlByKey(string mcKey) { return GetAllMCControls().Where(c => c.MCKey == mcKey).ToList(); }
        public Control GetControlById(string id) { return GetAllControls().FirstOrDefault(c => c.Name == id); }
        public List<T> GetTControls<T>() { return GetAllControls().OfType<T>().ToList(); }
        public bool DbOptionTypesIsModify(IBaseControl control)
        {
            return control.DbOptionType == DbOptionTypes.Key || control.DbOptionType == DbOptionTypes.KeyNoNullRequired
                || control.DbOptionType == DbOptionTypes.保存 || control.DbOptionType == DbOptionTypes.保存并提交;
        }
        public void ShowMsg(string msg) { if (_screen != null) _screen.ShowMsg(msg); }
        public DbHelper NewDbHelper(string designSource) { return DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Local); }
        public string GetConfigValue(string key, string defaultValue) { return AppConfigHelper.GetAppSettingValue(key, defaultValue); }
        public string FormGUID { get; set; }
        public string FormText { get; set; }
        public string FunctionGUID { get; set; }
        public string FunctionText { get; set; }
    }

    public class DatabaseAction : BaseAction { }

    /// <summary>A control of the screen bound to a table (Key = table) or to a field (Key = [Table].[Field]).</summary>
    public class DbMCControl
    {
        public IBaseControl BaseControl { get; set; }
        public DbMCSource DbMCSource { get; set; }
        public string DataField { get; set; }
        public string Key { get; set; }
        public string DesignKey { get; set; }
    }

    /// <summary>A data source of the screen: a table reached through a design source.</summary>
    public class DbMCSource
    {
        public string DbMCKey { get; set; }
        public string DesignSource { get; set; }
        public string DataTable { get; set; }
        public Component MCDataSource { get; set; }
    }

    public class DbMCControlDesignKeyConfig
    {
        public string ToString(string designSource, string tableName, string fieldName)
        {
            return string.Format("[{0}].[{1}].[{2}]", designSource, tableName, fieldName);
        }
    }
}
