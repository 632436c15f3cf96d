// Stand-in for the Zenrolor GCS runtime's screens (Zenrolor.Gui): a screen built from its plain XML definition,
// its data sources and bound controls, the actions bound to its load and to each control's click (run in order,
// by full class name, until one sets IsReturn), and the host's generic data binding.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using ICSharpCode.Core;
using Zenrolor.Action.Base;
using Zenrolor.Basic;
using Zenrolor.Controls.Base;
using Zenrolor.Controls.Default;

namespace Zenrolor.PlugIn { internal static class NamespaceMarker { } }

namespace Zenrolor.Gui
{
    /// <summary>A screen of the line: the root (MCRoot) of its controls.</summary>
    public class McScreen : Form, IBaseControl
    {
        private readonly StatusStrip _status = new StatusStrip();
        private readonly ToolStripStatusLabel _message = new ToolStripStatusLabel();

        public McScreen()
        {
            DbControls = new List<DbMCControl>();
            DbSources = new List<DbMCSource>();
            _status.Items.Add(_message);
            Controls.Add(_status);
        }

        public List<DbMCControl> DbControls { get; private set; }
        public List<DbMCSource> DbSources { get; private set; }
        /// <summary>The actions bound to the screen's load.</summary>
        public string LoadActions { get; set; }
        /// <summary>The assembly the actions are taken from.</summary>
        public Assembly PlugIn { get; set; }

        public string MCKey { get; set; }
        public object MCValue { get { return Text; } set { } }
        public bool MCEnabled { get { return Enabled; } set { Enabled = value; } }
        public bool MCVisible { get { return Visible; } set { Visible = value; } }
        public object MCRoot { get { return this; } }
        public object BindDataSource { get; set; }
        public string ActionDataSource { get; set; }
        public DbOptionTypes DbOptionType { get; set; }
        public string MCDataSourceID { get; set; }
        public bool IsValid { get { return true; } }

        public void ShowMsg(string msg) { _message.Text = msg; }

        public static IEnumerable<Control> Descendants(Control root)
        {
            foreach (Control c in root.Controls)
            {
                yield return c;
                foreach (var d in Descendants(c)) yield return d;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            FillFromActionDataSources();
            RunActions(LoadActions, this, this);
            // the current grid rows are shown again in the fields the load actions have just filled (e.g. a combo's items)
            foreach (var dc in DbControls.Where(c => c.BaseControl is MCDataGridView).ToList())
            {
                ShowRowInFields((DataGridView)dc.BaseControl, dc.DbMCSource != null ? dc.DbMCSource.DataTable : dc.Key);
            }
        }

        private readonly List<object> _actions = new List<object>();

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            DetachActions();
        }

        /// <summary>A closed screen's actions stop listening to the static events of the plug-in and the runtime.</summary>
        private void DetachActions()
        {
            if (_actions.Count == 0) return;
            var types = (PlugIn == null ? Enumerable.Empty<Type>() : PlugIn.GetTypes()).Concat(typeof(McScreen).Assembly.GetTypes());
            foreach (var type in types)
            {
                foreach (var ev in type.GetEvents(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var field = type.GetField(ev.Name, BindingFlags.Static | BindingFlags.NonPublic);
                    var handlers = field == null ? null : field.GetValue(null) as Delegate;
                    if (handlers == null) continue;
                    foreach (var handler in handlers.GetInvocationList().Where(h => _actions.Contains(h.Target)))
                    {
                        ev.GetRemoveMethod(true).Invoke(null, new object[] { handler });
                    }
                }
            }
            _actions.Clear();
        }

        /// <summary>Each control with a SELECT is filled from it.</summary>
        public void FillFromActionDataSources()
        {
            foreach (var control in Descendants(this).OfType<IBaseControl>().Where(c => !string.IsNullOrEmpty(c.ActionDataSource)))
            {
                var db = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Local);
                control.BindDataSource = db.GetDataTableBySql(control.ActionDataSource);
            }
        }

