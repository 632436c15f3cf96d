/*
 * Reads finished-batch data from the PLC, stores it in the database and answers the PLC through
 * feedback variables. SaveData takes reader definitions from the WeighDataInfo and
 * MaterialDataInfo schema sections and reads one PLC block per section. It slices each block into
 * items in schema order and maps them by property name onto LR_lot and LR_weigh rows through
 * reflection. It writes 1 to the save-feedback key on success and 3 on each failure exit.
 * SaveGHData waits for GH_PC_ConfirmSDReady, then stores a raw record and three weigh rows,
 * acknowledges, updates the plan and raises GHOnUpdatePlanStateFromPlc with the shared static
 * sender.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using Zenrolor.Action.ChemicalWeighing.FinishBatch.SaveHelper;
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Action.ChemicalWeighing.Product.PptPlan;
using Zenrolor.Basic;
using Zenrolor.Equips;
using ICSharpCode.Core;

namespace Zenrolor.Action.ChemicalWeighing.FinishBatch
{
    /// <summary>
    /// 数据存盘管理业务
    /// </summary>
    public class FinishBatchHelper
    {
        /// <summary>
        /// Raised by SaveGHData after it updates a plan from PLC data; it is only invoked when at
        /// least one handler is attached, and handlers receive the static sender field and
        /// EventArgs.Empty.
        /// </summary>
        public static event EventHandler GHOnUpdatePlanStateFromPlc;

        /// <summary>
        /// Passed as the sender when GHOnUpdatePlanStateFromPlc is raised; it is null unless some
        /// code assigns it.
        /// </summary>
        public static object sender;

        /// <summary>
        /// 数据存盘
        /// </summary>
        public static void SaveData()
        {
            // Each failure exit writes 3 to the save-feedback key, and the end of the successful
            // path writes 1.
            try
            {
                // Running word offset into the PLC value array; each item consumes ValueLen words
                // from here, so the order of items in the schema must match the layout of the PLC
                // block.
                int start = 0; //数据起始位
                string lr_lotRunName = string.Empty; //基础报表数据数据变量名称集合
                string lr_weighRunName = string.Empty; //物料数据数据变量名称集合
                int[] lr_lotValues = null; //基础报表Plc数值集
                int[] lr_weighValues = null; //物料数据Plc数值集
                PropertyInfo[] propertyInfos = null;

                #region  初始化PLC变量读取配置列集

                LR_lot lr_lot = null; //基础报表数据实体
                var lr_weighs = new List<LR_weigh>(); //物料数据实体集
                // Lot reader definitions come from the WeighDataInfo section; if it is missing or
                // empty nothing can be mapped, so the save is refused with feedback 3.
                List<PlcRecipeReader> lr_lotPlcReaders = PlcSchemaHelper.Instance.GetCWSSPlcReader("WeighDataInfo");
                if (lr_lotPlcReaders == null || lr_lotPlcReaders.Count == 0)
                {
                    LoggingService<FinishBatchHelper>.Warn(string.Format("基础报表数据读取失败：PlcSchema.xml中没有对应WeighDataInfo的配置节!"));
                    // If the feedback write reports failure it is attempted once more, and the
                    // second result is not checked; the same pattern is used at every failure
                    // exit.
                    if (
                        !BasePlcHelper.Instance.PlcWriteByDataKey(
                            BasePlcHelper.Instance.ChemicalWeighing_PC_Request_Save_FeedBack, 3))
                    {
                        BasePlcHelper.Instance.PlcWriteByDataKey(
                            BasePlcHelper.Instance.ChemicalWeighing_PC_Request_Save_FeedBack, 3);
                    }
                    return;
                }
                // All readers in a section must name the same PLC variable, because the whole
                // section is served by one read of that variable; with names A, A, B the check
                // fails on the third reader.
                lr_lotRunName = lr_lotPlcReaders[0].PlcFiledName;
                for (int i = 1; i < lr_lotPlcReaders.Count; i++)
                {
                    if (lr_lotRunName != lr_lotPlcReaders[i].PlcFiledName)
                    {
                        LoggingService<FinishBatchHelper>.Warn(
                            string.Format("基础报表数据读取失败：PlcSchema.xml中相同配置节的equip={0}属性与第一个不相同!",
                                lr_lotPlcReaders[i].PlcFiledName));
                        if (
                            !BasePlcHelper.Instance.PlcWriteByDataKey(
                                BasePlcHelper.Instance.ChemicalWeighing_PC_Request_Save_FeedBack, 3))
                        {
                            BasePlcHelper.Instance.PlcWriteByDataKey(
                                BasePlcHelper.Instance.ChemicalWeighing_PC_Request_Save_FeedBack, 3);
                        }
                        return;
                    }
                }

                // Material readers follow the same rules as the lot readers: the MaterialDataInfo
                // section must exist and all of its readers must share one PLC variable.
                List<PlcRecipeReader> lr_weighPlcReaders = PlcSchemaHelper.Instance.GetCWSSPlcReader("MaterialDataInfo");
                if (lr_weighPlcReaders == null || lr_weighPlcReaders.Count == 0)
                {
                    LoggingService<FinishBatchHelper>.Warn(string.Format("物料数据读取失败：PlcSchema.xml中没有对应MaterialDataInfo的配置节!"));
                    if (
                        !BasePlcHelper.Instance.PlcWriteByDataKey(
                            BasePlcHelper.Instance.ChemicalWeighing_PC_Request_Save_FeedBack, 3))
                    {
                        BasePlcHelper.Instance.PlcWriteByDataKey(
                            BasePlcHelper.Instance.ChemicalWeighing_PC_Request_Save_FeedBack, 3);
                    }
                    return;
                }
                lr_weighRunName = lr_weighPlcReaders[0].PlcFiledName;
                for (int i = 1; i < lr_weighPlcReaders.Count; i++)
                {
                    if (lr_weighRunName != lr_weighPlcReaders[i].PlcFiledName)
                    {
                        LoggingService<FinishBatchHelper>.Warn(
                            string.Format("物料数据读取失败：PlcSchema.xml中相同配置节的equip={0}属性与第一个不相同!",
                                lr_weighPlcReaders[i].PlcFiledName));
                        if (
                            !BasePlcHelper.Instance.PlcWriteByDataKey(
                                BasePlcHelper.Instance.ChemicalWeighing_PC_Request_Save_FeedBack, 3))
                        {
                            BasePlcHelper.Instance.PlcWriteByDataKey(
                                BasePlcHelper.Instance.ChemicalWeighing_PC_Request_Save_FeedBack, 3);
                        }
                        return;
                    }
                }

                // Stamps each reader and all of its items with the equipment brand that Factory
                // resolves for the reader's variable, before any value is read or decoded.
                foreach (PlcRecipeReader r in lr_lotPlcReaders)
                {
                    string brand = Factory.Instance.GetEquipBrandByRunName(r.PlcFiledName);
                    r.EquipBrand = brand;
                    foreach (PlcRecipeReaderItem item in r.ItemList)
                    {
                        item.EquipBrand = brand;
                    }
                }
                foreach (PlcRecipeReader r in lr_weighPlcReaders)
                {
                    string brand = Factory.Instance.GetEquipBrandByRunName(r.PlcFiledName);
                    r.EquipBrand = brand;
                    foreach (PlcRecipeReaderItem item in r.ItemList)
                    {
                        item.EquipBrand = brand;
                    }
                }

                // One block read per section; lr_lotValues then holds every lot field back to
                // back, in schema order.
                if (!BasePlcHelper.Instance.PlcReadByRunName(lr_lotRunName, out lr_lotValues))
                {
                    LoggingService<FinishBatchHelper>.Warn(
                        string.Format("基础报表数据存盘失败：读取对应的PLC设备变量[{0}]数据失败！", lr_lotRunName));
                    if (
                        !BasePlcHelper.Instance.PlcWriteByDataKey(
                            BasePlcHelper.Instance.ChemicalWeighing_PC_Request_Save_FeedBack, 3))
                    {
                        BasePlcHelper.Instance.PlcWriteByDataKey(
                            BasePlcHelper.Instance.ChemicalWeighing_PC_Request_Save_FeedBack, 3);
                    }
                    return;
                }

                LoggingService<FinishBatchHelper>.Debug(string.Format("基础报表数据存盘_读取PLC设备变量[{0}]成功，长度={1}", lr_lotRunName, lr_lotValues.Length));

                if (!BasePlcHelper.Instance.PlcReadByRunName(lr_weighRunName, out lr_weighValues))
                {
                    LoggingService<FinishBatchHelper>.Warn(
                        string.Format("物料数据存盘失败：读取对应的PLC设备变量[{0}]数据失败！", lr_weighRunName));
                    if (
                        !BasePlcHelper.Instance.PlcWriteByDataKey(
                            BasePlcHelper.Instance.ChemicalWeighing_PC_Request_Save_FeedBack, 3))
                    {
                        BasePlcHelper.Instance.PlcWriteByDataKey(
                            BasePlcHelper.Instance.ChemicalWeighing_PC_Request_Save_FeedBack, 3);
                    }
                    return;
                }
                LoggingService<FinishBatchHelper>.Debug(string.Format("物料数据存盘_读取PLC设备变量[{0}]成功，长度={1}", lr_weighRunName, lr_weighValues.Length));

                #endregion

                #region 基础报表数据

                // The lot entity is created even when no reader targets LR_lot, so the material
                // rows below can still copy Plan_id, Equip_Code and Serial_Num from it, with
                // whatever values LR_lot starts with.
                lr_lot = new LR_lot();
                foreach (PlcRecipeReader reader in lr_lotPlcReaders)
                {
                    LoggingService<FinishBatchHelper>.Debug(
                        string.Format("targetTable={0}, runName={1}", reader.TargetTable, reader.PlcFiledName));
                    // Only readers whose TargetTable is LR_lot are mapped; the break after the
                    // insert stops at the first such reader, so one lot row is inserted per save.
                    if (reader.TargetTable != "LR_lot") continue;
                    // A lot reader must describe exactly one record; any other count aborts the
                    // save with feedback 3.
                    if (reader.ThisCount != 1)
                    {
                        LoggingService<FinishBatchHelper>.Warn(
                            string.Format("上辅机称量数据存盘失败：PlcSchema.xml中对应targetTable={0}的配置节count属性值不为1!",
                                reader.TargetTable));
                        if (
                            !BasePlcHelper.Instance.PlcWriteByDataKey(
                                BasePlcHelper.Instance.ChemicalWeighing_PC_Request_Save_FeedBack, 3))
                        {
                            BasePlcHelper.Instance.PlcWriteByDataKey(
                                BasePlcHelper.Instance.ChemicalWeighing_PC_Request_Save_FeedBack, 3);
                        }
                        return;
                    }

                    propertyInfos = typeof(LR_lot).GetProperties();
                    foreach (PlcRecipeReaderItem readerItem in reader.ItemList)
                    {
                        // Slices the next ValueLen words from the block; if the schema asks for
                        // more words than the PLC returned, Array.Copy throws and the outer catch
                        // reports failure.
                        int[] v = new int[readerItem.ValueLen];
                        Array.Copy(lr_lotValues, start, v, 0, v.Length);
                        readerItem.SetValue = v;
                        start = start + v.Length;
                        // DataFieldName must equal a public property name of LR_lot exactly
                        // (case-sensitive); an item with no matching property still consumes its
                        // words but sets nothing.
                        foreach (PropertyInfo propertyInfo in propertyInfos)
                        {
                            if (propertyInfo.Name != readerItem.DataFieldName) continue;
                            object itemValue = null;
                            try
                            {
                                if (readerItem.DataType.Equals("Int32", StringComparison.CurrentCultureIgnoreCase))
                                {
                                    #region 补码转换
                                    // Each 16-bit word arrives as an unsigned value, so any value
                                    // above 32767 is turned into its negative two's-complement
                                    // form before GetValue builds the field: 65535 becomes -1 and
                                    // 32768 becomes -32768. Int32 items are read as at least two
                                    // words; a shorter item causes an index error that falls to
                                    // the catch, which stores the unconverted value.
                                    if (readerItem.SetValue[0] > 32767)
                                    {
                                        readerItem.SetValue[0] = readerItem.SetValue[0] - 65536;
                                    }
                                    if (readerItem.SetValue[1] > 32767)
                                    {
                                        readerItem.SetValue[1] = readerItem.SetValue[1] - 65536;
                                    }

                                    #endregion
                                }
                                // DataProcessor.ChangeType converts the decoded value to the
                                // property's type; if it throws, the catch stores the raw
                                // GetValue() result instead.
                                itemValue = DataProcessor.ChangeType(readerItem.GetValue(), propertyInfo.PropertyType);

                                //标准计算机时间
                                if (readerItem.DataFieldName == "Prd_date")
                                {
                                    // Prd_date is not taken from the PLC: it is replaced by the
                                    // PC's current local time, formatted as a string in the
                                    // current culture.
                                    itemValue = DateTime.Now.ToString();
                                }
                            }
                            catch
                            {
                                itemValue = readerItem.GetValue();
                            }
                            // The assignment sits outside the inner try, so a value that does not
                            // fit the property's type throws to the outer catch and aborts the
                            // whole save.
                            propertyInfo.SetValue(lr_lot, itemValue, null);
                        }
                    }
                    // The lot row is inserted before the material rows are built, and those rows
                    // copy Plan_id, Equip_Code and Serial_Num from this entity.
                    LotSaveHelper.InsertLRLotData(lr_lot);
                    break;
                }
                LoggingService<FinishBatchHelper>.Debug("数据存盘_PLC报表基本数据进行实体映射处理完毕!");

                #endregion

                #region 物料数据

                // Every material reader whose TargetTable is LR_weigh is processed, with no break.
                // Each one restarts at word 0 of the same block, so two such readers would decode
                // the same words.
                foreach (PlcRecipeReader reader in lr_weighPlcReaders)
                {
                    LoggingService<FinishBatchHelper>.Debug(
                        string.Format("targetTable={0}, runName={1}", reader.TargetTable, reader.PlcFiledName));
                    if (reader.TargetTable != "LR_weigh") continue;
                    // Within a reader the ThisCount records lie back to back: with items of 1, 2
                    // and 2 words and ThisCount 3, the records start at words 0, 5 and 10.
                    start = 0;
                    propertyInfos = typeof(LR_weigh).GetProperties();
                    for (int i = 0; i < reader.ThisCount; i++)
                    {
                        var lr_weigh = new LR_weigh();
                        // A record is stored only if its Read_BinNo item is one word long and
                        // non-zero. A skipped slot still consumes its words, so the next record
                        // stays aligned.
                        bool hasBin = false;
                        foreach (PlcRecipeReaderItem readerItem in reader.ItemList)
                        {
                            int[] v = new int[readerItem.ValueLen];
                            Array.Copy(lr_weighValues, start, v, 0, v.Length);
                            readerItem.SetValue = v;
                            start = start + v.Length;

                            //库bin号不为0才存盘
                            if (readerItem.PlcFiledName == "Read_BinNo" && readerItem.ValueLen == 1)
                                if (readerItem.SetValue[0] != 0)
                                {
                                    hasBin = true;
                                }
                        }

                        if (hasBin)
                        {
                             // The link fields come from the lot decoded above rather than from
                             // the PLC record, and Dosing_id is set to 0. A schema item mapped to
                             // one of these property names overwrites the value in the pass below.
                             lr_weigh.Dosing_id = 0;
                             lr_weigh.Plan_id = lr_lot.Plan_id;
                             lr_weigh.Equip_Code = lr_lot.Equip_Code;
                             lr_weigh.Serial_Num = lr_lot.Serial_Num;

                            // Second pass over the items: the words were already sliced into
                            // SetValue during the bin check, so this pass only converts and
                            // assigns. Unlike the lot pass, it has no two's-complement step.
                            foreach (PlcRecipeReaderItem readerItem in reader.ItemList)
                            {
                                foreach (PropertyInfo propertyInfo in propertyInfos)
                                {
                                    if (propertyInfo.Name != readerItem.DataFieldName) continue;
                                    object itemValue = null;
                                    try
                                    {
                                        itemValue = DataProcessor.ChangeType(readerItem.GetValue(), propertyInfo.PropertyType);
                                        //标准计算机时间
                                        if (readerItem.DataFieldName == "Weight_Time")
                                        {
                                            // Weight_Time likewise takes the PC's current time
                                            // instead of the PLC value.
                                            itemValue = DateTime.Now.ToString();
                                        }
                                    }
                                    catch
                                    {
                                        itemValue = readerItem.GetValue();
                                    }
                                    propertyInfo.SetValue(lr_weigh, itemValue, null);
                                }
                            }
                            // Each kept record is inserted as soon as it is built, so an exception
                            // part-way through leaves the earlier rows stored.
                            lr_weighs.Add(lr_weigh);
                            LotSaveHelper.InsertLRweighData(lr_weigh);
                        }
                    }
                }
                LoggingService<FinishBatchHelper>.Debug("数据存盘_PLC物料数据写入数据库处理完毕!");
                // Success feedback is written only after the lot insert and all material inserts
                // have finished; if this write fails it is only logged, not repeated.
                bool plcRes =
                    BasePlcHelper.Instance.PlcWriteByDataKey(
                        BasePlcHelper.Instance.ChemicalWeighing_PC_Request_Save_FeedBack, 1);
                if (!plcRes)
                {
                    LoggingService<FinishBatchHelper>.Debug("数据存盘后写入反馈信号失败!");
                }

                #endregion
            }
            catch (Exception e)
            {
                // Any exception, including slice overruns, type mismatches and insert errors, ends
                // here and the PLC gets 3; rows already inserted stay in the database.
                LoggingService<FinishBatchHelper>.Error(string.Format("数据存盘异常：{0}", e.Message), e);
                if (
                    !BasePlcHelper.Instance.PlcWriteByDataKey(
                        BasePlcHelper.Instance.ChemicalWeighing_PC_Request_Save_FeedBack, 3))
                {
                    BasePlcHelper.Instance.PlcWriteByDataKey(
                        BasePlcHelper.Instance.ChemicalWeighing_PC_Request_Save_FeedBack, 3);
                }
            }
        }

        /// <summary>
        /// 数据存盘 高混
        /// </summary>
        public static void SaveGHData()
        {
            // Meant to be called repeatedly: nothing happens unless GH_PC_ConfirmSDReady currently
            // reads 1. This method does not write that flag; it answers through
            // ChemicalWeighing_PC_RpSaved.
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

                    //新增高混
                    bool bscVCC2thSet = BasePlcHelper.Instance.PlcRead(BasePlcHelper.Instance.GH_PC_SaveVCC2thSet,
                        out int[] intGH_PC_SaveVCC2thSet);
                    bool bscVCC2thAct = BasePlcHelper.Instance.PlcRead(BasePlcHelper.Instance.GH_PC_SaveVCC2thAct,
                        out int[] intGH_PC_SaveVCC2thAct);
                    bool bscGFA2thSet = BasePlcHelper.Instance.PlcRead(BasePlcHelper.Instance.GH_PC_SaveGFA2thSet,
                        out int[] intGH_PC_SaveGFA2thSet);
                    bool bscGFA2thAct = BasePlcHelper.Instance.PlcRead(BasePlcHelper.Instance.GH_PC_SaveGFA2thAct,
                        out int[] intGH_PC_SaveGFA2thAct);
                    // All twenty reads must succeed. If any fails, nothing is stored, no feedback
                    // is written and the plan is left alone, so a later call with the flag still
                    // at 1 tries again.
                    if (!(bscPlanId && bscCode && bscFinishedNum && bscRow && bscCol && bscVCCSet && bscVCCAct && bscGFASet &&
                          bscGFAAct && bsc3thSet && bsc3thAct && bscLevel && bscFillTime && bscSpeed1 && bscSpeed2 && bscTime &&
                          bscVCC2thSet && bscVCC2thAct && bscGFA2thSet && bscGFA2thAct))
                    {
                        LoggingService<GHFinishBatchHelper>.Warn("生产数据存盘失败：读取PLC设备变量数据失败！");
                        return;
                    }

                    // PlanId and the float fields are decoded from their whole buffers by
                    // DataProcessor's Siemens helpers. The code, counts, fill time, speeds and
                    // time use only the first word of their buffers.
                    entity.PlanId = DataProcessor.ToSiemensInt32(intGH_PC_SavePlanId).ToString();
                    entity.SaveCode = intGH_PC_SaveCode[0].ToString();
                    entity.SaveFinishedNum = intGH_PC_SaveFinishedNum[0];
                    entity.SaveRow = intGH_PC_SaveRow[0];
                    entity.SaveCol = intGH_PC_SaveCol[0];
                    entity.SaveVCCSet = DataProcessor.ToSiemensFloat(intGH_PC_SaveVCCSet);
                    entity.SaveVCCAct = DataProcessor.ToSiemensFloat(intGH_PC_SaveVCCAct);
                    entity.SaveGFASet = DataProcessor.ToSiemensFloat(intGH_PC_SaveGFASet);
                    entity.SaveGFAAct = DataProcessor.ToSiemensFloat(intGH_PC_SaveGFAAct);
                    entity.Save3thSet = DataProcessor.ToSiemensFloat(intGH_PC_Save3thSet);
                    entity.Save3thAct = DataProcessor.ToSiemensFloat(intGH_PC_Save3thAct);
                    entity.SaveLevel = DataProcessor.ToSiemensFloat(intGH_PC_SaveLevel);
                    entity.SaveFillTime = intGH_PC_SaveFillTime[0];
                    entity.SaveSpeed1 = intGH_PC_SaveSpeed1[0];
                    entity.SaveSpeed2 = intGH_PC_SaveSpeed2[0];
                    entity.SaveTime = intGH_PC_SaveTime[0];
                    entity.RecordTime = DateTime.Now;
                    entity.SaveVCC2thSet = DataProcessor.ToSiemensFloat(intGH_PC_SaveVCC2thSet);
                    entity.SaveVCC2thAct = DataProcessor.ToSiemensFloat(intGH_PC_SaveVCC2thAct);
                    entity.SaveGFA2thSet = DataProcessor.ToSiemensFloat(intGH_PC_SaveGFA2thSet);
                    entity.SaveGFA2thAct = DataProcessor.ToSiemensFloat(intGH_PC_SaveGFA2thAct);

                    // The raw record is inserted first; a failure while building the weigh rows
                    // below does not undo this insert.
                    LotSaveHelper.InsertGHSaveData(entity);

                    //记录批次最终数据
                    try
                    {
                        // Material codes are taken by position from the first three entries of
                        // this list, so the list's order decides which material each row is booked
                        // to. A list with fewer than three entries throws and is caught below.
                        List<Technical.PmtRecipe.entity.Base_MaterialInfo> materialList = MaterialManage.MaterialHelper.getMaterialList();

                        //母胶、增强炭黑、
                        LR_weigh entity1 = new LR_weigh();
                        // Weight_ID 1 pairs with the VCC set and actual values, 2 with GFA and 3
                        // with 3th. All three rows share the same plan, finished count, column,
                        // recipe code and time.
                        entity1.Plan_id = DataProcessor.ToSiemensInt32(intGH_PC_SavePlanId).ToString();
                        entity1.Equip_Code = "01";
                        entity1.Weight_ID = 1;
                        entity1.Serial_Num = intGH_PC_SaveFinishedNum[0];
                        entity1.Batch_Number = intGH_PC_SaveCol[0].ToString();
                        entity1.Material_Code = materialList[0].materialId;
                        entity1.Real_Weight = DataProcessor.ToSiemensFloat(intGH_PC_SaveVCCAct);
                        // Real_Error is set minus actual, so set 25.0 and actual 24.6 give about
                        // 0.4, and an overweight shows as a negative error.
                        entity1.Real_Error = DataProcessor.ToSiemensFloat(intGH_PC_SaveVCCSet) - entity1.Real_Weight;
                        entity1.Waste_Time = intGH_PC_SaveTime[0];
                        entity1.Weight_Time = DateTime.Now.ToString();
                        entity1.Recipe_code = intGH_PC_SaveCode[0].ToString();
                        LotSaveHelper.InsertLRweighData(entity1);

                        LR_weigh entity2 = new LR_weigh();
                        entity2.Plan_id = DataProcessor.ToSiemensInt32(intGH_PC_SavePlanId).ToString();
                        entity2.Equip_Code = "01";
                        entity2.Weight_ID = 2;
                        entity2.Serial_Num = intGH_PC_SaveFinishedNum[0];
                        entity2.Batch_Number = intGH_PC_SaveCol[0].ToString();
                        entity2.Material_Code = materialList[1].materialId;
                        entity2.Real_Weight = DataProcessor.ToSiemensFloat(intGH_PC_SaveGFAAct);
                        entity2.Real_Error = DataProcessor.ToSiemensFloat(intGH_PC_SaveGFASet) - entity2.Real_Weight;
                        entity2.Waste_Time = intGH_PC_SaveTime[0];
                        entity2.Weight_Time = DateTime.Now.ToString();
                        entity2.Recipe_code = intGH_PC_SaveCode[0].ToString();
                        LotSaveHelper.InsertLRweighData(entity2);

                        LR_weigh entity3 = new LR_weigh();
                        entity3.Plan_id = DataProcessor.ToSiemensInt32(intGH_PC_SavePlanId).ToString();
                        entity3.Equip_Code = "01";
                        entity3.Weight_ID = 3;
                        entity3.Serial_Num = intGH_PC_SaveFinishedNum[0];
                        entity3.Batch_Number = intGH_PC_SaveCol[0].ToString();
                        entity3.Material_Code = materialList[2].materialId;
                        entity3.Real_Weight = DataProcessor.ToSiemensFloat(intGH_PC_Save3thAct);
                        entity3.Real_Error = DataProcessor.ToSiemensFloat(intGH_PC_Save3thSet) - entity3.Real_Weight;
                        entity3.Waste_Time = intGH_PC_SaveTime[0];
                        entity3.Weight_Time = DateTime.Now.ToString();
                        entity3.Recipe_code = intGH_PC_SaveCode[0].ToString();
                        LotSaveHelper.InsertLRweighData(entity3);
                    }
                    catch (Exception ex)
                    {
                        // A failure here is only logged; the raw record stays saved, and the flow
                        // still writes the saved feedback and updates the plan.
                        LoggingService<GHFinishBatchHelper>.Error(string.Format("物料称量存盘异常：{0}", ex.Message), ex);
                    }

                    LoggingService<GHFinishBatchHelper>.Debug("数据存盘_PLC物料数据写入数据库处理完毕!");

                    // Feedback goes to ChemicalWeighing_PC_RpSaved, not to the save-feedback key
                    // used by SaveData, and it is written even when the weigh rows failed.
                    bool plcRes =
                        BasePlcHelper.Instance.PlcWriteByDataKey(BasePlcHelper.Instance.ChemicalWeighing_PC_RpSaved, 1);
                    if (!plcRes)
                    {
                        LoggingService<GHFinishBatchHelper>.Debug("数据存盘后写入反馈信号失败!");
                    }
                    //修改实际数量
                    if (entity.PlanId != "")
                    {
                        // The real amount is finished count times column count, for example 4 × 5
                        // = 20. When that equals plan_Amount, the plan also gets an end time and
                        // plan_State 2; otherwise only the amount and update time change.
                        var plan = PlanHelper.getPlanInfoByPlanId(entity.PlanId);
                        plan.real_Amount = entity.SaveFinishedNum * entity.SaveCol;
                        plan.update_Time = DateTime.Now;
                        if (plan.plan_Amount != entity.SaveFinishedNum * entity.SaveCol)
                        {
                            PlanHelper.UpdatePlanInfo(plan);
                        }
                        else
                        {
                            plan.plan_endTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            plan.plan_State = 2;
                            PlanHelper.UpdatePlanInfo(plan);
                        }

                        // Subscribers are notified after each plan update, whether or not the plan
                        // was completed.
                        if (GHOnUpdatePlanStateFromPlc != null)
                        {
                            GHOnUpdatePlanStateFromPlc(sender, EventArgs.Empty);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions from the reads, the decoding, the raw insert or the plan update end
                // here and are only logged; no feedback value is written on this path.
                LoggingService<GHFinishBatchHelper>.Error(string.Format("生产数据存盘异常：{0}", e.Message), e);
            }
        }
    }
}
