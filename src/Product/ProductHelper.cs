/*
 * Reads and checks shift-time ("班时") and shift-class ("班次") records in the MesPlus database, works
 * out which shift the current wall-clock time falls in, and updates plan, group-lot and staging
 * tables. Every method gets a DbHelper from DataSourceFactory.Instance and throws
 * LanguageHelper.DataBaseConnectError if none is returned. On the helper, parameterised calls
 * clear old parameters, set the command, add parameters, then run ToDataTable, ToScalar or
 * ExecuteNonQuery. The shift-window logic in PlanDateVerify and GetCurrentShiftID depends on
 * GetShiftData returning Pmt_Shiftime ordered by Shift_id, so rows 0, 1 and 2 are taken as shifts
 * 1, 2 and 3. Shift times are compared as four-digit "HHmm" strings.
 */
using DevExpress.XtraPrinting.Native;
using ICSharpCode.Core;
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Data.SqlClient;

namespace Zenrolor.Action.ChemicalWeighing.Product
{
    /// <summary>
    /// Holds only static helpers and keeps no state of its own between calls; each call opens its
    /// own DbHelper through the factory.
    /// </summary>
    public class ProductHelper
    {
        #region 班时
        /// <summary>
        /// 获取班时数据
        /// </summary>
        /// <returns></returns>
        public static System.Data.DataTable GetShiftData()
        {
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.MesPlus);
            if (dbHelper == null)
                throw new Exception(LanguageHelper.DataBaseConnectError);
            // The ORDER BY fixes the row order that PlanDateVerify and GetCurrentShiftID rely on
            // when they read rows 0 to 2 as shifts 1 to 3.
            string sql = "SELECT * FROM Pmt_Shiftime order by Shift_id";
            DataTable dt = dbHelper.GetDataTableBySql(sql);
            return dt;
        }
        /// <summary>
        /// 取得班时列表
        /// </summary>
        /// <returns></returns>
        public static List<Pmt_Shiftime> GetShiftEntityList()
        {
            // Returns an empty list, not null, when GetShiftData yields no table, so callers can
            // iterate the result without a null check.
            List<Pmt_Shiftime> list = new List<Pmt_Shiftime>();
            DataTable dt = GetShiftData();
            // Each row is non-null here, so ConvertDataRowToPptShift never adds a null entry to
            // the list.
            if (dt != null)
            {
                Pmt_Shiftime entity = null;
                foreach (DataRow dr in dt.Rows)
                {
                    entity = ConvertDataRowToPptShift(dr);
                    list.Add(entity);
                }
            }
            return list;
        }
        /// <summary>
        /// 转换并返回班时对象
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public static Pmt_Shiftime ConvertDataRowToPptShift(DataRow dr)
        {
            // A null row gives a null entity instead of an exception; GetShiftEntityList never
            // passes null, but other callers may.
            if (dr != null)
            {
                Pmt_Shiftime entity = new Pmt_Shiftime();
                // Each column is read through DataProcessor.RowValue, with 0 as the default
                // argument for the numeric fields and string.Empty for the text fields.
                entity.Shift_id = DataProcessor.RowValue(dr, "Shift_id", 0);
                entity.Shift_name = DataProcessor.RowValue(dr, "Shift_name", string.Empty);
                entity.Shift_st = DataProcessor.RowValue(dr, "Shift_st", string.Empty);
                entity.Shift_et = DataProcessor.RowValue(dr, "Shift_et", string.Empty);
                entity.Shift_class = DataProcessor.RowValue(dr, "Shift_class", 0);
                return entity;
            }
            return null;
        }
        /// <summary>
        /// 按GUID取得班时的行数据
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public static DataRow GetShiftDataRowByGUID(string guid)
        {
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.MesPlus);
            if (dbHelper == null)
                throw new Exception(LanguageHelper.DataBaseConnectError);
            string sql = "SELECT * FROM Pmt_Shiftime WHERE GUID = @GUID";
            // ClearParameter runs before AddParameter so that the only parameter on the command is
            // the one added below; reversing the two would wipe the new parameter.
            dbHelper.ClearParameter();
            dbHelper.CommandType = CommandType.Text;
            dbHelper.CommandText = sql;
            dbHelper.AddParameter("@GUID", guid);
            DataTable dt = dbHelper.ToDataTable();
            // Only the first matching row is returned; null means no row has that GUID.
            if (dt != null && dt.Rows.Count > 0)
                return dt.Rows[0];
            else
                return null;
        }
        /// <summary>
        /// 按班时ID来获取班时数据的行数据
        /// </summary>
        /// <param name="shiftID"></param>
        /// <returns></returns>
        public static DataRow GetShiftDataRowByID(int shiftID)
        {
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.MesPlus);
            if (dbHelper == null)
                throw new Exception(LanguageHelper.DataBaseConnectError);
            string sql = "SELECT * FROM Pmt_Shiftime WHERE Shift_id = @ShiftID";
            dbHelper.ClearParameter();
            dbHelper.CommandType = CommandType.Text;
            dbHelper.CommandText = sql;
            dbHelper.AddParameter("@ShiftID", shiftID);
            DataTable dt = dbHelper.ToDataTable();
            if (dt != null && dt.Rows.Count > 0)
                return dt.Rows[0];
            else
                return null;
        }
        /// <summary>
        /// 按班时ID取得班时名称
        /// </summary>
        /// <param name="shiftID"></param>
        /// <returns></returns>
        public static string GetShiftNameByShiftID(int shiftID)
        {
            // Reuses the by-ID lookup, so a missing shift and a shift with an empty name both come
            // back as string.Empty.
            DataRow dr = GetShiftDataRowByID(shiftID);
            if (dr != null)
                return DataProcessor.RowValue(dr, "Shift_name", string.Empty);
            return string.Empty;
        }
        /// <summary>
        /// 查询班时ID是否已存在
        /// </summary>
        /// <param name="shiftID"></param>
        /// <returns></returns>
        public static bool IsExistsShiftID(string shiftID)
        {
            // shiftID comes in as a string and is bound as-is; the database does any conversion
            // when it compares it with Shift_id.
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.MesPlus);
            if (dbHelper == null)
                throw new Exception(LanguageHelper.DataBaseConnectError);
            string sql = "SELECT COUNT(Shift_id) FROM Pmt_Shiftime WHERE Shift_id = @ShiftID";
            dbHelper.ClearParameter();
            dbHelper.CommandType = CommandType.Text;
            dbHelper.CommandText = sql;
            dbHelper.AddParameter("@ShiftID", shiftID);
            object result = dbHelper.ToScalar();
            // A null, DBNull or non-numeric scalar is treated as "not found"; only a parsed count
            // above zero returns true.
            if (result != null && result != DBNull.Value)
            {
                int count = 0;
                if (int.TryParse(result.ToString(), out count))
                {
                    if (count > 0)
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 查询班时名称是否已存在
        /// </summary>
        /// <param name="shiftName"></param>
        /// <returns></returns>
        public static bool IsExistsShiftName(string shiftName)
        {
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.MesPlus);
            if (dbHelper == null)
                throw new Exception(LanguageHelper.DataBaseConnectError);
            // The name must match exactly as the database compares it; there is no trimming or
            // case folding in code before the query.
            string sql = "SELECT COUNT(Shift_id) FROM Pmt_Shiftime WHERE Shift_name = @ShiftName";
            dbHelper.ClearParameter();
            dbHelper.CommandType = CommandType.Text;
            dbHelper.CommandText = sql;
            dbHelper.AddParameter("@ShiftName", shiftName);
            object result = dbHelper.ToScalar();
            if (result != null && result != DBNull.Value)
            {
                int count = 0;
                if (int.TryParse(result.ToString(), out count))
                {
                    if (count > 0)
                        return true;
                }
            }
            return false;
        }
        #endregion

        #region 班次
        /// <summary>
        /// 获取班次数据
        /// </summary>
        /// <returns></returns>
        public static System.Data.DataTable GetClassData()
        {
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.MesPlus);
            if (dbHelper == null)
                throw new Exception(LanguageHelper.DataBaseConnectError);
            // Class rows come back ordered by Shift_Class, unlike the by-GUID lookup below, which
            // reads the PptClass table.
            string sql = "SELECT * FROM Pmt_ShiftClass ORDER BY Shift_Class";
            DataTable dt = dbHelper.GetDataTableBySql(sql);
            return dt;
        }
        /// <summary>
        /// 按guid取得班次数据
        /// </summary>
        /// <returns></returns>
        public static DataRow GetClassDataRowByGUID(string guid)
        {
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.MesPlus);
            if (dbHelper == null)
                throw new Exception(LanguageHelper.DataBaseConnectError);
            // This lookup queries PptClass by GUID, while GetClassData and GetClassDataRowByID
            // read Pmt_ShiftClass.
            string sql = "SELECT * FROM PptClass WHERE GUID = @GUID";
            dbHelper.ClearParameter();
            dbHelper.CommandType = CommandType.Text;
            dbHelper.CommandText = sql;
            dbHelper.AddParameter("@GUID", guid);
            DataTable dt = dbHelper.ToDataTable();
            if (dt != null && dt.Rows.Count > 0)
                return dt.Rows[0];
            else
                return null;
        }
        /// <summary>
        /// 按班次ID来获取班次数据的行数据
        /// </summary>
        /// <param name="classID"></param>
        /// <returns></returns>
        public static DataRow GetClassDataRowByID(int classID)
        {
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.MesPlus);
            if (dbHelper == null)
                throw new Exception(LanguageHelper.DataBaseConnectError);
            // Matches on the Shift_Class column of Pmt_ShiftClass; GetClassNameByClassID then
            // reads Shift_Class_Name from the returned row.
            string sql = "SELECT * FROM Pmt_ShiftClass WHERE Shift_Class = @ClassID";
            dbHelper.ClearParameter();
            dbHelper.CommandType = CommandType.Text;
            dbHelper.CommandText = sql;
            dbHelper.AddParameter("@ClassID", classID);
            DataTable dt = dbHelper.ToDataTable();
            if (dt != null && dt.Rows.Count > 0)
                return dt.Rows[0];
            else
                return null;
        }
        /// <summary>
        /// 按班次ID取得班次名称
        /// </summary>
        /// <param name="classID"></param>
        /// <returns></returns>
        public static string GetClassNameByClassID(int classID)
        {
            DataRow dr = GetClassDataRowByID(classID);
            if (dr != null)
                return DataProcessor.RowValue(dr, "Shift_Class_Name", string.Empty);
            return string.Empty;
        }
        /// <summary>
        /// 按原班次ID取得下一个班次ID
        /// </summary>
        /// <param name="classID"></param>
        /// <returns></returns>
        public static int GetNextClassID(int classID)
        {
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.MesPlus);
            if (dbHelper == null)
                throw new Exception(LanguageHelper.DataBaseConnectError);
            // Cycles through PptClass.ClassID: it returns the smallest ClassID greater than the
            // input, and wraps to the smallest ClassID when none is greater. With IDs 1, 2, 3,
            // input 1 gives 2 and input 3 gives 1.
            string sql = "if exists(select top 1 ClassID from PptClass where ClassID > @ClassID order by ClassID)\r\n" +
                                "\t                                select top 1 ClassID from PptClass where ClassID > @ClassID order by ClassID\r\n" +
                                "                                else\r\n" +
                                "\t                                select top 1 ClassID from PptClass order by ClassID";

            dbHelper.CommandType = CommandType.Text;
            dbHelper.CommandText = sql;
            // CommandText is set before ClearParameter here; what matters is that ClearParameter
            // still comes before AddParameter.
            dbHelper.ClearParameter();
            dbHelper.AddParameter("@ClassID", classID);

            object result = dbHelper.ToScalar();

            // An empty PptClass table yields no scalar, so the method returns 0.
            if (!DataProcessor.IsNullOrEmpty(result))
            {
                int nextClassID = 0;
                // If the value does not parse as int, TryParse leaves nextClassID at 0, so 0 is
                // returned in that case as well.
                int.TryParse(result.ToString(), out nextClassID);
                return nextClassID;
            }
            return 0;
        }
        /// <summary>
        /// 查询班次ID是否已存在
        /// </summary>
        /// <param name="classID"></param>
        /// <returns></returns>
        public static bool IsExistsClassID(string classID)
        {
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.MesPlus);
            if (dbHelper == null)
                throw new Exception(LanguageHelper.DataBaseConnectError);
            // Counts PptClass rows by ClassID, not Pmt_ShiftClass rows by Shift_Class as in
            // GetClassDataRowByID.
            string sql = "SELECT COUNT(GUID) FROM PptClass WHERE ClassID = @ClassID";
            dbHelper.ClearParameter();
            dbHelper.CommandType = CommandType.Text;
            dbHelper.CommandText = sql;
            dbHelper.AddParameter("@ClassID", classID);
            object result = dbHelper.ToScalar();
            if (result != null && result != DBNull.Value)
            {
                int count = 0;
                if (int.TryParse(result.ToString(), out count))
                {
                    if (count > 0)
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 查询班次名称是否已存在
        /// </summary>
        /// <param name="className"></param>
        /// <returns></returns>
        public static bool IsExistsClassName(string className)
        {
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.MesPlus);
            if (dbHelper == null)
                throw new Exception(LanguageHelper.DataBaseConnectError);
            // Same count pattern as IsExistsClassID, matching on ClassName in PptClass.
            string sql = "SELECT COUNT(GUID) FROM PptClass WHERE ClassName = @ClassName";
            dbHelper.ClearParameter();
            dbHelper.CommandType = CommandType.Text;
            dbHelper.CommandText = sql;
            dbHelper.AddParameter("@ClassName", className);
            object result = dbHelper.ToScalar();
            if (result != null && result != DBNull.Value)
            {
                int count = 0;
                if (int.TryParse(result.ToString(), out count))
                {
                    if (count > 0)
                        return true;
                }
            }
            return false;
        }
        #endregion


        /// <summary>
        /// 下达计划时检查计划日期
        /// </summary>
        /// <param name="plandate"></param>
        /// <param name="shiftitem"></param>
        /// <param name="pickervalue"></param>
        /// <param name="comshiftitem"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool PlanDateVerify(out DateTime plandate, out int shiftitem, string pickervalue, int comshiftitem, out string msg)
        {
            // These HHmm strings are the fallback windows; they are kept whenever fewer than three
            // shift rows exist or a time cell is null or does not parse.
            string worktime1Start = "0758";
            string worktime1End = "1540";
            string worktime2Start = "1558";
            string worktime2End = "2340";
            string worktime3Start = "2358";
            string worktime3End = "0740";
            // dt is reused below, first as the parse target for each shift time and later for the
            // picker value and plan dates.
            DateTime dt = DateTime.Now;
            object obj = null;
            DataTable dtshift = GetShiftData();
            // Only the first three rows are used, as shifts 1, 2 and 3 in Shift_id order; any
            // further rows are ignored.
            if (dtshift != null && dtshift.Rows.Count >= 3)
            {
                obj = dtshift.Rows[0]["Shift_st"];
                if (obj != null && obj != DBNull.Value)
                {
                    if (DateTime.TryParse(obj.ToString(), out dt))
                    {
                        // Each window start is moved two minutes earlier than the stored Shift_st,
                        // so a Shift_st of 08:00 becomes "0758".
                        worktime1Start = string.Format("{0:HHmm}", dt.AddMinutes(-2));
                    }
                }

                obj = dtshift.Rows[0]["Shift_et"];
                if (obj != null && obj != DBNull.Value)
                {
                    if (DateTime.TryParse(obj.ToString(), out dt))
                    {
                        // Each window end is moved nineteen minutes earlier than the stored
                        // Shift_et, so a Shift_et of 16:00 becomes "1541".
                        worktime1End = string.Format("{0:HHmm}", dt.AddMinutes(-19));
                    }
                }

                obj = dtshift.Rows[1]["Shift_st"];
                if (obj != null && obj != DBNull.Value)
                {
                    if (DateTime.TryParse(obj.ToString(), out dt))
                    {
                        worktime2Start = string.Format("{0:HHmm}", dt.AddMinutes(-2));
                    }
                }

                obj = dtshift.Rows[1]["Shift_et"];
                if (obj != null && obj != DBNull.Value)
                {
                    if (DateTime.TryParse(obj.ToString(), out dt))
                    {
                        worktime2End = string.Format("{0:HHmm}", dt.AddMinutes(-19));
                    }
                }

                obj = dtshift.Rows[2]["Shift_st"];
                if (obj != null && obj != DBNull.Value)
                {
                    if (DateTime.TryParse(obj.ToString(), out dt))
                    {
                        worktime3Start = string.Format("{0:HHmm}", dt.AddMinutes(-2));
                    }
                }

                obj = dtshift.Rows[2]["Shift_et"];
                if (obj != null && obj != DBNull.Value)
                {
                    if (DateTime.TryParse(obj.ToString(), out dt))
                    {
                        worktime3End = string.Format("{0:HHmm}", dt.AddMinutes(-19));
                    }
                }
            }

            // HHmm is fixed-width and zero-padded, so comparing these strings orders them the same
            // way as the times; "0930" sorts before "1015".
            string time = DateTime.Now.ToString("HHmm");

            plandate = DateTime.Now;
            shiftitem = comshiftitem;
            msg = string.Empty;
            // Returns true at once unless the time is at or outside both edges of window 1 and
            // window 2 and inside window 3; window 3 is tested with OR because it can cross
            // midnight. With the fallbacks, "1200" is inside window 1, so the method returns true.
            if (time.CompareTo(worktime1Start) <= 0 || time.CompareTo(worktime1End) >= 0)
            {
                if (time.CompareTo(worktime2Start) <= 0 || time.CompareTo(worktime2End) >= 0)
                {
                    // Window 3 counts as entered when the time is after its start or before its
                    // end. With "2358" and "0740", both "2359" and "0030" qualify.
                    if (time.CompareTo(worktime3Start) > 0 || time.CompareTo(worktime3End) < 0)
                    {
                        // Convert.ToDateTime throws FormatException if pickervalue cannot be
                        // parsed, and this method does not catch it.
                        dt = Convert.ToDateTime(pickervalue);

                        string pickerDateText = dt.ToString("yyyy-MM-dd");
                        if (time.CompareTo(worktime2Start) == 1 && time.CompareTo(worktime2End) == -1)
                        {
                            shiftitem = 2;
                        }
                        else if (time.CompareTo(worktime3End) == -1 || time.CompareTo(worktime3End) == 0)
                        {
                            // At or before window 3's end the time is taken to be the
                            // early-morning part of the night shift, so the plan date is
                            // yesterday. With the fallbacks, "0030" is at or before "0740", giving
                            // shift 3 and yesterday's date.
                            shiftitem = 3;
                            dt = DateTime.Now;
                            dt = dt.Date;
                            plandate = dt.AddDays(-1);
                        }
                        else if (time.CompareTo(worktime3Start) == 1)
                        {
                            // After window 3's start, the plan date is today when the window
                            // crosses midnight (start "2358" and end "0740" make "2359" today).
                            plandate = DateTime.Now;
                            // worktime3Start="0150"      worktime3End="0340"
                            if (worktime3Start.CompareTo(worktime3End) == -1)
                            {
                                // When window 3's start sorts before its end, the whole window
                                // lies after midnight, as in the example above this branch, so the
                                // plan date goes back one day.
                                dt = DateTime.Now;
                                dt = dt.Date;
                                plandate = dt.AddDays(-1);
                            }
                            shiftitem = 3;
                        }
                        else if (time.CompareTo(worktime1End) == -1 && time.CompareTo(worktime1Start) == 1)
                        {
                            // This branch needs the time strictly inside window 1, and only it
                            // sets shift 1.
                            shiftitem = 1;
                        }

                        // shiftitem started as comshiftitem, so if no branch above matched, only
                        // the date comparison can make the check fail.
                        string planDateText = plandate.ToString("yyyy-MM-dd");

                        // The check fails when the computed date differs from the picker's date or
                        // the computed shift differs from the chosen shift.
                        if (planDateText != pickerDateText || comshiftitem != shiftitem)
                        {
                            comshiftitem = shiftitem - 1;
                            // The resource text is run through StringParser.Parse, then filled
                            // with {0} a line break, {1} the computed plan date followed by a line
                            // break, and {2} the computed shift number.
                            msg = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Product_ProductHelper_PlanDateVerify_msg"));
                            msg = string.Format(msg, "\r\n", string.Format("{0:yyyy-MM-dd}\r\n", plandate), shiftitem.ToString());
                            return false;
                        }
                        else
                            return true;
                    }
                    else
                        return true;
                }
                else
                    return true;
            }
            else
                return true;
        }

        public static int GetCurrentShiftID()
        {
            // 0 is returned when the current time falls in none of the three windows.
            int shift = 0;
            string worktime1Start = "0758";
            string worktime1End = "1540";
            string worktime2Start = "1558";
            string worktime2End = "2340";
            string worktime3Start = "2358";
            string worktime3End = "0740";
            DateTime dt = DateTime.Now;
            object obj = null;
            DataTable dtshift = GetShiftData();
            if (dtshift != null && dtshift.Rows.Count >= 3)
            {
                obj = dtshift.Rows[0]["Shift_st"];
                if (obj != null && obj != DBNull.Value)
                {
                    if (DateTime.TryParse(obj.ToString(), out dt))
                    {
                        // Unlike PlanDateVerify, the stored shift times are used here without the
                        // -2 and -19 minute offsets.
                        worktime1Start = string.Format("{0:HHmm}", dt);
                    }
                }

                obj = dtshift.Rows[0]["Shift_et"];
                if (obj != null && obj != DBNull.Value)
                {
                    if (DateTime.TryParse(obj.ToString(), out dt))
                    {
                        worktime1End = string.Format("{0:HHmm}", dt);
                    }
                }

                obj = dtshift.Rows[1]["Shift_st"];
                if (obj != null && obj != DBNull.Value)
                {
                    if (DateTime.TryParse(obj.ToString(), out dt))
                    {
                        worktime2Start = string.Format("{0:HHmm}", dt);
                    }
                }

                obj = dtshift.Rows[1]["Shift_et"];
                if (obj != null && obj != DBNull.Value)
                {
                    if (DateTime.TryParse(obj.ToString(), out dt))
                    {
                        worktime2End = string.Format("{0:HHmm}", dt);
                    }
                }

                obj = dtshift.Rows[2]["Shift_st"];
                if (obj != null && obj != DBNull.Value)
                {
                    if (DateTime.TryParse(obj.ToString(), out dt))
                    {
                        worktime3Start = string.Format("{0:HHmm}", dt);
                    }
                }

                obj = dtshift.Rows[2]["Shift_et"];
                if (obj != null && obj != DBNull.Value)
                {
                    if (DateTime.TryParse(obj.ToString(), out dt))
                    {
                        worktime3End = string.Format("{0:HHmm}", dt);
                    }
                }
            }

            // Uses the same fixed-width HHmm string comparison as PlanDateVerify.
            string time = DateTime.Now.ToString("HHmm");

            // Windows are tested in order 1, 2, 3, so when windows overlap the lower shift number
            // wins.
            if (InShift(time, worktime1Start, worktime1End))
            {
                shift = 1;
            }
            else if (InShift(time, worktime2Start, worktime2End))
            {
                shift = 2;
            }
            else if (InShift(time, worktime3Start, worktime3End))
            {
                shift = 3;
            }

            return shift;
        }
        /// <summary>
        /// 时间是否在班次内（班次可跨零点）
        /// </summary>
        private static bool InShift(string time, string start, string end)
        {
            // A window is start-inclusive and end-exclusive. If start sorts after end, the window
            // crosses midnight and OR is used: with start "2358" and end "0740", "2359" and "0030"
            // are in and "0740" is out; with start "0800" and end "1600", "0800" is in and "1600"
            // is out.
            return start.CompareTo(end) <= 0 ? (time.CompareTo(start) >= 0 && time.CompareTo(end) < 0) : (time.CompareTo(start) >= 0 || time.CompareTo(end) < 0);
        }
        /// <summary>
        /// 按计划日期和班次获取PptShiftTIme数据行
        /// </summary>
        /// <param name="planDate"></param>
        /// <param name="shiftId"></param>
        /// <returns></returns>
        public static DataRow GetShiftTimeRow(DateTime planDate, int shiftId)
        {
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.MesPlus);
            if (dbHelper == null)
                throw new Exception(LanguageHelper.DataBaseConnectError);
            dbHelper.ClearParameter();
            dbHelper.CommandType = CommandType.Text;
            // ShiftDT is converted to datetime and then to style 112 text (yyyyMMdd), so the match
            // is on the calendar day only and ignores the time part.
            string sql = "select * from PptShiftTime where Convert(varchar,Convert(datetime,ShiftDT),112) = @PlanDate and ShiftId = @ShiftId";
            dbHelper.CommandText = sql;
            // The parameter is formatted as yyyyMMdd to match the style-112 text built in the SQL;
            // any other format would never be equal.
            dbHelper.AddParameter("@PlanDate", string.Format("{0:yyyyMMdd}", planDate));
            dbHelper.AddParameter("@ShiftId", shiftId);
            DataTable dt = dbHelper.ToDataTable();
            // Returns only the first row for that day and shift, or null when none exists.
            if (dt != null && dt.Rows.Count > 0)
                return dt.Rows[0];
            else
                return null;

        }
        /// <summary>
        /// 更新计划配方信息
        /// </summary>
        /// <param name="planID"></param>
        /// <param name="newRecipeGUID"></param>
        /// <param name="newRecipeVersion"></param>
        /// <param name="newRecipeCode"></param>
        public static void UpdatePlanRecipe(string planID, string newRecipeGUID
            , string newRecipeVersion, string newRecipeCode)
        {
            DbHelper db = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.MesPlus);
            if (db == null)
                throw new Exception(LanguageHelper.DataBaseConnectError);
            db.CommandType = CommandType.Text;
            // Sets the recipe GUID, version and code together on every PptPlan row whose PlanID
            // matches; nothing in code checks how many rows were changed.
            string sql = "update PptPlan set RecipeGUID = @RecipeGUID, RecipeVersion = @RecipeVersion, RecipeCode = @RecipeCode where PlanID = @PlanID";
            db.CommandText = sql;
            db.ClearParameter();
            db.AddParameter("@RecipeGUID", newRecipeGUID);
            db.AddParameter("@RecipeVersion", newRecipeVersion);
            db.AddParameter("@RecipeCode", newRecipeCode);
            db.AddParameter("@PlanID", planID);
            db.ExecuteNonQuery();
        }

        /// <summary>
        /// 更新组批信息
        /// </summary>
        /// <param name="newPlanNum"></param>
        public static void UpdateGroupLot(int newPlanNum)
        {
            DbHelper db = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.MesPlus);
            if (db == null)
                throw new Exception(LanguageHelper.DataBaseConnectError);
            db.ClearParameter();
            db.CommandType = CommandType.Text;
            // Writes the new SetNumber to every PptGroupLot row with FinishTag = 0, not to one
            // chosen lot.
            string sql = "Update PptGroupLot Set SetNumber= @SetNumber where FinishTag=0";
            db.CommandText = sql;
            db.AddParameter("@SetNumber", newPlanNum);
            db.ExecuteNonQuery();
        }

        /// <summary>
        /// 清除原材料料号数据表PptShelfBar
        /// </summary>
        public static void TruncatePptShelfBar()
        {
            try
            {
                DbHelper db = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.MesPlus);
                if (db == null)
                    throw new Exception(LanguageHelper.DataBaseConnectError);
                db.CommandType = CommandType.Text;
                db.ClearParameter();
                db.CommandType = CommandType.Text;
                // The sysobjects lookup (xtype 'U' marks a user table) runs TRUNCATE only when
                // PptShelfBar exists, so a missing table does not raise an error.
                string sql = "if exists(select * from sysobjects where xtype='U' and name='PptShelfBar') truncate table PptShelfBar";
                db.CommandText = sql;
                db.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // Failures, including the connection error thrown inside the try, are logged and
                // not rethrown, so callers get no signal that the clear did not happen.
                LoggingService<ProductHelper>.Error("清除扫描条码数据异常：" + ex.Message, ex);
            }
        }
        /// <summary>
        /// 为掺用配方增加下传计划标志
        /// </summary>
        /// <param name="recipeMaterialCode">掺用配方料号</param>
        public static void SetExePlan(string recipeMaterialCode)
        {
            try
            {
                DbHelper db = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.MesPlus);
                if (db == null)
                    throw new Exception(LanguageHelper.DataBaseConnectError);
                db.CommandType = CommandType.Text;
                db.ClearParameter();
                // The batch empties PmtExecPlan and PmtChanYong before inserting, so on success
                // PmtExecPlan ends up holding just the one row for recipeMaterialCode.
                string sql = "truncate table PmtExecPlan;truncate table PmtChanYong;";
                sql += "insert into PmtExecPlan(MaterCode, PlanFlag) values(@MaterCode,@PlanFlag)";
                db.CommandText = sql;
                db.AddParameter("@MaterCode", recipeMaterialCode);
                db.AddParameter("@PlanFlag", "1");
                // PlanFlag is bound as the string "1", and all three statements go to the server
                // in a single ExecuteNonQuery call.
                db.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // As in TruncatePptShelfBar, errors are logged and swallowed, so the caller cannot
                // tell whether the flag was written.
                LoggingService<ProductHelper>.Error("为掺用配方增加下传计划标志异常：" + ex.Message, ex);
            }
        }
    }
}
