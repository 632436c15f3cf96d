/*
 * Keeps three lazily loaded, process-wide alarm lists behind one lock: block ranges read through
 * AlarmHelper, the full alarm parameter table, and a per-word list derived from that table. Each
 * getter loads its list on first use and then returns the same instance. ClearAlarmInfo drops all
 * three at once, so the next access reloads from the database and the derived list is rebuilt from
 * fresh data.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.Core;
using Zenrolor.Action.ChemicalWeighing.Alarm;
using Zenrolor.Action.ChemicalWeighing.Entity;

namespace Zenrolor.Action.ChemicalWeighing.Cache
{
    /// <summary>
    /// 缓存帮助类：缓存报警参数(Pmt_Alarm)，第一次使用时从数据库读取，清空后下次使用时重新读取
    /// </summary>
    public class CacheHelper
    {
        /// <summary>
        /// One lock guards all three fields, so loading, lookups and clearing never interleave.
        /// </summary>
        private static readonly object _lockObj = new object();

        /// <summary>
        /// 报警区域范围(PLC、区域、开始字、长度)
        /// </summary>
        private static List<AlarmInfo> _alarmInfoList = null;

        /// <summary>
        /// 报警字(PLC、区域、字)，保存报警状态，每次读取都使用同一批对象
        /// </summary>
        private static List<SimpleAlarmInfo> _blockWordList = null;

        /// <summary>
        /// 报警参数表配置
        /// </summary>
        private static List<PmtAlarmInfo> _pmtAlarmInfoList = null;

        /// <summary>
        /// 报警区域范围(用于从PLC读取报警数据)
        /// </summary>
        public static List<AlarmInfo> AlarmInfoList
        {
            get
            {
                lock (_lockObj)
                {
                    // Null means not loaded yet or cleared; a loaded empty list is kept and not
                    // reloaded.
                    if (_alarmInfoList == null)
                    {
                        _alarmInfoList = AlarmHelper.GetBlockStartLengthList();
                        LoggingService<CacheHelper>.Debug(string.Format("缓存报警区域范围:{0}条", _alarmInfoList.Count));
                    }
                    return _alarmInfoList;
                }
            }
        }

        /// <summary>
        /// 报警字列表(每个PLC、区域、字一条)
        /// </summary>
        public static List<SimpleAlarmInfo> BlockWordList
        {
            get
            {
                lock (_lockObj)
                {
                    if (_blockWordList == null)
                    {
                        List<SimpleAlarmInfo> list = new List<SimpleAlarmInfo>();
                        // Called under the lock, as GetPmtAlarmInfoList expects.
                        foreach (PmtAlarmInfo info in GetPmtAlarmInfoList())
                        {
                            // Entries are unique by PLC, block and word; the bit is ignored, so
                            // parameter rows for bits 0 and 3 of the same word yield one entry.
                            if (!list.Exists(x => x.AlarmPLC == info.AlarmPLC && x.AlarmBlock == info.AlarmBlock && x.AlarmAddress == info.AlarmAddress))
                            {
                                SimpleAlarmInfo simpleAlarmInfo = new SimpleAlarmInfo();
                                simpleAlarmInfo.AlarmPLC = info.AlarmPLC;
                                simpleAlarmInfo.AlarmBlock = info.AlarmBlock;
                                simpleAlarmInfo.AlarmAddress = info.AlarmAddress;
                                list.Add(simpleAlarmInfo);
                            }
                        }
                        _blockWordList = list;
                        LoggingService<CacheHelper>.Debug(string.Format("缓存报警字:{0}条", _blockWordList.Count));
                    }
                    // Callers receive the cached list itself, so the same SimpleAlarmInfo objects
                    // are handed out on every read until the cache is cleared.
                    return _blockWordList;
                }
            }
        }

        /// <summary>
        /// 从缓存中获取报警参数，不存在时返回空
        /// </summary>
        /// <param name="alarmPLC">报警所在PLC</param>
        /// <param name="alarmBlock">报警所在区域</param>
        /// <param name="alarmAddress">报警所在地址</param>
        /// <param name="alarmBit">报警所在位置</param>
        /// <returns></returns>
        public static PmtAlarmInfo GetPmtAlarmInfoFromCache(string alarmPLC, string alarmBlock, int alarmAddress, int alarmBit)
        {
            lock (_lockObj)
            {
                // Matches on all four keys; List.Find returns null when no row matches.
                return GetPmtAlarmInfoList().Find(x => x.AlarmPLC == alarmPLC && x.AlarmBlock == alarmBlock && x.AlarmAddress == alarmAddress && x.AlarmBit == alarmBit);
            }
        }

        /// <summary>
        /// 清空报警参数缓存
        /// </summary>
        public static void ClearAlarmInfo()
        {
            lock (_lockObj)
            {
                // All three are cleared together so the derived word list cannot outlive the table
                // it was built from.
                _alarmInfoList = null;
                _blockWordList = null;
                _pmtAlarmInfoList = null;
                LoggingService<CacheHelper>.Info("清空报警参数缓存");
            }
        }

        /// <summary>
        /// 报警参数表配置(调用方已加锁)
        /// </summary>
        private static List<PmtAlarmInfo> GetPmtAlarmInfoList()
        {
            // Takes no lock itself; both callers in this class already hold _lockObj.
            if (_pmtAlarmInfoList == null)
            {
                _pmtAlarmInfoList = AlarmHelper.GetPmtAlarmInfoList();
            }
            return _pmtAlarmInfoList;
        }
    }
}
