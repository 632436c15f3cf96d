/*
 * Handles the alarm parameter clear-cache command: after RunIni(runtime), it drops the cached
 * alarm info through CacheHelper.ClearAlarmInfo and writes a log entry through DBLog.
 */
using System;
using System.Windows.Forms;
using ICSharpCode.Core;
using Zenrolor.Action.Base;
using Zenrolor.Action.ChemicalWeighing.Cache;

namespace Zenrolor.Action.ChemicalWeighing.Alarm.PmtAlarm
{
    /// <summary>
    /// 报警参数-清空缓存
    /// </summary>
    public class ClearCacheAction : ChemicalWeighingAction, IAction
    {
        /// <summary>
        /// 报警参数-清空缓存
        /// </summary>
        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);

            LoggingService<ClearCacheAction>.Debug("报警参数-清空缓存...");

            CacheHelper.ClearAlarmInfo();

            string msg = "清空报警参数缓存";

            DBLog(msg);
        }
    }
}
