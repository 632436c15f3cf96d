/*
 * Polls PLC alarm words and turns bit changes into alarm log rows and the shared alarm text list.
 * Save runs in two passes. First it reads each configured range from CacheHelper.AlarmInfoList and
 * copies the matching words into the CacheHelper.BlockWordList entries. Then it splits each word
 * into 16 bits and compares each bit with that entry's IsSaveAlarm state. A bit going from 1 to 0
 * updates the log with a clear time and removes the alarm name from AlarmStrList. A bit going from
 * 0 to 1 inserts a new log row and adds the name. Either change sets both flash flags. The events
 * are then raised toward the two refresh actions, which clear their flags in Run.
 */
using Zenrolor.Action.ChemicalWeighing.Alarm;
using Zenrolor.Action.ChemicalWeighing.Cache;
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Basic;
using System;
using System.Collections.Generic;

namespace Zenrolor.Action.ChemicalWeighing.FinishBatch.SaveHelper
{
    public class AlarmSaveHelper
    {
        /// <summary>
        /// 计划保存时，会发送一个通知
        /// </summary>
        public static event EventHandler OnAlarmSave;
        /// <summary>
        /// 计划扩展保存时，会发送一个通知
        /// </summary>
        public static event EventHandler OnAlarmSaveExtend;

        /// <summary>
        /// The two refresh actions set these in Run. They go out as the event senders so each
        /// handler reruns with its own runtime, and they stay null until that action's Run has
        /// executed.
        /// </summary>
        public static object sender = null;
        public static object senderExtend = null;
        /// <summary>
        /// Each alarm word is split into 16 bits, and IsSaveAlarm keeps one state per bit index
        /// from 0 to 15.
        /// </summary>
        private static int WordLength = 16;

