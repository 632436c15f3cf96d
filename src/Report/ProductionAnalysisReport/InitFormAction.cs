/*
 * When the form loads, the start-time control is set to midnight and the end-time control to
 * 23:59:59, so the default query range covers whole days.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Zenrolor.Action.Base;
using Zenrolor.Basic;
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Codd.Session;
using Zenrolor.Controls.Base;
using Zenrolor.Controls.Default;
using ICSharpCode.Core;

namespace Zenrolor.Action.ChemicalWeighing.Report.ProductionAnalysisReport
{
    /// <summary>
    /// 窗体加载时把条件都初始化一下,
    /// </summary>
    class InitFormAction : ChemicalWeighingAction, IAction
    {
        /// <summary>
        /// View层Gui自动调用的唯一方法
        /// </summary>
        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            LoggingService<InitFormAction>.Debug("生产报表-窗体初始化...");
            List<DbMCControl> dbMCControls = GetAllDbMCControlsByOption(DbOptionTypes.Select);
            // FirstOrDefault is dereferenced directly, so the form must contain controls keyed
            // starttime and endtime.
            IBaseControl startTime = dbMCControls.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "starttime")
                .FirstOrDefault().BaseControl;
            IBaseControl endTime = dbMCControls.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "endtime")
                .FirstOrDefault().BaseControl;
            // Parsing a bare time gives today's date at that time; only the clock part matters,
            // because the query actions take the date from the date controls and format this value
            // as HH:mm:ss.
            startTime.MCValue = DateTime.Parse("00:00:00");
            endTime.MCValue = DateTime.Parse("23:59:59");
        }
    }
}
