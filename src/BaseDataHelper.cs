/*
 * Keeps lazily built caches of the SysCode table, reads and writes keyed settings in SysKeyValue,
 * and appends rows to SysLog. It also runs a few generic table queries and builds a shared
 * right-click menu that edits DataGridView rows with undo support. Every database method asks
 * DataSourceFactory for the local SQL Server helper and stops when none is returned: the SysCode,
 * lookup and schema methods throw, while the settings and log methods log and return a fallback.
 * DicSysCode is built from SysCode, and the remark updaters write the database first and then
 * patch both caches in place. All DBLog overloads fill in missing fields and end in one insert,
 * and grid edits work by renumbering column 0 and re-sorting on it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Windows.Forms;

using Zenrolor.Codd.Session;
using Zenrolor.Codd.Request;
using Zenrolor.Basic;
using Zenrolor.Action.ChemicalWeighing.Entity;
using ICSharpCode.Core;
using Zenrolor.Basic.Service;

namespace Zenrolor.Action.ChemicalWeighing
{
    /// <summary>
    /// 基础数据帮助类
    /// </summary>
    public class BaseDataHelper
    {
        #region 系统代码表SysCode

        /// <summary>
        /// Cache keyed by trimmed TypeID, where each value is a standalone table holding that
        /// type's SysCode rows. It stays null until SysCode is first read and is rebuilt whenever
        /// it is found empty.
        /// </summary>
        private static Dictionary<string, DataTable> _SysCode;
        /// <summary>
        /// 获取系统代码表转成字典类型，字典键为类型TypeID,字典值为系统代码的DataTable
        /// </summary>
        public static Dictionary<string, DataTable> SysCode
        {
            get
            {
                // Both cache getters lock the same string instance, so only one thread loads at a
                // time. DicSysCode reads SysCode while already holding this lock, which works
                // because Monitor locks are reentrant for the same thread.
                lock (string.Empty)
                {
                    // An empty dictionary counts as not loaded, so if SysCode yields no usable
                    // TypeID, every read queries the database again.
                    if (BaseDataHelper._SysCode == null || BaseDataHelper._SysCode.Count == 0)
                    {
                        BaseDataHelper._SysCode = new Dictionary<string, DataTable>();

                        // A null helper is logged and turned into an exception carrying the
                        // localized connection-error text. The dictionary assigned just above is
                        // still empty at that point, so the next read tries again.
                        DbHelper dbhelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.LocalMcSqlServer);
                        if (dbhelper == null)
                        {
                            LoggingService<BaseDataHelper>.Error("获取数据连接失败，请检查数据库连接字符串是否正确!");
                            throw new Exception(LanguageHelper.DataBaseConnectError);
                        }
                        
                        //获取系统代码类型
                        string sql = @"select TypeID from SysCode group by TypeID";
                        // Two queries run here: first the distinct TypeIDs, then every SysCode row
                        // sorted by TypeID and RecordTime, so the rows copied into each per-type
                        // table keep their RecordTime order.
                        DataTable dtSysCodeType = dbhelper.GetDataTableBySql(sql);
                        sql = @"select * from SysCode order by TypeID, RecordTime";
                        DataTable dt = dbhelper.GetDataTableBySql(sql);

                        if (dtSysCodeType != null && dtSysCodeType.Rows.Count > 0)
                        {
                            foreach (DataRow drType in dtSysCodeType.Rows)
                            {
                                // Type IDs are trimmed and blank ones are skipped. The row match
                                // below trims each row's TypeID too, so a stored value with
                                // trailing spaces still lands in its type's table.
                                string typeID = DataProcessor.RowValue(drType, "TypeID", string.Empty).Trim();
                                if (!string.IsNullOrEmpty(typeID))
                                {
                                    // Each table is named SysCode_ plus the type ID and gets the
                                    // same column names and types as the full result, without keys
                                    // or constraints.
                                    DataTable tableCopy = new DataTable(string.Concat("SysCode_",typeID));

                                    foreach (DataColumn dc in dt.Columns)
                                    {
                                        tableCopy.Columns.Add(dc.ColumnName, dc.DataType);
                                    }
                                    // Every type scans all rows of the full result, so the work
                                    // grows with types times rows. A row is copied when its
                                    // trimmed TypeID equals the current key.
                                    foreach (DataRow dr in dt.Rows)
                                    {
                                        if (DataProcessor.RowValue(dr, "TypeID", string.Empty).Trim() == typeID)
                                        {
                                            DataRow drNew = tableCopy.NewRow();
                                            foreach (DataColumn dc in tableCopy.Columns)
                                            {
                                                // Values are copied cell by cell into a row owned by
                                                // the new table, so UpdateSysCodeRemark can change
                                                // these rows without touching the query result.
                                                drNew[dc.ColumnName] = dr[dc.ColumnName];
                                            }
                                            tableCopy.Rows.Add(drNew);
                                        }
                                    }
                                    // Dictionary.Add throws ArgumentException if two grouped
                                    // TypeIDs trim to the same key.
                                    BaseDataHelper._SysCode.Add(typeID, tableCopy);
                                }
                            }
                        }
                    }
                    // The live dictionary is returned rather than a copy, so callers and
                    // UpdateSysCodeRemark all see and change the same tables.
                    return BaseDataHelper._SysCode;
                }
            }
        }

        /// <summary>
        /// Second view of the same data: TypeID, then ItemCode, maps to a SysCode entity holding
        /// ItemCode, ItemName and Remark. It is built only from the SysCode property, never
        /// directly from the database.
        /// </summary>
        private static Dictionary<string, Dictionary<string, SysCode>> _dicSysCode;
        /// <summary>
        /// 将系统代码的DataTable类型根据键为TypeID,转成Dictionary类型
        /// </summary>
        public static Dictionary<string, Dictionary<string, SysCode>> DicSysCode
        {
            get
            {
                lock (string.Empty)
                {
                    // As with SysCode, an empty dictionary triggers a rebuild, and reading SysCode
                    // below may itself load from the database first.
                    if (BaseDataHelper._dicSysCode == null || BaseDataHelper._dicSysCode.Count == 0)
                    {
                        BaseDataHelper._dicSysCode = new Dictionary<string, Dictionary<string, SysCode>>();

                        SysCode sysCode = null;
                        // Every type key gets an inner dictionary even when its table has no rows,
                        // so DicSysCode[typeID] resolves for any type that SysCode knows.
                        foreach (string key in SysCode.Keys)
                        {
                            BaseDataHelper._dicSysCode.Add(key, new Dictionary<string, SysCode>());
                            if (SysCode[key] != null && SysCode[key].Rows.Count > 0)
                            {
                                foreach (DataRow dr in SysCode[key].Rows)
                                {
                                    sysCode = new SysCode();
                                    sysCode.TypeID = key;
                                    sysCode.ItemCode = DataProcessor.RowValue(dr, "ItemCode", string.Empty);
                                    sysCode.ItemName = DataProcessor.RowValue(dr, "ItemName", string.Empty);
                                    sysCode.Remark = DataProcessor.RowValue(dr, "Remark", string.Empty);
                                    // Entries are keyed by ItemCode as read, without trimming. A
                                    // second row with the same ItemCode in one type makes Add
                                    // throw ArgumentException.
                                    BaseDataHelper._dicSysCode[key].Add(sysCode.ItemCode, sysCode);
                                }
                            }
                        }
                    }
                    return BaseDataHelper._dicSysCode;
                }
            }
        }
        /// <summary>
        /// 更新缓存
        /// </summary>
        public static void UpdateSysCodeRemark(string typeID, string newRemarkValue)
        {
            // Sets Remark on every SysCode row of the type, first in the database and then in both
            // caches. Because the update runs first, a later cache step that throws leaves the
            // table already changed.
            DbHelper dbhelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.LocalMcSqlServer);
            if (dbhelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            dbhelper.CommandType = CommandType.Text;
            string sql = @"update SysCode set Remark = @Remark where TypeID = @TypeID";
            dbhelper.CommandText = sql;
            dbhelper.ClearParameter();
            dbhelper.AddParameter("@Remark", newRemarkValue);
            dbhelper.AddParameter("@TypeID", typeID);
            dbhelper.ExecuteNonQuery();

            //更新SysCode缓存数据
            DataTable dt = SysCode[typeID];
            // SysCode[typeID] throws KeyNotFoundException for a type that is not in the cache. A
            // known type with no rows is simply skipped.
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Rows are changed in place, so anyone holding this DataTable from SysCode
                    // sees the new remark at once.
                    dr["Remark"] = newRemarkValue;
                }
            }
            //更新DicSysCode缓存数据
            Dictionary<string, SysCode> dic = DicSysCode[typeID];
            // DicSysCode holds its own SysCode entities, separate from the DataRows above, so they
            // need their own pass to stay in step with the tables.
            if (dic != null && dic.Count > 0)
            {
                foreach (SysCode item in dic.Values)
                {
                    item.Remark = newRemarkValue;
                }
            }
        }
        /// <summary>
        /// 更新缓存
        /// </summary>
        /// <param name="typeID"></param>
        /// <param name="itemCode"></param>
        /// <param name="newRemarkValue"></param>
        public static void UpdateSysCodeRemark(string typeID, string itemCode, string newRemarkValue)
        {
            // Same flow as the type-wide overload, narrowed to one ItemCode: database first, then
            // the matching row and entity in each cache.
            DbHelper dbhelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.LocalMcSqlServer);
            if (dbhelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            dbhelper.CommandType = CommandType.Text;
            string sql = @"update SysCode set Remark = @Remark where TypeID = @TypeID and ItemCode = @ItemCode";
            dbhelper.CommandText = sql;
            dbhelper.ClearParameter();
            dbhelper.AddParameter("@Remark", newRemarkValue);
            dbhelper.AddParameter("@TypeID", typeID);
            dbhelper.AddParameter("@ItemCode", itemCode);
            dbhelper.ExecuteNonQuery();

            //更新SysCode缓存数据
            DataTable dt = SysCode[typeID];
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Uses an exact string comparison, and only the first matching row is updated
                    // before the loop stops.
                    if (DataProcessor.RowValue(dr, "ItemCode", string.Empty) == itemCode)
                    {
                        dr["Remark"] = newRemarkValue;
                        break;
                    }
                }
            }
            //更新DicSysCode缓存数据
            Dictionary<string, SysCode> dic = DicSysCode[typeID];
            if (dic != null && dic.Count > 0)
            {
                foreach (SysCode item in dic.Values)
                {
                    // Scans the values instead of indexing dic[itemCode], so an ItemCode that is
                    // not cached is skipped rather than throwing.
                    if (item.ItemCode == itemCode)
                    {
                        item.Remark = newRemarkValue;
                        break;
                    }
                }
            }
        }

        #endregion

        #region SysKeyValue表操作封装：包括（更新、获取）

        /// <summary>
        /// 更新表中对应的键的值ssValue
        /// </summary>
        /// <param name="key">键名称</param>
        /// <param name="value">新键值</param>
        public static void UpdateSysValue(string key, string value)
        {
            // Every failure, including a missing connection, is logged and swallowed, so the
            // caller gets no signal that the value was not stored.
            try
            {
                string sql = string.Empty;
                DbHelper dbhelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.LocalMcSqlServer);
                if (dbhelper == null)
                {
                    LoggingService<BaseDataHelper>.Error("更新SysKeyValue表中对应键的值失败：获取本地数据连接失败！");
                    return;
                }
                dbhelper.CommandType = CommandType.Text;
                dbhelper.ClearParameter();

                // Works as an upsert: an existing key is updated, otherwise a row is inserted.
                // ExistsKey also returns false on its own errors, which sends such a key down the
                // insert path.
                if (ExistsKey(key))
                {
                    sql = "update SysKeyValue set ssValue = @ssValue where ssKey = @ssKey ";
                }
                else
                {
                    sql = "insert into SysKeyValue(ssKey,ssValue) values(@ssKey,@ssValue)";
                }
                // Command text and parameters are set only after ExistsKey has returned, so if the
                // factory hands back the same helper, the count query it prepared does not mix
                // with this command.
                dbhelper.CommandText = sql;
                dbhelper.AddParameter("@ssKey", key);
                dbhelper.AddParameter("@ssValue", value);
                dbhelper.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                LoggingService<BaseDataHelper>.Error("更新SysKeyValue表中对应键的值失败：" + ex.Message, ex);
            }
        }

        /// <summary>
        /// 获取表中对应键的值ssValue
        /// </summary>
        /// <param name="key">键名称</param>
        /// <returns>键值</returns>
        public static string GetSysValue(string key)
        {
            // Returns the raw ssValue text. A missing key, a null value, no connection and any
            // exception all give the empty string, so callers cannot tell these cases apart; the
            // typed overloads use ExistsKey to separate a missing key.
            try
            {
                DbHelper dbhelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.LocalMcSqlServer);
                if (dbhelper == null)
                {
                    LoggingService<BaseDataHelper>.Error("获取SysKeyValue表中对应键的值失败：获取本地数据连接失败！");
                    return string.Empty;
                }
                dbhelper.CommandType = CommandType.Text;
                dbhelper.ClearParameter();

                // There is no order by, so when several rows share a key, the database decides
                // which row top 1 returns.
                string sql = "select top 1 ssValue from SysKeyValue where ssKey = @ssKey";
                dbhelper.CommandText = sql;
                dbhelper.AddParameter("@ssKey", key);
                object result = dbhelper.ToScalar();
                // Both a null result and DBNull become the empty string.
                if (result == null || result == DBNull.Value)
                {
                    return string.Empty;
                }
                else
                {
                    return result.ToString();
                }
            }
            catch (Exception ex)
            {
                LoggingService<BaseDataHelper>.Error("获取SysKeyValue表中对应键的值失败：" + ex.Message, ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// 获取表中对应键的值ssValue
        /// </summary>
        /// <param name="key">键名称</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns></returns>
        public static string GetSysValue(string key, string defaultValue)
        {
            // Makes two round trips, ExistsKey and then the read. An existing key whose value is
            // empty or null still yields defaultValue; for example, a stored '' with default 'x'
            // returns 'x'.
            if (ExistsKey(key))
            {
                string result = GetSysValue(key);
                if (string.IsNullOrEmpty(result))
                {
                    return defaultValue;
                }
                else
                {
                    return result;
                }
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// 获取表中对应键的值ssValue
        /// </summary>
        /// <param name="key">键名称</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns></returns>
        public static int GetSysValue(string key, int defaultValue)
        {
            // The text must parse as a whole int: '12' gives 12, while '12.5' or 'abc' gives
            // defaultValue. TryParse sets parsedValue to 0 on failure, which is why the else
            // branch returns defaultValue instead.
            if (ExistsKey(key))
            {
                string result = GetSysValue(key);
                int parsedValue = defaultValue;
                if (int.TryParse(result, out parsedValue))
                {
                    return parsedValue;
                }
                else
                {
                    return defaultValue;
                }
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// 获取表中对应键的值ssValue
        /// </summary>
        /// <param name="key">键名称</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns></returns>
        public static bool GetSysValue(string key, bool defaultValue)
        {
            if (ExistsKey(key))
            {
                string result = GetSysValue(key);
                bool parsedValue = defaultValue;
                // bool.TryParse accepts only 'True' or 'False', in any letter case, so a stored
                // '1' or 'yes' yields defaultValue.
                if (bool.TryParse(result, out parsedValue))
                {
                    return parsedValue;
                }
                else
                {
                    return defaultValue;
                }
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// 获取表中对应键的值ssValue
        /// </summary>
        /// <param name="key">键名称</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns></returns>
        public static float GetSysValue(string key, float defaultValue)
        {
            if (ExistsKey(key))
            {
                string result = GetSysValue(key);
                float parsedValue = defaultValue;
                // float.TryParse uses the current culture, so the stored decimal separator must
                // match the machine's culture to parse as intended.
                if (float.TryParse(result, out parsedValue))
                {
                    return parsedValue;
                }
                else
                {
                    return defaultValue;
                }
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// 获取表中对应键的值ssValue
        /// </summary>
        /// <param name="key">键名称</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns></returns>
        public static double GetSysValue(string key, double defaultValue)
        {
            if (ExistsKey(key))
            {
                string result = GetSysValue(key);
                double parsedValue = defaultValue;
                // Follows the same rules as the float overload at double precision: '3.14' returns
                // 3.14, and unparsable text returns defaultValue.
                if (double.TryParse(result, out parsedValue))
                {
                    return parsedValue;
                }
                else
                {
                    return defaultValue;
                }
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// 获取键对应的备注值ssRemark
        /// </summary>
        /// <param name="key">键名称</param>
        /// <returns></returns>
        public static string GetSysRemark(string key)
        {
            // Mirrors GetSysValue(key) but reads ssRemark. Every failure or missing value becomes
            // the empty string.
            try
            {
                DbHelper dbhelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.LocalMcSqlServer);
                if (dbhelper == null)
                {
                    LoggingService<BaseDataHelper>.Error("获取SysKeyValue表中对应键的备注失败：获取本地数据连接失败！");
                    return string.Empty;
                }
                dbhelper.CommandType = CommandType.Text;
                dbhelper.ClearParameter();

                // As with the value query, top 1 without order by leaves the choice among
                // duplicate keys to the database.
                string sql = "select top 1 ssRemark from SysKeyValue where ssKey = @ssKey";
                dbhelper.CommandText = sql;
                dbhelper.AddParameter("@ssKey", key);
                object result = dbhelper.ToScalar();
                if (result == null || result == DBNull.Value)
                {
                    return string.Empty;
                }
                else
                {
                    return result.ToString();
                }
            }
            catch (Exception ex)
            {
                LoggingService<BaseDataHelper>.Error("获取SysKeyValue表中对应键的备注失败：" + ex.Message, ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// 获取键对应的备注值ssRemark
        /// </summary>
        /// <param name="key">键名称</param>
        /// <param name="defaultValue">备注值</param>
        /// <returns></returns>
        public static string GetSysRemark(string key, string defaultValue)
        {
            // Falls back to defaultValue both when the key is absent and when its remark is null
            // or empty.
            if (ExistsKey(key))
            {
                string result = GetSysRemark(key);
                if (string.IsNullOrEmpty(result))
                {
                    return defaultValue;
                }
                else
                {
                    return result;
                }
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// 确认某一键是否有对应值
        /// </summary>
        /// <param name="key">键名称</param>
        /// <returns>true:存在且有值;false:不存在或无值</returns>
        public static bool ExistsKey(string key)
        {
            // Returns true as soon as a row with the key exists, whatever its ssValue, so a key
            // stored with a null value still counts. No connection or any exception gives false.
            try
            {
                DbHelper dbhelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.LocalMcSqlServer);
                if (dbhelper == null)
                {
                    LoggingService<BaseDataHelper>.Error("获取SysKeyValue表中对应键的值失败：获取本地数据连接失败！");
                    return false;
                }
                dbhelper.CommandType = CommandType.Text;
                dbhelper.ClearParameter();

                string sql = "select count(1) from SysKeyValue where ssKey = @ssKey";
                dbhelper.CommandText = sql;
                dbhelper.AddParameter("@ssKey", key);
                object result = dbhelper.ToScalar();
                // count(1) comes back as a boxed number, and Convert.ToInt32 accepts whichever
                // integer type the provider returns.
                if (result != null && result != DBNull.Value && Convert.ToInt32(result) > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                LoggingService<BaseDataHelper>.Error("获取SysKeyValue表中对应键的值失败：" + ex.Message, ex);
                return false;
            }
        }

        #endregion

        #region SysLog表日志记录

        /// <summary>
        /// 向表SysLog中写入数据
        /// </summary>
        public static void DBLog(int shiftId, string shiftName, int classId, string className, string userGUId, string userName, string formGUID, string formText, string functionGUID, string functionText, string performResult, string worktype, string operdest, string remark)
        {
            // This is the only overload that writes to SysLog; every other DBLog ends here. Errors
            // are logged and not rethrown, so a failed log entry never interrupts the caller.
            try
            {
                DbHelper dbhelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.LocalMcSqlServer);
                if (dbhelper == null)
                {
                    LoggingService<BaseDataHelper>.Error("获取本地数据连接失败...");
                    return;
                }
                dbhelper.ClearParameter();
                dbhelper.CommandType = CommandType.Text;
                string sql = @"INSERT INTO SysLog(GUID,ShiftID,ShiftName,ClassID,ClassName,UserGUID,UserName,FormGUID,FormText,FunctionGUID,FunctionText,PerformResult,WorkType,OperDest,Remark,RecordTime,IsUpFlag) 
                              VALUES(@GUID,@ShiftID,@ShiftName,@ClassID,@ClassName,@UserGUID,@UserName,@FormGUID,@FormText,@FunctionGUID,@FunctionText,@PerformResult,@WorkType,@OperDest,@Remark,@RecordTime,@IsUpFlag)";
                dbhelper.CommandText = sql;
                // Each record gets a freshly generated GUID, stored as an upper-case string.
                dbhelper.AddParameter("@GUID", Guid.NewGuid().ToString().ToUpper());
                dbhelper.AddParameter("@ShiftName", shiftName);
                dbhelper.AddParameter("@ShiftID", shiftId);
                dbhelper.AddParameter("@ClassID", classId);
                dbhelper.AddParameter("@ClassName", className);
                dbhelper.AddParameter("@UserGUID", userGUId);
                dbhelper.AddParameter("@UserName", userName);
                dbhelper.AddParameter("@FormGUID", formGUID);
                dbhelper.AddParameter("@FormText", formText);
                dbhelper.AddParameter("@FunctionGUID", functionGUID);
                dbhelper.AddParameter("@FunctionText", functionText);
                dbhelper.AddParameter("@PerformResult", performResult);
                dbhelper.AddParameter("@WorkType", worktype);
                dbhelper.AddParameter("@OperDest", operdest);
                dbhelper.AddParameter("@Remark", remark);
                // RecordTime is this machine's local clock at insert time, not a value the caller
                // supplies.
                dbhelper.AddParameter("@RecordTime", DateTime.Now);
                // Every new row starts with IsUpFlag set to 0.
                dbhelper.AddParameter("@IsUpFlag", 0);
                dbhelper.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                LoggingService<BaseDataHelper>.Error("数据库日志记录异常：" + ex.Message, ex);
            }
        }

        /// <summary>
        /// 向表SysLog中写入数据
        /// </summary>
        /// <param name="shiftId">班次ID</param>
        /// <param name="shiftName">班次名称</param>
        /// <param name="classId">班组ID</param>
        /// <param name="className">班组名称</param>
        /// <param name="formGUID">业务窗体GUID</param>
        /// <param name="formText">业务窗体名称</param>
        /// <param name="functionGUID">功能GUID</param>
        /// <param name="functionText">功能名称</param>
        /// <param name="performResult">执行结果</param>
        /// <param name="worktype">日志类型</param>
        /// <param name="operdest">操作描述</param>
        /// <param name="remark">扩展说明</param>
        public static void DBLog(int shiftId, string shiftName, int classId, string className, string formGUID, string formText, string functionGUID, string functionText, string performResult, string worktype, string operdest, string remark)
        {
            // Same as the full overload, with the user GUID and name taken from UserInfo.Instance
            // at call time.
            DBLog(shiftId, shiftName, classId, className, UserInfo.Instance.UserGUID, UserInfo.Instance.UserName, formGUID, formText, functionGUID, functionText, performResult, worktype, operdest, remark);
        }

        /// <summary>
        /// 向表SysLog中写入数据
        /// </summary>
        /// <param name="shiftId">班次ID</param>
        /// <param name="shiftName">班次名称</param>
        /// <param name="classId">班组ID</param>
        /// <param name="className">班组名称</param>
        /// <param name="formGUID">业务窗体GUID</param>
        /// <param name="formText">业务窗体名称</param>
        /// <param name="functionGUID">功能GUID</param>
        /// <param name="functionText">功能名称</param>
        /// <param name="performResult">执行结果</param>
        public static void DBLog(int shiftId, string shiftName, int classId, string className, string formGUID, string formText, string functionGUID, string functionText, string performResult)
        {
            // Reuses formText as the work type and functionText as the operation description, with
            // an empty remark. For example, formText 'Recipe' and functionText 'Save' store
            // WorkType 'Recipe' and OperDest 'Save'.
            DBLog(shiftId, shiftName, classId, className, UserInfo.Instance.UserGUID, UserInfo.Instance.UserName, formGUID, formText, functionGUID, functionText, performResult, formText, functionText, string.Empty);
        }

        /// <summary>
        /// 向表SysLog中写入数据
        /// </summary>
        /// <param name="formGUID">业务窗体GUID</param>
        /// <param name="formText">业务窗体名称</param>
        /// <param name="functionGUID">功能GUID</param>
        /// <param name="functionText">功能名称</param>
        /// <param name="performResult">执行结果</param>
        /// <param name="worktype">日志类型</param>
        /// <param name="operdest">操作描述</param>
        /// <param name="remark">扩展说明</param>
        public static void DBLog(string formGUID, string formText, string functionGUID, string functionText, string performResult, string worktype, string operdest, string remark)
        {
            // Shift ID, shift name and class name come from SysKeyValue under the PlanLog.Current
            // keys, costing up to six queries (ExistsKey plus a read per key) before the insert.
            // Missing or unparsable entries give shift 0 and empty names, while the class ID comes
            // from UserInfo instead.
            int shiftId = BaseDataHelper.GetSysValue("PlanLog.CurrentShiftID", 0);
            string shiftName = BaseDataHelper.GetSysValue("PlanLog.CurrentShiftName", string.Empty);
            int classId = UserInfo.Instance.ClassID;
            string className = BaseDataHelper.GetSysValue("PlanLog.CurrentClassName", string.Empty);

            DBLog(shiftId, shiftName, classId, className, UserInfo.Instance.UserGUID, UserInfo.Instance.UserName, formGUID, formText, functionGUID, functionText, performResult, worktype, operdest, remark);
        }

        /// <summary>
        /// 向表SysLog中写入数据
        /// </summary>
        /// <param name="formGUID">业务窗体GUID</param>
        /// <param name="formText">业务窗体名称</param>
        /// <param name="functionGUID">功能GUID</param>
        /// <param name="functionText">功能名称</param>
        /// <param name="performResult">执行结果</param>
        /// <param name="worktype">日志类型</param>
        public static void DBLog(string formGUID, string formText, string functionGUID, string functionText, string performResult, string worktype)
        {
            // The operation description and remark default to formText and functionText.
            DBLog(formGUID, formText, functionGUID, functionText, performResult, worktype, formText, functionText);
        }

        /// <summary>
        /// 向表SysLog中写入数据
        /// </summary>
        /// <param name="formGUID">业务窗体GUID</param>
        /// <param name="formText">业务窗体名称</param>
        /// <param name="functionGUID">功能GUID</param>
        /// <param name="functionText">功能名称</param>
        public static void DBLog(string formGUID, string formText, string functionGUID, string functionText)
        {
            // Result and work type default to formText and functionText, which then flow on as
            // description and remark. For example, DBLog(g, 'Form', f, 'Func') stores
            // PerformResult 'Form', WorkType 'Func', OperDest 'Form' and Remark 'Func'.
            DBLog(formGUID, formText, functionGUID, functionText, formText, functionText);
        }

        /// <summary>
        /// 向表SysLog中写入数据
        /// </summary>
        /// <param name="operateType">操作类型</param>
        /// <param name="caption">操作标题</param>
        /// <param name="content">操作内容</param>
        public static void DBLog(string operateType, string caption, string content)
        {
            // Used for free-form entries: form, function and result are empty, and operateType,
            // caption and content fill WorkType, OperDest and Remark. Shift and user data are
            // still filled in by the chained overload.
            DBLog(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, operateType, caption, content);
        }

        #endregion

        #region 功能进程连接数据库

        /// <summary>
        /// 根据表名和guid 查询 某一条数据
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="guid"></param>
        /// <returns></returns>
        public static DataRow GetDataRowByTableAndGUID(string tableName, string guid)
        {
            // Looks up one row by its ID column in the named table and returns it, or null when no
            // row matches. The returned row stays attached to the DataTable the query produced.
            DbHelper dbhelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.LocalMcSqlServer);
            if (dbhelper == null)
            {
                LoggingService<BaseDataHelper>.Error("获取数据连接失败，请检查数据库连接字符串是否正确!");
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }
            //获取对应表的记录
            string strSQL = @"SELECT * FROM {0} WHERE ID = @ID";
            // The table name is written into the statement text, while the ID value is passed as a
            // parameter.
            strSQL = string.Format(strSQL, tableName);

            dbhelper.ClearParameter();
            dbhelper.CommandType = CommandType.Text;
            dbhelper.CommandText = strSQL;
            dbhelper.AddParameter("@ID", guid);
            DataTable dt = dbhelper.ToDataTable();
            if (dt != null && dt.Rows.Count > 0)
            {
                // Only the first row is returned, even if several rows share the ID.
                return dt.Rows[0];
            }
            return null;
        }
        
        /// <summary>
        /// 复制DataTable表
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static DataTable CloneDataTable(DataTable dt)
        {
            // Copies column names, types and values into a new unnamed table. Keys, constraints
            // and column expressions are not carried over, and every copied row is added as a new
            // row.
            DataTable tableCopy = new DataTable();

            // A table with columns but no rows gives an empty table with the same columns; a null
            // argument fails at dt.Columns.
            foreach (DataColumn dc in dt.Columns)
            {
                tableCopy.Columns.Add(dc.ColumnName, dc.DataType);
            }
            foreach (DataRow dr in dt.Rows)
            {
                DataRow drNew = tableCopy.NewRow();
                foreach (DataColumn dc in dt.Columns)
                {
                    drNew[dc.ColumnName] = dr[dc.ColumnName];
                }
                tableCopy.Rows.Add(drNew);
            }

            return tableCopy;
        }

        /// <summary>
        /// 根据表名获取DataTable数据
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public static DataTable GetTableSchemaByName(string tableName)
        {
            DbHelper dbhelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.LocalMcSqlServer);
            if (dbhelper == null)
            {
                LoggingService<BaseDataHelper>.Error("获取数据连接失败，请检查数据库连接字符串是否正确!");
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            // The condition 1 = 2 is never true, so the result has the table's columns and no
            // rows, serving as an empty template of its structure.
            string sql = "select * from {0} where 1 = 2";
            sql = string.Format(sql, tableName);

            DataTable dt = dbhelper.GetDataTableBySql(sql);
            return dt;
        }

        #endregion
        /// <summary>
        /// 初始化Grid的右键菜单
        /// </summary>
        /// <returns></returns>
        public static ContextMenuStrip InitGridViewContextMenu()
        {
            // Builds a new menu on each call, with insert, delete, move-up and move-down items.
            // Each item acts on whichever DataGridView the menu was opened on, so one menu can
            // serve several grids.
            System.Windows.Forms.ContextMenuStrip mixingMenu = new System.Windows.Forms.ContextMenuStrip();
            mixingMenu.ResumeLayout(false);
            ToolStripMenuItem insertItem = new System.Windows.Forms.ToolStripMenuItem();
            ToolStripMenuItem deleteItem = new System.Windows.Forms.ToolStripMenuItem();
            ToolStripMenuItem moveUpItem = new System.Windows.Forms.ToolStripMenuItem();
            ToolStripMenuItem moveDownItem = new System.Windows.Forms.ToolStripMenuItem();
            // 
            // toolStripMenuItem1
            // 
            insertItem.Name = "ToolStripMenuItem1";
            insertItem.Size = new System.Drawing.Size(98, 22);
            // Item captions come from the resource service and are passed through
            // StringParser.Parse before display.
            insertItem.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_Feeding_Technical_PmtRecipe_InitFormAction_ContextMenu_Insert"));
            insertItem.Click += delegate(object sender, EventArgs e)
            {
                // SourceControl is the control the menu was opened on; if it is not a
                // DataGridView, the click does nothing.
                DataGridView currDataGridView = ((ContextMenuStrip)(((ToolStripItem)sender).Owner)).SourceControl as DataGridView;
                if (currDataGridView != null)
                {
                    //先保存当前表的状态
                    DataTable oldTable = DataProcessor.GetDataTableFromGridView(currDataGridView);

                    //取消控件的绑定事件
                    if (UndoRedoService.DicControlEventHandler.ContainsKey(currDataGridView))
                    {
                        // Detaches the handler stored for this grid in
                        // UndoRedoService.DicControlEventHandler, so it does not run for each cell
                        // the row operation writes. The whole change is recorded once below
                        // instead.
                        currDataGridView.CellValueChanged -= UndoRedoService.DicControlEventHandler[currDataGridView].DataGridView_CellValueChanged;
                    }

                    // Needs a selected row, because InsertGridViewRow reads SelectedRows[0].
                    InsertGridViewRow(currDataGridView);

                    //再获取当前表格状态
                    DataTable newTable = DataProcessor.GetDataTableFromGridView(currDataGridView);

                    //记录操作历史
                    OperationCommand currentCommand = new OperationCommand(currDataGridView, newTable, oldTable);

                    // Full before and after snapshots of the grid go into a single
                    // OperationCommand on the undo stack, passed as grid, new table, old table.
                    UndoRedoService.UndoStack.Push(currentCommand);

                    //重新绑定控件值改变的绑定事件
                    if (UndoRedoService.DicControlEventHandler.ContainsKey(currDataGridView))
                    {
                        // Reattached only after both snapshots and the push, so later user edits
                        // reach the handler again.
                        currDataGridView.CellValueChanged += UndoRedoService.DicControlEventHandler[currDataGridView].DataGridView_CellValueChanged;
                    }
                }
            };
            // 
            // toolStripMenuItem2
            // 
            deleteItem.Name = "ToolStripMenuItem2";
            deleteItem.Size = new System.Drawing.Size(98, 22);
            deleteItem.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_Feeding_Technical_PmtRecipe_InitFormAction_ContextMenu_Delete"));
            // Follows the same sequence as the insert item (snapshot, detach, operate, snapshot,
            // push, reattach), with DeleteGridViewRow as the operation.
            deleteItem.Click += delegate(object sender, EventArgs e)
            {
                DataGridView currDataGridView = ((ContextMenuStrip)(((ToolStripItem)sender).Owner)).SourceControl as DataGridView;
                if (currDataGridView != null)
                {
                    //先保存当前表的状态
                    DataTable oldTable = DataProcessor.GetDataTableFromGridView(currDataGridView);


                    //取消控件的绑定事件
                    if (UndoRedoService.DicControlEventHandler.ContainsKey(currDataGridView))
                    {
                        currDataGridView.CellValueChanged -= UndoRedoService.DicControlEventHandler[currDataGridView].DataGridView_CellValueChanged;
                    }

                    DeleteGridViewRow(currDataGridView);

                    //再获取当前表格状态
                    DataTable newTable = DataProcessor.GetDataTableFromGridView(currDataGridView);

                    //记录操作历史
                    OperationCommand currentCommand = new OperationCommand(currDataGridView, newTable, oldTable);
                    UndoRedoService.UndoStack.Push(currentCommand);


                    //重新绑定控件的数据更改事件
                    if (UndoRedoService.DicControlEventHandler.ContainsKey(currDataGridView))
                    {
                        currDataGridView.CellValueChanged += UndoRedoService.DicControlEventHandler[currDataGridView].DataGridView_CellValueChanged;
                    }
                }
            };
            // 
            // toolStripMenuItem3
            // 
            moveUpItem.Name = "ToolStripMenuItem3";
            moveUpItem.Size = new System.Drawing.Size(98, 22);
            moveUpItem.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_Feeding_Technical_PmtRecipe_InitFormAction_ContextMenu_MoveUp"));
            // Follows the same undo-recording sequence as the insert item, with MoveUpGridViewRow
            // as the operation.
            moveUpItem.Click += delegate(object sender, EventArgs e)
            {
                DataGridView currDataGridView = ((ContextMenuStrip)(((ToolStripItem)sender).Owner)).SourceControl as DataGridView;
                if (currDataGridView != null)
                {
                    //先保存当前表的状态
                    DataTable oldTable = DataProcessor.GetDataTableFromGridView(currDataGridView);

                    //取消控件的绑定事件
                    if (UndoRedoService.DicControlEventHandler.ContainsKey(currDataGridView))
                    {
                        currDataGridView.CellValueChanged -= UndoRedoService.DicControlEventHandler[currDataGridView].DataGridView_CellValueChanged;
                    }

                    MoveUpGridViewRow(currDataGridView);

                    //再获取当前表格状态
                    DataTable newTable = DataProcessor.GetDataTableFromGridView(currDataGridView);

                    //记录操作历史
                    OperationCommand currentCommand = new OperationCommand(currDataGridView, newTable, oldTable);

                    UndoRedoService.UndoStack.Push(currentCommand);

                    //重新绑定控件的数据更改事件
                    if (UndoRedoService.DicControlEventHandler.ContainsKey(currDataGridView))
                    {
                        currDataGridView.CellValueChanged += UndoRedoService.DicControlEventHandler[currDataGridView].DataGridView_CellValueChanged;
                    }
                }
            };
            // 
            // toolStripMenuItem4
            // 
            moveDownItem.Name = "ToolStripMenuItem4";
            moveDownItem.Size = new System.Drawing.Size(98, 22);
            moveDownItem.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_Feeding_Technical_PmtRecipe_InitFormAction_ContextMenu_MoveDown"));
            // Follows the same undo-recording sequence as the insert item, with
            // MoveDownGridViewRow as the operation.
            moveDownItem.Click += delegate(object sender, EventArgs e)
            {
                DataGridView currDataGridView = ((ContextMenuStrip)(((ToolStripItem)sender).Owner)).SourceControl as DataGridView;
                if (currDataGridView != null)
                {
                    //先保存当前表的状态
                    DataTable oldTable = DataProcessor.GetDataTableFromGridView(currDataGridView);

                    //取消控件的绑定事件
                    if (UndoRedoService.DicControlEventHandler.ContainsKey(currDataGridView))
                    {
                        currDataGridView.CellValueChanged -= UndoRedoService.DicControlEventHandler[currDataGridView].DataGridView_CellValueChanged;
                    }

                    MoveDownGridViewRow(currDataGridView);

                    //再获取当前表格状态
                    DataTable newTable = DataProcessor.GetDataTableFromGridView(currDataGridView);

                    //记录操作历史
                    OperationCommand currentCommand = new OperationCommand(currDataGridView, newTable, oldTable);

                    UndoRedoService.UndoStack.Push(currentCommand);

                    //重新绑定控件的数据更改事件
                    if (UndoRedoService.DicControlEventHandler.ContainsKey(currDataGridView))
                    {
                        currDataGridView.CellValueChanged += UndoRedoService.DicControlEventHandler[currDataGridView].DataGridView_CellValueChanged;
                    }
                }
            };

            // The order of this array is the order in which the items appear in the menu.
            mixingMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { insertItem, deleteItem, moveUpItem, moveDownItem });
            mixingMenu.Name = "MixingMenu";

            return mixingMenu;
        }
        #region GridView基础操作
        /// <summary>
        /// 删除行
        /// </summary>
        /// <param name="grid">删除行插入</param>
        private static void DeleteGridViewRow(DataGridView grid)
        {
            // Does not remove a row: it blanks the selected row and sorts it to the bottom, so the
            // row count stays the same. With five rows numbered 1 to 5 and index 2 selected,
            // indexes 2 to 4 get 2, 3 and 4. Index 2 is then blanked and set to 5, and sorting
            // yields old rows 0, 1, 3, 4 followed by the blank row.
            DataGridViewRow dr = grid.SelectedRows[0];
            // Column 0 holds the sequence number. From the selected row down, each row gets its
            // own index, one less than its 1-based position, which closes the gap.
            for (int i = dr.Index; i < grid.Rows.Count; i++)
            {
                grid.Rows[i].Cells[0].Value = i;//序号编排

            }
            // Starts at column 1 so the sequence cell is kept; every other cell becomes DBNull.
            for (int i = 1; i < grid.ColumnCount; i++)
            {
                grid.Rows[dr.Index].Cells[i].Value = DBNull.Value;
            }
            // Using the row count as its number sorts it after all other rows, whose numbers are
            // now at most Count - 1.
            grid.Rows[dr.Index].Cells[0].Value = grid.Rows.Count;//序号排放到最下
            ResetGridViewSort(grid);
        }

        /// <summary>
        /// 插入行  从倒数第二行开始插入
        /// </summary>
        /// <param name="grid">要插入行的GridView控件</param>
        private static void InsertGridViewRow(DataGridView grid)
        {
            // Inserts by recycling the last row: its cells are cleared and it is renumbered to
            // sort into the selected position, so the old last row's data is lost and the row
            // count is unchanged. It assumes column 0 holds 1..n in display order, as
            // ResetGridViewSort leaves it.
            DataGridViewRow dr = grid.SelectedRows[0];//当前选中行
            // The anchor is the row above the selection, or row 0 when the first row is selected.
            // The blank row therefore lands at index 1 whether index 0 or index 1 was selected.
            if (dr.Index > 0)
            {
                dr = grid.Rows[dr.Index - 1];
            }
            // Rows below the anchor move down one place, with index i getting i + 2 instead of i +
            // 1. With five rows and index 2 selected, the anchor is 1 and indexes 2 to 4 get 4, 5
            // and 6. Index 4 is then blanked and set to 3, and sorting gives old rows 0, 1, the
            // blank row, then old rows 2 and 3.
            for (int i = dr.Index + 1; i < grid.Rows.Count; i++)
            {
                grid.Rows[i].Cells[0].Value = i + 2;//设置序号,从最后一行插入新行开始排列
            }
            for (int i = 1; i < grid.ColumnCount; i++)
            {
                // Clears every cell except the sequence cell of the last row, which becomes the
                // inserted row.
                grid.Rows[grid.Rows.Count - 1].Cells[i].Value = DBNull.Value;
            }
            // Anchor index + 2 places the blank row directly after the anchor, in the number left
            // free by the loop above.
            grid.Rows[grid.Rows.Count - 1].Cells[0].Value = dr.Index + 2;//添加至倒数第二排
            ResetGridViewSort(grid);
        }

        /// <summary>
        /// 下移行
        /// </summary>
        /// <param name="grid"></param>
        private static void MoveDownGridViewRow(DataGridView grid)
        {
            // Swaps the selected row with the one below by exchanging their numbers: index k gets
            // k + 2 and index k + 1 gets k + 1. For example, k = 1 gives 3 and 2, so sorting
            // reverses the pair.
            DataGridViewRow dr = grid.SelectedRows[0];//当前选中行
            // The last row has nothing below it, so nothing changes and no sort runs.
            if (dr.Index == grid.Rows.Count - 1)
            {
                return;
            }
            else
            {
                grid.Rows[dr.Index].Cells[0].Value = dr.Index + 2;//设置序号,从循环行开始排列
                grid.Rows[dr.Index + 1].Cells[0].Value = dr.Index + 1;

                ResetGridViewSort(grid);
            }
        }

        /// <summary>
        /// 上移行
        /// </summary>
        /// <param name="grid"></param>
        private static void MoveUpGridViewRow(DataGridView grid)
        {
            // Mirror of MoveDown: index k gets k and index k - 1 gets k + 1, so k = 2 gives 2 and
            // 3 and the pair swaps on sort. A selected first row stays where it is.
            DataGridViewRow dr = grid.SelectedRows[0];//当前选中行
            if (dr.Index == 0)
            {
                return;
            }
            else
            {
                grid.Rows[dr.Index].Cells[0].Value = dr.Index;//设置序号,从循环行开始排列
                grid.Rows[dr.Index - 1].Cells[0].Value = dr.Index + 1;
                ResetGridViewSort(grid);
            }
        }

        /// <summary>
        /// 重新设置Grid排序列
        /// </summary>
        /// <param name="grid"></param>
        private static void ResetGridViewSort(DataGridView grid)
        {
            // Sorts ascending on column 0, then rewrites that column as 1..n in the new display
            // order, keeping the numbers contiguous after every operation. After the sort, each
            // row's Index equals i, so row i gets i + 1.
            grid.Sort(grid.Columns[0], System.ComponentModel.ListSortDirection.Ascending);
            for (int i = 0; i < grid.Rows.Count; i++)
            {
                grid.Rows[i].Cells[0].Value = grid.Rows[i].Index + 1;
            }
            grid.AutoScrollOffset = new System.Drawing.Point(0, 0);
        }
        #endregion
    }
}
