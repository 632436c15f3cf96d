/*
 * Static database helpers for lot, weighing and save records. Each method gets a DbHelper for the
 * XingNeng data source, runs a text SQL command with named parameters, and executes it. Exists
 * counts the rows in PptLotData that have the given barcode. InsertLRLotData, InsertLRweighData
 * and InsertGHSaveData each insert one row, into LR_lot, LR_weigh and Record_SaveDataInfo
 * respectively. The first two take the equipment code from the EquipCode app setting rather than
 * from the record, and divide weight values by 1000. A null helper is turned into an exception so
 * that it reaches the same catch as any other error. Every method catches, logs, and either
 * returns false or returns quietly, so callers never see a database failure.
 */
using Zenrolor.Basic;
using Zenrolor.Action.ChemicalWeighing.Entity;
using static Zenrolor.Action.ChemicalWeighing.Global;
using System;
using System.Configuration;
using System.Data;

namespace Zenrolor.Action.ChemicalWeighing.FinishBatch.SaveHelper
{
    public class LotSaveHelper
    {
        /// <summary>
        /// 判断Lot是否已经调整过
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns></returns>
        public static bool Exists(string barcode)
        {
            try
            {
                // A null helper throws into this method's own catch, so a connection problem ends
                // up returning false, just like "not found".
                Codd.Session.DbHelper helper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.XingNeng);
                if (helper == null) { throw new Exception(LanguageHelper.DataBaseConnectError); }

                helper.CommandType = CommandType.Text;
                string strSql = "select COUNT(Barcode) from PptLotData where Barcode=@Barcode";
                helper.CommandText = strSql;
                // Clears any parameters left on the helper before binding this query's barcode.
                helper.ClearParameter();

                helper.AddParameter("@Barcode", barcode);

                object result = helper.ToScalar();
                // Null or DBNull gives false. A result that does not parse leaves value at 0,
                // which is also false; a count of "3" gives true.
                if (result != null && result != DBNull.Value)
                {
                    int value = 0;
                    int.TryParse(result.ToString(), out value);
                    if (value > 0)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                // Errors return false, so a caller cannot tell a failed query from a barcode that
                // has no rows.
                ICSharpCode.Core.LoggingService<LotSaveHelper>.Error(ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// 将报b表数据插入报表数据库
        /// </summary>
        /// <param name="lotData"></param>
        public static void InsertLRLotData(LR_lot lotData)
        {
            try
            {
                Codd.Session.DbHelper helper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.XingNeng);
                if (helper == null) { throw new Exception(LanguageHelper.DataBaseConnectError); }

                helper.CommandType = CommandType.Text;
                string strSql = @"insert into LR_lot(Dosing_id,Plan_id,Equip_code,Serial_Num,Prd_date,Real_weight,Real_Error,Waste_Time,Warning_sgn,Net_Weight,Ng_sgn,ResetFlag,ResetStationNo,Lot_Barcode) 
                            values(@Dosing_id,@Plan_id,@Equip_code,@Serial_Num,@Prd_date,@Real_weight,@Real_Error,@Waste_Time,@Warning_sgn,@Net_Weight,@Ng_sgn,@ResetFlag,@ResetStationNo,@Lot_Barcode)";
                helper.CommandText = strSql;
                helper.ClearParameter();

                // Dosing_id, ResetFlag and ResetStationNo are always written as 0, whatever
                // lotData holds.
                helper.AddParameter("@Dosing_id", 0);
                helper.AddParameter("@Plan_id", lotData.Plan_id);
                // The equipment code comes from the EquipCode app setting. If the key is missing,
                // AppSettings returns null, and that is what gets bound.
                helper.AddParameter("@Equip_code", ConfigurationManager.AppSettings["EquipCode"]);
                helper.AddParameter("@Serial_Num", lotData.Serial_Num);
                helper.AddParameter("@Prd_date", lotData.Prd_date);
                // The raw value is divided by 1000 before storing; for example, 25000 is stored as
                // 25. Real_Error and Net_Weight are scaled the same way.
                helper.AddParameter("@Real_weight", lotData.Real_weight/1000);
                helper.AddParameter("@Real_Error", lotData.Real_Error/1000);
                helper.AddParameter("@Waste_Time", lotData.Waste_Time);
                helper.AddParameter("@Warning_sgn", lotData.Warning_sgn);
                helper.AddParameter("@Net_Weight", lotData.Net_Weight/1000);
                helper.AddParameter("@Ng_sgn", lotData.Ng_sgn);
                helper.AddParameter("@ResetFlag", 0);
                helper.AddParameter("@ResetStationNo", 0);
                // Lot_Barcode is always bound as null.
                helper.AddParameter("@Lot_Barcode", null);

                helper.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // Logged and swallowed. The method returns normally either way, so nothing tells
                // the caller the row was not written.
                ICSharpCode.Core.LoggingService<LotSaveHelper>.Error("车报表数据保存异常：" + ex.Message, ex);
            }
        }


        /// <summary>
        /// cs 配料表数据存储
        /// </summary>
        /// <param name="weighData"></param>
        public static void InsertLRweighData(LR_weigh weighData)
        {
            // One divisor shared by all four weight fields below.
            int weightTimes = 1000;
            try
            {
                Codd.Session.DbHelper helper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.XingNeng);
                if (helper == null) { throw new Exception(LanguageHelper.DataBaseConnectError); }

                helper.CommandType = CommandType.Text;
                string strSql = @"insert into LR_weigh(Dosing_id,Plan_id,Equip_code,Serial_Num,Weight_ID,Material_Code,Real_Weight,Real_Error,Over_Weight,Over_Error,Waste_Time,Warning_Sign,Weight_Time,Batch_Number,Recipe_code) 
                            values(@Dosing_id,@Plan_id,@Equip_code,@Serial_Num,@Weight_ID,@Material_Code,@Real_Weight,@Real_Error,@Over_Weight,@Over_Error,@Waste_Time,@Warning_Sign,@Weight_Time,@Batch_Number,@Recipe_code)";
                helper.CommandText = strSql;
                helper.ClearParameter();

                // Reads Real_Error as a signed 16-bit word: anything above 32767 wraps below zero,
                // so 65535 becomes -1 and 65036 becomes -500. This rewrites the value on
                // weighData, and it happens before the division by 1000. No other field gets this
                // treatment.
                if (weighData.Real_Error > 32767)
                {
                    weighData.Real_Error = weighData.Real_Error - 65536;
                }

                helper.AddParameter("@Dosing_id", weighData.Dosing_id);
                helper.AddParameter("@Plan_id", weighData.Plan_id);
                // Like the lot insert, the equipment code comes from configuration, not from
                // weighData.
                helper.AddParameter("@Equip_code", ConfigurationManager.AppSettings["EquipCode"]);
                helper.AddParameter("@Serial_Num", weighData.Serial_Num);
                helper.AddParameter("@Weight_ID", weighData.Weight_ID);
                helper.AddParameter("@Material_Code", weighData.Material_Code);
                // Weights are divided by 1000; for example, a Real_Weight of 3000 is stored as 3.
                helper.AddParameter("@Real_Weight", weighData.Real_Weight / weightTimes);
                helper.AddParameter("@Real_Error", weighData.Real_Error / weightTimes);
                helper.AddParameter("@Over_Weight", weighData.Over_Weight / weightTimes);
                helper.AddParameter("@Over_Error", weighData.Over_Error / weightTimes);
                helper.AddParameter("@Waste_Time", weighData.Waste_Time);
                helper.AddParameter("@Warning_Sign", weighData.Warning_sgn);
                helper.AddParameter("@Weight_Time", weighData.Weight_Time);
                helper.AddParameter("@Batch_Number", weighData.Batch_Number);
                helper.AddParameter("@Recipe_code", weighData.Recipe_code);

                helper.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // Logged with the same message as the lot insert and swallowed, so the caller gets
                // no failure signal.
                ICSharpCode.Core.LoggingService<LotSaveHelper>.Error("车报表数据保存异常：" + ex.Message, ex);
            }
            
            
        }

        /// <summary>
        /// 存储冠合数据
        /// </summary>
        /// <param name="recordSaveDataInfo"></param>
        public static void InsertGHSaveData(RecordSaveDataInfo recordSaveDataInfo)
        {
            try
            {
                Codd.Session.DbHelper helper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.XingNeng);
                if (helper == null) { throw new Exception(LanguageHelper.DataBaseConnectError); }

                helper.CommandType = CommandType.Text;
                // Column names match the property names, except that RecordTime goes to
                // Record_Time.
                string strSql = @"insert into Record_SaveDataInfo(PlanId,SaveCode,SaveFinishedNum,SaveRow,SaveCol,SaveVCCSet,SaveVCCAct,SaveGFASet,SaveGFAAct,Save3thSet,Save3thAct,SaveLevel,SaveFillTime,SaveSpeed1,SaveSpeed2,SaveTime,Record_Time,SaveVCC2thSet,SaveVCC2thAct,SaveGFA2thSet,SaveGFA2thAct) 
                            values(@PlanId,@SaveCode,@SaveFinishedNum,@SaveRow,@SaveCol,@SaveVCCSet,@SaveVCCAct,@SaveGFASet,@SaveGFAAct,@Save3thSet,@Save3thAct,@SaveLevel,@SaveFillTime,@SaveSpeed1,@SaveSpeed2,@SaveTime,@Record_Time,@SaveVCC2thSet,@SaveVCC2thAct,@SaveGFA2thSet,@SaveGFA2thAct)";
                helper.CommandText = strSql;
                helper.ClearParameter();

                // Every value is bound as it is, without the divide-by-1000 scaling the other two
                // inserts use.
                helper.AddParameter("@PlanId", recordSaveDataInfo.PlanId);
                helper.AddParameter("@SaveCode", recordSaveDataInfo.SaveCode);
                helper.AddParameter("@SaveFinishedNum", recordSaveDataInfo.SaveFinishedNum);
                helper.AddParameter("@SaveRow", recordSaveDataInfo.SaveRow);
                helper.AddParameter("@SaveCol", recordSaveDataInfo.SaveCol);
                helper.AddParameter("@SaveVCCSet", recordSaveDataInfo.SaveVCCSet);
                helper.AddParameter("@SaveVCCAct", recordSaveDataInfo.SaveVCCAct);
                helper.AddParameter("@SaveGFASet", recordSaveDataInfo.SaveGFASet);
                helper.AddParameter("@SaveGFAAct", recordSaveDataInfo.SaveGFAAct);
                helper.AddParameter("@Save3thSet", recordSaveDataInfo.Save3thSet);
                helper.AddParameter("@Save3thAct", recordSaveDataInfo.Save3thAct);
                helper.AddParameter("@SaveLevel", recordSaveDataInfo.SaveLevel);
                helper.AddParameter("@SaveFillTime", recordSaveDataInfo.SaveFillTime);
                helper.AddParameter("@SaveSpeed1", recordSaveDataInfo.SaveSpeed1);
                helper.AddParameter("@SaveSpeed2", recordSaveDataInfo.SaveSpeed2);
                helper.AddParameter("@SaveTime", recordSaveDataInfo.SaveTime);
                helper.AddParameter("@Record_Time", recordSaveDataInfo.RecordTime);
                helper.AddParameter("@SaveVCC2thSet", recordSaveDataInfo.SaveVCC2thSet);
                helper.AddParameter("@SaveVCC2thAct", recordSaveDataInfo.SaveVCC2thAct);
                helper.AddParameter("@SaveGFA2thSet", recordSaveDataInfo.SaveGFA2thSet);
                helper.AddParameter("@SaveGFA2thAct", recordSaveDataInfo.SaveGFA2thAct);
                helper.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // Any failure, including a missing connection, is logged and swallowed.
                ICSharpCode.Core.LoggingService<LotSaveHelper>.Error("冠合存盘数据保存异常：" + ex.Message, ex);
            }
        }
    }
}
