/*
 * Two report actions share one material statistics query: the total real weight from LR_Weigh,
 * joined to the plan, recipe, material and shift tables and grouped by recipe, material code,
 * material name and shift. InitFormAction prepares the form first. It sets default time-of-day
 * bounds, loads the shift, material and recipe combo boxes with a leading '--' entry, then runs
 * the query bounded only by date and time. SelectWeightAction runs the same query on demand and
 * also filters by recipe, shift and material when those controls hold a value other than '--'.
 * Both bind the result to the grid keyed LR_weigh.
 */
using ICSharpCode.Core;
using Zenrolor.Action.Base;
using Zenrolor.Action.ChemicalWeighing.MaterialManage;
using Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe;
using Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.entity;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;
using Zenrolor.Controls.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Zenrolor.Action.ChemicalWeighing.Report.MaterialStatisticsReport
{
    /// <summary>
    /// 物料统计报表窗体-初始化
    /// </summary>
    public class InitFormAction : ChemicalWeighingAction, IAction
    {
        private DbMCControl _dgvLRPlan = null;


        /// <summary>
        /// Filled during Run from the query controls by lower-cased MCKey; the date and time parts
        /// combine into one bound each.
        /// </summary>
        private IBaseControl _startdate = null;
        private IBaseControl _enddate = null;
        private IBaseControl _starttime = null;
        private IBaseControl _endtime = null;

        private DbMCControl _clientDGV = null;

        private IBaseControl _recipeName = null;

        /// <summary>
        /// Index 0, '--', stands for no shift filter; SelectWeightAction skips that filter when
        /// this value is selected.
        /// </summary>
        private string[] shiftNames = new string[] { "--", "早", "中", "晚" };//班次选择的列表值
        /// <summary>
        /// Both arrays are built in Run with '--' at index 0 followed by one name per loaded
        /// record, so their length is the record count plus one.
        /// </summary>
        private string[] materialNames;
        private string[] recipeNames;

        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);

            LoggingService<InitFormAction>.Debug("生产报表-窗体初始化...");

            #region 绑定控件的值
            List<DbMCControl> allDbMCControls = GetAllDbMCControlsByOption(DbOptionTypes.Query);

            // Unlike the lookups below, these use FirstOrDefault() without ?., so a form lacking a
            // starttime or endtime control throws here.
            IBaseControl start_time = (from t in allDbMCControls
                                       where t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "starttime"
                                       select t).FirstOrDefault().BaseControl;
            IBaseControl end_time = (from t in allDbMCControls
                                     where t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "endtime"
                                     select t).FirstOrDefault().BaseControl;

            // DateTime.Parse of a bare time yields the current date at that time. Only the time
            // part of these controls is read later, so the defaults give a whole-day window from
            // 00:00:00 to 23:59:59.
            start_time.MCValue = DateTime.Parse("00:00:00"); 
            end_time.MCValue = DateTime.Parse("23:59:59"); 

            _recipeName = (from t in allDbMCControls
                           where t.BaseControl.MCKey != null && t.BaseControl.MCKey == "[DataSource1].[Base_RecipeInfo].[recipe_Name]"
                           select t).FirstOrDefault().BaseControl;

            //强制类型转化自定义的控件（班次以列表值显示）
            ComboBox shiftComboBox = GetControlById("MCCombobox1") as ComboBox;

            // The array is wrapped in a List before binding, and the combo box shows the four
            // entries in order with '--' first.
            List<string> shiftNameList = new List<string>(shiftNames);

            shiftComboBox.DataSource = shiftNameList;


            //物料名称初始化
            List<Base_MaterialInfo> materials = MaterialHelper.getMaterialList();

            // One extra slot holds '--' at index 0; for example, three materials give a
            // four-element array with their names at indices 1 to 3.
            materialNames = new string[materials.Count + 1];
            materialNames[0] = "--";

            for (int i = 0; i < materials.Count; i++)
            {
                materialNames[i+1] = materials[i].materialName;
            }

            ComboBox materialNameComboBox = GetControlById("MCCombobox3") as ComboBox;

            materialNameComboBox.DataSource = materialNames;


            //配方名称
            ComboBox recipeNameComboBox = GetControlById("MCCombobox2") as ComboBox;
            // Built the same way as materialNames: '--' first, then each recipe's recipeName in
            // the order returned.
            List<Base_RecipeInfo> recipes = RecipeHelper.GetBaseRecipeInfo();

            recipeNames = new string[recipes.Count + 1];
            recipeNames[0] = "--";

            for (int i = 0; i < recipes.Count; i++)
            {
                recipeNames[i + 1] = recipes[i].recipeName;
            }

            recipeNameComboBox.DataSource = recipeNames;
            #endregion

            #region 数据库更新data grid view



            //查询称量记录
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.LocalDb);
            dbHelper.ClearParameter();

            // Implicit joins in WHERE link each weigh record to its plan, material, recipe and
            // shift, so a record lacking any of these matches is left out of the totals.
            StringBuilder strSql = new StringBuilder("SELECT Base_PlanInfo.recipe_Name AS Recipe_Name,Base_MaterialInfo.material_Id AS Material_Code,Base_MaterialInfo.material_Name AS Material_Name, SUM(LR_Weigh.Real_Weight) as realWeight,Pmt_Shiftime.Shift_name FROM\r\n             LR_weigh,Base_PlanInfo,Base_RecipeInfo,Base_MaterialInfo,Pmt_Shiftime\r\nWHERE Base_PlanInfo.plan_Id = LR_weigh.Plan_id  AND  Base_MaterialInfo.material_Id = LR_weigh.Material_Code AND Base_RecipeInfo.recipe_Id = LR_weigh.Recipe_code AND Pmt_Shiftime.Shift_id = Base_PlanInfo.plan_Team ");

            //开始时间
            _startdate = (from t in allDbMCControls
                          where t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "startdate"
                          select t).FirstOrDefault()?.BaseControl;
            // The starttime and endtime controls found here are the same ones given default times
            // above, so on first load the window runs from 00:00:00 on the start date to 23:59:59
            // on the end date.
            _starttime = (from t in allDbMCControls
                          where t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "starttime"
                          select t).FirstOrDefault()?.BaseControl;

            if (_startdate != null && _starttime != null)
            {
                // The date comes from the date control and the time from the time control, joined
                // into a quoted literal that is compared with Weight_Time.
                strSql.AppendLine("And LR_Weigh.Weight_Time >= '" + Convert.ToDateTime(_startdate.MCValue).ToString("yyyy-MM-dd") + " " +
                Convert.ToDateTime(_starttime.MCValue).ToString("HH:mm:ss") + "' ");
            }
            else
            {
                // Returning here leaves the combo boxes filled but the grid unbound.
                LoggingService<SelectWeightAction>.Debug("{物料统计报表} 缺少key值为startdate或者starttime的时间查询条件...");
                return;
            }

            //结束时间
            _enddate = (from t in allDbMCControls
                        where t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "enddate"
                        select t).FirstOrDefault()?.BaseControl;
            _endtime = (from t in allDbMCControls
                        where t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "endtime"
                        select t).FirstOrDefault()?.BaseControl;

            if (_enddate != null && _endtime != null)
            {
                strSql.AppendLine("And LR_Weigh.Weight_Time <= '" + Convert.ToDateTime(_enddate.MCValue).ToString("yyyy-MM-dd") + " " +
                    Convert.ToDateTime(_endtime.MCValue).ToString("HH:mm:ss") + "' ");
            }
            else
            {
                LoggingService<SelectWeightAction>.Debug("{物料统计报表} 缺少key值为enddate或者enddate的时间查询条件...");
                return;
            }

            // GROUP BY lists every non-aggregated column in the SELECT, so SUM(Real_Weight) gives
            // one total for each recipe, material and shift combination.
            strSql.Append(" GROUP BY Base_PlanInfo.recipe_Name,Base_MaterialInfo.material_Id,Base_MaterialInfo.material_Name,Pmt_Shiftime.Shift_name");

            dbHelper.CommandText = strSql.ToString();
            dbHelper.CommandType = CommandType.Text;


            DataTable dt = dbHelper.ToDataTable();

            // The grid is found by the data-source key LR_weigh among the LocalDb controls; if it
            // is absent, only IsReturn is set false, after the query has run.
            _clientDGV = base.GetDbMCControlByKey(DataSourceFactory.MCDbType.LocalDb, "LR_weigh").FirstOrDefault();

            if (_clientDGV == null || !(_clientDGV.BaseControl is DataGridView))
            {
                LoggingService<SelectWeightAction>.Warn("{物料统计报表-查询} 缺少DataGridView控件...");
                runtime.IsReturn = false;
            }
            else
            {
                // Clears the old binding first, as in the barcode query.
                _clientDGV.BaseControl.BindDataSource = null;
                _clientDGV.BaseControl.BindDataSource = dt;
            }
        }

        #endregion





    }

    /// <summary>
    /// 物料统计报表-查询
    /// </summary>
    class SelectWeightAction : ChemicalWeighingAction, IAction
    {
        /// <summary>
        /// Filled on each Run. The date and time fields combine into the Weight_Time bounds, while
        /// the three name fields supply optional filters.
        /// </summary>
        private IBaseControl _startdate = null; // 开始日期. 
        private IBaseControl _enddate = null; // 结束日期. 
        private IBaseControl _starttime = null; // 开始时间. 
        private IBaseControl _endtime = null; // 结束时间. 

        private DbMCControl _clientDGV = null;
        private IBaseControl _recipeName = null;
        private IBaseControl _shiftName = null;
        private IBaseControl _materialName = null;

        private RuntimeParameter _runtime;

        public static event EventHandler MaterialSynchronousComplete;

        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            _runtime = runtime;

            LoggingService<SelectWeightAction>.Debug("物料统计报表-查询..");


            //查询称量记录
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.LocalDb);
            dbHelper.ClearParameter();

            // Same base query as the initial load, so the filters below narrow the grouped totals
            // rather than change their shape.
            StringBuilder strSql = new StringBuilder("SELECT Base_PlanInfo.recipe_Name AS Recipe_Name,Base_MaterialInfo.material_Id AS Material_Code,Base_MaterialInfo.material_Name AS Material_Name, SUM(LR_Weigh.Real_Weight) as realWeight,Pmt_Shiftime.Shift_name FROM\r\n             LR_weigh,Base_PlanInfo,Base_RecipeInfo,Base_MaterialInfo,Pmt_Shiftime\r\nWHERE Base_PlanInfo.plan_Id = LR_weigh.Plan_id  AND  Base_MaterialInfo.material_Id = LR_weigh.Material_Code AND Base_RecipeInfo.recipe_Id = LR_weigh.Recipe_code AND Pmt_Shiftime.Shift_id = Base_PlanInfo.plan_Team ");


            List<DbMCControl> allDbMCControls = GetAllDbMCControlsByOption(DbOptionTypes.Query);

            _startdate = (from t in allDbMCControls
                          where t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "startdate"
                          select t).FirstOrDefault()?.BaseControl;
            _starttime = (from t in allDbMCControls
                          where t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "starttime"
                          select t).FirstOrDefault()?.BaseControl;

            if (_startdate != null && _starttime != null)
            {
                strSql.AppendLine("And LR_Weigh.Weight_Time >= '" + Convert.ToDateTime(_startdate.MCValue).ToString("yyyy-MM-dd") + " " +
                Convert.ToDateTime(_starttime.MCValue).ToString("HH:mm:ss") + "' ");
            }
            else
            {
                LoggingService<SelectWeightAction>.Debug("{物料统计报表} 缺少key值为startdate或者starttime的时间查询条件...");
                return;
            }

            _enddate = (from t in allDbMCControls
                        where t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "enddate"
                        select t).FirstOrDefault()?.BaseControl;
            _endtime = (from t in allDbMCControls
                        where t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "endtime"
                        select t).FirstOrDefault()?.BaseControl;

            if (_enddate != null && _endtime != null)
            {
                strSql.AppendLine("And LR_Weigh.Weight_Time <= '" + Convert.ToDateTime(_enddate.MCValue).ToString("yyyy-MM-dd") + " " +
                    Convert.ToDateTime(_endtime.MCValue).ToString("HH:mm:ss") + "' ");
            }
            else
            {
                LoggingService<SelectWeightAction>.Debug("{物料统计报表} 缺少key值为enddate或者enddate的时间查询条件...");
                return;
            }


            // These three lookups have no ?., so a missing recipe, shift or material control
            // throws here, after the date range has already been appended.
            _recipeName = (from t in allDbMCControls
                           where t.BaseControl.MCKey != null && t.BaseControl.MCKey == "[DataSource1].[Base_RecipeInfo].[recipe_Name]"
                           select t).FirstOrDefault().BaseControl;

            _shiftName = (from t in allDbMCControls
                          where t.BaseControl.MCKey != null && t.BaseControl.MCKey == "[DataSource1].[Pmt_Shiftime].[Shift_name]"
                          select t).FirstOrDefault().BaseControl;

            _materialName = (from t in allDbMCControls
                             where t.BaseControl.MCKey != null && t.BaseControl.MCKey == "[DataSource1].[Base_MaterialInfo].[material_Name]"
                             select t).FirstOrDefault().BaseControl;

            // A filter is added only when the value is non-empty and not '--', the placeholder the
            // init action puts first in each list. For example, the value 早 appends And Shift_Name
            // = @ShiftName with 早 as the parameter.
            if (!string.IsNullOrEmpty(_recipeName.MCValue.ToString()))
            {
                if (_recipeName.MCValue.ToString() != "--")
                {
                    // The value goes in as a command parameter on the same dbHelper, and the
                    // ClearParameter call at the start leaves only the parameters added in this
                    // run.
                    strSql.AppendLine("And Base_PlanInfo.Recipe_Name = @RecipeName ");
                    dbHelper.AddParameter("@RecipeName", _recipeName.MCValue.ToString());
                }
            }

            if (!string.IsNullOrEmpty(_shiftName.MCValue.ToString()))
            {
                if (_shiftName.MCValue.ToString() != "--")
                {
                    strSql.AppendLine("And Shift_Name = @ShiftName ");
                    dbHelper.AddParameter("@ShiftName", _shiftName.MCValue.ToString());
                }
            }

            if (!string.IsNullOrEmpty(_materialName.MCValue.ToString()))
            {
                if (_materialName.MCValue.ToString() != "--")
                {
                    strSql.AppendLine("And Material_Name = @MaterialName ");
                    dbHelper.AddParameter("@MaterialName", _materialName.MCValue.ToString());
                }
            }

            // The GROUP BY comes after all WHERE conditions, so it must be appended last.
            strSql.Append(" GROUP BY Base_PlanInfo.recipe_Name,Base_MaterialInfo.material_Id,Base_MaterialInfo.material_Name,Pmt_Shiftime.Shift_name");

            dbHelper.CommandText = strSql.ToString();
            dbHelper.CommandType = CommandType.Text;


            DataTable dt = dbHelper.ToDataTable();

            _clientDGV = base.GetDbMCControlByKey(DataSourceFactory.MCDbType.LocalDb, "LR_weigh").FirstOrDefault();
            // A missing or non-grid control sets IsReturn false, and the query result is then
            // discarded.
            if (_clientDGV == null || !(_clientDGV.BaseControl is DataGridView))
            {
                LoggingService<SelectWeightAction>.Warn("{物料统计报表-查询} 缺少DataGridView控件...");
                runtime.IsReturn = false;
            }
            else
            {
                // Clears the previous result before binding the new table.
                _clientDGV.BaseControl.BindDataSource = null;
                _clientDGV.BaseControl.BindDataSource = dt;
            }


        }
    }

}
