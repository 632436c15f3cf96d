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
            string thisCtrl = showControl.Name;
            LoggingService<DJF_DebugAction>.Debug(thisCtrl + "器件状态设置");

            if (thisCtrl == "")
            {
                LoggingService<DJF_DebugAction>.Warn(string.Format("请设置正确的名称!"));
                return;
            }

            /////窗体打开
            FrmSpeedProjectDebug formShow = new FrmSpeedProjectDebug();
            formShow.FormText = showControl.Name;
            formShow.PlcName = showControl.StatusName;
            formShow.PlcValue = showControl.Status.ToString();
            formShow.ShowDialog();
            /////===================================================
        }
    }
}
