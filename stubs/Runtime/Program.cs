// The host stand-in program (Zenrolor GCS runtime): starts the runtime for the chemical-weighing plug-in and shows
// the main window listing the line's screens.
using System;
using System.Configuration;
using System.Windows.Forms;
using Zenrolor.Gui;

namespace Zenrolor.Runtime
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Host.Start(ConfigurationManager.AppSettings["DatabaseFile"] ?? "ChemicalWeighing.db",
                typeof(Zenrolor.Action.ChemicalWeighing.ChemicalWeighingAction).Assembly);
            Application.Run(Host.MainWindow());
        }
    }
}
