/*
 * Central data access for the Base_PlanInfo table on the CW data source, plus grid styling and
 * state-text helpers used by the plan actions. Each data method takes a helper from GetDbHelper,
 * which resets its command type and parameters, then runs one parameterised statement.
 * SaveBasePlanInfo derives a new plan number from the day's highest existing one and records it in
 * the shared static PlanLog. DownloadPlanInfo links the database to the PLC. It picks the first
 * waiting plan, checks the PLC handshake signals and writes the recipe. Only then does it mark the
 * plan as executing and acknowledge the PLC. Row-to-entity conversion is shared by every
 * single-plan lookup.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Action.ChemicalWeighing.Product.PptPlan.entity;
using Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.entity;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;

namespace Zenrolor.Action.ChemicalWeighing.Product.PptPlan
{
    /// <summary>
    /// 生产计划辅助类
    /// </summary>
    public static class PlanHelper
    {
        #region 属性

        /// <summary>
        /// 计划界面是否已初始化完成
        /// </summary>
        public static bool IsInit { get; set; }

        /// <summary>
        /// Static and shared by all callers. SaveBasePlanInfo updates its date, plan id and, when
        /// the team parses as a number, its shift.
        /// </summary>
        private static PlanLog _planLog = new PlanLog();
        /// <summary>
        /// 最后计划日志（日期、计划号、班次）
        /// </summary>
        public static PlanLog PlanLog
        {
            get { return _planLog; }
            set { _planLog = value; }
        }

        #endregion

        #region 网格样式

        /// <summary>
        /// 设置网格的表头、字体和行样式
        /// </summary>
        /// <param name="grid">网格控件</param>
        public static void SetDataGridViewStyle(DataGridView grid)
        {
            // Delegates so plan grids and recipe grids share one look.
            Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.RecipeHelper.SetDataGridViewStyle(grid);
        }

        /// <summary>
        /// 按计划状态设置计划行的背景色（界面初始化完成后才允许）
        /// </summary>
        /// <param name="grid">计划网格</param>
        public static void SetBackColor(DataGridView grid)
        {
            // Colouring is skipped until the screen is initialised, and also when the grid lacks a
            // plan_State column. The grid bound by RefreshAction holds that column as state text,
            // which is what the calls below compare against.
            if (!IsInit || grid == null || !grid.Columns.Contains("plan_State"))
            {
                return;
            }
            // Waiting plans get no colour call, so they keep the grid's default background.
            ChemicalWeighingAction.SetBackColor(grid, "plan_State", "执行中", Color.LightGreen);
            ChemicalWeighingAction.SetBackColor(grid, "plan_State", "已完成", Color.LightGray);
            ChemicalWeighingAction.SetBackColor(grid, "plan_State", "已终止", Color.LightPink);
        }

        /// <summary>
        /// 计划状态文字转换为状态值
        /// </summary>
        /// <param name="stateText">待执行、执行中、已完成、已终止</param>
        /// <returns>PlanState 的值</returns>
        public static int StateToValue(string stateText)
        {
            // A null argument becomes an empty string, so it falls through to the default branch
            // instead of throwing on Trim.
            switch ((stateText ?? string.Empty).Trim())
            {
                case "待执行":
                    return (int)PlanState.Waiting;
                case "执行中":
                    return (int)PlanState.Received;
                case "已完成":
                    return (int)PlanState.Completed;
                case "已终止":
                    return (int)PlanState.Terminated;
                default:
                    // Numeric text such as "2" is returned as-is, so callers can pass either the
                    // display text or the raw code. Any other text, including null or empty,
                    // throws with the value in the message.
                    int value;
                    if (int.TryParse(stateText, out value))
                    {
                        return value;
                    }
                    throw new Exception("未知的计划状态：" + stateText);
            }
        }

        #endregion

        #region 【Base_PlanInfo】表常用方法

        private static DbHelper GetDbHelper()
        {
            // Every table method here uses the CW data source, while the form and RefreshAction
            // read the Local one.
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.CW);
            if (dbHelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }
            dbHelper.CommandType = CommandType.Text;
            // Each statement starts with an empty parameter list, so parameters from an earlier
            // command cannot leak into the next one.
            dbHelper.ClearParameter();
            return dbHelper;
        }

        /// <summary>
        /// 数据行转换为计划实体
        /// </summary>
        private static Base_PlanInfo ConvertDataRowToBasePlanInfo(DataRow dr)
        {
            // A null row gives a null entity rather than an exception.
            if (dr == null)
            {
                return null;
            }
            Base_PlanInfo entity = new Base_PlanInfo();
            // Each column is read with a typed default (empty string, 0 or DateTime.MinValue), and
            // that default also fixes the result type.
            entity.plan_Id = DataProcessor.RowValue(dr, "plan_Id", string.Empty);
            entity.recipe_Id = DataProcessor.RowValue(dr, "recipe_Id", string.Empty);
            entity.recipe_Name = DataProcessor.RowValue(dr, "recipe_Name", string.Empty);
            entity.plan_Amount = DataProcessor.RowValue(dr, "plan_Amount", 0);
            entity.real_Amount = DataProcessor.RowValue(dr, "real_Amount", 0);
            entity.car_Amount = DataProcessor.RowValue(dr, "car_Amount", 0);
            entity.grid_Amount = DataProcessor.RowValue(dr, "grid_Amount", 0);
            entity.line_Amount = DataProcessor.RowValue(dr, "line_Amount", 0);
            entity.plan_State = DataProcessor.RowValue(dr, "plan_State", 0);
            entity.plan_Team = DataProcessor.RowValue(dr, "plan_Team", string.Empty);
            entity.plan_order = DataProcessor.RowValue(dr, "plan_order", 0);
            entity.run_Type = DataProcessor.RowValue(dr, "run_Type", 0);
            entity.plan_beginTime = DataProcessor.RowValue(dr, "plan_beginTime", string.Empty);
            entity.plan_endTime = DataProcessor.RowValue(dr, "plan_endTime", string.Empty);
            entity.create_time = DataProcessor.RowValue(dr, "create_time", DateTime.MinValue);
            entity.update_Time = DataProcessor.RowValue(dr, "update_Time", DateTime.MinValue);
            return entity;
        }

        private static Base_PlanInfo GetPlanInfoBySql(string sql, string paramName, object paramValue)
        {
            DbHelper dbHelper = GetDbHelper();
            dbHelper.CommandText = sql;
            dbHelper.AddParameter(paramName, paramValue);
            // @planDate is bound to today on every call. The neighbour queries use it to stay
            // within today's plans; the plan-id query simply leaves it unused.
            dbHelper.AddParameter("@planDate", DateTime.Now.ToString("yyyy-MM-dd"));
            DataTable dt = dbHelper.ToDataTable();
            if (dt != null && dt.Rows.Count > 0)
            {
                // Only the first row is converted, which matches the top 1 in every caller's SQL.
                return ConvertDataRowToBasePlanInfo(dt.Rows[0]);
            }
            return null;
        }

        /// <summary>
        /// 保存新计划，生成计划号（yyMMdd + 3位当日流水号）
        /// </summary>
        /// <param name="entity">计划实体</param>
        /// <returns>计划号</returns>
        public static string SaveBasePlanInfo(Base_PlanInfo entity)
        {
            DateTime now = DateTime.Now;
            // The six-character day prefix is also the offset that the serial parsing below
            // depends on.
            string prefix = now.ToString("yyMMdd");

            DbHelper dbHelper = GetDbHelper();
            // With a fixed-width three-digit suffix, the string max equals the numeric max among
            // today's ids.
            dbHelper.CommandText = "select max(plan_Id) from Base_PlanInfo where plan_Id like @prefix";
            dbHelper.AddParameter("@prefix", prefix + "%");
            object obj = dbHelper.ToScalar();
            int serial = 1;
            if (!DataProcessor.IsNullOrEmpty(obj))
            {
                // The characters after the six-character prefix are the serial. If today's largest
                // id ends in 007, Substring(6) gives "007", so serial becomes 8. With no plans yet
                // today the scalar is empty and serial stays 1.
                serial = Convert.ToInt32(obj.ToString().Substring(6)) + 1;
            }
            // Padding to three digits keeps the ids sortable as strings for the next max lookup.
            // Serial 8 becomes the prefix followed by 008.
            entity.plan_Id = prefix + DataProcessor.FillZero(serial.ToString(), 3);
            // New plans are always stored as waiting with zero completed, whatever the caller set.
            entity.plan_State = (int)PlanState.Waiting;
            entity.real_Amount = 0;
            entity.create_time = now;
            entity.update_Time = now;

            // A fresh helper clears the @prefix parameter from the lookup before the insert's
            // parameters are added.
            dbHelper = GetDbHelper();
            dbHelper.CommandText = "insert into Base_PlanInfo (plan_Id, recipe_Id, recipe_Name, plan_Amount, real_Amount, car_Amount, grid_Amount, line_Amount, plan_State, plan_Team, plan_order, run_Type, plan_beginTime, plan_endTime, create_time, update_Time) "
                + "values (@plan_Id, @recipe_Id, @recipe_Name, @plan_Amount, @real_Amount, @car_Amount, @grid_Amount, @line_Amount, @plan_State, @plan_Team, @plan_order, @run_Type, @plan_beginTime, @plan_endTime, @create_time, @update_Time)";
            dbHelper.AddParameter("@plan_Id", entity.plan_Id);
            dbHelper.AddParameter("@recipe_Id", entity.recipe_Id);
            dbHelper.AddParameter("@recipe_Name", entity.recipe_Name);
            dbHelper.AddParameter("@plan_Amount", entity.plan_Amount);
            dbHelper.AddParameter("@real_Amount", entity.real_Amount);
            dbHelper.AddParameter("@car_Amount", entity.car_Amount);
            dbHelper.AddParameter("@grid_Amount", entity.grid_Amount);
            dbHelper.AddParameter("@line_Amount", entity.line_Amount);
            dbHelper.AddParameter("@plan_State", entity.plan_State);
            dbHelper.AddParameter("@plan_Team", entity.plan_Team);
            dbHelper.AddParameter("@plan_order", entity.plan_order);
            dbHelper.AddParameter("@run_Type", entity.run_Type);
            dbHelper.AddParameter("@plan_beginTime", entity.plan_beginTime);
            dbHelper.AddParameter("@plan_endTime", entity.plan_endTime);
            dbHelper.AddParameter("@create_time", entity.create_time);
            dbHelper.AddParameter("@update_Time", entity.update_Time);
            dbHelper.ExecuteNonQuery();

            // PlanLog is updated only after ExecuteNonQuery returns, so a failed insert throws
            // before the log changes.
            PlanLog.LastDate = now;
            PlanLog.LastPlanID = entity.plan_Id;
            int shiftId;
            // A non-numeric team leaves the previous LastShiftID in place.
            if (int.TryParse(entity.plan_Team, out shiftId))
            {
                PlanLog.LastShiftID = shiftId;
            }
            LoggingService<Base_PlanInfo>.Info("新增计划：" + entity.plan_Id);
            return entity.plan_Id;
        }

        /// <summary>
        /// 删除计划
        /// </summary>
        /// <param name="planId">计划号</param>
        /// <returns>是否删除成功</returns>
        public static bool DeletePlan(string planId)
        {
            DbHelper dbHelper = GetDbHelper();
            dbHelper.CommandText = "delete from Base_PlanInfo where plan_Id = @plan_Id";
            dbHelper.AddParameter("@plan_Id", planId);
            // Returns false when no row had that id, for example if it was already deleted.
            return dbHelper.ExecuteNonQuery() > 0;
        }

        /// <summary>
        /// 按计划号获取计划
        /// </summary>
        /// <param name="planId">计划号</param>
        /// <returns>计划实体，不存在时为null</returns>
        public static Base_PlanInfo getPlanInfoByPlanId(string planId)
        {
            // Plan ids are unique by construction, so top 1 only guards the single-row read.
            return GetPlanInfoBySql("select top 1 * from Base_PlanInfo where plan_Id = @plan_Id", "@plan_Id", planId);
        }

        /// <summary>
        /// 获取当日上一个计划（执行顺序在前）
        /// </summary>
        /// <param name="planOrder">当前计划顺序</param>
        public static Base_PlanInfo getLastPlanInfoByPlanOrder(int planOrder)
        {
            // Returns the nearest lower order among today's plans. For orders 1, 3 and 5 and
            // planOrder 3 it returns the plan with order 1; for planOrder 1 it returns null.
            return GetPlanInfoBySql("select top 1 * from Base_PlanInfo where plan_order < @plan_order and convert(varchar(10), create_time, 23) = @planDate order by plan_order desc", "@plan_order", planOrder);
        }

        /// <summary>
        /// 获取当日下一个计划（执行顺序在后）
        /// </summary>
        /// <param name="planOrder">当前计划顺序</param>
        public static Base_PlanInfo getNextPlanInfoByPlanOrder(int planOrder)
        {
            return GetPlanInfoBySql("select top 1 * from Base_PlanInfo where plan_order > @plan_order and convert(varchar(10), create_time, 23) = @planDate order by plan_order", "@plan_order", planOrder);
        }

        /// <summary>
        /// 修改计划执行顺序
        /// </summary>
        /// <param name="entity">计划（plan_Id、plan_order）</param>
        public static void UpdatePlanOrderByPlanId(Base_PlanInfo entity)
        {
            DbHelper dbHelper = GetDbHelper();
            // Only plan_order and update_Time change. The timestamp here comes from the database
            // server's getdate(), while SaveBasePlanInfo uses the client clock.
            dbHelper.CommandText = "update Base_PlanInfo set plan_order = @plan_order, update_Time = getdate() where plan_Id = @plan_Id";
            dbHelper.AddParameter("@plan_order", entity.plan_order);
            dbHelper.AddParameter("@plan_Id", entity.plan_Id);
            dbHelper.ExecuteNonQuery();
        }

        /// <summary>
        /// 更新计划的状态、完成数、开始/结束时间
        /// </summary>
        /// <param name="entity">计划实体</param>
        public static void UpdateBasePlanStateInfo(Base_PlanInfo entity)
        {
            DbHelper dbHelper = GetDbHelper();
            // plan_Amount, recipe and team columns are left as they are, so callers must load the
            // full plan first to avoid wiping the time fields with empty values.
            dbHelper.CommandText = "update Base_PlanInfo set plan_State = @plan_State, real_Amount = @real_Amount, plan_beginTime = @plan_beginTime, plan_endTime = @plan_endTime, update_Time = getdate() where plan_Id = @plan_Id";
            dbHelper.AddParameter("@plan_State", entity.plan_State);
            dbHelper.AddParameter("@real_Amount", entity.real_Amount);
            dbHelper.AddParameter("@plan_beginTime", entity.plan_beginTime);
            dbHelper.AddParameter("@plan_endTime", entity.plan_endTime);
            dbHelper.AddParameter("@plan_Id", entity.plan_Id);
            dbHelper.ExecuteNonQuery();
        }

        /// <summary>
        /// 更新计划信息（状态、完成数、时间）
        /// </summary>
        public static void UpdateBasePlanInfo(Base_PlanInfo entity)
        {
            // Performs the same update as UpdateBasePlanStateInfo.
            UpdateBasePlanStateInfo(entity);
        }

        /// <summary>
        /// 更新计划信息（状态、完成数、时间）
        /// </summary>
        public static void UpdatePlanInfo(Base_PlanInfo entity)
        {
            // Performs the same update as UpdateBasePlanStateInfo.
            UpdateBasePlanStateInfo(entity);
        }

        /// <summary>
        /// 下传计划：将指定日期、班次中第一个待执行的计划（按执行顺序）下传到PLC，并置为执行中
        /// </summary>
        /// <param name="planDate">计划日期</param>
        /// <param name="shiftId">班次</param>
        /// <param name="msg">失败原因</param>
        /// <returns>成功返回true</returns>
        public static bool DownloadPlanInfo(string planDate, int shiftId, out string msg)
        {
            // msg is empty on success and holds the reason on every false return.
            msg = string.Empty;
            DateTime date;
            if (!DateTime.TryParse(planDate, out date))
            {
                msg = "计划日期不正确：" + planDate;
                return false;
            }

            DbHelper dbHelper = GetDbHelper();
            // plan_State = 0 is the waiting code shown as 待执行 in the grid queries. Ordering by
            // plan_order makes this the next plan to run for that date and team.
            dbHelper.CommandText = "select top 1 * from Base_PlanInfo where convert(varchar(10), create_time, 23) = @planDate and plan_Team = @plan_Team and plan_State = 0 order by plan_order";
            dbHelper.AddParameter("@planDate", date.ToString("yyyy-MM-dd"));
            // plan_Team is stored as text, so the shift number is compared as a string.
            dbHelper.AddParameter("@plan_Team", shiftId.ToString());
            DataTable dt = dbHelper.ToDataTable();
            if (dt == null || dt.Rows.Count == 0)
            {
                msg = string.Format("{0:yyyy-MM-dd} 班次{1}没有待执行的计划！", date, shiftId);
                return false;
            }
            Base_PlanInfo plan = ConvertDataRowToBasePlanInfo(dt.Rows[0]);

            //判断下位机信号是否已准备好
            BasePlcHelper plc = BasePlcHelper.Instance;
            // All four signals must agree: online, remote and ready set to 1 and run set to 0. Any
            // other combination aborts before anything is written.
            if (!(plc.GH_PC_ConfirmOnline.NowValue.ToInt() == 1 && plc.GH_PC_ConfirmRemote.NowValue.ToInt() == 1 && plc.GH_PC_ConfirmReady.NowValue.ToInt() == 1 && plc.GH_PC_ConfirmRun.NowValue.ToInt() == 0))
            {
                msg = "下位机信号未准备好!!!";
                return false;
            }

            // The database row is changed only after the recipe write succeeds, so a failed write
            // leaves the plan waiting and it can be retried.
            if (!PlanDownloadAction.WriteRecipeInfoToPLC(plan))
            {
                msg = string.Format("计划{0}下传失败!!!", plan.plan_Id);
                return false;
            }
            // Record the state change and start time before answering the PLC, so the plan row is
            // already marked executing when the acknowledgement goes out.
            plan.plan_State = (int)PlanState.Received;
            plan.plan_beginTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            UpdateBasePlanStateInfo(plan);

            //计划已下传，回复PLC的下传请求
            plc.PlcWriteByDataKey(plc.ChemicalWeighing_PC_LoadingStatus, 1);
            LoggingService<Base_PlanInfo>.Info("下传计划：" + plan.plan_Id);
            return true;
        }

        /// <summary>
        /// 修改计划数
        /// </summary>
        /// <param name="planId">计划号</param>
        /// <param name="newPlanNum">新计划数</param>
        public static void UpdatePlanNum(string planId, int newPlanNum)
        {
            DbHelper dbHelper = GetDbHelper();
            dbHelper.CommandText = "update Base_PlanInfo set plan_Amount = @plan_Amount, update_Time = getdate() where plan_Id = @plan_Id";
            dbHelper.AddParameter("@plan_Amount", newPlanNum);
            dbHelper.AddParameter("@plan_Id", planId);
            dbHelper.ExecuteNonQuery();
        }

        /// <summary>
        /// 判断配方是否在未完成的计划中（待执行、执行中）
        /// </summary>
        /// <param name="recipe">配方编号或配方名称</param>
        /// <returns>存在返回true</returns>
        public static bool PlanExistsRecipeName(string recipe)
        {
            DbHelper dbHelper = GetDbHelper();
            // Matches on either recipe id or name, and counts only waiting (0) and executing (1)
            // plans.
            dbHelper.CommandText = "select count(plan_Id) from Base_PlanInfo where (recipe_Id = @recipe or recipe_Name = @recipe) and plan_State in (0, 1)";
            dbHelper.AddParameter("@recipe", recipe);
            object obj = dbHelper.ToScalar();
            // An empty scalar is treated as zero, so the result is false.
            return !DataProcessor.IsNullOrEmpty(obj) && Convert.ToInt32(obj) > 0;
        }

        #endregion

        #region 物料、工艺参数

        /// <summary>
        /// 按物料编号获取物料信息
        /// </summary>
        /// <param name="materialId">物料编号</param>
        /// <returns>物料，不存在时为null</returns>
        public static Base_MaterialInfo GetPmt_material(string materialId)
        {
            DbHelper dbHelper = GetDbHelper();
            dbHelper.CommandText = "select top 1 * from Base_MaterialInfo where material_Id = @material_Id";
            dbHelper.AddParameter("@material_Id", materialId);
            DataTable dt = dbHelper.ToDataTable();
            // A missing material gives null instead of an empty entity.
            if (dt == null || dt.Rows.Count == 0)
            {
                return null;
            }
            Base_MaterialInfo entity = new Base_MaterialInfo();
            entity.materialId = DataProcessor.RowValue(dt.Rows[0], "material_Id", string.Empty);
            entity.materialName = DataProcessor.RowValue(dt.Rows[0], "material_Name", string.Empty);
            return entity;
        }

        /// <summary>
        /// 获取全部已定义的工艺参数
        /// </summary>
        /// <returns>工艺参数列表</returns>
        public static List<Base_CratParamInfo> GetAllBaseCratParamInfo()
        {
            DbHelper dbHelper = GetDbHelper();
            dbHelper.CommandText = "select * from Base_CratParamInfo order by param_Id";
            DataTable dt = dbHelper.ToDataTable();
            List<Base_CratParamInfo> list = new List<Base_CratParamInfo>();
            // A null table gives an empty list, so callers never receive null.
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    Base_CratParamInfo entity = new Base_CratParamInfo();
                    entity.uid = DataProcessor.RowValue(dr, "uid", string.Empty);
                    entity.paramId = DataProcessor.RowValue(dr, "param_Id", string.Empty);
                    entity.paramName = DataProcessor.RowValue(dr, "param_Name", string.Empty);
                    list.Add(entity);
                }
            }
            return list;
        }

        #endregion
    }
}