        /// <summary>Runs the actions (full class names, ';' between) bound to an event of a control, in order.</summary>
        public void RunActions(string actions, IBaseControl control, object sender)
        {
            if (string.IsNullOrEmpty(actions)) return;
            var runtime = new RuntimeParameter { BaseControl = control, Sender = sender, ProjectWizardName = "ChemicalWeighing" };
            foreach (string name in actions.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(n => n.Trim()))
            {
                Type type = PlugIn.GetType(name, false) ?? typeof(McScreen).Assembly.GetType(name, false);
                if (type == null)
                {
                    LoggingService.Error("找不到动作：" + name);
                    MessageBox.Show("找不到动作：" + name, LanguageHelper.ErrorCaption);
                    return;
                }
                try
                {
                    var action = (IAction)Activator.CreateInstance(type, true);
                    _actions.Add(action);
                    action.Run(runtime);
                }
                catch (Exception ex)
                {
                    LoggingService.Error("动作执行异常：" + name, ex);
                    MessageBox.Show(ex.Message, LanguageHelper.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                if (runtime.IsReturn) return;
            }
        }

        /// <summary>Selecting a grid row puts its values into the controls bound to the same table's fields.</summary>
        internal void ShowRowInFields(DataGridView grid, string table)
        {
            if (grid.SelectedRows.Count == 0) return;
            var row = grid.SelectedRows[0];
            foreach (var field in DbControls.Where(c => c.DbMCSource != null && c.DataField != null && c.BaseControl != grid
                && string.Equals(c.DbMCSource.DataTable, table, StringComparison.OrdinalIgnoreCase)))
            {
                if (grid.Columns.Contains(field.DataField))
                {
                    object value = row.Cells[field.DataField].Value;
                    field.BaseControl.MCValue = value == DBNull.Value ? null : value;
                }
            }
        }
    }

    /// <summary>The runtime's refresh of a screen's data (bound after a generic modify/delete): every control with a
    /// SELECT is filled again, and the grid row last acted on (the index in the control keyed SelectRowIndexControl) is selected again.</summary>
    public class RefreshDataAction : IAction
    {
        public void Run(RuntimeParameter runtime)
        {
            var screen = runtime.BaseControl == null ? null : runtime.BaseControl.MCRoot as McScreen;
            if (screen == null) return;
            screen.FillFromActionDataSources();
            var indexControl = McScreen.Descendants(screen).OfType<IBaseControl>().FirstOrDefault(c => c.MCKey == "SelectRowIndexControl");
            int index;
            if (indexControl == null || !int.TryParse(Convert.ToString(indexControl.MCValue), out index)) return;
            foreach (var grid in McScreen.Descendants(screen).OfType<DataGridView>().Where(g => g is IBaseControl && !string.IsNullOrEmpty(((IBaseControl)g).ActionDataSource)))
            {
                if (index < 0 || index >= grid.Rows.Count) continue;
                grid.ClearSelection();
                grid.Rows[index].Selected = true;
            }
        }
    }

    /// <summary>Builds a screen from its definition (Data\MCProject\Screens\NAME.xml).</summary>
    public static class ScreenLoader
    {
        public static string ScreensFolder
        {
            get { return Path.Combine(FileUtility.ApplicationRootPath, "Data", "MCProject", "Screens"); }
        }

        public static IEnumerable<XElement> Definitions()
        {
            return Directory.GetFiles(ScreensFolder, "*.xml").OrderBy(f => f).Select(f => XElement.Load(f));
        }

        public static McScreen Load(string name, Assembly plugIn)
        {
            return Build(XElement.Load(Path.Combine(ScreensFolder, name + ".xml")), plugIn);
        }

        public static McScreen Build(XElement definition, Assembly plugIn)
        {
            var screen = new McScreen
            {
                Name = (string)definition.Attribute("Name"),
                Text = (string)definition.Attribute("Text"),
                LoadActions = (string)definition.Attribute("Load"),
                PlugIn = plugIn,
                ClientSize = new Size((int?)definition.Attribute("Width") ?? 1000, (int?)definition.Attribute("Height") ?? 640),
                StartPosition = FormStartPosition.CenterScreen,
            };
            var sources = new Dictionary<string, DbMCSource>();
            foreach (var s in definition.Elements("DataSource"))
            {
                var component = new Component();
                component.Site = new NamedSite((string)s.Attribute("Name"), component);
                var source = new DbMCSource
                {
                    DbMCKey = (string)s.Attribute("Name"),
                    DesignSource = (string)s.Attribute("DesignSource") ?? "DataSource1",
                    DataTable = (string)s.Attribute("Table"),
                    MCDataSource = component,
                };
                sources[source.DbMCKey] = source;
                screen.DbSources.Add(source);
            }
            foreach (var c in definition.Elements("Control"))
            {
                var control = Create((string)c.Attribute("Type"));
                control.Name = (string)c.Attribute("Name");
                control.Text = (string)c.Attribute("Text") ?? string.Empty;
                var bounds = ((string)c.Attribute("Bounds") ?? "0,0,100,24").Split(',').Select(int.Parse).ToArray();
                control.Bounds = new Rectangle(bounds[0], bounds[1], bounds[2], bounds[3]);
                if (c.Attribute("Format") != null && control is DateTimePicker)
                {
                    ((DateTimePicker)control).Format = DateTimePickerFormat.Custom;
                    ((DateTimePicker)control).CustomFormat = (string)c.Attribute("Format");
                    ((DateTimePicker)control).ShowUpDown = ((string)c.Attribute("Format")).StartsWith("HH");
                }
                foreach (var prop in new[] { "SbvNumber", "StatusName", "Interval" })
                {
                    if (c.Attribute(prop) != null) control.GetType().GetProperty(prop).SetValue(control, Convert.ChangeType((string)c.Attribute(prop), control.GetType().GetProperty(prop).PropertyType));
                }
                screen.Controls.Add(control);
                control.BringToFront();

                string click = (string)c.Attribute("Click");
                var mc = control as IBaseControl;
                if (mc == null)
                {
                    if (click != null) control.Click += (o, e) => screen.RunActions(click, null, control);
                    continue;
                }
                DbMCSource source = null;
                string field = (string)c.Attribute("Field");
                if (c.Attribute("DataSource") != null) source = sources[(string)c.Attribute("DataSource")];
                string key = (string)c.Attribute("Key") ?? (source != null && field != null ? string.Format("[{0}].[{1}]", source.DataTable, field) : null);
                mc.MCKey = (string)c.Attribute("MCKey") ?? key ?? control.Name;
                mc.ActionDataSource = (string)c.Attribute("ActionDataSource");
                mc.MCDataSourceID = source == null ? (string)c.Attribute("DataSourceID") : source.DbMCKey;
                mc.DbOptionType = c.Attribute("DbOptionType") == null ? DbOptionTypes.None : (DbOptionTypes)Enum.Parse(typeof(DbOptionTypes), (string)c.Attribute("DbOptionType"));
                if (c.Attribute("Visible") != null) control.Visible = (bool)c.Attribute("Visible");
                if (key != null || source != null)
                {
                    screen.DbControls.Add(new DbMCControl
                    {
                        BaseControl = mc,
                        DbMCSource = source,
                        DataField = field,
                        Key = key,
                        DesignKey = source != null && field != null ? new DbMCControlDesignKeyConfig().ToString(source.DesignSource, source.DataTable, field) : null,
                    });
                }
                var grid = control as MCDataGridView;
                if (grid != null)
                {
                    foreach (var column in c.Elements("Column"))
                    {
                        grid.DgvColumn.Add(new DataGridViewColumns { FiledData = (string)column.Attribute("Field"), DisplayName = (string)column.Attribute("Text") });
                    }
                    string table = source != null ? source.DataTable : key;
                    grid.SelectionChanged += (o, e) => screen.ShowRowInFields(grid, table);
                }
                if (click != null)
                {
                    EventHandler handler = (o, e) => screen.RunActions(click, mc, control);
                    if (control is DataGridView) ((DataGridView)control).CellClick += (o, e) => handler(o, e);
                    else if (control is TreeView) ((TreeView)control).NodeMouseClick += (o, e) => { ((TreeView)control).SelectedNode = e.Node; handler(o, e); };
                    else control.Click += handler;
                }
            }
            return screen;
        }

        private static Control Create(string type)
        {
            var t = typeof(MCDataGridView).Assembly.GetTypes().FirstOrDefault(x => x.Name == type && typeof(Control).IsAssignableFrom(x));
            if (t == null) throw new ArgumentException("未知的控件类型：" + type);
            return (Control)Activator.CreateInstance(t);
        }

        private class NamedSite : ISite
        {
            public NamedSite(string name, IComponent component) { Name = name; Component = component; }
            public IComponent Component { get; private set; }
            public IContainer Container { get { return null; } }
            public bool DesignMode { get { return false; } }
            public string Name { get; set; }
            public object GetService(Type serviceType) { return null; }
        }
    }
}
