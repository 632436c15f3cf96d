/*
 * Asks the inherited MovePlan to move a shift plan up, passing the runtime, a localized window
 * text and MoveType.Up. The move itself is done in MovePlan.
 */
using ICSharpCode.Core;
using Zenrolor.Action.Base;
using Zenrolor.Action.ChemicalWeighing.Entity;
using System;
using System.Text;

namespace Zenrolor.Action.ChemicalWeighing.Product.PptPlan
{
    /// <summary>
    /// 当班计划—计划上移
    /// </summary>
    public class MoveUpAction : AbstractMoveAction, IAction
    {
        /// <summary>
        /// 当班计划—计划上移 按钮的click事件激活该方法对象功能
        /// </summary>
        /// <param name="runtime">运行时参数</param>
        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            LoggingService<MoveUpAction>.Debug("当班计划—计划上移业务...");

            // RunIni has already run at this point, before the resource lookup and the MovePlan
            // call.
            string windowText = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Product_PptPlan_MoveUpAction_msg1"));
            MovePlan(runtime, windowText, MoveType.Up);
        }
    }
}