        /// <summary>
        /// 报警保存操作
        /// </summary>
        public static void Save()
        {
            List<AlarmInfo> alarmInfoList = CacheHelper.AlarmInfoList;
            List<SimpleAlarmInfo> blockWordList = CacheHelper.BlockWordList;
            foreach (AlarmInfo a in alarmInfoList)
            {
                // 从PLC读取报警数据
                short[] data = null;
                // Reads Length words starting at Start from the given PLC and block.
                if (BasePlcHelper.Instance.PlcRead(a.AlarmPLC, a.AlarmBlock, a.Start, a.Length, out data))
                {
                    foreach (SimpleAlarmInfo simpleAlarmInfo in blockWordList)
                    {
                        if (simpleAlarmInfo.AlarmPLC == a.AlarmPLC && simpleAlarmInfo.AlarmBlock == a.AlarmBlock)
                        {
                            // The index is the word's address minus the range start; for example,
                            // Start 100 and AlarmAddress 103 give data[3]. Every matching entry
                            // must therefore lie inside Start to Start+Length-1, or the array
                            // index throws.
                            simpleAlarmInfo.AlarmData = data[simpleAlarmInfo.AlarmAddress - a.Start];
                            simpleAlarmInfo.AlarmData = DataProcessor.Swap(simpleAlarmInfo.AlarmData);
                        }
                    }
                }
                else
                {
                    // After a failed read, the matching words keep their previous AlarmData, so
                    // the bit pass below finds no new changes for them.
                    ICSharpCode.Core.LoggingService<AlarmSaveHelper>.Warn(string.Format("从PLC读取报警数据失败:PLC={0},Block={1},Start={2},Len={3}", a.AlarmPLC, a.AlarmBlock, a.Start, a.Length));
                }
            }

            //保存报警数据(位变化_从报警变成未报警)
            foreach (SimpleAlarmInfo alarmInfoBlock in blockWordList)
            {
                // bitValues holds one 0 or 1 per bit index. The loop below tests exactly those two
                // values.
                int[] bitValues = DataProcessor.ParseBinaryValue((int)alarmInfoBlock.AlarmData, WordLength);
                for (int i = 0; i < WordLength; i++)
                {
                    //处理情景1：原来是报警状态，处理完毕后，变成未报警状态（应该产生一条报警清除数据）
                    if (alarmInfoBlock.IsSaveAlarm[i] && bitValues[i] == 0)//原来是报警状态，处理完毕后，变成未报警状态
                    {
                        // With no configured alarm for this bit, the clear is skipped, but the bit
                        // state is still reset further down.
                        PmtAlarmInfo alarmInfo = CacheHelper.GetPmtAlarmInfoFromCache(alarmInfoBlock.AlarmPLC, alarmInfoBlock.AlarmBlock, alarmInfoBlock.AlarmAddress, i);
                        if (alarmInfo != null)
                        {
                            // Marks the existing log row for this alarm as cleared, using the
                            // current time as a string.
                            AlarmHelper.UpdateAlarmLogData(alarmInfo.Alarm_ID, DateTime.Now.ToString());
                            //把报警的那一条信息，从容器中清除，由于需要闪烁提示员工，所以设置为修改闪烁标记（容器在界面线程上读取，加锁）
                            lock (Global.PublicVar.Instance.AlarmStrList)
                            {
                                // Only the first matching name is removed. The flags are set only
                                // when the name was actually in the list.
                                if (Global.PublicVar.Instance.AlarmStrList.Exists(x => x == alarmInfo.AlarmName))
                                {
                                    Global.PublicVar.Instance.AlarmStrList.Remove(alarmInfo.AlarmName);
                                    Global.PublicVar.Instance.isFlashFlag = true;

                                    Global.PublicVar.Instance.isFlashFlagExtend = true;
                                }
                            }
                        }
                    }

                    //处理情景2：原来是未报警状态，处理完毕后还是未报警状态(什么都不做)

                    //处理状态置位 1
                    if (bitValues[i] == 0)
                    {
                        // This reset must come after the clear check; if it came first, the clear
                        // condition could never be true. Trace: stored true and bit 0 logs a clear
                        // and then becomes false; stored true and bit 1 changes nothing and stays
                        // true.
                        alarmInfoBlock.IsSaveAlarm[i] = false;
                    }
                    //处理情景3：原来是未报警状态，处理完毕后，变成报警状态(应该产生一条报警数据，放到报警容器，同时，应该置位IsSaveAlarm[i]为TRUE)
                    if (!alarmInfoBlock.IsSaveAlarm[i] && bitValues[i] == 1)//原来是未报警状态，处理完毕后，变成报警状态
                    {
                        // The bit is marked active before the lookup, so a bit with no configured
                        // alarm still counts as raised and is not looked up again on every poll.
                        alarmInfoBlock.IsSaveAlarm[i] = true;
                        PmtAlarmInfo alarmInfo = CacheHelper.GetPmtAlarmInfoFromCache(alarmInfoBlock.AlarmPLC, alarmInfoBlock.AlarmBlock, alarmInfoBlock.AlarmAddress, i);
                        if (alarmInfo != null)
                        {
                            LR_Alarmlog tmpAlarmData = new LR_Alarmlog();
                            tmpAlarmData.Equip_Code = alarmInfo.Equip_Code;
                            tmpAlarmData.Alarm_ID = alarmInfo.Alarm_ID;
                            tmpAlarmData.Alarm_OccurTime = DateTime.Now.ToString();
                            tmpAlarmData.Alarm_ClearTime = string.Empty;
                            tmpAlarmData.Alarm_Status = 1;
                            // Each occurrence gets a new upper-case GUID string, with status 1 and
                            // an empty clear time.
                            tmpAlarmData.Alarm_GUID = Guid.NewGuid().ToString().ToUpper();
                            AlarmHelper.InsertAlarmLogData(tmpAlarmData);
                            //更新AlarmStrList容器
                            lock (Global.PublicVar.Instance.AlarmStrList)
                            {
                                // Adds the name under the list lock because the UI thread reads
                                // the same list.
                                Global.PublicVar.Instance.AlarmStrList.Add(alarmInfo.AlarmName);
                            }
                            Global.PublicVar.Instance.isFlashFlag = true;

                            Global.PublicVar.Instance.isFlashFlagExtend = true;
                        }
                    }
                }
            }


            // Fires on every Save call while the flag stays true, which lasts until the matching
            // refresh action's Run sets it back to false.
            if (OnAlarmSave != null && Global.PublicVar.Instance.isFlashFlag)
            {
                OnAlarmSave(sender, EventArgs.Empty);
            }

            // Checked separately from the main event, so each refresh action is driven by its own
            // flag.
            if (OnAlarmSaveExtend != null && Global.PublicVar.Instance.isFlashFlagExtend)
            {
                OnAlarmSaveExtend(senderExtend, EventArgs.Empty);
            }
        }
    }
}
