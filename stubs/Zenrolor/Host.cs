// Stand-in for the Zenrolor GCS runtime's start: the database, the plug-in's string resources, the PLC equipment
// (loaded before any action builds BasePlcHelper), the signed-in user, and the main window listing the line's screens.
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using ICSharpCode.Core;
using Zenrolor.Basic;

namespace Zenrolor.Gui
{
    public static class Host
    {
        public static Assembly PlugIn { get; private set; }

        /// <summary>Readies the runtime for the plug-in: creates the database from the schema when it does not exist.</summary>
        public static void Start(string databaseFile, Assembly plugIn)
        {
            PlugIn = plugIn;
            string dataFolder = Path.Combine(FileUtility.ApplicationRootPath, "Data");
            DataSourceFactory.DatabaseFile = Path.GetFullPath(databaseFile);
            if (!File.Exists(DataSourceFactory.DatabaseFile))
            {
                DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Local)
                    .GetDataTableBySql(File.ReadAllText(Path.Combine(dataFolder, "ChemicalWeighing.sql")));
            }
            foreach (string name in plugIn.GetManifestResourceNames().Where(n => n.EndsWith(".resources")))
            {
                ResourceService.RegisterNeutralStrings(new ResourceManager(name.Substring(0, name.Length - ".resources".Length), plugIn));
            }
            // the line's PLC: the equipment from its definitions, the values file a person sets PLC values in, the state file
            string plcValues = ConfigurationManager.AppSettings["PlcValuesFile"];
            string plcState = ConfigurationManager.AppSettings["PlcStateFile"];
            Zenrolor.Equips.Factory.Instance.Load(
                Path.Combine(FileUtility.ApplicationRootPath, ConfigurationManager.AppSettings["PlcEquipsFile"] ?? Path.Combine("Data", "MCProject", "Equips.xml")),
                plcValues != null ? Path.Combine(FileUtility.ApplicationRootPath, plcValues) : Path.ChangeExtension(DataSourceFactory.DatabaseFile, ".plc.txt"),
                plcState != null ? Path.Combine(FileUtility.ApplicationRootPath, plcState) : Path.ChangeExtension(DataSourceFactory.DatabaseFile, ".plc-state.txt"));
            UserInfo.Instance.UserName = ConfigurationManager.AppSettings["UserName"] ?? Environment.UserName;
            UserInfo.Instance.UserGUID = UserInfo.Instance.UserName;
        }

        public static McScreen Open(string screenName)
        {
            var screen = ScreenLoader.Load(screenName, PlugIn);
            screen.Show();
            return screen;
        }

        /// <summary>The main window: the line's screens, each opened by a double click or Enter.</summary>
        public static Form MainWindow()
        {
            var form = new Form { Text = "Zenrolor GCS - 化工称量", Width = 420, Height = 520, StartPosition = FormStartPosition.CenterScreen };
            var list = new ListBox { Dock = DockStyle.Fill, Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12f), IntegralHeight = false };
            foreach (var d in ScreenLoader.Definitions())
            {
                list.Items.Add(new ScreenItem { Name = (string)d.Attribute("Name"), Text = (string)d.Attribute("Text") });
            }
            System.Action open = () => { var item = list.SelectedItem as ScreenItem; if (item != null) Open(item.Name); };
            list.DoubleClick += (o, e) => open();
            list.KeyDown += (o, e) => { if (e.KeyCode == Keys.Enter) open(); };
            form.Controls.Add(list);
            return form;
        }

        private class ScreenItem
        {
            public string Name;
            public string Text;
            public override string ToString() { return Text + "  (" + Name + ")"; }
        }
    }
}
