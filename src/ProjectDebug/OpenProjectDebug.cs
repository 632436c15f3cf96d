/*
 * Handles a click on a project-debug state control by logging the control's name, then opening a
 * modal debug form titled 工程调试 that is seeded with the control's status name and current status
 * value.
 */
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
            Zenrolor.Controls.Default.GCTS.ProjectDebugState_GCTS stateControl = runtime.Sender as Zenrolor.Controls.Default.GCTS.ProjectDebugState_GCTS;

            string btnName = stateControl.Name;
            LoggingService<DJF_DebugAction>.Debug(btnName + "器件状态设置");
            //===================================================


            FrmProjectDebug form = new FrmProjectDebug();

            form.FormText = "工程调试";

            form.PlcName = stateControl.StatusName;
            form.PlcValue = stateControl.Status.ToString();

            // ShowDialog blocks until the form closes, so Run does not return before then.
            form.ShowDialog();
        }
    }
}
