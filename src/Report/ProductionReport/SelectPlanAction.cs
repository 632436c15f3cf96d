/*
 * Queries production plans and shows them in the plan grid. Run builds a select over Base_PlanInfo
 * left-joined to shift names. It requires the start and end date and time controls and keeps plans
 * whose begin time lies between those bounds. Recipe and shift filters are added as bound
 * parameters only when those controls hold text. Results, newest first, are bound to the control
 * keyed Base_PlanInfo; if that control is missing or is not a DataGridView, Run logs a warning and
 * sets IsReturn to false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Zenrolor.Action.Base;
using Zenrolor.Basic;
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Codd.Session;
using Zenrolor.Controls.Base;
using Zenrolor.Controls.Default;
using System.Windows.Forms;
using ICSharpCode.Core;

#region 周期开始结束----生产报表---查询

namespace Zenrolor.Action.ChemicalWeighing.Report.ProductionReport
{
    /// <summary>
    /// 生产报表-查询
    /// </summary>
    class SelectPlanAction : ChemicalWeighingAction, IAction
    {
        #region 生产报表-查询方法

        private RuntimeParameter _runtime;
        /// <summary>
        /// View层Gui自动调用的唯一方法
        /// </summary>
        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            _runtime = runtime;
            LoggingService<SelectPlanAction>.Debug("生产报表-生产计划-查询..");
            DbHelper db = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.MCOracleDbType);
            // Clearing parameters first keeps parameters from an earlier command on this helper
            // out of this one. The select maps plan_State codes 0 to 3 to labels and any other
            // value to 异常. WHERE 1=1 lets every later filter start with And.
            db.ClearParameter();
            //拼接配方报表查询sql
            StringBuilder sql = new StringBuilder("select A.plan_Id,A.recipe_Name,A.plan_Amount,A.real_Amount,case plan_State " +
                                                  "when '0' then '待执行' " +
                                                  "when '1' then '执行中' " +
                                                  "when '2' then '已完成' " +
                                                  "when '3' then '已终止' " +
                                                  "else '异常' end as 'plan_State'," +
                                                  "A.plan_beginTime,A.plan_endTime,B.Shift_name as Shift_Name " +
                                                  "from Base_PlanInfo A Left Join Pmt_ShifTime B On(A.plan_Team = B.Shift_ID) WHERE 1=1 ");
            // 获取用户的输入条件开始日期控件-结束日期控件-配方长编码
            List<DbMCControl> dbMCControls = GetAllDbMCControlsByOption(DbOptionTypes.Select);
            //开始日期控件
            _startdate = dbMCControls.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "startdate").FirstOrDefault()?.BaseControl;
            //开始时间控件
            _starttime = dbMCControls.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "starttime").FirstOrDefault()?.BaseControl;
            // Both start controls are required; without them Run returns before querying, leaving
            // the grid as it was. The bound is spliced in as a quoted "yyyy-MM-dd HH:mm:ss"
            // literal.
            if (_startdate != null && _starttime != null )
            {
                sql.AppendLine("And A.plan_beginTime >= '" + Convert.ToDateTime(_startdate.MCValue).ToString("yyyy-MM-dd") + " " + Convert.ToDateTime(_starttime.MCValue).ToString("HH:mm:ss") + "' ");

            }
            else
            {
                LoggingService<SelectPlanAction>.Debug("{生产报表} 缺少key值为startdate或者starttime的时间查询条件...");
                return;
            }
            //结束日期控件
            _enddate = dbMCControls.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "enddate").FirstOrDefault()?.BaseControl;
            //结束时间控件
            _endtime = dbMCControls.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "endtime").FirstOrDefault()?.BaseControl;
            if (_enddate != null && _endtime != null)
            {
                // The upper bound also applies to plan_beginTime, so plans are placed by their
                // start time: one starting at 23:00 and ending the next day is kept in a range
                // ending at 23:59:59.
                sql.AppendLine("And A.plan_beginTime <= '" + Convert.ToDateTime(_enddate.MCValue).ToString("yyyy-MM-dd") + " " + Convert.ToDateTime(_endtime.MCValue).ToString("HH:mm:ss") + "' ");

            }
            else
            {
                LoggingService<SelectPlanAction>.Debug("{生产报表} 缺少key值为enddate或者enddate的时间查询条件...");
                return;
            }
            //配方名控件
           _recipeName = dbMCControls.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey == "[DataSource1].[Base_RecipeInfo].[recipe_Name]").FirstOrDefault()?.BaseControl;
            //班次名控件
            _shiftName = dbMCControls.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey == "[DataSource1].[Pmt_Shiftime].[Shift_name]").FirstOrDefault()?.BaseControl;
            // Convert.ToString turns a null MCValue into an empty string, so a missing control, a
            // null value and empty text all skip this filter. The recipe and shift keys are
            // matched exactly and case-sensitively, unlike the date keys.
            if (!string.IsNullOrEmpty(Convert.ToString(_recipeName?.MCValue)))
            {
                sql.AppendLine("And A.Recipe_Name = @RecipeName ");
                db.AddParameter("@RecipeName", _recipeName.MCValue.ToString(), DbType.String);
            }
            if (!string.IsNullOrEmpty(Convert.ToString(_shiftName?.MCValue)))
            {
                // This compares the joined shift name, so plans whose team has no matching shift
                // row drop out whenever a shift is chosen.
                sql.AppendLine("And Shift_Name = @ShiftName ");
                db.AddParameter("@ShiftName", _shiftName.MCValue.ToString(), DbType.String);
            }
            // The ORDER BY is appended after all optional filters, as the SQL requires.
            sql.Append(" ORDER BY A.plan_beginTime desc");

            db.CommandText = sql.ToString();
            db.CommandType = CommandType.Text;
            // The query runs before the grid lookup, so it executes even when no grid is found to
            // show the result.
            DataTable dt = db.ToDataTable();

            _dgvLRPlan = GetDbMCControlByKey(DataSourceFactory.MCDbType.MCOracleDbType, "Base_PlanInfo").FirstOrDefault();
            if (_dgvLRPlan == null || !(_dgvLRPlan.BaseControl is DataGridView))
            {
                LoggingService<SelectPlanAction>.Warn("{生产报表-查询} 缺少生产计划DataGridView控件...");
                runtime.IsReturn = false;
                return;
            }
            // Setting the binding to null first drops the previous table before the new result is
            // bound.
            _dgvLRPlan.BaseControl.BindDataSource = null;
            _dgvLRPlan.BaseControl.BindDataSource = dt;
        }
        #endregion


        #region Private Varible


        private IBaseControl _equipCode = null;
        private IBaseControl _version = null;
        private IBaseControl _startdate = null;
        private IBaseControl _enddate = null;
        private IBaseControl _starttime = null;
        private IBaseControl _endtime = null;
        private IBaseControl _recipeName=null;
        private IBaseControl _shiftName =null;

        private DbMCControl _dgvLRPlan = null;

        #endregion
    }
}
#endregion
