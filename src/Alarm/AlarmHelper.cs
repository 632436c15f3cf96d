/*
 * Static data access for the alarm parameter table Pmt_Alarm and the alarm log table LR_Alarmlog.
 * Every method gets a DbHelper from DataSourceFactory for the CB source and throws if none comes
 * back. It then sets the command type, text and parameters on that helper before running it. The
 * existence checks count matching Pmt_Alarm rows. The lookups return DataTable or DataRow results,
 * and the Convert methods map those rows to PmtAlarmInfo or AlarmInfo entities. The two log
 * methods open an alarm record by insert and close it by an update that moves its status from 1 to
 * 0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;
using Zenrolor.Action.ChemicalWeighing.Entity;

namespace Zenrolor.Action.ChemicalWeighing.Alarm
{
    /// <summary>
    /// Holds no fields. Every method asks the factory for a helper and sets all command state
    /// itself, so no call depends on an earlier one having run.
    /// </summary>
    public class AlarmHelper
    {
        #region 判断功能

        /// <summary>
        /// 该报警编号在参数表报警信息中是否已存在
        /// </summary>
        /// <param name="alarmcode"></param>
        /// <returns></returns>
        public static bool IsExistsAlarmCode(string alarmcode)
        {
            // A null helper stops the method with an exception carrying
            // LanguageHelper.DataBaseConnectError, before any query is built.
            DbHelper dbhelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.CB);
            if (dbhelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            string cmd = @"select count(Alarm_ID) from Pmt_Alarm where Alarm_ID = @AlarmCode";

            dbhelper.CommandType = CommandType.Text;
            dbhelper.CommandText = cmd;
            // ClearParameter drops any parameters already on the helper so that only @AlarmCode is
            // bound; without it, values left from an earlier command on the same helper object
            // could remain.
            dbhelper.ClearParameter();
            dbhelper.AddParameter("@AlarmCode", alarmcode);

            //执行查询操作
            object count = dbhelper.ToScalar();

            // ToScalar yields an object, and both null and DBNull mean false. Otherwise the value
            // is parsed from its text: a count of 3 becomes "3", parses to 3 and returns true,
            // while 0, or text that is not an int, falls through to false.
            if (count != null && count != DBNull.Value)
            {
                int iCount = 0;
                if (int.TryParse(count.ToString(), out iCount))
                {
                    if (iCount > 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 该报警PLC中文信息(报警信息)在参数表报警信息中是否已存在
        /// </summary>
        /// <param name="alarmPLC"></param>
        /// <param name="alarmName"></param>
        /// <returns></returns>
        public static bool IsExistsAlarmName(string alarmPLC, string alarmName)
        {
            DbHelper dbhelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.CB);
            if (dbhelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            // A name counts as existing only within the same PLC, so the same Alarm_Cn_Info under
            // another Alarm_PLC gives false.
            string cmd = @"select count(Alarm_ID) from Pmt_Alarm where Alarm_PLC = @AlarmPLC and Alarm_Cn_Info = @AlarmName";

            dbhelper.CommandType = CommandType.Text;
            dbhelper.CommandText = cmd;
            dbhelper.ClearParameter();
            dbhelper.AddParameter("@AlarmPLC", alarmPLC);
            dbhelper.AddParameter("@AlarmName", alarmName);

            //执行查询操作
            object count = dbhelper.ToScalar();

            // Same count handling as IsExistsAlarmCode: any count above zero means this PLC and
            // name pair is already in Pmt_Alarm.
            if (count != null && count != DBNull.Value)
            {
                int iCount = 0;
                if (int.TryParse(count.ToString(), out iCount))
                {
                    if (iCount > 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 该报警区域在参数表报警信息中是否已存在
        /// </summary>
        /// <param name="alarmblock"></param>
        /// <returns></returns>
        public static bool IsExistsAlarmBlock(string alarmblock)
        {
            DbHelper dbhelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.CB);
            if (dbhelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            // Matches on block alone, so true means at least one alarm of any PLC uses this block.
            string cmd = @"select count(Alarm_ID) from Pmt_Alarm where Alarm_Block = @AlarmBlock";

            // Parameters are cleared before the command text is set here; the order between these
            // two does not matter, as long as clearing comes before AddParameter.
            dbhelper.ClearParameter();
            dbhelper.CommandType = CommandType.Text;
            dbhelper.CommandText = cmd;

            dbhelper.AddParameter("@AlarmBlock", alarmblock);

            //执行查询操作
            object count = dbhelper.ToScalar();

            if (count != null && count != DBNull.Value)
            {
                int iCount = 0;
                if (int.TryParse(count.ToString(), out iCount))
                {
                    if (iCount > 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 判断报警字，报警位是否已经存在
        /// </summary>
        /// <param name="alarmAddress">报警字</param>
        /// <param name="alarmBit">报警位</param>
        /// <returns></returns>
        public static bool IsExistsAlarmAddressAndBit(string alarmAddress, string alarmBit)
        {
            DbHelper dbhelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.CB);
            if (dbhelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            // Word and bit are bound as strings here, and the match ignores Alarm_PLC and
            // Alarm_Block, so the same word and bit in another PLC or block counts as existing.
            // IsExists below binds ints and matches all four columns.
            string cmd = @"select count(Alarm_ID) from Pmt_Alarm where Alarm_Word = @AlarmAddress and Alarm_Bit = @AlarmBit";

            dbhelper.ClearParameter();
            dbhelper.CommandType = CommandType.Text;
            dbhelper.CommandText = cmd;

            dbhelper.AddParameter("@AlarmAddress", alarmAddress);
            dbhelper.AddParameter("@AlarmBit", alarmBit);

            //执行查询操作
            object count = dbhelper.ToScalar();

            if (count != null && count != DBNull.Value)
            {
                int iCount = 0;
                if (int.TryParse(count.ToString(), out iCount))
                {
                    if (iCount > 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 判断报警字，报警位是否已经存在
        /// </summary>
        /// <param name="alarmPLC">报警PLC</param>
        /// <param name="alarmBlock">报警区域</param>
        /// <param name="alarmAddress">报警字</param>
        /// <param name="alarmBit">报警位</param>
        /// <returns></returns>
        public static bool IsExists(string alarmPLC, string alarmBlock, int alarmAddress, int alarmBit)
        {
            DbHelper dbhelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.CB);
            if (dbhelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            // All four columns must match, so this checks one exact alarm position; word and bit
            // are bound as int.
            string cmd = @"select count(Alarm_ID) from Pmt_Alarm where Alarm_PLC = @AlarmPLC and Alarm_Block = @AlarmBlock and Alarm_Word = @AlarmAddress and Alarm_Bit = @AlarmBit";

            dbhelper.CommandType = CommandType.Text;
            dbhelper.CommandText = cmd;
            dbhelper.ClearParameter();

            dbhelper.AddParameter("@AlarmPLC", alarmPLC);
            dbhelper.AddParameter("@AlarmBlock", alarmBlock);
            dbhelper.AddParameter("@AlarmAddress", alarmAddress);
            dbhelper.AddParameter("@AlarmBit", alarmBit);

            //执行查询操作
            object count = dbhelper.ToScalar();

            if (count != null && count != DBNull.Value)
            {
                int iCount = 0;
                if (int.TryParse(count.ToString(), out iCount))
                {
                    if (iCount > 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion

        #region 获取报警信息

        /// <summary>
        /// 获取报警信息
        /// 功能：根据PLC、地址、位获取报警信息，不存在时返回空
        /// </summary>
        /// <param name="alarmPLC">报警所在PLC</param>
        /// <param name="alarmBlock">报警所在区域</param>
        /// <param name="alarmAddress">报警所在地址</param>
        /// <param name="alarmBit">报警所在位置</param>
        /// <returns></returns>
        public static DataRow GetAlarmInfoDataRow(string alarmPLC, string alarmBlock, int alarmAddress, int alarmBit)
        {
            DbHelper dbhelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.CB);
            if (dbhelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            // select * returns every Pmt_Alarm column, which ConvertDataRowToPmtAlarmInfo then
            // reads by name.
            string cmd = @"select * from Pmt_Alarm where Alarm_PLC = @AlarmPLC and Alarm_Block = @AlarmBlock and Alarm_Word = @AlarmAddress and Alarm_Bit = @AlarmBit";


            dbhelper.CommandType = CommandType.Text;
            dbhelper.CommandText = cmd;
            dbhelper.ClearParameter();

            dbhelper.AddParameter("@AlarmPLC", alarmPLC);
            dbhelper.AddParameter("@AlarmBlock", alarmBlock);
            dbhelper.AddParameter("@AlarmAddress", alarmAddress);
            dbhelper.AddParameter("@AlarmBit", alarmBit);

            DataTable dt = dbhelper.ToDataTable();
            // If several rows share the same PLC, block, word and bit, only the first is returned;
            // null comes back when none match or the table is null.
            if (dt != null && dt.Rows.Count > 0)
            {
                return dt.Rows[0];
            }

            return null;
        }

        /// <summary>
        /// 将报警信息数据行转换为报警信息实体对象
        /// </summary>
        /// <param name="alarmPLC">报警所在PLC</param>
        /// <param name="alarmBlock">报警所在区域</param>
        /// <param name="alarmAddress">报警所在地址</param>
        /// <param name="alarmBit">报警所在位置</param>
        /// <returns></returns>
        public static PmtAlarmInfo GetAlarmInfoEntity(string alarmPLC, string alarmBlock, int alarmAddress, int alarmBit)
        {
            // When no row matches, dr is null and the converter returns null, so callers get null
            // rather than an empty entity.
            DataRow dr = GetAlarmInfoDataRow(alarmPLC, alarmBlock, alarmAddress, alarmBit);
            PmtAlarmInfo info = ConvertDataRowToPmtAlarmInfo(dr);
            return info;
        }

        /// <summary>
        /// 获取报警参数表配置
        /// </summary>
        /// <returns></returns>
        public static DataTable GetPmtAlarmInfoTable()
        {
            DbHelper dbhelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.CB);
            if (dbhelper == null) throw new Exception(LanguageHelper.DataBaseConnectError);

            // Sorted by PLC, block, word, then bit, so the entries of one block come together in
            // address order.
            string sql = "select * from Pmt_Alarm order by Alarm_PLC, Alarm_Block, Alarm_Word, Alarm_Bit";

            DataTable dt = dbhelper.GetDataTableBySql(sql);

            return dt;
        }

        /// <summary>
        /// 报警参数表配置 数据集
        /// </summary>
        public static List<PmtAlarmInfo> GetPmtAlarmInfoList()
        {
            List<PmtAlarmInfo> list = new List<PmtAlarmInfo>();

            DataTable dt = GetPmtAlarmInfoTable();

            // A null table gives an empty list, not null.
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    PmtAlarmInfo info = ConvertDataRowToPmtAlarmInfo(dr);
                    list.Add(info);
                }
            }

            return list;
        }

        /// <summary>
        /// 获取报警区域范围
        /// </summary>
        /// <returns></returns>
        public static DataTable GetBlockStartLengthTable()
        {
            DbHelper dbhelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.CB);
            if (dbhelper == null) throw new Exception(LanguageHelper.DataBaseConnectError);

            // For each PLC and block, Start is the lowest word and Length spans from the lowest to
            // the highest word inclusive, gaps included. Words 10, 12 and 15 give Start 10 and
            // Length 15 − 10 + 1 = 6; a block with only word 7 gives Start 7, Length 1.
            string sql = "select Alarm_PLC, Alarm_Block, MIN(Alarm_Word) as Start, (MAX(Alarm_Word) - MIN(Alarm_Word) + 1) as Length from Pmt_Alarm group by Alarm_PLC, Alarm_Block";

            DataTable dt = dbhelper.GetDataTableBySql(sql);
            return dt;
        }

        /// <summary>
        /// 获取报警区域范围
        /// </summary>
        /// <returns></returns>
        public static List<AlarmInfo> GetBlockStartLengthList()
        {
            List<AlarmInfo> list = new List<AlarmInfo>();

            DataTable dt = GetBlockStartLengthTable();

            // Each grouped row becomes one AlarmInfo; a null table yields an empty list.
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    AlarmInfo info = ConvertDataRowToAlarmInfo(dr);
                    list.Add(info);
                }
            }

            return list;
        }


        /// <summary>
        /// 将报警参数数据转换为实体对象
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public static PmtAlarmInfo ConvertDataRowToPmtAlarmInfo(DataRow dr)
        {
            // Reads Pmt_Alarm column names that differ from the property names: Alarm_Word goes to
            // AlarmAddress, Alarm_Cn_Info to AlarmName and Alarm_Other_Info to AlarmPosition. A
            // null row returns null.
            if (dr != null)
            {
                PmtAlarmInfo info = new PmtAlarmInfo();

                info.Equip_Code = DataProcessor.RowValue(dr, "Equip_Code", string.Empty);
                info.Alarm_ID = DataProcessor.RowValue(dr, "Alarm_ID", 0);
                info.AlarmPLC = DataProcessor.RowValue(dr, "Alarm_PLC", string.Empty);
                info.AlarmBlock = DataProcessor.RowValue(dr, "Alarm_Block", string.Empty);
                info.AlarmAddress = DataProcessor.RowValue(dr, "Alarm_Word", 0);
                info.AlarmBit = DataProcessor.RowValue(dr, "Alarm_Bit", 0);
                info.AlarmName = DataProcessor.RowValue(dr, "Alarm_Cn_Info", string.Empty);
                info.AlarmPosition = DataProcessor.RowValue(dr, "Alarm_Other_Info", string.Empty);
                info.PLCType = DataProcessor.RowValue(dr, "Plc_Type", 4);
                info.SaveFlag = (char)DataProcessor.RowValue(dr, "Save_Flag", 1);
                return info;
            }

            return null;
        }

        /// <summary>
        /// 将数据行转报警区域对应实体
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public static AlarmInfo ConvertDataRowToAlarmInfo(DataRow dr)
        {
            // Expects the columns produced by GetBlockStartLengthTable (Alarm_PLC, Alarm_Block,
            // Start and Length); a null row gives null.
            if (dr != null)
            {
                AlarmInfo info = new AlarmInfo();

                info.AlarmPLC = DataProcessor.RowValue(dr, "Alarm_PLC", string.Empty);
                info.AlarmBlock = DataProcessor.RowValue(dr, "Alarm_Block", string.Empty);
                info.Start = DataProcessor.RowValue(dr, "Start", 0);
                info.Length = DataProcessor.RowValue(dr, "Length", 0);

                return info;
            }

            return null;
        }
        #endregion

        #region 修改功能

        #region 报警日志
        /// <summary>
        /// 报警功能实现，新增报警记录表中的数据行
        /// </summary>
        /// <param name="alarmData">写入消息专用实体</param>
        public static void InsertAlarmLogData(LR_Alarmlog alarmData)
        {
            DbHelper dbhelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.CB);
            if (dbhelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            // alarmData must not be null, since each field is read from it. UpdateAlarmLogData
            // clears only rows whose Alarm_Status is 1, so a row inserted with any other status is
            // never cleared by it.
            string cmd = @"insert into LR_Alarmlog(Equip_Code,Alarm_ID,Alarm_OccurTime,Alarm_ClearTime,Alarm_Status,Alarm_GUID) 
                            values(@Equip_Code,@Alarm_ID,@Alarm_OccurTime,@Alarm_ClearTime,@Alarm_Status,@Alarm_GUID)";

            dbhelper.ClearParameter();
            dbhelper.CommandType = CommandType.Text;
            dbhelper.CommandText = cmd;

            dbhelper.AddParameter("@Equip_Code", alarmData.Equip_Code);
            dbhelper.AddParameter("@Alarm_ID", alarmData.Alarm_ID);
            dbhelper.AddParameter("@Alarm_OccurTime", alarmData.Alarm_OccurTime);
            dbhelper.AddParameter("@Alarm_ClearTime", alarmData.Alarm_ClearTime);
            dbhelper.AddParameter("@Alarm_Status", alarmData.Alarm_Status);
            dbhelper.AddParameter("@Alarm_GUID", alarmData.Alarm_GUID);

            dbhelper.ExecuteNonQuery();
        }

        /// <summary>
        /// 报警功能实现，根据报警ID实现复位报警
        /// </summary>
        /// <param name="alarmID"></param>
        /// <param name="clearTime"></param>
        public static void UpdateAlarmLogData(int alarmID, string clearTime)
        {
            DbHelper dbhelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.CB);
            if (dbhelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            // Only rows still at status 1 change. Every open log row with this alarm ID is set to
            // 0 with the given clear time, and a second call for the same ID updates nothing,
            // because no row is at 1 any more.
            string cmd = @"update LR_Alarmlog set Alarm_Status = 0,Alarm_ClearTime = @Alarm_ClearTime where Alarm_ID = @Alarm_ID and Alarm_Status = 1";

            dbhelper.ClearParameter();
            dbhelper.CommandType = CommandType.Text;
            dbhelper.CommandText = cmd;

            dbhelper.AddParameter("@Alarm_ID", alarmID);
            // The clear time is bound as the string passed in, not as a DateTime.
            dbhelper.AddParameter("@Alarm_ClearTime", clearTime);

            dbhelper.ExecuteNonQuery();
        }
        #endregion
        #endregion
    }
}
