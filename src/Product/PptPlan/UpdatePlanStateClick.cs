/*
 * Refreshes plan execution states from the PLC by delegating entirely to
 * PlcPlanHelper.UpdatePlanStateFromPlc after the shared runtime initialisation.
 */
using Zenrolor.Action.Base;
using Zenrolor.Action.ChemicalWeighing.ChemicalWeighingPlc;
using System;

namespace Zenrolor.Action.ChemicalWeighing.Product.PptPlan
{
    /// <summary>
    /// 更改计划执行状态
    /// </summary>
    public class UpdatePlanStateClick : ChemicalWeighingAction, IAction
    {
        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);

            PlcPlanHelper.UpdatePlanStateFromPlc();

        }
    }
}
