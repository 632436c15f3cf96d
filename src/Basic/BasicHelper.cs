/*
 * Static data-access helpers for the weighing module's base tables: metering units (BasUnit), the
 * equipment and its linked units (BasEquip, BasEquipUnit), rubber types, tyre parts, rubber specs,
 * material kinds and subkinds, materials, and the big-bag and jar seal tables (SytBig, SytJar).
 * Most methods get the Busy DbHelper from DataSourceFactory, run one SQL statement and turn the
 * scalar or table into a bool, string, DataRow, DataTable or entity. The existence checks share
 * one shape: a count query whose scalar is parsed as an int and compared with zero. The
 * ForSelect-style queries put a placeholder row holding LanguageHelper.PleaseSelect ahead of the
 * real rows, for binding to selection controls. Equipment configuration is built once into a
 * static field by the BasEquip property and is rebuilt only after RefreshBasEquip clears it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ICSharpCode.Core;
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;

namespace Zenrolor.Action.ChemicalWeighing.Basic
{
    /// <summary>
    /// 基础技术类。
    /// </summary>
    public class BasicHelper
    {
        /// <summary>
        /// Cache behind the BasEquip property. It is null until the first successful build and is
        /// set back to null by RefreshBasEquip. While it stays null, for example when BasEquip has
        /// no row, every read of the property queries the database again.
        /// </summary>
        private static BasEquip _BasEquip;    //计量单元配置

        #region 计量单元

        #region 校验

        /// <summary>
        /// 验证计量单元编码是否已存在。
        /// </summary>
        /// <param name="unitNum">计量单元编码。</param>
        /// <returns>存在为真，不存在为假。</returns>
        public static bool IsExistsUnitNum(string unitNum)
        {
            // 定义Sql语句。
            DbHelper database = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            // A null DbHelper is treated as a connection failure. The exception carries
            // LanguageHelper.DataBaseConnectError, so callers get that message instead of a null
            // reference on the first database call below.
            if (database == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            // count(GUID) filters on UnitNum only and has no DeleteFlag condition, so a row with
            // any DeleteFlag value makes the code count as existing.
            string sql = "select count(GUID) from BasUnit where UnitNum=@UnitNum";
            // The parameter list is emptied first so that only @UnitNum is bound. Type and text
            // are then set on the same DbHelper that ToScalar runs.
            database.ClearParameter();
            database.CommandType = CommandType.Text;
            database.CommandText = sql;
            database.AddParameter("@UnitNum", unitNum);

            // 执行查询。
            object value = database.ToScalar();

            // 判断查询结果集是否为空或DBNull。
            if(!DataProcessor.IsNullOrEmpty(value))
            {
                int count = 0;
                // The scalar is converted to text and parsed, so any integer type the provider
                // returns for count works. Example: a scalar of 2 gives "2" and count 2, so the
                // method returns true. A scalar of 0 parses but fails count > 0.
                if (int.TryParse(value.ToString(), out count))
                {
                    if (count > 0)
                        return true;
                } 
            }

            // Reached for a null or empty scalar, a value that does not parse, or a count of zero.
            return false;
        }

        /// <summary>
        /// 验证计量称名称是否已存在。
        /// </summary>
        /// <param name="equipUnitName">计量单元名称。</param>
        /// <returns>存在为真，不存在为假。</returns>
        public static bool IsExistsEquipUnitName(string equipUnitName)
        {
            // 定义Sql语句。
            DbHelper database = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            // Same count-and-parse check as IsExistsUnitNum, keyed on EquipUnitName. Deleted rows
            // count as well, because there is no DeleteFlag filter.
            if (database == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            string sql = "select count(GUID) from BasUnit where EquipUnitName=@EquipUnitName";
            database.ClearParameter();
            database.CommandType = CommandType.Text;
            database.CommandText = sql;
            database.AddParameter("@EquipUnitName", equipUnitName);

            // 执行查询。
            object value = database.ToScalar();

            // 判断查询结果集是否为空或DBNull。
            if (!DataProcessor.IsNullOrEmpty(value))
            {
                // Reaching here needs a non-empty scalar, and count stays 0 unless TryParse
                // succeeds. Example: "3" returns true and "0" falls through to false.
                int count = 0;
                if (int.TryParse(value.ToString(), out count))
                {
                    if (count > 0)
                        return true;
                } 
            }

            return false;
        }

        #endregion

        #region 查询

        /// <summary>
        /// 查询计量单元数据DataRow对象。
        /// </summary>
        /// <param name="unitNum">计量单元编码。</param>
        /// <returns>计量单元数据DataRow对象。</returns>
        public static DataRow GetUnitDataRowByUnitNum(string unitNum)
        {
            // 定义Sql语句。
            DbHelper database = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            // The connection check comes before the lookup by UnitNum. The method returns the
            // first row of the result, or null when the table is null or empty.
            if (database == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            // There is no DeleteFlag filter and no ORDER BY. If several rows share a UnitNum, the
            // database decides which one comes first and is returned.
            string sql = "select * from BasUnit where UnitNum=@UnitNum";
            database.ClearParameter();
            database.CommandType = CommandType.Text;
            database.CommandText = sql;
            database.AddParameter("@UnitNum", unitNum);

            // 执行查询。
            DataTable dt = database.ToDataTable();
            // Both a null table and an empty table give null, which ConvertDataRowToBasUnit passes
            // through unchanged.
            if (dt != null && dt.Rows.Count > 0)
            {
                return dt.Rows[0];
            }

            return null;
        }

        /// <summary>
        /// 根据GUID获取计量单元实体对象。
        /// </summary>
        /// <param name="guid">GUID。</param>
        /// <returns>计量单元实体对象。</returns>
        public static BasUnit GetUnitEntityByGUID(string guid)
        {
            // The row is fetched through BaseDataHelper by table name and GUID, then mapped. A
            // GUID with no row gives a null entity because ConvertDataRowToBasUnit returns null
            // for a null row.
            DataRow dr = BaseDataHelper.GetDataRowByTableAndGUID("BasUnit", guid);
            return ConvertDataRowToBasUnit(dr);
        }

        /// <summary>
        /// 根据计量单元编码获取计量单元实体对象。
        /// </summary>
        /// <param name="unitNum">计量单元编码。</param>
        /// <returns>计量单元实体对象。</returns>
        public static BasUnit GetUnitEntityByUnitNum(string unitNum)
        {
            // Same mapping as GetUnitEntityByGUID, but the lookup is by UnitNum, so it inherits
            // the first-row choice of GetUnitDataRowByUnitNum.
            DataRow dr = BasicHelper.GetUnitDataRowByUnitNum(unitNum);
            return ConvertDataRowToBasUnit(dr);
        }

        /// <summary>
        /// 将DataRow转换为BasUnit。
        /// </summary>
        /// <param name="dr">数据行。</param>
        /// <returns>计量单元实体对象。</returns>
        private static BasUnit ConvertDataRowToBasUnit(DataRow dr)
        {
            // Null in gives null out. This lets both lookup methods hand a not-found row straight
            // back to their callers without an extra check.
            if (dr != null)
            {
                BasUnit entity = new BasUnit();
                // Each column is read through DataProcessor.RowValue with a per-column default
                // argument: string.Empty for the text fields, "0" for IsNeedJar, DataSource and
                // DeleteFlag, DateTime.Now for RecordTime, and the current UserInfo user name for
                // RecordUser.
                entity.GUID = DataProcessor.RowValue(dr, "GUID", string.Empty);
                entity.UnitNum = DataProcessor.RowValue(dr, "UnitNum", string.Empty);
                entity.EquipUnitName = DataProcessor.RowValue(dr, "EquipUnitName", string.Empty);
                entity.IsNeedJar = DataProcessor.RowValue(dr, "IsNeedJar", "0");
                entity.JarType = DataProcessor.RowValue(dr, "JarType", string.Empty);
                entity.FinishBatchType = DataProcessor.RowValue(dr, "FinishBatchType", string.Empty);
                entity.ProcessGroup = DataProcessor.RowValue(dr, "ProcessGroup", string.Empty);
                // The RecordTime default is evaluated on every conversion, so it is the time of
                // this call, not a fixed value.
                entity.RecordTime = DataProcessor.RowValue(dr, "RecordTime", DateTime.Now);
                entity.RecordUser = DataProcessor.RowValue(dr, "RecordUser", UserInfo.Instance.UserName);
                entity.DataSource = DataProcessor.RowValue(dr, "DataSource", "0");
                entity.DeleteFlag = DataProcessor.RowValue(dr, "DeleteFlag", "0");
                entity.Remark = DataProcessor.RowValue(dr, "Remark", string.Empty);

                return entity;
            }

            return null;
        }

        /// <summary>
        /// 查询全部计量单元数据表对象。
        /// </summary>
        /// <returns>计量单元数据表对象。</returns>
        public static DataTable GetAllUnitTable()
        {
            // 定义Sql语句。
            DbHelper database = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            // Connection check for the full unit list. Unlike the lookups above, this query needs
            // no parameters.
            if (database == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            // Only rows with DeleteFlag '0' are returned, sorted by UnitNum. The statement has no
            // parameters, so it goes through GetDataTableBySql and skips the ClearParameter,
            // CommandText and ToDataTable sequence.
            string sql = "select * from BasUnit where DeleteFlag = '0' order by UnitNum";

            // 执行查询。
            DataTable dt = database.GetDataTableBySql(sql);

            return dt;
        }

        /// <summary>
        /// 获取全部计量单元实体对象。
        /// </summary>
        /// <returns>计量单元实体列表。</returns>
        public static List<BasUnit> GetAllUnitEntity()
        {
            // The list is created before the query, so a null or empty table yields an empty list,
            // never null.
            List<BasUnit> returnLst = new List<BasUnit>();

            // 查询全部的计量单元。
            DataTable dt = GetAllUnitTable();
            // The guard covers both a null table and a table with no rows, and both lead to the
            // empty list.
            if (dt != null && dt.Rows.Count > 0)
            {
                BasUnit entity = null;
                // Rows are not mapped directly. Each row's GUID is looked up again through
                // GetUnitEntityByGUID, so N units cost N more queries. A GUID that the lookup
                // cannot find adds a null entry to the list.
                foreach (DataRow dr in dt.Rows)
                {
                    // 将Row转换为实体。
                    entity = GetUnitEntityByGUID(DataProcessor.RowValue(dr, "GUID", string.Empty));

                    // 添加到列表中
                    returnLst.Add(entity);
                }
            }

            return returnLst;
        }

        #endregion

        #endregion

        #region 计量单元配置

        #region 属性

        /// <summary>
        /// 获取计量称配置实体对象。
        /// </summary>
        public static BasEquip BasEquip
        {
            get
            {
                // Lazy build that runs only while the cache is empty. The equipment row comes from
                // GetBasEquip. If that row is null, nothing is cached and null is returned, so the
                // next read tries again.
                if (_BasEquip == null)
                {
                    DataRow dr = GetBasEquip();
                    if (dr != null)
                    {
                        // Only GUID, EquipCode, EquipType, EquipName and EquipIP are copied from
                        // the equipment row. The unit collections are filled from the link table
                        // below.
                        BasEquip equip = new BasEquip();
                        equip.GUID = DataProcessor.RowValue(dr, "GUID", string.Empty);
                        equip.EquipCode = DataProcessor.RowValue(dr, "EquipCode", string.Empty);
                        equip.EquipType = DataProcessor.RowValue(dr, "EquipType", string.Empty);
                        equip.EquipName = DataProcessor.RowValue(dr, "EquipName", string.Empty);
                        equip.EquipIP = DataProcessor.RowValue(dr, "EquipIP", string.Empty);

                        // 查询计量称单元数据。
                        DataTable dt = GetBasEquipUnitList();
                        // GetBasEquipUnitList returns every BasEquipUnit row, with no filter by
                        // this equipment's GUID. All linked units in that table are therefore
                        // attached to this single equipment object.
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            BasUnit unit = null;
                            foreach (DataRow row in dt.Rows)
                            {
                                string unitGUID = DataProcessor.RowValue(row, "UnitGUID", string.Empty);
                                // Each UnitGUID must resolve to a BasUnit row, because
                                // unit.UnitNum is read right after the lookup. The unit is then
                                // recorded three ways: as an entity in UnitList, as its UnitNum in
                                // StrUnitList, and under its UnitNum key in DicUnitList.
                                unit = GetUnitEntityByGUID(unitGUID);

                                equip.UnitList.Add(unit);
                                equip.StrUnitList.Add(unit.UnitNum);
                                equip.DicUnitList.Add(unit.UnitNum, unit);
                            }
                        }

                        // The field is assigned only after every unit is loaded. An exception
                        // while loading units leaves the cache empty, and the next read starts the
                        // whole build again.
                        _BasEquip = equip;
                    }
                }

                return _BasEquip;
            }
        }

        #endregion

        public static void RefreshBasEquip()
        {
            // Dropping the cached object makes the next BasEquip read query BasEquip, BasEquipUnit
            // and the linked BasUnit rows again. Until this is called, changes to those tables are
            // not seen through the property.
            _BasEquip = null;
        }

        #region 查询

        /// <summary>
        /// 查询BasEquip表行。
        /// </summary>
        /// <returns>配置数据行。</returns>
        public static DataRow GetBasEquip()
        {
            DbHelper database = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            if (database == null)
            {
                // This group of methods logs a fixed message through LoggingService before
                // throwing the localized connection error.
                LoggingService<BasicHelper>.Error("获取数据连接失败，请检查数据库连接字符串是否正确!!");
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            // top 1 with no ORDER BY takes whichever row the database returns first. The check
            // below also requires exactly one row, so an empty table gives null.
            string sql = "select top 1 * from BasEquip";

            // 查询BasEquip数据。
            DataTable dt = database.GetDataTableBySql(sql);
            if (dt != null && dt.Rows.Count == 1)
            {
                return dt.Rows[0];
            }

            return null;
        }

        /// <summary>
        /// 查询BasEquip表GUID。
        /// </summary>
        /// <returns>配置Guid。</returns>
        public static string GetBasEquipGUID()
        {
            // Reads only the GUID of the first BasEquip row, with the same unordered top 1 choice
            // as GetBasEquip.
            string cmdText = "select top 1 GUID from BasEquip";
            DbHelper db = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            if (db == null)
            {
                LoggingService<BasicHelper>.Error("获取数据连接失败，请检查数据库连接字符串是否正确!!");
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            db.ClearParameter();
            db.CommandType = CommandType.Text;
            db.CommandText = cmdText;

            // The result is cast with as. This gives null when no row comes back, and also
            // whenever the provider returns the GUID column as a type other than string.
            string returnGuid = db.ToScalar() as string;
            return returnGuid;
        }

        /// <summary>
        /// 查询计量称计量单元数据表对象。
        /// </summary>
        /// <returns>计量称计量单元数据表。</returns>
        public static DataTable GetBasEquipUnitList()
        {
            DbHelper database = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            if (database == null)
            {
                LoggingService<BasicHelper>.Error("获取数据连接失败，请检查数据库连接字符串是否正确!!");
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            // Reads the whole link table without a filter. The BasEquip property relies on its
            // UnitGUID column, and GetJarUnitByProcessGroup uses its UnitNum column.
            string sql = "select * from BasEquipUnit";

            // 执行查询。
            DataTable dt = database.GetDataTableBySql(sql);

            return dt;
        }

        /// <summary>
        /// 查询机台配置的需要称罐的计量单元。
        /// </summary>
        /// <param name="processGroups">	工艺分段(1:经护、2:过滤、4:胎面膜法、5:缓存、6:半成品停放、7:压延、8:压出、9:成型停放、10:再生胶)。</param>
        /// <returns>机台配置的需要称罐的计量单元。</returns>
        public static DataTable GetJarUnitByProcessGroup(string processGroups)
        {
            // 定义Sql语句。
            DbHelper database = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            // Connection check before the IN list is built. This method throws without logging.
            if (database == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            // 将逗号分隔的工艺分段逐个作为参数传入。
            string[] groups = (processGroups ?? string.Empty).Split(',');
            // Worked example: processGroups "1, '2',4" splits into "1", " '2'" and "4". Trim() and
            // then Trim('\'') turn these into 1, 2 and 4, which are bound as @ProcessGroup0,
            // @ProcessGroup1 and @ProcessGroup2. A null argument becomes one empty group, so only
            // ProcessGroup = '' matches.
            string[] paramNames = new string[groups.Length];
            // Parameters are cleared before the loop adds them. The command text is assigned only
            // after the loop, because the IN list is made from the generated parameter names.
            database.ClearParameter();
            for (int i = 0; i < groups.Length; i++)
            {
                paramNames[i] = "@ProcessGroup" + i;
                database.AddParameter(paramNames[i], groups[i].Trim().Trim('\''));
            }

            // Selects units with IsNeedJar '1', whose ProcessGroup is one of the given values and
            // whose UnitNum appears in BasEquipUnit. {0} becomes the comma-joined names, for
            // example "@ProcessGroup0,@ProcessGroup1", so the group values themselves never enter
            // the SQL text.
            string sql = "select * from BasUnit where IsNeedJar = '1' and ProcessGroup in ({0}) and UnitNum in (select UnitNum from BasEquipUnit)";
            sql = string.Format(sql, string.Join(",", paramNames));
            database.CommandType = CommandType.Text;
            database.CommandText = sql;

            // 执行查询。
            DataTable dt = database.ToDataTable();

            return dt;
        }

        #endregion

        #endregion

        #region 胶料类型

        #region 业务

        /// <summary>
        /// 获取胶料类型，用于DataGirdView.DataSource。
        /// </summary>
        /// <returns>胶料类型。</returns>
        public static DataTable GetRubTypeListForSelect()
        {
            // Builds a placeholder row (empty GUID, code '0', PleaseSelect text) joined by UNION
            // ALL to live BasRubType rows. The trailing ORDER BY sorts the whole union by
            // RubTypeCode as text, so the placeholder lands wherever '0' falls among the codes.
            DbHelper db = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            if (db == null)
            {
                LoggingService<BasicHelper>.Error("获取数据连接失败，请检查数据库连接字符串是否正确!");
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            // 获取Sql。
            string sql = @"SELECT '' AS GUID, '0' AS RubTypeCode, '{0}' AS RubTypeName
                              UNION ALL
                              SELECT GUID, RubTypeCode, RubTypeName FROM BasRubType WHERE DeleteFlag = '0' ORDER BY RubTypeCode";

            // string.Format writes the localized PleaseSelect text into a quoted SQL literal. Any
            // other brace in the statement would be read as format syntax, so the SQL may contain
            // only the {0} placeholder. The same applies to every Format call on SQL below.
            sql = string.Format(sql, LanguageHelper.PleaseSelect);

            // 执行查询。
            return db.GetDataTableBySql(sql);
        }

        /// <summary>
        /// 验证胶料类型编码是否已存在。
        /// </summary>
        /// <param name="rubTypeCode">胶料类型编码。</param>
        /// <returns>存在为真，不存在为假。</returns>
        public static bool IsExistsRubTypeCode(string rubTypeCode)
        {
            // Counts BasRubType rows with this RubTypeCode, whatever their DeleteFlag. The result
            // is true only when the parsed count is above zero.
            DbHelper db = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            if (db == null)
            {
                LoggingService<BasicHelper>.Error("获取数据连接失败，请检查数据库连接字符串是否正确!");
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            string cmdText = "select count(GUID) from BasRubType where RubTypeCode = @RubTypeCode";
            db.ClearParameter();
            db.CommandType = CommandType.Text;
            db.CommandText = cmdText;
            db.AddParameter("@RubTypeCode", rubTypeCode);

            object value = db.ToScalar();

            // 判断查询结果集是否为空或DBNull。
            if (!DataProcessor.IsNullOrEmpty(value))
            {
                // Same parse rule as the unit checks: a null, empty or non-numeric scalar keeps
                // the result false.
                int count = 0;
                if (int.TryParse(value.ToString(), out count))
                {
                    if (count > 0)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 验证胶料类型名称是否已存在。
        /// </summary>
        /// <param name="rubTypeName">胶料类型名称。</param>
        /// <returns>存在为真，不存在为假。</returns>
        public static bool IsExistsRubTypeName(string rubTypeName)
        {
            // Name counterpart of IsExistsRubTypeCode, matching RubTypeName exactly as the
            // database compares strings, and including deleted rows.
            DbHelper db = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);
            if (db == null)
            {
                LoggingService<BasicHelper>.Error("获取数据连接失败，请检查数据库连接字符串是否正确!");
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            string cmdText = "select count(GUID) from BasRubType where RubTypeName = @RubTypeName";
            db.ClearParameter();
            db.CommandType = CommandType.Text;
            db.CommandText = cmdText;
            db.AddParameter("@RubTypeName", rubTypeName);

            object value = db.ToScalar();

            // 判断查询结果集是否为空或DBNull。
            if (!DataProcessor.IsNullOrEmpty(value))
            {
                int count = 0;
                if (int.TryParse(value.ToString(), out count))
                {
                    if (count > 0)
                        return true;
                } 
            }

            return false;
        }

        #endregion
        #endregion

        #region 胶料部位

        #region 业务
        /// <summary>
        /// 获取胶料部位代码，用于DataGirdView.DataSource。
        /// </summary>
        /// <returns>胶料部位。</returns>
        public static DataTable GetRubTyrePartListForSelect()
        {
            // Connection check before building the tyre-part list, which unlike the other lists is
            // sorted numerically.
            DbHelper db = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            if (db == null)
            {
                LoggingService<BasicHelper>.Error("获取数据连接失败，请检查数据库连接字符串是否正确!");
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            // 获取Sql。
            string sql = @"select * from
                                (
                                SELECT '' AS GUID, '0' AS TyrePartCode, '{0}' AS TyrePartName
                                UNION ALL
                                SELECT GUID, TyrePartCode, TyrePartName FROM BasRubTyrePart WHERE DeleteFlag = '0'
                                ) as temp
                                order by cast(TyrePartCode as int)";

            // The union is wrapped in a derived table so the whole result can be ordered by
            // cast(TyrePartCode as int). Numeric order puts 2 before 10, which a text sort would
            // reverse, and the placeholder's 0 sorts ahead of any positive code. Every live
            // TyrePartCode must convert to int, or the query fails.
            sql = string.Format(sql, LanguageHelper.PleaseSelect);
            // 执行查询。

            return db.GetDataTableBySql(sql);
        }

        /// <summary>
        /// 验证胶料部位编码是否已存在。
        /// </summary>
        /// <param name="tyrePartCode">胶料部位编码。</param>
        /// <returns>存在为真，不存在为假。</returns>
        public static bool IsExistsTyrePartCode(string tyrePartCode)
        {
            // Counts BasRubTyrePart rows with this TyrePartCode, deleted ones included. True only
            // when the parsed count is above zero.
            DbHelper db = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            if (db == null)
            {
                LoggingService<BasicHelper>.Error("获取数据连接失败，请检查数据库连接字符串是否正确!");
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            string cmdText = "select count(GUID) from BasRubTyrePart where TyrePartCode = @TyrePartCode";
            db.ClearParameter();
            db.CommandType = CommandType.Text;
            db.CommandText = cmdText;
            db.AddParameter("@TyrePartCode", tyrePartCode);

            object value = db.ToScalar();

            // 判断查询结果集是否为空或DBNull。
            if (!DataProcessor.IsNullOrEmpty(value))
            {
                int count = 0;
                if (int.TryParse(value.ToString(), out count))
                {
                    if (count > 0)
                        return true;
                } 
            }

            return false;
        }

        /// <summary>
        /// 验证胶料部位名称是否已存在。
        /// </summary>
        /// <param name="tyrePartName">胶料部位名称。</param>
        /// <returns>存在为真，不存在为假。</returns>
        public static bool IsExistsTyrePartName(string tyrePartName)
        {
            // Name counterpart of IsExistsTyrePartCode against BasRubTyrePart.TyrePartName, also
            // counting rows of any DeleteFlag.
            DbHelper db = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);
            if (db == null)
            {
                LoggingService<BasicHelper>.Error("获取数据连接失败，请检查数据库连接字符串是否正确!");
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            string cmdText = "select count(GUID) from BasRubTyrePart where TyrePartName = @TyrePartName";
            db.ClearParameter();
            db.CommandType = CommandType.Text;
            db.CommandText = cmdText;
            db.AddParameter("@TyrePartName", tyrePartName);

            object value = db.ToScalar();

            // 判断查询结果集是否为空或DBNull。
            if (!DataProcessor.IsNullOrEmpty(value))
            {
                int count = 0;
                if (int.TryParse(value.ToString(), out count))
                {
                    if (count > 0)
                        return true;
                } 
            }

            return false;
        }
        #endregion

        #endregion

        #region 胶料规格

        #region 业务

        /// <summary>
        /// 获取胶料编码，用于DataGirdView.DataSource。
        /// </summary>
        /// <returns>胶料编码。</returns>
        public static DataTable GetRubInfoListForSelect()
        {
            // Placeholder row with RubCode '0000' ahead of live BasRubInfo rows. The ORDER BY
            // sorts the union by RubCode as text, so the placeholder sits before any code that
            // compares above '0000'.
            DbHelper db = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            if (db == null)
            {
                LoggingService<BasicHelper>.Error("获取数据连接失败，请检查数据库连接字符串是否正确!");
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            // 获取Sql。
            string sql = @"SELECT '' AS GUID, '0000' AS RubCode, '{0}' AS RubName
                                UNION ALL
                                SELECT GUID, RubCode, RubName FROM BasRubInfo WHERE DeleteFlag = '0' ORDER BY RubCode";
            sql = string.Format(sql, LanguageHelper.PleaseSelect);
            // 执行查询。
            return db.GetDataTableBySql(sql);
        }

        /// <summary>
        /// 验证胶料编码是否已存在。
        /// </summary>
        /// <param name="rubCode">胶料编码。</param>
        /// <returns>存在为真，不存在为假。</returns>
        public static bool IsExistsRubCode(string rubCode)
        {
            // Counts BasRubInfo rows with this RubCode, regardless of DeleteFlag.
            DbHelper db = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            if (db == null)
            {
                LoggingService<BasicHelper>.Error("获取数据连接失败，请检查数据库连接字符串是否正确!");
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            string cmdText = "select count(GUID) from BasRubInfo where RubCode = @RubCode";
            db.ClearParameter();
            db.CommandType = CommandType.Text;
            db.CommandText = cmdText;
            db.AddParameter("@RubCode", rubCode);

            object value = db.ToScalar();

            // 判断查询结果集是否为空或DBNull。
            if (!DataProcessor.IsNullOrEmpty(value))
            {
                int count = 0;
                if (int.TryParse(value.ToString(), out count))
                {
                    if (count > 0)
                        return true;
                } 
            }

            return false;
        }

        /// <summary>
        /// 验证胶料规格名称是否已存在。
        /// </summary>
        /// <param name="rubName">胶料规格名称。</param>
        /// <returns>存在为真，不存在为假。</returns>
        public static bool IsExistsRubName(string rubName)
        {
            // Name counterpart of IsExistsRubCode against BasRubInfo.RubName, with the same
            // count-and-parse steps.
            DbHelper db = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            if (db == null)
            {
                LoggingService<BasicHelper>.Error("获取数据连接失败，请检查数据库连接字符串是否正确!");
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            string cmdText = "select count(GUID) from BasRubInfo where RubName = @RubName";
            db.ClearParameter();
            db.CommandType = CommandType.Text;
            db.CommandText = cmdText;
            db.AddParameter("@RubName", rubName);

            object value = db.ToScalar();

            // 判断查询结果集是否为空或DBNull。
            if (!DataProcessor.IsNullOrEmpty(value))
            {
                int count = 0;
                if (int.TryParse(value.ToString(), out count))
                {
                    if (count > 0)
                        return true;
                } 
            }

            return false;
        }

        #endregion

        #endregion

        #region 基础原材料

        #region 胶料种类

        /// <summary>
        /// 验证胶料种类名称是否已存在。
        /// </summary>
        /// <param name="mkindName">胶料种类名称。</param>
        /// <returns>存在为真，不存在为假。</returns>
        public static bool IsExistsMKindName(string mkindName)
        {
            // Counts BasMkind rows by MKindName only, deleted rows included. There is no matching
            // code check in this region.
            DbHelper db = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            if (db == null)
            {
                LoggingService<BasicHelper>.Error("获取数据连接失败，请检查数据库连接字符串是否正确!");
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            string cmdText = "select count(GUID) from BasMkind where MKindName = @MKindName";
            db.ClearParameter();
            db.CommandType = CommandType.Text;
            db.CommandText = cmdText;
            db.AddParameter("@MKindName", mkindName);

            object value = db.ToScalar();
            // 判断查询结果集是否为空或DBNull。
            if (!DataProcessor.IsNullOrEmpty(value))
            {
                int count = 0;
                if (int.TryParse(value.ToString(), out count))
                {
                    if (count > 0)
                        return true;
                } 
            }

            return false;
        }

        /// <summary>
        /// 查询胶料种类代码，用于DataGirdView.DataSource。
        /// </summary>
        /// <returns>胶料种类代码。</returns>
        public static DataTable GetMKindListForSelect()
        {
            // Placeholder row with MKindCode '0' ahead of live BasMkind rows, sorted by MKindCode
            // as text across the whole union.
            DbHelper db = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            if (db == null)
            {
                LoggingService<BasicHelper>.Error("获取数据连接失败，请检查数据库连接字符串是否正确!");
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            // 获取Sql。
            string sql = @"SELECT '' AS GUID, '0' AS MKindCode, '{0}' AS MKindName
                              UNION ALL
                              SELECT GUID, MKindCode, MKindName FROM BasMkind WHERE DeleteFlag = '0' ORDER BY MKindCode";

            sql = string.Format(sql, LanguageHelper.PleaseSelect);
            // 执行查询。
            return db.GetDataTableBySql(sql);
        }

        /// <summary>
        /// 据胶料种类GUID查询胶料种类编码。
        /// </summary>
        /// <param name="guid">胶料种类GUID。</param>
        /// <returns>胶料种类编码。</returns>
        public static string GetMKindCode(string guid)
        {
            // The row comes from BaseDataHelper by table and GUID. A missing row and an empty
            // MKindCode both come back as string.Empty, so callers cannot tell them apart.
            DataRow dr = BaseDataHelper.GetDataRowByTableAndGUID("BasMkind", guid);

            if (dr != null)
            {
                return DataProcessor.RowValue(dr, "MKindCode", string.Empty);
            }

            return string.Empty;
        }

        /// <summary>
        /// 根据胶料种类编码查询胶料种类名称。
        /// </summary>
        /// <param name="mkindCode">胶料种类编码。</param>
        /// <returns>如果存在则返回胶料种类名称，否则返回空字符串。</returns>
        public static string GetMKindNameByCode(string mkindCode)
        {
            // 定义Sql语句。
            DbHelper database = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            // Connection check without logging, as in the other parameter-bound lookups of this
            // region.
            if (database == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            database.CommandType = CommandType.Text;
            string sql = "select MKindName from BasMkind where MKindCode = @MKindCode";
            database.CommandText = sql;
            database.ClearParameter();
            database.AddParameter("@MKindCode", mkindCode);

            // 执行查询。
            object value = database.ToScalar();
            // Returns the MKindName of the first row the scalar yields. string.Empty covers no
            // match and a NULL name. The code is matched without a DeleteFlag filter.
            if (!DataProcessor.IsNullOrEmpty(value))
            {
                return value.ToString();
            }

            return string.Empty;
        }
        #endregion

        #region 胶料细类

        /// <summary>
        /// 验证胶料细类名称是否已存在。
        /// </summary>
        /// <param name="ikindName">胶料细类名称。</param>
        /// <returns>存在为真，不存在为假。</returns>
        public static bool IsExistsIKindName(string ikindName)
        {
            // Counts BasIkind rows by IKindName across all kinds. A name used under one kind
            // therefore counts as existing for every other kind.
            DbHelper db = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            if (db == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            string cmdText = "select count(GUID) from BasIkind where IKindName = @IKindName";
            db.ClearParameter();
            db.CommandType = CommandType.Text;
            db.CommandText = cmdText;
            db.AddParameter("@IKindName", ikindName);

            object value = db.ToScalar();

            // 判断查询结果集是否为空或DBNull。
            if (!DataProcessor.IsNullOrEmpty(value))
            {
                int count = 0;
                if (int.TryParse(value.ToString(), out count))
                {
                    if (count > 0)
                        return true;
                } 
            }

            return false;
        }

        /// <summary>
        /// 查询胶料细类，用于DataGirdView.DataSource。
        /// </summary>
        /// <returns>胶料细类数据表。</returns>
        public static DataTable GetIKindForSelectByMKindGUID(string mkindGUID)
        {
            // 定义Sql语句。
            DbHelper database = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            // Connection check before the subkind list for one kind is built.
            if (database == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            // The placeholder row (empty GUID and MKindGUID, code '00') is always present. Only
            // the second branch is limited to the given kind and to DeleteFlag '0'. The ORDER BY
            // covers the union, so '00' is sorted among the subkind codes as text.
            string sql = @"SELECT '' AS GUID, '' AS MKindGUID, '00' AS IKindCode, '{0}' AS IKindName
                              UNION ALL
                              SELECT GUID, MKindGUID, IKindCode, IKindName FROM BasIkind WHERE DeleteFlag = '0' AND MKindGUID = @MKindGUID ORDER BY IKindCode";

            // Format runs before the parameter is bound. It replaces only {0}, so @MKindGUID stays
            // in the text for AddParameter to fill.
            sql = string.Format(sql, LanguageHelper.PleaseSelect);
            database.ClearParameter();
            database.CommandType = CommandType.Text;
            database.CommandText = sql;
            database.AddParameter("@MKindGUID", mkindGUID);

            // 执行查询。
            DataTable dt = database.ToDataTable();

            return dt;
        }

        /// <summary>
        /// 据胶料细类GUID查询胶料细类编码。
        /// </summary>
        /// <param name="guid">胶料细类GUID。</param>
        /// <returns>胶料细类编码。</returns>
        public static string GetIKindCode(string guid)
        {
            // Same lookup as GetMKindCode on BasIkind. string.Empty means either no row or an
            // empty IKindCode.
            DataRow dr = BaseDataHelper.GetDataRowByTableAndGUID("BasIkind", guid);

            if (dr != null)
            {
                return DataProcessor.RowValue(dr, "IKindCode", string.Empty);
            }

            return string.Empty;
        }

        /// <summary>
        /// 据胶料细类GUID查询胶料细类备注。
        /// </summary>
        /// <param name="guid">胶料细类GUID。</param>
        /// <returns>胶料细类备注。</returns>
        public static string GetIKindRemark(string guid)
        {
            // Reads the Remark column of the subkind row. A missing row gives string.Empty, the
            // same value as an empty remark.
            DataRow dr = BaseDataHelper.GetDataRowByTableAndGUID("BasIkind", guid);

            if (dr != null)
            {
                return DataProcessor.RowValue(dr, "Remark", string.Empty);
            }

            return string.Empty;
        }
        #endregion

        #region 加工物料配置

        /// <summary>
        /// 获取物料的种类+细类名称。
        /// </summary>
        /// <param name="materialGUID">物料GUID。</param>
        /// <returns>种类+细类名称。</returns>
        public static string GetMaterialTypeByGUID(string materialGUID)
        {
            // 定义Sql语句。
            DbHelper database = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            if (database == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            database.CommandType = CommandType.Text;
            // The left joins keep the material row even when its kind or subkind row is missing.
            // Under SQL Server's default setting, + yields NULL when either name is NULL, and the
            // method then returns string.Empty, just as for an unknown material GUID.
            string sql = @"select TD.MKindName + TE.IKindName from BasMaterial TC
                                left join BasMkind TD on TD.GUID = TC.MKindGUID
                                left join BasIkind TE on TE.GUID = TC.IKindGUID
                                where TC.GUID = @MaterialGUID";
            database.CommandText = sql;
            database.ClearParameter();
            database.AddParameter("@MaterialGUID", materialGUID);

            // 执行查询。
            object value = database.ToScalar();
            // A null or empty scalar covers both a missing material and a NULL concatenation.
            if (!DataProcessor.IsNullOrEmpty(value))
            {
                return value.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// 查询加工物料配置(经护、过滤类型)，用于DataGirdView.DataSource。
        /// </summary>
        /// <returns>经护、过滤配置。</returns>
        public static DataTable GetRubSection()
        {
            // 定义Sql语句。
            DbHelper database = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            // Builds selection items from live subkinds joined to live kinds whose MKindCode is
            // greater than '2' by text comparison. Codes such as '3' and '9' qualify, while '10'
            // does not because it compares below '2'. Example: MKindCode '3' and IKindCode '01'
            // give ItemCode '301', and ItemName joins the two names the same way.
            if (database == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            // 获取Sql。
            string sql = @"select * from 
                              (
                              select '' as ItemCode, '{0}' as ItemName, '' as MKindGUID, '' as IKindGUID
                              union all
                              select TB.MKindCode + TA.IKindCode as ItemCode, TB.MKindName + TA.IKindName as ItemName, TB.GUID as MKindGUID, TA.GUID as IKindGUID  
                              from BasIkind TA inner join BasMkind TB on TA.MKindGUID = TB.GUID where TA.DeleteFlag='0' and TB.DeleteFlag='0' and TB.MKindCode > '2'
                              ) as temp order by ItemCode";

            // After formatting, the outer ORDER BY sorts by ItemCode, so the placeholder's empty
            // ItemCode comes ahead of every non-empty code.
            sql = string.Format(sql, LanguageHelper.PleaseSelect);
            // 执行查询。
            DataTable dt = database.GetDataTableBySql(sql);

            return dt;
        }

        /// <summary>
        /// 查询生胶类型。
        /// </summary>
        /// <returns>生胶类型。</returns>
        public static DataTable GetRubberWeightType()
        {
            // SysCode rows with TypeID 'RubberWeightType' follow a placeholder with an empty
            // ItemCode. No ORDER BY is given, so row order after the union is left to the
            // database.
            DbHelper db = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            if (db == null)
            {
                LoggingService<BasicHelper>.Error("获取数据连接失败，请检查数据库连接字符串是否正确!");
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            // 获取Sql。
            string sql = @"SELECT '' AS ItemCode, '{0}' AS ItemName
                              UNION ALL
                              SELECT ItemCode, ItemName FROM SysCode WHERE TypeID='RubberWeightType'";
            sql = string.Format(sql, LanguageHelper.PleaseSelect);
            // 执行查询。
            DataTable dt = db.GetDataTableBySql(sql);

            return dt;
        }

        /// <summary>
        /// 查询生胶类型。
        /// </summary>
        /// <returns>生胶类型。</returns>
        public static DataTable GetRubberWeightTypeNoSelect()
        {
            // Same SysCode rows as GetRubberWeightType without the placeholder, so every returned
            // item is a real type.
            DbHelper db = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            if (db == null)
            {
                LoggingService<BasicHelper>.Error("获取数据连接失败，请检查数据库连接字符串是否正确!");
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            // 获取Sql。
            string sql = @"SELECT ItemCode, ItemName FROM SysCode WHERE TypeID='RubberWeightType'";

            // 执行查询。
            DataTable dt = db.GetDataTableBySql(sql);

            return dt;
        }

        /// <summary>
        /// 根据输入的细类编码自动生成下一个炼胶物料编码。
        /// </summary>
        /// <param name="mkindGUID">物料种类GUID。</param>
        /// <param name="ikindGUID">物料细类GUID。</param>
        /// <param name="mkindCode">物料种类编码。</param>
        /// <param name="ikindCode">物料细类编码。</param>
        /// <returns>炼胶物料编码。</returns>
        public static string GetNextMaterialCode(string mkindGUID, string ikindGUID, string mkindCode, string ikindCode)
        {
            // 定义Sql语句。
            string cmdText = "select MAX(MaterialCode) from BasMaterial where MKindGUID = @MKindGUID and IKindGUID = @IKindGUID";

            // MAX(MaterialCode) is a text maximum. It matches the numeric maximum only while every
            // code for this kind and subkind has the same length, which the fixed-width suffix
            // keeps as long as the number does not outgrow its width.
            DbHelper db = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            // 设置参数。
            db.ClearParameter();
            db.CommandText = cmdText;
            db.CommandType = CommandType.Text;
            db.AddParameter("@MKindGUID", mkindGUID);
            db.AddParameter("@IKindGUID", ikindGUID);

            // 执行查询。
            object obj = db.ToScalar();
            // A null or DBNull MAX means no material exists yet for this kind and subkind. The
            // else branch then starts numbering at mkindCode + ikindCode + "0000000001".
            if (obj != null && obj != DBNull.Value)
            {
                // 从物料编码的后生成十位截取数字。
                string matCode = obj.ToString();

                // 如果数字转换成功则自动加1并返回结果。否则直接生成新的物料编码。
                int newCount = 1;
                // The first three characters are kept as the prefix and the rest is parsed as the
                // running number. Example: a max of "1020000000041" gives "0000000041", then 41,
                // then 42, and the new code is "102" plus FillZero("42", 10). A max shorter than
                // three characters makes Substring throw. A suffix above 2147483647 fails TryParse
                // and goes to the else branch.
                if (int.TryParse(matCode.Substring(3), out newCount))
                {
                    newCount = newCount + 1;

                    // The fixed three-character split agrees with the fresh-code layout only when
                    // mkindCode + ikindCode is three characters long. Otherwise the two branches
                    // place the number at different offsets.
                    string returnMatCode = matCode.Substring(0, 3) + DataProcessor.FillZero(newCount.ToString(), 10);

                    return returnMatCode;
                }
                else
                {
                    // 自动生成新的物料编码。
                    string returnMatCode = mkindCode + ikindCode + "0000000001";

                    // Reached when the suffix of the existing max is not a parsable int. The code
                    // is rebuilt from the passed kind and subkind codes with the first number.
                    return returnMatCode;
                }
            }
            else
            {
                // 自动生成新的物料编码。
                string returnMatCode = mkindCode + ikindCode + "0000000001";

                return returnMatCode;
            }

        }

        /// <summary>
        /// 根据输入的细类编码、胶料规格自动生成下一个成品物料编码。
        /// </summary>
        /// <param name="mkindGUID">物料种类GUID。</param>
        /// <param name="ikindGUID">物料细类GUID。</param>
        /// <param name="mkindCode">物料种类编码。</param>
        /// <param name="ikindCode">物料细类编码。</param>
        /// <param name="rubCode">胶料规格编码。</param>
        /// <param name="isOriginal">原材料</param>
        /// <returns>炼胶物料编码。</returns>
        public static string GetNextMaterialCode(string mkindGUID, string ikindGUID, string mkindCode, string ikindCode, string rubCode, bool isOriginal)
        {
            // 定义Sql语句。
            DbHelper db = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            // 设置参数。
            db.ClearParameter();

            // 查询出来的最大物料编码
            string cmdText = string.Empty;
            // isOriginal chooses the numbering scheme. Original materials use a three-character
            // prefix and a ten-digit number, like the four-argument overload. All others are
            // numbered per rubber spec, with rubCode in characters 4 to 7 and a six-digit number
            // after it.
            if (isOriginal)
            {
                cmdText = "select MAX(MaterialCode) from BasMaterial where MKindGUID = @MKindGUID and IKindGUID = @IKindGUID";

            }
            else
            {
                // SQL substring is 1-based, so substring(MaterialCode,4,4) covers the four
                // characters after the three-character prefix, the same span as C# Substring(3,
                // 4). Example: "1021234000015" carries RubCode "1234", so only codes of that spec
                // compete for MAX.
                cmdText = "select MAX(MaterialCode) from BasMaterial where MKindGUID = @MKindGUID and IKindGUID = @IKindGUID and substring(MaterialCode,4,4)=@RubCode";
            }

            db.CommandText = cmdText;
            db.CommandType = CommandType.Text;
            db.AddParameter("@MKindGUID", mkindGUID);
            db.AddParameter("@IKindGUID", ikindGUID);
            // @RubCode is added only for the non-original query, because only that statement names
            // it.
            if (!isOriginal)
            {
                db.AddParameter("@RubCode", rubCode);
            }

            // 执行查询。
            object obj = db.ToScalar();
            // A null or DBNull MAX means nothing exists yet under this kind, subkind and, for
            // non-original materials, this spec. The outer else then builds the first code.
            if (obj != null && obj != DBNull.Value)
            {
                // 从物料编码的后生成十位截取数字。
                string matCode = obj.ToString();

                // 如果数字转换成功则自动加1并返回结果。否则直接生成新的物料编码。
                int newCount = 1;
                if (isOriginal)
                {
                    // Same three-character split, increment and ten-digit padding as the
                    // four-argument overload, with the same short-code and int-range limits.
                    if (int.TryParse(matCode.Substring(3), out newCount))
                    {
                        newCount = newCount + 1;

                        string returnMatCode = matCode.Substring(0, 3) + DataProcessor.FillZero(newCount.ToString(), 10);

                        return returnMatCode;
                    }
                    else
                    {
                        // 自动生成新的物料编码。
                        string returnMatCode = mkindCode + ikindCode + "0000000001";

                        return returnMatCode;
                    }
                }
                else
                {
                    // Seven characters (kind prefix plus rubCode) are kept and the tail is parsed.
                    // Example: "1021234000015" gives "000015", then 15, then 16, and the result is
                    // "1021234" plus FillZero("16", 6). A max shorter than seven characters makes
                    // Substring throw.
                    if (int.TryParse(matCode.Substring(7), out newCount))
                    {
                        newCount = newCount + 1;

                        string returnMatCode = matCode.Substring(0, 7) + DataProcessor.FillZero(newCount.ToString(),6);

                        return returnMatCode;
                    }
                    else
                    {
                        // 自动生成新的物料编码。
                        string returnMatCode = mkindCode + ikindCode + rubCode + "000001";

                        // Fallback when the six-character tail does not parse. The code is rebuilt
                        // from the passed kind, subkind and spec codes with number 000001.
                        return returnMatCode;
                    }
                }

            }
            else
            {
                // 自动生成新的物料编码。
                if (isOriginal)
                {
                    string returnMatCode = mkindCode + ikindCode + "0000000001";

                    return returnMatCode;
                }
                else
                {
                    // The first code for a spec ends in 000001. Example: kind "10", subkind "2"
                    // and rub "1234" give "1021234000001".
                    string returnMatCode = mkindCode + ikindCode + rubCode + "000001";

                    return returnMatCode;
                }
            }
        }

        /// <summary>
        /// 查询加工物料代码，用于DataGirdView.DataSource。
        /// </summary>
        /// <returns>加工物料代码。</returns>
        public static DataTable GetMaterialListForSelect()
        {
            // Placeholder row with MaterialCode '0' ahead of live BasMaterial rows, ordered by
            // MaterialCode as text across the union.
            DbHelper db = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            if (db == null)
            {
                LoggingService<BasicHelper>.Error("获取数据连接失败，请检查数据库连接字符串是否正确!");
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            // 获取Sql。
            string sql = @"SELECT '' AS GUID, '0' AS MaterialCode, '{0}' AS MaterialName
                              UNION ALL
                              SELECT GUID, MaterialCode, MaterialName FROM BasMaterial WHERE DeleteFlag = '0' ORDER BY MaterialCode";
            sql = string.Format(sql, LanguageHelper.PleaseSelect);
            // 执行查询。
            return db.GetDataTableBySql(sql);
        }

        /// <summary>
        /// Same list as GetMaterialListForSelect but limited to live materials with IsPutJar '1'.
        /// The placeholder row is kept.
        /// </summary>
        public static DataTable GetMaterialListForSelectIsPutJar()
        {
            DbHelper db = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            if (db == null)
            {
                LoggingService<BasicHelper>.Error("获取数据连接失败，请检查数据库连接字符串是否正确!");
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            // 获取Sql。
            string sql = @"SELECT '' AS GUID, '0' AS MaterialCode, '{0}' AS MaterialName
                            UNION ALL
                            SELECT GUID, MaterialCode, MaterialName FROM BasMaterial WHERE DeleteFlag = '0' and IsPutJar='1' ORDER BY MaterialCode";
            sql = string.Format(sql, LanguageHelper.PleaseSelect);
            // 执行查询。
            return db.GetDataTableBySql(sql);
        }

        /// <summary>
        /// 查询物料GUID。
        /// </summary>
        /// <param name="materialCode">物料编码。</param>
        /// <param name="materialName">物料名称。</param>
        /// <returns>物料GUID。</returns>
        public static string GetMaterialGUID(string materialCode, string materialName)
        {
            // 定义Sql语句。
            DbHelper database = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            if (database == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            database.CommandType = CommandType.Text;
            // ORDER BY DeleteFlag ascending puts rows with DeleteFlag '0' ahead of rows with flags
            // that sort higher. When a code and name pair exists both live and deleted, the live
            // GUID wins, and a deleted match is still returned if it is the only one.
            string sql = "select top 1 GUID from BasMaterial where MaterialCode=@MaterialCode and MaterialName=@MaterialName order by DeleteFlag";
            database.CommandText = sql;
            database.ClearParameter();
            database.AddParameter("@MaterialCode", materialCode);
            database.AddParameter("@MaterialName", materialName);

            // 执行查询。
            object objGUID = database.ToScalar();
            // A missing row gives string.Empty, not null, so callers test for an empty string.
            if (objGUID != null && objGUID != DBNull.Value)
            {
                return objGUID.ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 根据胶料物料GUID查询Basmaterial数据。
        /// </summary>
        /// <param name="guid">胶料物料GUID。</param>
        /// <returns>胶料物料数据。</returns>
        public static DataRow GetMaterialRowByGUID(string guid)
        {
            // 定义Sql语句。
            DbHelper database = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            // Connection check before the full-row lookup used by the code and name helpers below.
            if (database == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            string sql = "select * from BasMaterial where GUID = @GUID";
            database.ClearParameter();
            database.CommandType = CommandType.Text;
            database.CommandText = sql;
            database.AddParameter("@GUID", guid);

            // 执行查询。
            DataTable dt = database.ToDataTable();
            // Returns the first matching row, or null when the table is null or empty.
            // GetMaterialCodeByGUID and GetMaterialNameByGUID both build on this and turn null
            // into string.Empty.
            if (dt != null && dt.Rows.Count > 0)
            {
                return dt.Rows[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 查询物料编码(用于UI显示)。
        /// </summary>
        /// <param name="guid">物料主键。</param>
        /// <returns>物料编码。</returns>
        public static string GetMaterialCodeByGUID(string guid)
        {
            // Each call runs a full-row query, so reading both code and name for one GUID through
            // the two helpers queries twice.
            DataRow dr = BasicHelper.GetMaterialRowByGUID(guid);
            if (dr != null)
            {
                return DataProcessor.RowValue(dr, "MaterialCode", string.Empty);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 据胶料物料主键查询胶料物料名称。
        /// </summary>
        /// <param name="guid">胶料物料主键。</param>
        /// <returns>胶料物料名称。</returns>
        public static string GetMaterialNameByGUID(string guid)
        {
            // Same path as GetMaterialCodeByGUID, reading MaterialName instead. A missing row and
            // an empty name both give string.Empty.
            DataRow dr = BasicHelper.GetMaterialRowByGUID(guid);
            if (dr != null)
            {
                return DataProcessor.RowValue(dr, "MaterialName", string.Empty);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 获取物料类型（生胶类型名称，或种类+细类名称）。
        /// </summary>
        /// <param name="materialGUID">物料GUID。</param>
        /// <returns>物料类型。</returns>
        public static string GetMaterialTypeMaterialGUID(string materialGUID)
        {
            DbHelper database = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            if (database == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            // T-SQL branch: when the material's RubberWeightType is above 0, the SysCode ItemName
            // for that code is returned. Otherwise the kind and subkind names are joined. Example:
            // RubberWeightType 2 returns the ItemName of the SysCode row with TypeID
            // 'RubberWeightType' and ItemCode 2. @MaterialGUID appears three times but is bound
            // once by name.
            string sql = @"if exists(select RubberWeightType from BasMaterial where GUID=@MaterialGUID and RubberWeightType > 0)
	                                Select ItemName from SysCode where TypeID='RubberWeightType' and ItemCode = (select RubberWeightType from BasMaterial where GUID=@MaterialGUID)
                                else
                                    select (TB.MKindName + TC.IKindName) as MaterialIKindName from BasMaterial TA left join BasMkind TB on TA.MKindGUID = TB.GUID left join BasIkind TC on TA.IKindGUID = TC.GUID where TA.GUID = @MaterialGUID";
            database.ClearParameter();
            database.CommandType = CommandType.Text;
            database.CommandText = sql;
            database.AddParameter("@MaterialGUID", materialGUID);

            // 执行查询。
            object value = database.ToScalar();

            // 判断查询结果集是否为空或DBNull。
            if (!DataProcessor.IsNullOrEmpty(value))
            {
                return value.ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 验证加工物料名称是否存在。
        /// </summary>
        /// <param name="materialName">加工物料名称。</param>
        /// <returns>存在为真，不存在为假。</returns>
        public static bool IsExistsMaterialName(string materialName)
        {
            DbHelper database = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            if (database == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            // Counts BasMaterial rows by name alone, deleted rows included, across all kinds and
            // specs.
            string sql = "select count(GUID) from BasMaterial where MaterialName = @MaterialName";
            database.ClearParameter();
            database.CommandType = CommandType.Text;
            database.CommandText = sql;
            database.AddParameter("@MaterialName", materialName);

            // 执行查询。
            object value = database.ToScalar();

            // 判断查询结果集是否为空或DBNull。
            if (!DataProcessor.IsNullOrEmpty(value))
            {
                int count = 0;
                if (int.TryParse(value.ToString(), out count))
                {
                    if (count > 0)
                        return true;
                } 
            }

            return false;
        }

        /// <summary>
        /// 验证加工物料是否存在。
        /// </summary>
        /// <param name="mkindGUID">种类GUID。</param>
        /// <param name="ikindGUID">细类GUID。</param>
        /// <param name="rubGUID">规格GUID。</param>
        /// <returns>存在为真，不存在为假。</returns>
        public static bool IsExistsMaterial(string mkindGUID, string ikindGUID, string rubGUID)
        {
            DbHelper database = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            if (database == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            // A material is identified here by the kind, subkind and rubber-spec GUID triple. The
            // count ignores DeleteFlag, and a null GUID argument is bound as given.
            string sql = @"select count(GUID) from BasMaterial where MKindGUID = @MKindGUID and IKindGUID = @IKindGUID and RubGUID = @RubGUID";
            database.ClearParameter();
            database.CommandType = CommandType.Text;
            database.CommandText = sql;
            database.AddParameter("@MKindGUID", mkindGUID);
            database.AddParameter("@IKindGUID", ikindGUID);
            database.AddParameter("@RubGUID", rubGUID);

            // 执行查询。
            object value = database.ToScalar();

            // 判断查询结果集是否为空或DBNull。
            if (!DataProcessor.IsNullOrEmpty(value))
            {
                int count = 0;
                if (int.TryParse(value.ToString(), out count))
                {
                    if (count > 0)
                        return true;
                } 
            }

            return false;
        }

        /// <summary>
        /// 获取终炼物料配置，用于DataGirdView.DataSource。
        /// </summary>
        /// <returns>终炼物料配置。</returns>
        public static DataTable GetProductMaterial(string rubGUID, string mkindGUID, string ikindGUID)
        {
            // 定义Sql语句。
            DbHelper database = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            if (database == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            // Placeholder row with an empty GUID and the PleaseSelect text, followed by materials
            // matching all three GUIDs. There is no DeleteFlag filter and no ORDER BY.
            string sql = @"select '' as GUID, '{0}' as MaterialName union all select GUID, MaterialName from BasMaterial where RubGUID = @RubGUID and MKindGUID = @MKindGUID and IKindGUID = @IKindGUID";

            sql = string.Format(sql, LanguageHelper.PleaseSelect);
            database.ClearParameter();
            database.CommandType = CommandType.Text;
            database.CommandText = sql;
            database.AddParameter("@RubGUID", rubGUID);
            database.AddParameter("@MKindGUID", mkindGUID);
            database.AddParameter("@IKindGUID", ikindGUID);

            // 执行查询。
            DataTable dt = database.ToDataTable();

            return dt;
        }

        /// <summary>
        /// 获取终炼物料配置，用于DataGirdView.DataSource。
        /// </summary>
        /// <returns>终炼物料配置。</returns>
        public static DataTable GetFinalRubMaterial(string rubGUID)
        {
            // 定义Sql语句。
            DbHelper database = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            if (database == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            // LEFT(MaterialCode,1) > '4' compares the first character as text. Codes starting with
            // '5' to '9' qualify and codes starting with '4' or lower do not. No placeholder row
            // is added, and results are sorted by MaterialCode.
            string sql = @"select GUID, MaterialCode, MaterialName from BasMaterial where LEFT(MaterialCode,1) > '4' and RubGUID = @RubGUID order by MaterialCode";

            sql = string.Format(sql, LanguageHelper.PleaseSelect);
            database.ClearParameter();
            database.CommandType = CommandType.Text;
            database.CommandText = sql;
            database.AddParameter("@RubGUID", rubGUID);

            // 执行查询。
            DataTable dt = database.ToDataTable();

            return dt;
        }

        #endregion

        #region 大料封签

        /// <summary>
        /// 验证条码是否重复。
        /// </summary>
        /// <param name="bigSerial">条码。</param>
        /// <returns>存在为真，不存在为假。</returns>
        public static bool IsExistsBigSerial(string bigSerial)
        {
            DbHelper database = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            if (database == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            // Counts SytBig rows with this BigSerial, regardless of any other column. True only
            // when the parsed count is above zero.
            string sql = "select count(GUID) from SytBig where BigSerial=@BigSerial";
            database.ClearParameter();
            database.CommandType = CommandType.Text;
            database.CommandText = sql;
            database.AddParameter("@BigSerial", bigSerial);

            // 执行查询。
            object value = database.ToScalar();
            // 判断查询结果集是否为空或DBNull。
            if (!DataProcessor.IsNullOrEmpty(value))
            {
                int count = 0;
                if (int.TryParse(value.ToString(), out count))
                {
                    if (count > 0)
                        return true;
                } 
            }

            return false;
        }
        #endregion

        #region 料包封签

        /// <summary>
        /// 验证条码是否重复。
        /// </summary>
        /// <param name="unitNum">计量单元号。</param>
        /// <param name="jarSerial">条码。</param>
        /// <returns>存在为真，不存在为假。</returns>
        public static bool ExistsSytJarByUnitNum(string unitNum, int jarSerial)
        {
            // 定义Sql语句。
            DbHelper database = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            if (database == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            database.CommandType = CommandType.Text;
            // count(*) over rows matching both the unit number and the jar serial. The serial is
            // bound as an int parameter, so it is compared as a number.
            string sql = "select count(*) from SytJar where UnitNum=@UnitNum and JarSerial=@JarSerial";
            database.CommandText = sql;
            database.ClearParameter();
            database.AddParameter("@UnitNum", unitNum);
            database.AddParameter("@JarSerial", jarSerial);

            // 执行查询。
            object objValue = database.ToScalar();
            if (objValue != null && objValue != DBNull.Value)
            {
                int count = 0;
                // If parsing fails, count keeps 0 and the method returns false. A null or DBNull
                // scalar also returns false through the outer check.
                int.TryParse(objValue.ToString(), out count);

                if (count > 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// 验证条码是否重复。
        /// </summary>
        /// <param name="jarType">罐类型。</param>
        /// <param name="jarSerial">条码。</param>
        /// <returns>存在为真，不存在为假。</returns>
        public static bool ExistsSytJar(string jarType, int jarSerial)
        {
            // 定义Sql语句。
            DbHelper database = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Busy);

            if (database == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            database.CommandType = CommandType.Text;
            // Same check keyed by JarType instead of UnitNum. A serial recorded only under a
            // different jar type is not matched here.
            string sql = "select count(*) from SytJar where JarType=@JarType and JarSerial=@JarSerial";
            database.CommandText = sql;
            database.ClearParameter();
            database.AddParameter("@JarType", jarType);
            database.AddParameter("@JarSerial", jarSerial);

            // 执行查询。
            object objValue = database.ToScalar();
            if (objValue != null && objValue != DBNull.Value)
            {
                int count = 0;
                // As in ExistsSytJarByUnitNum, count keeps 0 when parsing fails, and only a
                // positive count returns true.
                int.TryParse(objValue.ToString(), out count);

                if (count > 0)
                    return true;
            }

            return false;
        }
        #endregion

        #endregion
    }
}
