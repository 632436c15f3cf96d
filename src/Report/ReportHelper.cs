/*
 * Database access for the chemical-weighing reports, run against the MC_DB connection from
 * DataSourceFactory. Each query method gets a helper, throws if none is available, sets a
 * parameterised SQL text and reads the result into a DataTable. It then maps each row through the
 * matching ConvertDataRowTo… method into a list. When the query gives no rows or no table, the
 * result is an empty list, not null. The GetAll… variants build an OR chain for several plan ids
 * and renumber Serial_Num on the mapped objects, one for lots and one for pages of weigh rows. One
 * method inserts a barcode log row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Zenrolor.Basic;
using Zenrolor.Action.ChemicalWeighing.Entity;

namespace Zenrolor.Action.ChemicalWeighing.Report
{
    /// <summary>
    /// Has only static members and keeps no state between calls; every call fetches its own helper
    /// from the factory.
    /// </summary>
    public class ReportHelper
    {
        /// <summary>
        /// 获取炼胶批次记录列表信息
        /// </summary>
        /// <param name="planID">计划条码</param>
        /// <returns>批次记录列表</returns>
        public static List<LR_lot> GetLR_lotList(string planID)
        {
            // Lots of one plan, ordered by Serial_Num as stored.
            var list = new List<LR_lot>();
            var db = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.MC_DB);
            if (db == null)
            {
                // A missing helper is raised as a general Exception carrying the connection-error
                // text, which callers such as ExportAction show to the user.
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }
            db.CommandType = CommandType.Text;
            //按顺序显示
            db.CommandText = @"SELECT * FROM LR_lot where Plan_id = @Plan_id order by Serial_Num";
            // Parameters are cleared before the add, so only @Plan_id is bound for this command.
            db.ClearParameter();
            db.AddParameter("@Plan_id", planID);
            // A null table and an empty table both leave the list empty.
            var dt = db.ToDataTable();
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    list.Add(ConvertDataRowToLR_lot(dr));
                }
            }
            return list;
        }

        /// <summary>
        /// Maps one LR_lot row by column name. The third RowValue argument is the per-type
        /// fallback: 0, 0f or an empty string. Some column names differ in case from the property
        /// they fill, for example "Equip_code", "warning_sgn" and "resetFlag". A null row gives
        /// null.
        /// </summary>
        public static LR_lot ConvertDataRowToLR_lot(DataRow dr)
        {
            if (dr != null)
            {
                var mInfo = new LR_lot();
                mInfo.Dosing_id = DataProcessor.RowValue<int>(dr, "Dosing_id", 0);
                mInfo.Plan_id = DataProcessor.RowValue<string>(dr, "Plan_id", string.Empty);
                mInfo.Equip_Code = DataProcessor.RowValue<string>(dr, "Equip_code", string.Empty);
                mInfo.Serial_Num = DataProcessor.RowValue<int>(dr, "Serial_Num", 0);
                mInfo.Prd_date = DataProcessor.RowValue<string>(dr, "Prd_date", string.Empty);
                mInfo.Real_weight = DataProcessor.RowValue<float>(dr, "Real_weight", 0f);
                mInfo.Real_Error = DataProcessor.RowValue<float>(dr, "Real_Error", 0f);
                mInfo.Waste_Time = DataProcessor.RowValue<int>(dr, "Waste_Time", 0);
                mInfo.Warning_sgn = DataProcessor.RowValue<int>(dr, "warning_sgn", 0);
                mInfo.Net_Weight = DataProcessor.RowValue<float>(dr, "Net_Weight", 0f);
                mInfo.Ng_sgn = DataProcessor.RowValue<int>(dr, "Ng_sgn", 0);
                mInfo.ResetFlag = DataProcessor.RowValue<int>(dr, "resetFlag", 0);
                mInfo.ResetStationNo = DataProcessor.RowValue<int>(dr, "resetStationNo", 0);
                mInfo.Lot_Barcode = DataProcessor.RowValue<string>(dr, "lot_Barcode", string.Empty);

                
                return mInfo;
            }
            return null;
        }

        /// <summary>
        /// 获取称量明细列表信息
        /// </summary>
        /// <param name="planID">计划条码</param>
        /// <returns>称量明细列表</returns>
        public static List<LR_recipe> GetLR_recipeList(string planID)
        {
            // Weighing setpoints of one plan, ordered by Weight_ID. ExportAction calls this before
            // writing the workbook.
            var list = new List<LR_recipe>();
            var db = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.MC_DB);
            if (db == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }
            db.CommandType = CommandType.Text;
            //按顺序显示
            db.CommandText = @"SELECT * FROM LR_recipe where Plan_id = @Plan_id order by Weight_ID";
            db.ClearParameter();
            db.AddParameter("@Plan_id", planID);
            var dt = db.ToDataTable();
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    list.Add(ConvertDataRowToLR_recipe(dr));
                }
            }
            return list;
        }
        
        /// <summary>
        /// Maps one LR_recipe row. CPK_Error is read as decimal while the weight fields are float.
        /// A null row gives null.
        /// </summary>
        public static LR_recipe ConvertDataRowToLR_recipe(DataRow dr)
        {
            if (dr != null)
            {
                var mInfo = new LR_recipe();
                mInfo.Plan_id = DataProcessor.RowValue<string>(dr, "Plan_id", string.Empty);
                mInfo.Equip_Code = DataProcessor.RowValue<string>(dr, "Equip_code", string.Empty);
                mInfo.Weight_ID = DataProcessor.RowValue<int>(dr, "Weight_ID", 0);
                mInfo.Material_Code = DataProcessor.RowValue<string>(dr, "Material_Code", string.Empty);
                mInfo.Material_Name = DataProcessor.RowValue<string>(dr, "Material_Name", string.Empty);
                mInfo.Set_Weight = DataProcessor.RowValue<float>(dr, "Set_Weight", 0f);
                mInfo.Set_Error = DataProcessor.RowValue<float>(dr, "Set_Error", 0f);
                mInfo.CPK_Error = DataProcessor.RowValue<decimal>(dr, "CPK_Error", 0m);
                mInfo.Batch_number = DataProcessor.RowValue<string>(dr, "Batch_number", string.Empty);
                mInfo.remark = DataProcessor.RowValue<string>(dr, "remark", string.Empty);
                return mInfo;
            }
            return null;
        }

        /// <summary>
        /// 获取称量明细信息列表
        /// </summary>
        /// <param name="planID">计划条码</param>
        /// <returns>称量明细信息列表</returns>
        public static List<LR_weigh> GetLR_weighList(string planID)
        {
            // Ordered by Serial_Num and then by Weight_ID, so the weigh rows of one lot stay
            // together in weighing order.
            var list = new List<LR_weigh>();
            var db = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.MC_DB);
            if (db == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }
            db.CommandType = CommandType.Text;
            //按顺序显示
            db.CommandText = @"SELECT * FROM LR_weigh where Plan_id = @Plan_id order by Serial_Num,Weight_ID";
            db.ClearParameter();
            db.AddParameter("@Plan_id", planID);
            var dt = db.ToDataTable();
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    list.Add(ConvertDataRowToLR_weigh(dr));
                }
            }
            return list;
        }

        /// <summary>
        /// Maps one LR_weigh row. Warning_sgn is filled from the column named "Warning_Sign", and
        /// the over-weight fields are read as decimal. A null row gives null.
        /// </summary>
        public static LR_weigh ConvertDataRowToLR_weigh(DataRow dr)
        {
            if (dr != null)
            {
                var mInfo = new LR_weigh();
                mInfo.Dosing_id = DataProcessor.RowValue<int>(dr, "Dosing_id", 0);
                mInfo.Plan_id = DataProcessor.RowValue<string>(dr, "Plan_id", string.Empty);
                mInfo.Equip_Code = DataProcessor.RowValue<string>(dr, "Equip_code", string.Empty);
                mInfo.Serial_Num = DataProcessor.RowValue<int>(dr, "Serial_Num", 0);
                mInfo.Weight_ID = DataProcessor.RowValue<int>(dr, "Weight_ID", 0);
                mInfo.Material_Code = DataProcessor.RowValue<string>(dr, "Material_Code", string.Empty);
                mInfo.Real_Weight = DataProcessor.RowValue<float>(dr, "Real_Weight", 0f);
                mInfo.Real_Error = DataProcessor.RowValue<float>(dr, "Real_Error", 0f);
                mInfo.Over_Weight = DataProcessor.RowValue<decimal>(dr, "Over_Weight", 0m);
                mInfo.Over_Error = DataProcessor.RowValue<decimal>(dr, "Over_Error", 0m);
                mInfo.Waste_Time = DataProcessor.RowValue<int>(dr, "Waste_Time", 0);
                mInfo.Warning_sgn = DataProcessor.RowValue<int>(dr, "Warning_Sign", 0);
                mInfo.Weight_Time = DataProcessor.RowValue<string>(dr, "Weight_Time", string.Empty);
                mInfo.Batch_Number = DataProcessor.RowValue<string>(dr, "Batch_Number", string.Empty);
                mInfo.Recipe_code = DataProcessor.RowValue<string>(dr, "Recipe_code", string.Empty);
                return mInfo;
            }
            return null;
        }
        /// <summary>
        /// 获得计划条码列表
        /// </summary>
        /// <param name="start">开始</param>
        /// <param name="end">结束</param>
        /// <param name="recipeName">配方名称</param>
        /// <returns>计划条码列表</returns>
        public static List<string> GetPlanIDList(string start, string end, string recipeName)
        {
            var list = new List<string>();
            var db = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.MC_DB);
            if (db == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }
            db.CommandType = CommandType.Text;
            // Both bounds are strict, so a plan whose Start_Date equals start or end is left out.
            // The bounds are bound as strings, and the database does the comparison.
            db.CommandText = @"SELECT Plan_Id FROM LR_plan WHERE Recipe_Name = @RecipeName and Start_Date > @Start and Start_Date < @End";
            db.ClearParameter();
            db.AddParameter("@RecipeName", recipeName);
            db.AddParameter("@Start", start);
            db.AddParameter("@End", end);
            var dt = db.ToDataTable();
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Each Plan_Id is converted with ToString, so a DBNull value adds an empty
                    // string.
                    list.Add(dr["Plan_Id"].ToString());
                }
            }
            return list;
        }

        /// <summary>
        /// 插入条码记录信息
        /// </summary>
        /// <param name="lR_BarcodeLog">条码记录信息</param>
        public static void InsertLR_BarcodeLog(LR_BarcodeLog lR_BarcodeLog)
        {
            var db = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.MC_DB);
            if (db == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }
            db.CommandType = CommandType.Text;
            // Inserts one scan record built from the six given fields of lR_BarcodeLog.
            db.CommandText = @"insert into LR_BarcodeLog(Equip_Code, Scan_Time, Scan_Bar, Material, Bin, Scan_State, IF_Flag) 
                        values(@Equip_Code, @Scan_Time, @Scan_Bar, @Material, @Bin, @Scan_State, @IF_Flag)";
            db.ClearParameter();

            db.AddParameter("@Equip_Code", lR_BarcodeLog.Equip_Code);
            db.AddParameter("@Scan_Time", lR_BarcodeLog.Scan_Time);
            db.AddParameter("@Scan_Bar", lR_BarcodeLog.Scan_Bar);
            db.AddParameter("@Material", lR_BarcodeLog.Material);
            db.AddParameter("@Bin", lR_BarcodeLog.Bin);
            db.AddParameter("@Scan_State", lR_BarcodeLog.Scan_State);
            // IF_Flag is always given null here, whatever the passed object holds.
            db.AddParameter("@IF_Flag", null);
            // The affected-row count is not read. Database errors go to the caller.
            db.ExecuteNonQuery();
        }

        /// <summary>
        /// 获得所有炼胶批次记录列表信息
        /// </summary>
        /// <param name="PlanIds">计划条码</param>
        /// <returns>所有炼胶批次记录列表</returns>
        public static List<LR_lot> GetAllLR_lotList(List<string> PlanIds)
        {
            // Lots of several plans in a single query, renumbered across all of them.
            var LR_lots = new List<LR_lot>();
            var db = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.MC_DB);
            if (db == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }
            db.ClearParameter();
            // The always-false "2<1" lets every id add "OR Plan_id = …" without a special first
            // case. For two ids the text becomes "WHERE 2<1 OR Plan_id = @Plan_id0 OR Plan_id =
            // @Plan_id1", and an empty id list matches no rows.
            StringBuilder tmpCmd = new StringBuilder("SELECT * FROM LR_lot WHERE 2<1 ");
            for (int i = 0; i < PlanIds.Count; i++)
            {
                tmpCmd.Append("OR Plan_id = @Plan_id" + i + " ");
            }
            tmpCmd.Append(" ORDER BY Plan_id,Serial_Num");
            db.CommandText = tmpCmd.ToString();
            db.CommandType = CommandType.Text;
            // Parameter names use the same index i as the clauses built above, so each @Plan_idN
            // gets PlanIds[N].
            for (int i = 0; i < PlanIds.Count; i++)
            {
                db.AddParameter("@Plan_id" + i, PlanIds[i]);
            }
            var dt = db.ToDataTable();
            if (dt != null && dt.Rows.Count > 0)
            {
                int num = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    num++;
                    var lot = ConvertDataRowToLR_lot(dr);
                    // Serial_Num is replaced by a running count in Plan_id, Serial_Num order. If
                    // plan A has three lots and plan B two, B's lots become 4 and 5.
                    lot.Serial_Num = num;
                    LR_lots.Add(lot);
                }
            }
            return LR_lots;
        }


        /// <summary>
        /// 获得所有称量明细信息
        /// </summary>
        /// <param name="PlanIds">计划条码</param>
        /// <param name="mNum">每页行数</param>
        /// <returns>所有称量明细信息列表</returns>
        public static List<LR_weigh> GetAllLR_weighList(List<string> PlanIds, int mNum)
        {
            // Weigh rows of several plans, with Serial_Num replaced by a page number of mNum rows
            // each. mNum is expected to be positive.
            var LR_weighs = new List<LR_weigh>();
            var db = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.MC_DB);
            if (db == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }
            db.ClearParameter();
            // Same always-false seed and numbered OR clauses as in GetAllLR_lotList.
            StringBuilder tmpCmd = new StringBuilder("SELECT * FROM LR_weigh WHERE 2<1 ");
            for (int i = 0; i < PlanIds.Count; i++)
            {
                tmpCmd.Append("OR Plan_id = @Plan_id" + i + " ");
            }
            tmpCmd.Append(" ORDER BY Plan_id,Serial_Num,Weight_ID");
            db.CommandText = tmpCmd.ToString();
            db.CommandType = CommandType.Text;
            for (int i = 0; i < PlanIds.Count; i++)
            {
                db.AddParameter("@Plan_id" + i, PlanIds[i]);
            }
            var dt = db.ToDataTable();
            if (dt != null && dt.Rows.Count > 0)
            {
                int num = 0;
                int page = 1;
                int number = mNum;
                foreach (DataRow dr in dt.Rows)
                {
                    num++;
                    var weigh = ConvertDataRowToLR_weigh(dr);
                    // number is the last row index of the current page. With mNum = 3, rows 1–3
                    // get page 1. Row 4 exceeds 3, so page becomes 2 and number 6, and rows 4–6
                    // get page 2.
                    if (num > number)
                    {
                        page++;
                        number += mNum;
                    }
                    weigh.Serial_Num = page;
                    LR_weighs.Add(weigh);
                }
            }
            return LR_weighs;
        }
        /// <summary>
        /// Saved cycle records of one plan, ordered by SaveFinishedNum.
        /// </summary>
        public static List<RecordSaveDataInfo> GetReportSaveDataList(string planID)
        {
            var list = new List<RecordSaveDataInfo>();
            var db = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.MC_DB);
            if (db == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }
            db.CommandType = CommandType.Text;
            db.CommandText = @"SELECT * FROM Record_SaveDataInfo where PlanId = @PlanId order by SaveFinishedNum";
            db.ClearParameter();
            db.AddParameter("@PlanId", planID);
            var dt = db.ToDataTable();
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    list.Add(ConvertDataRowToRecordSaveDataInfo(dr));
                }
            }
            return list;
        }

        /// <summary>
        /// Maps one Record_SaveDataInfo row. The float fields take 0 as fallback. RecordTime is
        /// read from the column "Record_Time", with DateTime.MinValue as fallback. A null row gives
        /// null.
        /// </summary>
        public static RecordSaveDataInfo ConvertDataRowToRecordSaveDataInfo(DataRow dr)
        {
            if (dr != null)
            {
                var mInfo = new RecordSaveDataInfo();
                mInfo.SaveFinishedNum = DataProcessor.RowValue<int>(dr, "SaveFinishedNum", 0);
                mInfo.SaveCol = DataProcessor.RowValue<int>(dr, "SaveCol", 0);
                mInfo.SaveVCCSet = DataProcessor.RowValue<float>(dr, "SaveVCCSet", 0);
                mInfo.SaveVCCAct = DataProcessor.RowValue<float>(dr, "SaveVCCAct", 0);
                mInfo.SaveGFASet = DataProcessor.RowValue<float>(dr, "SaveGFASet", 0);
                mInfo.SaveGFAAct = DataProcessor.RowValue<float>(dr, "SaveGFAAct", 0);
                mInfo.Save3thSet = DataProcessor.RowValue<float>(dr, "Save3thSet", 0);
                mInfo.Save3thAct = DataProcessor.RowValue<float>(dr, "Save3thAct", 0);
                mInfo.SaveLevel = DataProcessor.RowValue<float>(dr, "SaveLevel", 0);
                mInfo.SaveFillTime = DataProcessor.RowValue<int>(dr, "SaveFillTime", 0);
                mInfo.SaveSpeed1 = DataProcessor.RowValue<int>(dr, "SaveSpeed1", 0);
                mInfo.SaveSpeed2 = DataProcessor.RowValue<int>(dr, "SaveSpeed2", 0);
                mInfo.SaveTime = DataProcessor.RowValue<int>(dr, "SaveTime", 0);
                mInfo.RecordTime = DataProcessor.RowValue<DateTime>(dr, "Record_Time", DateTime.MinValue);
                mInfo.SaveVCC2thSet = DataProcessor.RowValue<float>(dr, "SaveVCC2thSet", 0);
                mInfo.SaveVCC2thAct = DataProcessor.RowValue<float>(dr, "SaveVCC2thAct", 0);
                mInfo.SaveGFA2thSet = DataProcessor.RowValue<float>(dr, "SaveGFA2thSet", 0);
                mInfo.SaveGFA2thAct = DataProcessor.RowValue<float>(dr, "SaveGFA2thAct", 0);
                return mInfo;
            }
            return null;
        }
    }
}
