/*
 * Static data-access helpers over the master database for bin weighing parameters, production
 * plans, recipes, shifts and recipe types. Each query method gets a DbHelper from
 * DataSourceFactory and throws when none is available. It then clears parameters, sets a text
 * command and either fills a DataTable or runs a non-query. Read methods map rows to entities
 * through DataProcessor.RowValue with a typed default per column. The RT_Parameter insert and
 * update log and swallow exceptions, updateRecipeType logs and rethrows, and the other methods let
 * exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Zenrolor.Codd.Session;

using Zenrolor.Basic;
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.entity;
using ICSharpCode.Core;

namespace Zenrolor.Action.ChemicalWeighing.Technical
{
    public class TechnicalHelper
    {
        #region RT_Parameter

        /// <summary>
        /// Returns null when the bin has no parameter row, because the row lookup yields null and
        /// the converter passes null straight through.
        /// </summary>
        public static RT_Parameter GetRT_ParameterEntity(int binNum)
        {
            DataRow _dr = GetRT_ParameterDataRow(binNum);

            return ConvertDataToRT_Parameter(_dr);
        }

        /// <summary>
        /// Reads the first RT_Parameter row whose Bin_Serial equals binNum; a null table and an
        /// empty table both give null.
        /// </summary>
        public static DataRow GetRT_ParameterDataRow(int binNum)
        {
            // The same sequence is used by every query method here: get the helper, check it for
            // null, clear parameters, set the command type and text, add parameters, then execute.
            DbHelper _dh = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Master);
            if (_dh == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }
            // ClearParameter runs before AddParameter so only this query's parameter is attached
            // to the command.
            _dh.ClearParameter();
            _dh.CommandType = CommandType.Text;
            string _sql = "select top 1 * from RT_Parameter where Bin_Serial = @Bin_Serial";
            _dh.CommandText = _sql;
            // The bin number is passed in its string form, e.g. 3 becomes "3".
            _dh.AddParameter("@Bin_Serial", binNum.ToString());

            DataTable _dt = _dh.ToDataTable();
            if (_dt != null && _dt.Rows.Count > 0)
            {
                return _dt.Rows[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Copies each column into a new entity, and a null row gives null. Some column names
        /// differ from the property names: HighSpeed becomes High_Speed, PreCloseDoor_Value becomes
        /// PreCLoseDoor_Value and Arch_breaking becomes Arch_Breaking. Renaming either side must
        /// keep these pairs in step with the INSERT in InsertNewRT_Parameter.
        /// </summary>
        public static RT_Parameter ConvertDataToRT_Parameter(DataRow dr)
        {
            if (dr != null)
            {
                RT_Parameter _entity = new RT_Parameter();
                _entity.Equip_Code = (DataProcessor.RowValue(dr, "Equip_Code", string.Empty));
                // Bin_Serial and every numeric setting are read with 0 as the default argument;
                // only Equip_Code uses string.Empty.
                _entity.Bin_Serial = (DataProcessor.RowValue(dr, "Bin_Serial", 0));
                _entity.SetWeight = (DataProcessor.RowValue(dr, "SetWeight", 0));
                _entity.High_Speed = (DataProcessor.RowValue(dr, "HighSpeed", 0));
                _entity.Middle_Speed = (DataProcessor.RowValue(dr, "MiddleSpeed", 0));
                _entity.Low_Speed = (DataProcessor.RowValue(dr, "LowSpeed", 0));
                _entity.High2Mid_Value = (DataProcessor.RowValue(dr, "High2Mid_Value", 0));
                _entity.Mid2Low_Value = (DataProcessor.RowValue(dr, "Mid2Low_Value", 0));
                _entity.PreCLoseDoor_Value = (DataProcessor.RowValue(dr, "PreCloseDoor_Value", 0));
                _entity.Big_MaxSpeed = (DataProcessor.RowValue(dr, "Big_MaxSpeed", 0));
                _entity.Big_MinSpeed = (DataProcessor.RowValue(dr, "Big_MinSpeed", 0));
                _entity.Big_Delay = (DataProcessor.RowValue(dr, "Big_Delay", 0));
                _entity.Big_Gain = (DataProcessor.RowValue(dr, "Big_Gain", 0));
                _entity.Big_F = (DataProcessor.RowValue(dr, "Big_F", 0));
                _entity.Small_MaxSpeed = (DataProcessor.RowValue(dr, "Small_MaxSpeed", 0));
                _entity.Small_MinSpeed = (DataProcessor.RowValue(dr, "Small_MinSpeed", 0));
                _entity.Small_Delay = (DataProcessor.RowValue(dr, "Small_Delay", 0));
                _entity.Small_Gain = (DataProcessor.RowValue(dr, "Small_Gain", 0));
                _entity.Small_F = (DataProcessor.RowValue(dr, "Small_F", 0));
                _entity.LowSpeedLowerlimit = (DataProcessor.RowValue(dr, "LowSpeedLowerlimit", 0));
                _entity.Arch_Breaking = (DataProcessor.RowValue(dr, "Arch_breaking", 0));
                return _entity;
            }

            return null;
        }

        #endregion

        #region RT_plan
        /// <summary>
        /// 获取当前的生产计划List
        /// </summary>
        /// <returns></returns>
        public static List<RT_Plan> GetRT_PlanList()
        {
            // Builds one RT_Plan per matching row; the list is empty when no plan matches.
            DbHelper _dh = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Master);
            if (_dh == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }
            _dh.ClearParameter();
            _dh.CommandType = CommandType.Text;

            // Style 120 renders GETDATE() as yyyy-mm-dd hh:mi:ss, and varchar(10) keeps only the
            // date part. Start_Date is therefore compared with today's date and no time part. For
            // example, a plan starting yesterday at 23:00 is left out, and one starting today at
            // 00:00 is kept.
            string _sql = "select * from RT_plan where Start_Date >=convert(varchar(10),Getdate(),120)";
            _dh.CommandText = _sql;

            DataTable _dt = _dh.ToDataTable();

            List<RT_Plan> _entities = new List<RT_Plan>();

            foreach (DataRow row in _dt.Rows)
            {
                var _entity = new RT_Plan();
                // Numeric columns default to 0 and text columns to string.Empty; Start_Date,
                // End_Date and Plan_Date are kept as strings.
                _entity.Dosing_Id = DataProcessor.RowValue(row, "Dosing_Id", 0);
                _entity.Plan_Id = DataProcessor.RowValue(row, "Plan_Id", string.Empty);
                _entity.Equip_Code = DataProcessor.RowValue(row, "Equip_Code", string.Empty);
                _entity.Plan_Serial = DataProcessor.RowValue(row, "Plan_Serial", 0);
                _entity.Recipe_ID = DataProcessor.RowValue(row, "Recipe_ID", string.Empty);
                _entity.Recipe_Code = DataProcessor.RowValue(row, "Recipe_Code", string.Empty);
                _entity.Recipe_Name = DataProcessor.RowValue(row, "Recipe_Name", string.Empty);
                _entity.Version = DataProcessor.RowValue(row, "Version", string.Empty);
                _entity.Mixer_Line = DataProcessor.RowValue(row, "Mixer_Line", string.Empty);
                _entity.Recipe_Type = DataProcessor.RowValue(row, "Recipe_Type", 0);
                _entity.Shift_Id = DataProcessor.RowValue(row, "Shift_Id", string.Empty);
                _entity.Shift_Class = DataProcessor.RowValue(row, "Shift_Class", string.Empty);
                _entity.Plan_Num = DataProcessor.RowValue(row, "Plan_Num", 0);
                _entity.Real_Num = DataProcessor.RowValue(row, "Real_Num", 0);
                _entity.Duration_Time = DataProcessor.RowValue(row, "Duration_Time", 0);
                _entity.Start_Date = DataProcessor.RowValue(row, "Start_Date", string.Empty);
                _entity.End_Date = DataProcessor.RowValue(row, "End_Date", string.Empty);
                _entity.Weight_Man = DataProcessor.RowValue(row, "Weight_Man", string.Empty);
                _entity.Stock_Man = DataProcessor.RowValue(row, "Stock_Man", string.Empty);
                _entity.Plan_Batch = DataProcessor.RowValue(row, "Plan_Batch", string.Empty);
                _entity.Plan_State = DataProcessor.RowValue(row, "Plan_State", 0);
                _entity.Plan_StateText = DataProcessor.RowValue(row, "Plan_StateText", string.Empty);
                _entity.Plan_Date = DataProcessor.RowValue(row, "Plan_Date", string.Empty);
                _entity.IF_FLAG = DataProcessor.RowValue(row, "IF_FLAG", 0);

                _entities.Add(_entity);
            }

            return _entities;
        }

        /// <summary>
        /// Loads every Pmt_recipe row with no filter, so rows of any Recipe_Verify or Recipe_Used
        /// value are included; Total_Weight and Total_Error are read as decimals with default 0.0M.
        /// </summary>
        public static List<Pmt_recipe> GetPmt_recipeList()
        {
            DbHelper _dh = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Master);
            if (_dh == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }
            _dh.ClearParameter();
            _dh.CommandType = CommandType.Text;

            string _sql = "select * from Pmt_recipe";
            _dh.CommandText = _sql;

            DataTable _dt = _dh.ToDataTable();

            List<Pmt_recipe> _entities = new List<Pmt_recipe>();

            foreach (DataRow row in _dt.Rows)
            {
                var _entity = new Pmt_recipe();
                // ID and Version are read as strings, the same form that GetRecipeVersionList
                // takes and returns.
                _entity.ID = DataProcessor.RowValue(row, "ID", string.Empty);
                _entity.Equip_Code = DataProcessor.RowValue(row, "Equip_Code", string.Empty);
                _entity.Recipe_Code = DataProcessor.RowValue(row, "Recipe_Code", string.Empty);
                _entity.Version = DataProcessor.RowValue(row, "Version", string.Empty);
                _entity.Recipe_Name = DataProcessor.RowValue(row, "Recipe_Name", string.Empty);
                _entity.Mixer_line = DataProcessor.RowValue(row, "Mixer_line", string.Empty);
                _entity.Recipe_type = DataProcessor.RowValue(row, "Recipe_type", 0);
                _entity.Recipe_Used = DataProcessor.RowValue(row, "Recipe_Used", 0);
                _entity.Recipe_Verify = DataProcessor.RowValue(row, "Recipe_Verify", 0);
                _entity.Total_Weight = DataProcessor.RowValue(row, "Total_Weight", 0.0M);
                _entity.Total_Error = DataProcessor.RowValue(row, "Total_Error", 0.0M);
                _entity.End_datetime = DataProcessor.RowValue(row, "End_datetime", string.Empty);
                _entity.Remark = DataProcessor.RowValue(row, "Remark", string.Empty);
                _entity.Attach_User = DataProcessor.RowValue(row, "Attach_User", 0);
                _entity.GroupBags = DataProcessor.RowValue(row, "GroupBags", 0);
                _entity.IF_FLAG = DataProcessor.RowValue(row, "IF_FLAG", 0);
                _entity.Validity = DataProcessor.RowValue(row, "Validity", 0);
                _entities.Add(_entity);
            }

            return _entities;
        }

        /// <summary>
        /// Loads all shift definitions; Shift_st and Shift_et stay strings here and are parsed by
        /// GetCurrentShiftime.
        /// </summary>
        public static List<Pmt_Shiftime> GetPmt_ShiftimeList()
        {
            DbHelper _dh = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Master);
            if (_dh == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }
            _dh.ClearParameter();
            _dh.CommandType = CommandType.Text;

            string _sql = "select * from Pmt_Shiftime";
            _dh.CommandText = _sql;

            DataTable _dt = _dh.ToDataTable();

            List<Pmt_Shiftime> _entities = new List<Pmt_Shiftime>();

            foreach (DataRow row in _dt.Rows)
            {
                var _entity = new Pmt_Shiftime();
                _entity.Shift_id = DataProcessor.RowValue(row, "Shift_id", 0);
                _entity.Shift_name = DataProcessor.RowValue(row, "Shift_name", string.Empty);
                _entity.Shift_st = DataProcessor.RowValue(row, "Shift_st", string.Empty);
                _entity.Shift_et = DataProcessor.RowValue(row, "Shift_et", string.Empty);
                _entity.Shift_class = DataProcessor.RowValue(row, "Shift_class", 0);
                _entities.Add(_entity);
            }

            return _entities;
        }

        /// <summary>
        /// Returns the Shift_id of the shift that contains the current time, or 0 when no shift
        /// matches.
        /// </summary>
        public static int GetCurrentShiftime()
        {
            int shiftTime = 0;
            List<Pmt_Shiftime> allShifts = GetPmt_ShiftimeList();
            // A null or empty shift list leaves shiftTime at 0.
            if(allShifts!=null && allShifts.Count>0)
            {
                foreach (var sf in allShifts)
                {
                    // Convert.ToDateTime on a time-only text such as 08:00 gives that time on
                    // today's date, so start, end and now are compared within the same day.
                    DateTime _start = Convert.ToDateTime(sf.Shift_st);
                    DateTime _end = Convert.ToDateTime(sf.Shift_et);
                    //结束时间不晚于开始时间的班次跨零点：开始之后或结束之前都在班内
                    if (_end <= _start ? (DateTime.Now > _start || DateTime.Now < _end) : (DateTime.Now > _start && DateTime.Now < _end))
                    {
                        // Example: for 22:00–06:00 the end is not after the start, so 23:30
                        // matches through now > start and 05:00 through now < end. For
                        // 08:00–16:00, 12:00 matches through both bounds. Bounds are exclusive.
                        // When several shifts match, the last one in the list wins, because the
                        // loop keeps overwriting shiftTime.
                        shiftTime = sf.Shift_id.Value;
                    }
                }
            }
            return shiftTime;
        }
        #endregion

        /// <summary>
        /// Reads every Base_RecipeInfo row and fills recipeId, recipeName and recipeType, all as
        /// strings.
        /// </summary>
        public static List<Base_RecipeInfo> GetRecipeMaterialListPY()
        {
            DbHelper _dh = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Master);
            if (_dh == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }
            _dh.ClearParameter();
            _dh.CommandType = CommandType.Text;

            string _sql = "select recipe_Id,recipe_Name,recipe_Type,recipe_Weight,recipe_State from Base_RecipeInfo";
            _dh.CommandText = _sql;

            DataTable _dt = _dh.ToDataTable();
            List<Base_RecipeInfo> _result = new List<Base_RecipeInfo>();
            Base_RecipeInfo recipe = null;
            foreach (DataRow row in _dt.Rows)
            {
                recipe = new Base_RecipeInfo();
                recipe.recipeId = DataProcessor.RowValue(row, "recipe_Id", string.Empty);
                recipe.recipeName = DataProcessor.RowValue(row, "recipe_Name", string.Empty);
                recipe.recipeType = DataProcessor.RowValue(row, "recipe_Type", string.Empty);
                _result.Add(recipe);
            }
            return _result;
        }


        /// <summary>
        /// Returns the versions of the given recipe ID that have Recipe_Verify = 1, ordered by
        /// Version descending; the list is empty when none match.
        /// </summary>
        public static List<string> GetRecipeVersionList(string ID)
        {
            List<string> _result = new List<string>();
            DbHelper _dh = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Master);
            if (_dh == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }
            _dh.CommandType = CommandType.Text;

            string _sql = "select Version from Pmt_recipe where Recipe_Verify = 1 and ID = @ID order by Version desc";
            _dh.CommandText = _sql;

            // Clearing comes after CommandText but before AddParameter, so @ID is the only
            // parameter attached.
            _dh.ClearParameter();
            _dh.AddParameter("@ID", ID);
            DataTable _dt = _dh.ToDataTable();
            if (_dt != null && _dt.Rows.Count > 0)
            {
                foreach (DataRow row in _dt.Rows)
                {
                    _result.Add(DataProcessor.RowValue(row, "Version", string.Empty));
                }
            }
            return _result;
        }

        /// <summary>
        /// Returns the names of all recipes whose recipe_Type equals recipeType, which is passed as
        /// a string; the list is empty when none match.
        /// </summary>
        public static List<string> GetRecipeListByRecipeType(string recipeType)
        {
            List<string> _result = new List<string>();
            DbHelper _dh = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Master);

            if (_dh == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }
            _dh.CommandType = CommandType.Text;

            string _sql = "select recipe_Name from Base_RecipeInfo where recipe_Type = @recipeType";
            _dh.CommandText = _sql;

            _dh.ClearParameter();
            _dh.AddParameter("@recipeType", recipeType);

            DataTable _dt = _dh.ToDataTable();
            if (_dt != null && _dt.Rows.Count > 0)
            {
                foreach (DataRow row in _dt.Rows)
                {
                    _result.Add(DataProcessor.RowValue(row, "recipe_Name", string.Empty));
                }
            }
            return _result;
        }


        /// <summary>
        /// Inserts a default RT_Parameter row for binNum with every numeric setting set to 0.
        /// Equip_Code is a fixed prefix followed by the bin number, e.g. bin 3 gives the prefix
        /// plus "3".
        /// </summary>
        public static void InsertNewRT_Parameter(int binNum)
        {
            try
            {
                DbHelper _dh = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Master);
                if (_dh == null)
                {
                    throw new Exception(LanguageHelper.DataBaseConnectError);
                }
                _dh.ClearParameter();
                _dh.CommandType = CommandType.Text;
                // Each @ name in VALUES needs its own AddParameter call below. The column list
                // uses the same names that ConvertDataToRT_Parameter reads.
                string _sql = "INSERT INTO RT_Parameter(Equip_Code,Bin_Serial,SetWeight,HighSpeed,MiddleSpeed,LowSpeed,High2Mid_Value,Mid2Low_Value,PreCloseDoor_Value,Big_MaxSpeed,Big_MinSpeed,Big_Delay,Big_Gain,Big_F,Small_MaxSpeed,Small_MinSpeed,Small_Delay,Small_Gain,Small_F,LowSpeedLowerlimit,Arch_breaking) VALUES(@Equip_Code,@Bin_Serial,@SetWeight,@HighSpeed,@MiddleSpeed,@LowSpeed,@High2Mid_Value,@Mid2Low_Value,@PreCloseDoor_Value,@Big_MaxSpeed,@Big_MinSpeed,@Big_Delay,@Big_Gain,@Big_F,@Small_MaxSpeed,@Small_MinSpeed,@Small_Delay,@Small_Gain,@Small_F,@LowSpeedLowerlimit,@Arch_breaking)";
                _dh.CommandText = _sql;
                _dh.AddParameter("@Equip_Code", "小料称量" + binNum.ToString());
                _dh.AddParameter("@Bin_Serial", binNum);
                _dh.AddParameter("@SetWeight", 0);
                _dh.AddParameter("@HighSpeed", 0);
                _dh.AddParameter("@MiddleSpeed", 0);
                _dh.AddParameter("@LowSpeed", 0);
                _dh.AddParameter("@High2Mid_Value", 0);
                _dh.AddParameter("@Mid2Low_Value", 0);
                _dh.AddParameter("@PreCloseDoor_Value", 0);
                _dh.AddParameter("@Big_MaxSpeed", 0);
                _dh.AddParameter("@Big_MinSpeed", 0);
                _dh.AddParameter("@Big_Delay", 0);
                _dh.AddParameter("@Big_Gain", 0);
                _dh.AddParameter("@Big_F", 0);
                _dh.AddParameter("@Small_MaxSpeed", 0);
                _dh.AddParameter("@Small_MinSpeed", 0);
                _dh.AddParameter("@Small_Delay", 0);
                _dh.AddParameter("@Small_Gain", 0);
                _dh.AddParameter("@Small_F", 0);
                _dh.AddParameter("@LowSpeedLowerlimit", 0);
                _dh.AddParameter("@Arch_breaking", 0);

                _dh.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // Any failure, including the missing-DbHelper exception thrown above, is only
                // logged. The caller gets no exception and cannot tell whether the row was
                // written.
                LoggingService<TechnicalHelper>.Error("料仓参数设置没有读取到相关数据，向数据库表写入时出现错误：" + ex.Message, ex);
            }

            return;
        }


        /// <summary>
        /// Writes only the ten Big_ and Small_ tuning values. SetWeight, the three speeds, the
        /// switch-over values, LowSpeedLowerlimit and Arch_breaking keep their stored values. The
        /// row is chosen by binNum, not by entity.Bin_Serial.
        /// </summary>
        public static void UpdateRT_Parameter(int binNum, RT_Parameter entity)
        {
            try
            {
                DbHelper _dh = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Master);
                if (_dh == null)
                {
                    throw new Exception(LanguageHelper.DataBaseConnectError);
                }
                _dh.ClearParameter();
                _dh.CommandType = CommandType.Text;
                string _sql = "update RT_Parameter set Big_MaxSpeed = @Big_MaxSpeed, Big_MinSpeed = @Big_MinSpeed, Big_Delay = @Big_Delay, Big_Gain = @Big_Gain, Big_F = @Big_F,Small_MaxSpeed = @Small_MaxSpeed, Small_MinSpeed = @Small_MinSpeed,Small_Delay = @Small_Delay, Small_Gain = @Small_Gain, Small_F = @Small_F where Bin_Serial = @Bin_Serial";
                _dh.CommandText = _sql;
                _dh.AddParameter("@Big_MaxSpeed", entity.Big_MaxSpeed);
                _dh.AddParameter("@Big_MinSpeed", entity.Big_MinSpeed);
                _dh.AddParameter("@Big_Delay", entity.Big_Delay);
                _dh.AddParameter("@Big_Gain", entity.Big_Gain);
                _dh.AddParameter("@Big_F", entity.Big_F);
                _dh.AddParameter("@Small_MaxSpeed", entity.Small_MaxSpeed);
                _dh.AddParameter("@Small_MinSpeed", entity.Small_MinSpeed);
                _dh.AddParameter("@Small_Delay", entity.Small_Delay);
                _dh.AddParameter("@Small_Gain", entity.Small_Gain);
                _dh.AddParameter("@Small_F", entity.Small_F);
                _dh.AddParameter("@Bin_Serial", binNum);
                _dh.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // As in the insert, errors are logged and swallowed; a binNum with no row makes
                // the UPDATE affect nothing.
                LoggingService<TechnicalHelper>.Error("更新数据库料仓参数异常：" +  ex.Message, ex);
            }

            return;
        }

        #region 维护配方类型

        /// <summary>
        /// Returns all recipe types plus an index_id numbered in recipetype_Id order, e.g. ids 4, 7
        /// and 9 get index_id 1, 2 and 3.
        /// </summary>
        public static DataTable getRecipeType()
        {
            DbHelper _dh = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Master);
            if (_dh == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }
            _dh.ClearParameter();
            _dh.CommandType = CommandType.Text;


            string _sql = "select row_number() over(order by recipetype_Id) as index_id,* from Base_RecipeType";
            _dh.CommandText = _sql;


            DataTable _dt = _dh.ToDataTable();
            return _dt;
        }

        /// <summary>
        /// Builds entities from getRecipeType, copying id, name and remark; index_id is not kept.
        /// </summary>
        public static List<Base_RecipeType> getRecipeTypeList()
        {
            DataTable _dt =  getRecipeType();
            List<Base_RecipeType> _result = new List<Base_RecipeType>();
            foreach (DataRow row in _dt.Rows)
            {
                Base_RecipeType item = new Base_RecipeType()
                {

                    recipetype_Id = DataProcessor.RowValue(row, "recipetype_Id", 0),
                    recipetype_Name = DataProcessor.RowValue(row, "recipetype_Name", string.Empty),
                    remark = DataProcessor.RowValue(row, "remark", string.Empty)
                };
                _result.Add(item);
            }
            return _result;
        }

        /// <summary>
        /// The insert names only recipetype_Name and remark, and recipetype_Id is not supplied.
        /// Exceptions are not caught, so they reach the caller.
        /// </summary>
        public static void addRecipeType(Base_RecipeType recipeType)
        {
            DbHelper _dh = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Master);
            if (_dh == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }
            _dh.ClearParameter();
            _dh.CommandType = CommandType.Text;


            string _sql = "insert into Base_RecipeType (recipetype_Name, remark) "
                                 + "VALUES (@recipetype_Name,@remark)";
            _dh.CommandText = _sql;

            _dh.AddParameter("@recipetype_Name", recipeType.recipetype_Name);
            _dh.AddParameter("@remark", recipeType.remark);

            _dh.ExecuteNonQuery();

            return;

        }

        /// <summary>
        /// Updates the name and remark of the row with the given recipetype_Id; an id with no row
        /// changes nothing.
        /// </summary>
        public static void updateRecipeType(Base_RecipeType recipeType)
        {
            try
            {
                DbHelper _dh = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Master);
                if (_dh == null)
                {
                    throw new Exception(LanguageHelper.DataBaseConnectError);
                }
                _dh.ClearParameter();
                _dh.CommandType = CommandType.Text;


                string _sql = @"update Base_RecipeType 
                                set recipetype_Name = @recipetype_Name,remark = @remark 
                                where recipetype_Id = @recipetype_Id";
                _dh.CommandText = _sql;


                _dh.AddParameter("@recipetype_Id", recipeType.recipetype_Id);
                _dh.AddParameter("@recipetype_Name", recipeType.recipetype_Name);
                _dh.AddParameter("@remark", recipeType.remark);

                _dh.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                LoggingService<TechnicalHelper>.Error("修改物料类别信息异常：" + ex.Message, ex);
                // Errors are logged and then rethrown, so callers still see them.
                throw;
            }
            return;

        }

        /// <summary>
        /// Deletes the recipe type with the given id, and an id with no row deletes nothing.
        /// Exceptions propagate; DeleteAction.DoWork catches them, logs them and shows a warning.
        /// </summary>
        public static void deleteRecipeType(int id)
        {

            DbHelper _dh = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Master);
            if (_dh == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }
            _dh.CommandType = CommandType.Text;


            _dh.ClearParameter();

            string _sql = "DELETE FROM Base_RecipeType WHERE recipetype_Id = @recipetype_Id";

            _dh.CommandText = _sql;
            _dh.AddParameter("@recipetype_Id", id);
            _dh.ExecuteNonQuery();

            return;
        }
        #endregion

    }
}
