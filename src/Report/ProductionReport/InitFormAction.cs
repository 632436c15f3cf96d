/*
 * Sets the start and end controls of the production report's select filter to cover the current
 * day, from midnight to 23:59:59.
 */
using System;
using System.Linq;
using Zenrolor.Action.Base;
using ICSharpCode.Core;
using Zenrolor.Basic;
using Zenrolor.Controls.Default;
using Zenrolor.Controls.Base;
using System.Windows.Forms;

namespace Zenrolor.Action.ChemicalWeighing.Report.ProductionReport
{
    /// <summary>
    /// 生产报表-窗体初始化
    /// </summary>
    class InitFormAction : ChemicalWeighingAction, IAction
    {
        public void Run(RuntimeParameter runtime)
        {
            //运行参数线程
            RunIni(runtime);

            LoggingService<InitFormAction>.Debug("生产报表-窗体初始化...");
            var dbMCControls = GetAllDbMCControlsByOption(DbOptionTypes.Select);
            // Controls are matched by MCKey without regard to case. If no control has that key,
            // FirstOrDefault returns null and reading BaseControl throws.
            var dtp_start = dbMCControls.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "starttime").FirstOrDefault().BaseControl;
            var dtp_end = dbMCControls.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "endtime").FirstOrDefault().BaseControl;
            // DateTime.Parse of a time-only string takes today's date, so the window runs from
            // today 00:00:00 to today 23:59:59.
            dtp_start.MCValue = DateTime.Parse("00:00:00");
            dtp_end.MCValue = DateTime.Parse("23:59:59");
        }
    }
}
