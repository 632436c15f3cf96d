/*
 * Links the plan table with the PLC through BasePlcHelper. It pushes a changed plan count for the
 * plan the PLC is running, copies progress from the PLC back into the plan record, downloads the
 * next automatic waiting plan when the PLC signals it is free, and tracks the current shift. Each
 * method does one pass and catches and logs its own exceptions. The two methods that change plan
 * state raise OnUpdatePlanStateFromPlc afterwards with a null sender.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ICSharpCode.Core;
using Zenrolor.Action.ChemicalWeighing.Product;
using Zenrolor.Action.ChemicalWeighing.Product.PptPlan;
using Zenrolor.Action.ChemicalWeighing.Product.PptPlan.entity;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;

namespace Zenrolor.Action.ChemicalWeighing.ChemicalWeighingPlc
{
    /// <summary>
    /// 计划与PLC的交互
    /// </summary>
    public static class PlcPlanHelper
    {
        /// <summary>
        /// 从PLC更新计划状态后触发，参数：null
        /// </summary>
        public static event EventHandler OnUpdatePlanStateFromPlc;

        /// <summary>
        /// 修改计划数：计划已下传到PLC（PLC当前计划号为该计划）时，将新计划数下发PLC
        /// </summary>
        /// <param name="planSerial">计划号（PLC中的计划号）</param>
        /// <param name="equipId">机台号</param>
        /// <param name="newPlanNum">新计划数</param>
        /// <param name="addValue">增加数</param>
        /// <param name="isOutLog">是否记录PLC交互日志</param>
        /// <param name="msgList">错误信息</param>
        /// <returns>成功返回true</returns>
        public static bool ExecModifyPlanNum(int planSerial, int equipId, int newPlanNum, int addValue, bool isOutLog, List<string> msgList)
        {
            try
            {
                int[] planNo;
                // msgList must be non-null; every failure path appends a message to it and returns
                // false.
                if (!BasePlcHelper.Instance.PlcRead(BasePlcHelper.Instance.ChemicalWeighing_PC_PlanNo, out planNo))
                {
                    msgList.Add("读取PLC计划号失败！");
                    return false;
                }
                //计划未下传到PLC，下传计划时写入新计划数
                if (DataProcessor.ToSiemensInt32(planNo) != planSerial)
                {
                    // If the PLC is running another plan, nothing is written and the call still
                    // succeeds; e.g. PLC plan 1002 against planSerial 1005 returns true.
                    LoggingService<Base_PlanInfo>.Info(string.Format("计划{0}未在PLC中执行，修改计划数无需下发PLC", planSerial));
                    return true;
                }
                // The plan number is written before the new count, and a failed first write stops
                // the sequence, so the count is never sent on its own.
                if (!BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_HMIChange_PlanId, planSerial.ToSiemensPLCDataArray(), isOutLog))
                {
                    msgList.Add(string.Format("机台{0}：下发修改计划号{1}失败！", equipId, planSerial));
                    return false;
                }
                if (!BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_HMIChange_PlanNum, new object[] { newPlanNum }, isOutLog))
                {
                    // addValue is used only in this message.
                    msgList.Add(string.Format("机台{0}：下发计划数{1}（增加{2}）失败！", equipId, newPlanNum, addValue));
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                LoggingService<Base_PlanInfo>.Error("修改计划数下发PLC失败：" + ex.Message, ex);
                // Exceptions become a false result with the message added to msgList, so callers
                // handle a single failure path.
                msgList.Add("修改计划数下发PLC失败：" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 从PLC读取当前计划的执行情况，更新计划状态和完成数
        /// </summary>
        public static void UpdatePlanStateFromPlc()
        {
            try
            {
                int[] planNo, run, finishedNum, col;
                // The reads are chained with ||, so the first failed read skips the rest and the
                // method returns without touching the plan.
                if (!BasePlcHelper.Instance.PlcRead(BasePlcHelper.Instance.ChemicalWeighing_PC_PlanNo, out planNo)
                    || !BasePlcHelper.Instance.PlcRead(BasePlcHelper.Instance.GH_PC_ConfirmRun, out run)
                    || !BasePlcHelper.Instance.PlcRead(BasePlcHelper.Instance.GH_PC_SaveFinishedNum, out finishedNum)
                    || !BasePlcHelper.Instance.PlcRead(BasePlcHelper.Instance.GH_PC_SaveCol, out col))
                {
                    LoggingService<Base_PlanInfo>.Warn("从PLC更新计划状态：读取PLC失败");
                    return;
                }
                // The PLC plan number, combined by ToSiemensInt32, is the plan_Id used to find the
                // record.
                string planId = DataProcessor.ToSiemensInt32(planNo).ToString();
                Base_PlanInfo plan = PlanHelper.getPlanInfoByPlanId(planId);
                if (plan == null)
                {
                    LoggingService<Base_PlanInfo>.Warn("从PLC更新计划状态：找不到PLC当前计划" + planId);
                    return;
                }
                //完成数 = 完成车数 * 列数
                plan.real_Amount = finishedNum[0] * col[0];
                plan.update_Time = DateTime.Now;
                // A plan counts as done only when it has a positive target and the real amount
                // reaches it; with plan_Amount 50 and real_Amount 48 the else branch applies, and
                // a plan_Amount of 0 never completes here.
                if (plan.plan_Amount > 0 && plan.real_Amount >= plan.plan_Amount)
                {
                    plan.plan_State = 2;//已完成
                    // The end time is written only once, so later passes over a finished plan keep
                    // the first completion time.
                    if (string.IsNullOrEmpty(plan.plan_endTime))
                    {
                        plan.plan_endTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    }
                }
                else if (BasePlcHelper.Instance.GH_PC_ConfirmRun.NowValue.ToInt() == 1)
                {
                    plan.plan_State = 1;//执行中
                }
                // If neither branch applied, plan_State keeps its stored value, but the amount and
                // update time are still saved.
                PlanHelper.UpdatePlanInfo(plan);

                if (OnUpdatePlanStateFromPlc != null)
                {
                    OnUpdatePlanStateFromPlc(null, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                LoggingService<Base_PlanInfo>.Error("从PLC更新计划状态失败：" + ex.Message, ex);
            }
        }

        /// <summary>
        /// 高混自动下传计划：设备联机、远程、就绪且未运行，并且没有执行中的计划时，
        /// 将下一个自动启动（run_Type=0）的待执行计划下传到PLC
        /// </summary>
        public static void GHDownloadPlanData()
        {
            try
            {
                //判断信号是否已准备好
                if (BasePlcHelper.Instance.GH_PC_ConfirmOnline.NowValue.ToInt() != 1 || BasePlcHelper.Instance.GH_PC_ConfirmRemote.NowValue.ToInt() != 1
                    || BasePlcHelper.Instance.GH_PC_ConfirmReady.NowValue.ToInt() != 1 || BasePlcHelper.Instance.GH_PC_ConfirmRun.NowValue.ToInt() != 0)
                {
                    return;
                }
                DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.CW);
                if (dbHelper == null)
                {
                    throw new Exception(LanguageHelper.DataBaseConnectError);
                }
                dbHelper.CommandType = CommandType.Text;
                // Parameters are cleared once; both queries below are plain text without
                // parameters and reuse this helper.
                dbHelper.ClearParameter();
                //有执行中的计划时不下传
                dbHelper.CommandText = "select count(1) from Base_PlanInfo where plan_State = 1";
                if (Convert.ToInt32(dbHelper.ToScalar()) > 0)
                {
                    return;
                }
                // Picks the waiting automatic plan with the lowest plan_order; run_Type 0 is the
                // first entry (自动) of FrmPlan's start-mode list, so manual plans are never
                // downloaded by this method.
                dbHelper.CommandText = "select top 1 plan_Id from Base_PlanInfo where plan_State = 0 and run_Type = 0 order by plan_order";
                object planId = dbHelper.ToScalar();
                // No waiting automatic plan ends the pass without any change.
                if (DataProcessor.IsNullOrEmpty(planId))
                {
                    return;
                }
                Base_PlanInfo plan = PlanHelper.getPlanInfoByPlanId(planId.ToString());
                // The plan is marked executing only after the recipe write succeeds; on failure it
                // stays at state 0 and is selected again on the next call if it is still first.
                if (PlanDownloadAction.WriteRecipeInfoToPLC(plan))
                {
                    plan.plan_State = 1;//执行中
                    plan.plan_beginTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    PlanHelper.UpdateBasePlanStateInfo(plan);
                    LoggingService<Base_PlanInfo>.Info(string.Format("计划{0}自动下传成功", plan.plan_Id));
                    if (OnUpdatePlanStateFromPlc != null)
                    {
                        OnUpdatePlanStateFromPlc(null, EventArgs.Empty);
                    }
                }
                else
                {
                    LoggingService<Base_PlanInfo>.Warn(string.Format("计划{0}自动下传失败", plan.plan_Id));
                }
            }
            catch (Exception ex)
            {
                LoggingService<Base_PlanInfo>.Error("计划自动下传失败：" + ex.Message, ex);
            }
        }

        /// <summary>
        /// 换班：按班次时间计算当前班次，班次变化时更新全局班次号
        /// </summary>
        public static void shiftIDAutoChange()
        {
            try
            {
                // The global shift is replaced only when the computed shift differs, so each
                // change is logged once.
                int shiftId = ProductHelper.GetCurrentShiftID();
                if (shiftId != Global.PublicVar.Instance.globalShiftID)
                {
                    LoggingService<Base_PlanInfo>.Info(string.Format("换班：班次由{0}变为{1}", Global.PublicVar.Instance.globalShiftID, shiftId));
                    Global.PublicVar.Instance.globalShiftID = shiftId;
                }
            }
            catch (Exception ex)
            {
                LoggingService<Base_PlanInfo>.Error("换班失败：" + ex.Message, ex);
            }
        }
    }
}
