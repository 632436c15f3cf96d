/*
 * Asks the inherited MovePlan to move a shift plan down, passing the runtime, a localized window
 * text and MoveType.Down. The move itself is done in MovePlan.
 */
using ICSharpCode.Core;
using Zenrolor.Action.Base;
using Zenrolor.Action.ChemicalWeighing.Entity;
using System;
using System.Text;

namespace Zenrolor.Action.ChemicalWeighing.Product.PptPlan
{
    /// <summary>
    /// 当班计划—计划下移
    /// </summary>
    public class MoveDownAction : AbstractMoveAction, IAction
    {
        /// <summary>
        /// 当班计划—计划下移 按钮的click事件激活该方法对象功能
        /// </summary>
        /// <param name="runtime">运行时参数</param>
        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            LoggingService<MoveDownAction>.Debug("当班计划—计划下移业务...");

            // The window text is looked up from resources and expanded by StringParser before it
            // is passed on.
            string windowText = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Product_PptPlan_MoveDownAction_msg1"));
            MovePlan(runtime, windowText, MoveType.Down);
        }
    }
}
