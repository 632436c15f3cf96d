/*
 * Opens a modal debug form for the control that raised the action. The form is titled with the
 * control's name and seeded with its status name and status value. An empty control name stops the
 * action with a warning before any form is created.
 */
using System;
using System.Windows.Forms;
using Zenrolor.Action.Base;
using ICSharpCode.Core;
using Zenrolor.Controls.Default;
using Zenrolor.Controls.Base;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;

namespace Zenrolor.Action.ChemicalWeighing.ProjectDebug
{
    public class XC_DebugAction : ChemicalWeighingAction, IAction
    {
        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            //===================================================
            Zenrolor.Controls.Default.GCTS.XC_GCTS showControl = runtime.Sender as Zenrolor.Controls.Default.GCTS.XC_GCTS;
            string controlName = showControl.Name;
            LoggingService<DJF_DebugAction>.Debug(controlName + "器件状态设置");

            // Only the empty string is rejected here; a null Name passes this check.
            if (controlName == "")
            {
                LoggingService<DJF_DebugAction>.Warn(string.Format("请设置正确的名称!"));
                return;
            }

            /////窗体打开
            FrmSpeedProjectDebug form = new FrmSpeedProjectDebug();
            form.FormText = showControl.Name;
            form.PlcName = showControl.StatusName;
            form.PlcValue = showControl.Status.ToString();
            form.ShowDialog();
            /////===================================================
        }
    }
}
