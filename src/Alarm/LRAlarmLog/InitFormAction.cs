/*
 * Prefills the alarm log query form with a default range: among the Load-option controls it finds
 * those keyed startdate, starttime and endtime, then sets the start date to one day back, the
 * start time to midnight and the end time to 23:59:59.
 */
using Zenrolor.Action.Base;
using Zenrolor.Basic;
using Zenrolor.Controls.Base;
using Zenrolor.Equips;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenrolor.Action.ChemicalWeighing.Alarm.LRAlarmLog
{
    /// <summary>
    /// 密炼报警日志-窗体初始化
    /// </summary>
    public class InitFormAction : ChemicalWeighingAction, IAction
    {
        /// <summary>
        /// 窗体初始化
        /// </summary>
        /// <param name="runtime"></param>
        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            ICSharpCode.Core.LoggingService<InitFormAction>.Debug("报警日志-窗体初始化...");

            //控件
            List<DbMCControl> dbMCControls = GetAllDbMCControlsByOption(DbOptionTypes.Load);
            // Each of the three keys is expected to be present. The lower-cased comparison matches
            // any letter case and skips controls that have no key.
            IBaseControl startdateControl = dbMCControls.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "startdate").FirstOrDefault().BaseControl;
            IBaseControl starttimeControl = dbMCControls.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "starttime").FirstOrDefault().BaseControl;
            IBaseControl endtimeControl = dbMCControls.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "endtime").FirstOrDefault().BaseControl;

            //赋值
            startdateControl.MCValue = DateTime.Now.AddDays(-1);
            // Parsing a bare time gives today's date at that time, and the query reads only the
            // time part.
            starttimeControl.MCValue = DateTime.Parse("00:00:00");
            endtimeControl.MCValue = DateTime.Parse("23:59:59");
        }
    }
}
