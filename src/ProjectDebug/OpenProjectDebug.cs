using System;
using System.Windows.Forms;
using ICSharpCode.Core;
using Zenrolor.Action.Base;
using Zenrolor.Codd.Session;

namespace Zenrolor.Action.ChemicalWeighing.ProjectDebug
{
    class OpenProjectDebug : ChemicalWeighingAction, IAction
    {
        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            //===================================================
            Zenrolor.Controls.Default.GCTS.ProjectDebugState_GCTS thisStatus = runtime.Sender as Zenrolor.Controls.Default.GCTS.ProjectDebugState_GCTS;

            string btnName = thisStatus.Name;
            LoggingService<DJF_DebugAction>.Debug(btnName + "器件状态设置");
            //===================================================


            FrmProjectDebug form1 = new FrmProjectDebug();

            form1.FormText = "工程调试";

            form1.PlcName = thisStatus.StatusName;
            form1.PlcValue = thisStatus.Status.ToString();

            form1.ShowDialog();
        }
    }
}
