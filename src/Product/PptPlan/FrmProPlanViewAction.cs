/*
 * Opens a new production plan form as a modal dialog, so Run does not return until the user closes
 * that window.
 */
using ICSharpCode.Core;
using Zenrolor.Action.Base;
using System;

namespace Zenrolor.Action.ChemicalWeighing.Product.PptPlan
{
    public class FrmProPlanViewAction : ChemicalWeighingAction, IAction
    {
        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);

            LoggingService<FrmProPlanViewAction>.Debug( "打开生产计划窗口");
            FrmProPlan frmProPlan = new FrmProPlan();
            frmProPlan.ShowDialog();
        }
    }
}
