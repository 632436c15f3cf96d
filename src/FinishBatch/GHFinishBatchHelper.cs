/*
 * Performs a save gated by the same ready flag as FinishBatchHelper.SaveGHData, over sixteen PLC
 * variables. When GH_PC_ConfirmSDReady reads 1, it reads the values, stores one RecordSaveDataInfo
 * row, writes 1 to ChemicalWeighing_PC_RpSaved and updates the plan's real amount. Unlike
 * SaveGHData, it writes no LR_weigh rows, updates plans through UpdateBasePlanStateInfo and raises
 * no event.
 */
using System;
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Basic;
using Zenrolor.Action.ChemicalWeighing.FinishBatch.SaveHelper;
using ICSharpCode.Core;
using Zenrolor.Action.ChemicalWeighing.Product.PptPlan;

namespace Zenrolor.Action.ChemicalWeighing.FinishBatch
{
    /// <summary>
    /// 高混存盘处理业务
    /// </summary>
    public class GHFinishBatchHelper
    {
        /// <summary>
        /// 数据存盘
        /// </summary>
        public static void SaveData()
        {
            try
            {
                // 检测存盘就绪
                if (BasePlcHelper.Instance.GH_PC_ConfirmSDReady.NowValue.ToInt() == 1)
                {
                    RecordSaveDataInfo entity = new RecordSaveDataInfo();

                    //保存原始数据
                    bool bscPlanId = BasePlcHelper.Instance.PlcRead(BasePlcHelper.Instance.GH_PC_SavePlanId, out int[] intGH_PC_SavePlanId);
                    bool bscCode = BasePlcHelper.Instance.PlcRead(BasePlcHelper.Instance.GH_PC_SaveCode, out int[] intGH_PC_SaveCode);
                    bool bscFinishedNum = BasePlcHelper.Instance.PlcRead(BasePlcHelper.Instance.GH_PC_SaveFinishedNum,
                        out int[] intGH_PC_SaveFinishedNum);
                    bool bscRow = BasePlcHelper.Instance.PlcRead(BasePlcHelper.Instance.GH_PC_SaveRow, out int[] intGH_PC_SaveRow);
                    bool bscCol = BasePlcHelper.Instance.PlcRead(BasePlcHelper.Instance.GH_PC_SaveCol, out int[] intGH_PC_SaveCol);
                    bool bscVCCSet = BasePlcHelper.Instance.PlcRead(BasePlcHelper.Instance.GH_PC_SaveVCCSet,
                        out int[] intGH_PC_SaveVCCSet);
                    bool bscVCCAct = BasePlcHelper.Instance.PlcRead(BasePlcHelper.Instance.GH_PC_SaveVCCAct,
                        out int[] intGH_PC_SaveVCCAct);
                    bool bscGFASet = BasePlcHelper.Instance.PlcRead(BasePlcHelper.Instance.GH_PC_SaveGFASet,
                        out int[] intGH_PC_SaveGFASet);
                    bool bscGFAAct = BasePlcHelper.Instance.PlcRead(BasePlcHelper.Instance.GH_PC_SaveGFAAct,
                        out int[] intGH_PC_SaveGFAAct);
                    bool bsc3thSet = BasePlcHelper.Instance.PlcRead(BasePlcHelper.Instance.GH_PC_Save3thSet,
                        out int[] intGH_PC_Save3thSet);
                    bool bsc3thAct = BasePlcHelper.Instance.PlcRead(BasePlcHelper.Instance.GH_PC_Save3thAct,
                        out int[] intGH_PC_Save3thAct);
                    bool bscLevel = BasePlcHelper.Instance.PlcRead(BasePlcHelper.Instance.GH_PC_SaveLevel,
                        out int[] intGH_PC_SaveLevel);
                    bool bscFillTime = BasePlcHelper.Instance.PlcRead(BasePlcHelper.Instance.GH_PC_SaveFillTime,
                        out int[] intGH_PC_SaveFillTime);
                    bool bscSpeed1 = BasePlcHelper.Instance.PlcRead(BasePlcHelper.Instance.GH_PC_SaveSpeed1,
                        out int[] intGH_PC_SaveSpeed1);
                    bool bscSpeed2 = BasePlcHelper.Instance.PlcRead(BasePlcHelper.Instance.GH_PC_SaveSpeed2,
                        out int[] intGH_PC_SaveSpeed2);
                    bool bscTime = BasePlcHelper.Instance.PlcRead(BasePlcHelper.Instance.GH_PC_SaveTime,
                        out int[] intGH_PC_SaveTime);
                    // All sixteen reads must succeed; otherwise nothing is saved or acknowledged,
                    // and a later call with the flag still at 1 starts over.
                    if (!(bscPlanId && bscCode && bscFinishedNum && bscRow && bscCol && bscVCCSet && bscVCCAct && bscGFASet &&
                          bscGFAAct && bsc3thSet && bsc3thAct && bscLevel && bscFillTime && bscSpeed1 && bscSpeed2 && bscTime))
                    {
                        LoggingService<GHFinishBatchHelper>.Warn("数据存盘失败：读取PLC设备变量数据失败！");
                        return;
                    }
                    
                    entity.PlanId = DataProcessor.ToSiemensInt32(intGH_PC_SavePlanId).ToString();
                    // The code and every count, time and speed field pass their whole buffer
                    // through ToSiemensInt32, instead of taking the first word as SaveGHData does.
                    entity.SaveCode = DataProcessor.ToSiemensInt32(intGH_PC_SaveCode).ToString();
                    entity.SaveFinishedNum = DataProcessor.ToSiemensInt32(intGH_PC_SaveFinishedNum);
                    entity.SaveRow = DataProcessor.ToSiemensInt32(intGH_PC_SaveRow);
                    entity.SaveCol = DataProcessor.ToSiemensInt32(intGH_PC_SaveCol);
                    entity.SaveVCCSet = DataProcessor.ToSiemensFloat(intGH_PC_SaveVCCSet);
                    entity.SaveVCCAct = DataProcessor.ToSiemensFloat(intGH_PC_SaveVCCAct);
                    entity.SaveGFASet = DataProcessor.ToSiemensFloat(intGH_PC_SaveGFASet);
                    entity.SaveGFAAct = DataProcessor.ToSiemensFloat(intGH_PC_SaveGFAAct);
                    entity.Save3thSet = DataProcessor.ToSiemensFloat(intGH_PC_Save3thSet);
                    entity.Save3thAct = DataProcessor.ToSiemensFloat(intGH_PC_Save3thAct);
                    entity.SaveLevel = DataProcessor.ToSiemensFloat(intGH_PC_SaveLevel);
                    entity.SaveFillTime = DataProcessor.ToSiemensInt32(intGH_PC_SaveFillTime);
                    entity.SaveSpeed1 = DataProcessor.ToSiemensInt32((intGH_PC_SaveSpeed1));
                    entity.SaveSpeed2 = DataProcessor.ToSiemensInt32((intGH_PC_SaveSpeed2));
                    entity.SaveTime = DataProcessor.ToSiemensInt32((intGH_PC_SaveTime));
                    entity.RecordTime = DateTime.Now;

                    // The row is inserted before the PLC is acknowledged, so a failed insert
                    // throws to the catch and the PLC receives no saved signal.
                    LotSaveHelper.InsertGHSaveData(entity);
                    LoggingService<GHFinishBatchHelper>.Debug("数据存盘_PLC物料数据写入数据库处理完毕!");

                    bool plcRes =
                        BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_RpSaved, 1);
                    if (!plcRes)
                    {
                        LoggingService<GHFinishBatchHelper>.Debug("数据存盘后写入反馈信号失败!");
                    }

                    //更新生产计划实际方量
                    if (entity.PlanId != "")
                    {
                            var plan = PlanHelper.getPlanInfoByPlanId(entity.PlanId);
                            // The real amount is the finished count alone: 20 finished against a
                            // plan_Amount of 20 closes the plan with an end time and plan_State 2,
                            // while any other count only updates the amount and the update time.
                            plan.real_Amount = entity.SaveFinishedNum;
                            plan.update_Time = DateTime.Now;
                            if (plan.plan_Amount != entity.SaveFinishedNum)
                            {
                                PlanHelper.UpdateBasePlanStateInfo(plan);
                            }
                            else
                            {
                                plan.plan_endTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                                plan.plan_State = 2;
                                PlanHelper.UpdateBasePlanStateInfo(plan);
                            }
                    }
                }
            }
            catch (Exception e)
            {
                // Only logs; no feedback value is written to the PLC on this path.
                LoggingService<GHFinishBatchHelper>.Error(string.Format("数据存盘异常：{0}", e.Message), e);
            }
        }
    }
}
