/*
 * Static helpers for the recipe screens, in two halves: WinForms control and grid handling, and
 * SQL access to the recipe tables. The UI half finds a machine number by walking up a control's
 * Tag chain. It checks that number against BasicHelper.BasEquip.StrUnitList to decide which
 * controls and grids to lock or unlock, and it attaches shared grid handlers that blank zero
 * numeric cells, sort by the first column and select the row under a right-click. The data half
 * gets a server DbHelper from DataSourceFactory on each call and clears its parameters before
 * setting CommandText. It then runs a scalar, table or non-query command on the PmtRecipe,
 * PmtMillWeight, Base_RecipeInfo, Base_RecipeMaterial and Base_RecipeCratParam tables. Several
 * writes pair an IsExists* count query with an insert or update, and the import methods read the
 * files the export methods write through SerializeHandler.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using ICSharpCode.Core;

using Zenrolor.Action.Base;
using Zenrolor.Action.ChemicalWeighing.Basic;
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.entity;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;
using Zenrolor.Controls.Base;
using Zenrolor.Controls.Default;

namespace Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe
{
    /// <summary>
    /// Every member is static, so the class holds no state of its own; the grid handlers are shared
    /// by every grid passed to InitDataGridEvent and recover the grid from the sender argument.
    /// </summary>
    public class RecipeHelper
    {
        #region 获取基础数据表
        /// <summary>
        /// 配方类别表
        /// </summary>
        public static DataTable RecipeTypeList
        {
            // Looks up the "PmtType" entry in the shared BaseDataHelper.SysCode dictionary and
            // returns what BaseDataHelper.CloneDataTable produces from it rather than the
            // dictionary's own table; returns null when the key is absent, so callers must check
            // before binding.
            get
            {
                if (BaseDataHelper.SysCode.ContainsKey("PmtType"))
                {
                    DataTable dt = BaseDataHelper.SysCode["PmtType"];
                    DataTable dtReturn = BaseDataHelper.CloneDataTable(dt);

                    return dtReturn;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 配方状态表
        /// </summary>
        public static DataTable RecipeStateList
        {
            // Same pattern as RecipeTypeList but keyed on "PmtState": the result goes through
            // CloneDataTable, and the property is null when SysCode has no such entry.
            get
            {
                if (BaseDataHelper.SysCode.ContainsKey("PmtState"))
                {
                    DataTable dt = BaseDataHelper.SysCode["PmtState"];
                    DataTable dtReturn = BaseDataHelper.CloneDataTable(dt);

                    return dtReturn;
                }
                else
                {
                    return null;
                }
            }
        }
        #endregion

        #region 通用业务处理方法
        /// <summary>
        /// 从UI控件Tag属性中通过UI控件的父控件属性获取机台号(一直递归父对象到某父控件Tag有值为止，避免控件没指定机台号)
        /// </summary>
        /// <param name="c">控件实例(因从界面中获取，一般不为null，不做空实例判断)</param>
        /// <returns>字符串,机台号</returns>
        public static string GetUnitNumByControl(Control c)
        {
            // Walks upward through parents and reads only the Tag of a parent, never of the
            // control itself. For example, a grid inside a panel whose Tag is empty, inside a tab
            // page tagged with a unit number, returns the tab page's string. It returns an empty
            // string for a null control or when the top of the chain is reached without any
            // non-null Tag.
            if (c == null)
            {
                return string.Empty;
            }

            // Reaching a control with no parent ends the recursion, so a chain with no tagged
            // ancestor yields an empty string instead of looping.
            if (c.Parent == null)
            {
                return string.Empty;
            }

            //判断此控件的Tag属性是否有值，有值则直接返回
            if (c.Parent.Tag == null)
            {
                // An untagged parent moves the search one level up; the recursion depth equals the
                // number of untagged ancestors.
                return GetUnitNumByControl(c.Parent);
            }
            else
            {
                // The first non-null parent Tag wins even if an ancestor higher up also carries
                // one; a Tag that is not a string gives null through the as cast, not an empty
                // string.
                return c.Parent.Tag as string;
            }
        }

        /// <summary>
        /// 从UI控件Tag属性中获取本身机台号
        /// </summary>
        /// <param name="c">控件实例(因从界面中获取，一般不为null，不做空实例判断)</param>
        /// <returns>字符串,机台号</returns>
        public static string GetItselfUnitNumByControl(Control c)
        {
            // Unlike GetUnitNumByControl, this reads the control's own Tag and does not climb to
            // parents; a null control or a null Tag both give an empty string.
            if (c == null)
            {
                return string.Empty;
            }

            if (c.Tag == null)
            {
                return string.Empty;
            }

            // A non-string Tag comes back as null because of the as cast.
            return c.Tag as string;
        }

        /// <summary>
        /// 判断数字类型的数据为0时则显示为空，否则显示原值
        /// </summary>
        /// <param name="dgv">DataGridView对象</param>
        /// <param name="rowInx">行</param>
        /// <param name="colInx">列</param>
        public static void Is0ToNull(DataGridView dgv, int rowInx, int colInx)
        {
            // Negative indexes come from header cells (row or column -1), so they are skipped
            // before any Columns or Rows lookup.
            if (rowInx >= 0 && colInx >= 0)
            {
                // Only text-box columns whose ValueType is double, decimal or int are handled;
                // combo, check box or string columns are left untouched.
                if (dgv.Columns[colInx] is DataGridViewTextBoxColumn
                        && (((DataGridViewTextBoxColumn)dgv.Columns[colInx]).ValueType == typeof(double)
                        || ((DataGridViewTextBoxColumn)dgv.Columns[colInx]).ValueType == typeof(decimal)
                        || ((DataGridViewTextBoxColumn)dgv.Columns[colInx]).ValueType == typeof(int))
                        )
                {
                    // Null and DBNull both count as already empty, so they need no conversion.
                    if (dgv.Rows[rowInx].Cells[colInx].Value != null
                        && dgv.Rows[rowInx].Cells[colInx].Value != DBNull.Value)
                    {
                        double tmp = 0;
                        // The value is parsed through its string form; text such as "abc" fails
                        // TryParse, and the pending edit is cancelled so the cell returns to its
                        // earlier value.
                        if (!double.TryParse(dgv.Rows[rowInx].Cells[colInx].Value.ToString(), out tmp))
                        {
                            dgv.CancelEdit();
                            return;
                        }

                        // Any representation that parses to zero, such as "0", "0.00" or "-0", is
                        // replaced by DBNull, so the cell shows empty; a value like "0.5" parses
                        // to 0.5 and is kept.
                        if (tmp == 0)
                        {
                            dgv.Rows[rowInx].Cells[colInx].Value = System.DBNull.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 表格初始化事件
        /// </summary>
        /// <param name="grid">表格</param>
        public static void InitDataGridEvent(DataGridView grid)
        {
            // Setting up a grid calls this once per grid; each handler is removed before it is
            // added, so calling it twice on the same grid still leaves a single subscription for
            // each event.
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;

            grid.DataError -= new DataGridViewDataErrorEventHandler(grid_DataError);
            grid.DataError += new DataGridViewDataErrorEventHandler(grid_DataError);
            grid.CellValidating -= new DataGridViewCellValidatingEventHandler(grid_CellValidating);
            grid.CellValidating += new DataGridViewCellValidatingEventHandler(grid_CellValidating);
            grid.CellMouseDown -= new DataGridViewCellMouseEventHandler(grid_CellMouseDown);
            grid.CellMouseDown += new DataGridViewCellMouseEventHandler(grid_CellMouseDown);
            grid.SortCompare -= new DataGridViewSortCompareEventHandler(grid_SortCompare);
            grid.SortCompare += new DataGridViewSortCompareEventHandler(grid_SortCompare);
            // With AllowUserToAddRows false, rows can only be added by code, and
            // AutoGenerateColumns false means only the columns defined on the grid are shown when
            // a data source is bound.
            grid.AllowUserToAddRows = false;
            grid.ReadOnly = false;
            grid.AutoGenerateColumns = false;
            grid.AllowUserToResizeRows = false;
            // EditOnEnter starts editing as soon as a cell gets focus, which is why validation and
            // the zero blanking run on ordinary navigation.
            grid.EditMode = DataGridViewEditMode.EditOnEnter;
        }

        /// <summary>
        /// 出现问题填写了错误数据事件
        /// </summary>
        /// <param name="sender">参数：object类型，触发对象</param>
        /// <param name="e">参数：DataGridViewDataErrorEventArgs类型，触发事件对象</param>
        private static void grid_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // A conversion failure reverts the cell with CancelEdit and sets Cancel on the event;
            // because a DataError handler is attached, the grid does not show its default error
            // dialog.
            DataGridView dgv = (DataGridView)sender;
            dgv.CancelEdit();
            e.Cancel = true;
        }

        /// <summary>
        /// 编辑结束事件
        /// </summary>
        /// <param name="sender">参数：object类型，触发对象</param>
        /// <param name="e">参数：DataGridViewCellEventArgs类型，触发事件对象</param>
        private static void grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView dgv = (DataGridView)sender;

            #region 物料名发生变化时，代码名也相应变化
            if (dgv.Columns[e.ColumnIndex].DataPropertyName == "MaterialName")
            {
                dgv.Rows[e.RowIndex].Cells[e.ColumnIndex + 1].Value = dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
            }
            #endregion

            //double类型数据为0时则显示为空
            Is0ToNull(dgv, e.RowIndex, e.ColumnIndex);
        }

        /// <summary>
        /// 数值正确性验证事件（先于CellValueChanged事件触发）
        /// </summary>
        /// <param name="sender">参数：object类型，触发对象</param>
        /// <param name="e">参数：DataGridViewCellValidatingEventArgs类型，触发事件对象</param>
        private static void grid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            //用户单元格编辑时，如果未写入数据则跳出方法，否则会引起错误把行删除
            if (string.IsNullOrWhiteSpace(e.FormattedValue.ToString()))
            {
                // An empty or whitespace entry leaves validation here, so a cleared cell is
                // accepted without the zero check.
                return;
            }

            // For non-blank entries the zero check runs on the cell's stored Value through
            // Is0ToNull.
            DataGridView dgv = (DataGridView)sender;
            //double类型数据为0时则显示为空
            Is0ToNull(dgv, e.RowIndex, e.ColumnIndex);
        }

        /// <summary>
        /// 鼠标按下事件
        /// </summary>
        /// <param name="sender">参数：object类型，触发对象</param>
        /// <param name="e">参数：DataGridViewCellMouseEventArgs类型，触发事件对象</param>
        private static void grid_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Only the right button is handled, so the row under the cursor becomes the selected
            // row before any context menu acts on the selection.
            if (e.Button == MouseButtons.Right)
            {
                if (e.RowIndex >= 0)
                {
                    DataGridView dgv = (DataGridView)sender;
                    dgv.ClearSelection();
                    dgv.Rows[e.RowIndex].Selected = true;
                    //让点击的这个cell成为当前cell（点击行头时列号为-1，没有cell）
                    if (e.ColumnIndex >= 0)
                    {
                        // A right-click on a row header has ColumnIndex -1; in that case the row
                        // is selected but CurrentCell is not moved.
                        dgv.CurrentCell = dgv.Rows[e.RowIndex].Cells[e.ColumnIndex];
                    }
                }
            }
        }

        /// <summary>
        /// 表格排序
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">DataGridViewSortCompareEventArgs</param>
        private static void grid_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
        {
            // Rows are ordered by the integer in column 0, whatever column was clicked. For
            // example, first-column values "3" and "7" give 3 - 7 = -4, so the row holding 3 sorts
            // ahead; Handled = true stops the grid from also running its own comparison.
            DataGridView thisGrid = (DataGridView)sender;
            //让记录按照自己想要的方式排序
            e.SortResult = Convert.ToInt32(thisGrid.Rows[e.RowIndex1].Cells[0].Value.ToString()) - Convert.ToInt32(thisGrid.Rows[e.RowIndex2].Cells[0].Value.ToString());
            //让系统不再进行排序
            e.Handled = true;
        }

        /// <summary>
        /// 判断当前是编辑模式还是查看模式
        /// </summary>
        /// <param name="baseAction">操作对象</param>
        /// <returns>flag值【true：编辑】【false：查看】</returns>
        public static bool IsEditMode(BaseAction baseAction)
        {
            // Starts as edit mode and switches to view mode as soon as one grid belonging to a
            // unit in StrUnitList is read-only; with no grids, or none for a listed unit, it
            // returns true.
            bool flag = true;

            List<MCDataGridView> gridList = baseAction.GetTControls<MCDataGridView>();
            foreach (MCDataGridView item in gridList)
            {
                string itemUnitNum = GetUnitNumByControl(item);
                // Grids whose unit number is not in StrUnitList are ignored whether or not they
                // are read-only.
                if (BasicHelper.BasEquip.StrUnitList.Contains(itemUnitNum) && item.ReadOnly)
                {
                    flag = false;
                    break;
                }
            }

            return flag;
        }

        /// <summary>
        /// 设置配方中的控件状态
        /// </summary>
        /// <param name="baseAction">操作基本方法对象</param>
        /// <param name="flag">flag值</param>
        public static void SetRecipeUIEnabled(BaseAction baseAction, bool flag)
        {
            #region 设置非标签非表格控件可用、不可用
            // Enables or disables every MC control that DbOptionTypesIsModify marks as editable,
            // and then locks or unlocks the grids. The flag value matches IsEditMode: true means
            // editable.
            foreach (IBaseControl control in baseAction.GetAllMCControls())
            {
                // Controls whose MCKey contains the recipe GUID binding or the recipe-type query
                // binding are skipped, so they keep their current enabled state whatever the flag.
                if (baseAction.DbOptionTypesIsModify(control) == true
                    && !control.MCKey.Contains("[PmtRecipe].[GUID]")
                    && !control.MCKey.Contains("[PmtRecipe].[RecipeType].Query"))
                {
                    // A control with a unit number is toggled only when that unit is in
                    // StrUnitList; one with no unit number in its parent chain is always toggled.
                    string unitnum = GetUnitNumByControl(control as Control);
                    if (!string.IsNullOrEmpty(unitnum))
                    {
                        if (BasicHelper.BasEquip.StrUnitList.Contains(unitnum.Trim()))
                        {
                            control.MCEnabled = flag;
                        }
                    }
                    else
                    {
                        control.MCEnabled = flag;
                    }
                }
            }
            #endregion

            #region 设置表格的锁定状态
            // Grids are handled by ReadOnly rather than MCEnabled, so a locked grid stays
            // scrollable and selectable while its cells reject edits.
            List<MCDataGridView> gridList = baseAction.GetTControls<MCDataGridView>();
            foreach (MCDataGridView item in gridList)
            {
                string unitnum = GetUnitNumByControl(item);
                // The unit number is trimmed before the lookup here, so a Tag with surrounding
                // spaces still matches a listed unit.
                if (BasicHelper.BasEquip.StrUnitList.Contains(unitnum.Trim()))
                {
                    // The context menu is disabled together with the grid, so a locked grid also
                    // loses its menu actions.
                    item.ReadOnly = !flag;
                    if (item.ContextMenuStrip != null)
                    {
                        item.ContextMenuStrip.Enabled = flag;
                    }

                    #region 下辅机称量配方特殊处理
                    // After the grid-wide ReadOnly is applied, the weight-table grids keep
                    // WeightID, MaterialCode and MaterialIKindName read-only even in edit mode;
                    // this must come after the previous assignment so these columns stay locked
                    // while the rest of the grid opens.
                    if (item.MCKey != null
                        && (item.MCKey.Contains("[PmtMixWeight]") || item.MCKey.Contains("[PmtMillWeight]")))
                    {
                        if (item.Columns.Contains("WeightID"))
                        {
                            item.Columns["WeightID"].ReadOnly = true;
                        }
                        if (item.Columns.Contains("MaterialCode"))
                        {
                            item.Columns["MaterialCode"].ReadOnly = true;
                        }
                        if (item.Columns.Contains("MaterialIKindName"))
                        {
                            item.Columns["MaterialIKindName"].ReadOnly = true;
                        }
                    }
                    #endregion

                    #region 工艺计划相关表的特殊处理
                    // Step and temperature-curve grids keep their sequence columns MixStep,
                    // MillStep and SeqIndex read-only, so the step order cannot be typed over
                    // while other columns are edited.
                    if (item.MCKey != null
                        && (item.MCKey.Contains("[PmtMixStep]") || item.MCKey.Contains("[PmtMillStep]") || item.MCKey.Contains("[PmtMixTempCurve]")))
                    {
                        if (item.Columns.Contains("MixStep"))
                        {
                            item.Columns["MixStep"].ReadOnly = true;
                        }
                        if (item.Columns.Contains("MillStep"))
                        {
                            item.Columns["MillStep"].ReadOnly = true;
                        }
                        if (item.Columns.Contains("SeqIndex"))
                        {
                            item.Columns["SeqIndex"].ReadOnly = true;
                        }
                    }
                    #endregion
                }
            }
            #endregion
        }

        /// <summary>
        /// 设置网格控件的表头、字体和行样式
        /// </summary>
        /// <param name="grid">网格控件</param>
        public static void SetDataGridViewStyle(DataGridView grid)
        {
            lock (string.Empty)
            {
                try
                {
                    // A null grid is logged as a warning and ignored, not thrown.
                    if (grid == null)
                    {
                        LoggingService<RecipeHelper>.Warn("设置计划背景色失败：网格控件为null");
                        return;
                    }

                    // Row template height and header height are both 28 so body and header rows
                    // line up; the body font is 12pt bold and the header font 10pt regular in the
                    // same face.
                    grid.RowTemplate.Height = 28;
                    grid.DefaultCellStyle.Font = new Font("宋体", 12, FontStyle.Bold, GraphicsUnit.Point, (byte)(134));
                    grid.ColumnHeadersHeight = 28;
                    grid.ColumnHeadersDefaultCellStyle.Font = new Font("宋体", 10, FontStyle.Regular, GraphicsUnit.Point, (byte)(134));
                    grid.RowHeadersVisible = false;
                }
                catch (Exception err)
                {
                    LoggingService<RecipeHelper>.Error("【配方管理】设置（网格控件）的表头、字体和行样式SetDataGridViewStyle失败：" + err.Message);
                }
            }
        }
        #endregion

        #region 【pmt_recipe】表常用方法

        /// <summary>
        /// 根据配方物料号生成最新配方号
        /// </summary>
        /// <param name="recipeMaterialCode">配方物料号</param>
        /// <param name="recipeVersion">配方版本</param>
        /// <returns>No.【配方物料号+配方版本日期(商注:自动、允许手动修改)】</returns>
        public static string GenerateNextRecipeCode(string recipeMaterialCode, string recipeVersion)
        {
            // Concatenation only: material code "M100" and version "V5" give "M100V5"; no database
            // lookup or uniqueness check happens here.
            string recipeCode = string.Format("{0}{1}", recipeMaterialCode, recipeVersion);

            return recipeCode;
        }

        /// <summary>
        /// 根据配方物料号生成最新配方版本
        /// </summary>
        /// <param name="recipeMaterialGUID">配方物料GUID</param>
        /// <returns>版本</returns>
        public static string GenerateNextRecipeVersion(string recipeMaterialGUID)
        {
            // Builds a version as an eight-digit yyyyMMdd date from DateTime.Now followed by a
            // two-digit daily counter, based on the highest RecipeVersion stored for the material.
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.SERVER);
            if (dbHelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            // MAX is taken on the version string, which orders correctly because every version
            // starts with a fixed-width date followed by a fixed-width counter.
            string sql = "select MAX(RecipeVersion) from PmtRecipe where MaterialGUID = @MaterialGUID";

            dbHelper.CommandType = CommandType.Text;
            dbHelper.ClearParameter();
            dbHelper.CommandText = sql;
            dbHelper.AddParameter("@MaterialGUID", recipeMaterialGUID);

            Object obj = dbHelper.ToScalar();
            // No previous version for the material gives counter 01 for today.
            if (DataProcessor.IsNullOrEmpty(obj))
            {
                return string.Format("{0:yyyyMMdd}01", DateTime.Now);
            }
            else
            {
                // When the stored maximum starts with today's date, the two characters after the
                // date are the counter; for a maximum ending in "05" they parse to 5 and the
                // method returns today's date followed by "06". A maximum from an earlier day
                // restarts the counter at 01.
                string recipeVersion = obj.ToString();
                //判断是否本日生成的配方
                if (string.Format("{0:yyyyMMdd}", DateTime.Now) == recipeVersion.Substring(0, 8))
                {
                    //取出配方版本后面的两位数字形式字符
                    int recipeCount = Convert.ToInt32(recipeVersion.Substring(8, 2));
                    recipeCount++;
                    // FillZero pads the incremented counter to two characters, so 6 becomes "06"
                    // and keeps the fixed width that the Substring calls rely on.
                    return string.Format("{0:yyyyMMdd}", DateTime.Now) + DataProcessor.FillZero(recipeCount.ToString(), 2);
                }
                else
                {
                    //非本日生成的配方
                    return string.Format("{0:yyyyMMdd}01", DateTime.Now);
                }
            }
        }

        /// <summary>
        /// 配方【是否】已经存在
        /// </summary>
        /// <param name="recipeID">编号</param>
        /// <returns>是否存在</returns>
        public static bool IsExists(string recipeID)
        {
            // Checks Base_RecipeInfo, not PmtRecipe, for a row with this recipe_Id; InsertRecipe
            // relies on it to choose between insert and update.
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.SERVER);
            if (dbHelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            dbHelper.CommandType = CommandType.Text;
            dbHelper.ClearParameter();

            string sql = "select count(recipe_Id) from Base_RecipeInfo where recipe_Id = @RecipeID";

            dbHelper.CommandText = sql;
            dbHelper.AddParameter("@RecipeID", recipeID);

            object counts = dbHelper.ToScalar();
            if (counts != null && counts != DBNull.Value)
            {
                int c = 0;
                // A count that cannot be parsed leaves c at 0, so the method answers false rather
                // than throwing.
                int.TryParse(counts.ToString(), out c);
                if (c > 0)
                    return true;
            }

            return false;
        }


        /// <summary>
        /// 配方【名称】是否已经存在
        /// </summary>
        /// <param name="recipeName">配方名称</param>
        /// <returns>是否存在</returns>
        public static bool IsExistsName(string recipeName)
        {
            // Same counting pattern as IsExists, matched on recipe_Name; an exact string match
            // only, so names that differ in trailing spaces or case compare as the database
            // collation decides.
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.SERVER);
            if (dbHelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            dbHelper.CommandType = CommandType.Text;
            dbHelper.ClearParameter();

            string sql = "select count(recipe_Name) from Base_RecipeInfo where recipe_Name = @recipe_Name";

            dbHelper.CommandText = sql;
            dbHelper.AddParameter("@recipe_Name", recipeName);

            object counts = dbHelper.ToScalar();
            if (counts != null && counts != DBNull.Value)
            {
                int c = 0;
                int.TryParse(counts.ToString(), out c);
                if (c > 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// 根据配方类型以及配方状态配方并组装绑定标签
        /// </summary>
        /// <param name="recipeType">配方类型</param>
        /// <param name="recipeState">配方状态</param>
        /// <returns>绑定控件数据源：【配方物料号+配方版本】</returns>
        public static DataTable GetRecipeListForSelect(int recipeType, string recipeState)
        {
            // Returns a table for a select list. Its first row is a placeholder with an empty GUID
            // and the localized "please select" text, followed by the non-deleted recipes of the
            // given type, labelled "MaterialName(TypeName)[Version]".
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.SERVER);
            if (dbHelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            string sql = string.Empty;
            // An empty or null recipeState drops the state filter, so recipes in every state are
            // listed; otherwise only those with the given RecipeState.
            if (string.IsNullOrEmpty(recipeState))
            {
                // The placeholder row takes GETDATE() as its LastModifyTime, so with the
                // descending sort it normally sits above the real recipes.
                sql = @"select * from 
                            (
                            select '' as GUID,'{0}' as ShowName, GETDATE() as LastModifyTime  
                            union ALL 
                            select TA.GUID,rtrim(TA.RecipeMaterialName)+'('+rtrim(isnull(TB.ItemName,''))+')'+'['+rtrim(TA.RecipeVersion)+']' as ShowName, TA.LastModifyTime from PmtRecipe TA left join SysCode TB on TA.RecipeType = TB.ItemCode  where TA.DeleteFlag='0' and TA.RecipeType = @RecipeType and TB.TypeID='PmtType'
                            ) as temp
                            order by LastModifyTime desc";
            }
            else
            {
                sql = @"select * from 
                            (
                            select '' as GUID,'{0}' as ShowName, GETDATE() as LastModifyTime  
                            union ALL 
                            select TA.GUID,rtrim(TA.RecipeMaterialName)+'('+rtrim(isnull(TB.ItemName,''))+')'+'['+rtrim(TA.RecipeVersion)+']' as ShowName, TA.LastModifyTime from PmtRecipe TA left join SysCode TB on TA.RecipeType = TB.ItemCode  where TA.DeleteFlag='0' and TA.RecipeType = @RecipeType and TA.RecipeState = @RecipeState and TB.TypeID='PmtType'
                            ) as temp
                            order by LastModifyTime desc";
            }

            // The SQL text goes through string.Format to insert the placeholder label into {0};
            // any literal brace added to this SQL would have to be doubled.
            sql = string.Format(sql, Zenrolor.Basic.LanguageHelper.PleaseSelect);

            dbHelper.CommandType = CommandType.Text;
            dbHelper.ClearParameter();
            dbHelper.CommandText = sql;
            dbHelper.AddParameter("@RecipeType", recipeType);
            // @RecipeState is added only when the query text contains it, matching the branch
            // chosen above.
            if (!string.IsNullOrEmpty(recipeState))
            {
                dbHelper.AddParameter("@RecipeState", recipeState);
            }

            DataTable dt = dbHelper.ToDataTable();

            return dt;
        }

        /// <summary>
        /// 根据物料GUID和配方版本获取配方GUID
        /// </summary>
        /// <param name="recipeMaterialGUID">配方物料GUID</param>
        /// <param name="recipeVersion">配方版本</param>
        /// <returns>配方GUID</returns>
        public static string GetRecipeGUID(string recipeMaterialGUID, string recipeVersion)
        {
            // Looks up PmtRecipe by material GUID and version and returns its GUID, or an empty
            // string when nothing matches.
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.SERVER);
            if (dbHelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            dbHelper.CommandType = CommandType.Text;

            string sql = "select GUID from PmtRecipe where MaterialGUID = @MaterialGUID and RecipeVersion = @RecipeVersion";

            dbHelper.CommandText = sql;
            dbHelper.ClearParameter();
            dbHelper.AddParameter("@MaterialGUID", recipeMaterialGUID);
            dbHelper.AddParameter("@RecipeVersion", recipeVersion);
            object result = dbHelper.ToScalar();
            if ((!DataProcessor.IsNullOrEmpty(result)))
            {
                // The result is cast with as, so a GUID column returned as a non-string type gives
                // null rather than text.
                return result as string;
            }

            return string.Empty;
        }

        /// <summary>
        /// 根据物料GUID判断配方数据是否存在
        /// </summary>
        /// <param name="recipeMaterialGUID">物料GUID</param>
        /// <returns>处理结果</returns>
        public static bool ExistsRecipeMaterialGUID(string recipeMaterialGUID)
        {
            // Counts only rows with DeleteFlag '0', so a material whose recipes are all marked
            // deleted reports false.
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.SERVER);
            if (dbHelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            dbHelper.CommandType = CommandType.Text;
            string sql = "select count(GUID) from PmtRecipe where DeleteFlag = '0' and MaterialGUID = @MaterialGUID";
            dbHelper.CommandText = sql;
            dbHelper.ClearParameter();
            dbHelper.AddParameter("@MaterialGUID", recipeMaterialGUID);
            object result = dbHelper.ToScalar();
            if ((!DataProcessor.IsNullOrEmpty(result)))
            {
                int count = 0;
                int.TryParse(result.ToString(), out count);
                if (count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 获取全部数据
        /// </summary>
        /// <returns>全部数据</returns>
        public static DataTable GetAllRecipeDT()
        {
            // Reads the Pmt_recipe table, not PmtRecipe, newest End_datetime first, and adds a
            // RecipeVerify column showing '是' for Recipe_Verify '1' and '否' for anything else.
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.SERVER);
            if (dbHelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }
            dbHelper.ClearParameter();

            dbHelper.CommandType = CommandType.Text;

            string sql = "select *, case Recipe_Verify when '1' then '是' else '否' end as 'RecipeVerify' from Pmt_recipe order by End_datetime desc";

            dbHelper.CommandText = sql;

            DataTable dt = dbHelper.ToDataTable();

            return dt;
        }

        /// <summary>
        /// 根据配方名称获取配方
        /// </summary>
        /// <param name="recipeName">配方名称</param>
        /// <returns>配方</returns>
        public static Base_RecipeInfo GetRecipeByName(string recipeName)
        {
            // When nothing matches, this returns a new empty Base_RecipeInfo rather than null,
            // unlike GetRecipeById; callers tell the cases apart by an empty recipeId.
            Base_RecipeInfo newRecipe = new Base_RecipeInfo();

            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.SERVER);
            if (dbHelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            dbHelper.CommandType = CommandType.Text;

            string sql = "SELECT top 1 * FROM Base_RecipeInfo WHERE recipe_Name = @Recipe_Name";

            dbHelper.CommandText = sql;
            dbHelper.ClearParameter();
            dbHelper.AddParameter("@Recipe_Name", recipeName);

            DataTable dt = dbHelper.ToDataTable();
            if (dt != null && dt.Rows.Count > 0)
            {
                // TOP 1 leaves at most one row; the loop converts the first row and stops.
                foreach (DataRow dr in dt.Rows)
                {
                    newRecipe = ConvertDataRowToBaseRepiceInfo(dr);

                    break;
                }
            }

            return newRecipe;
        }

        /// <summary>
        /// 根据配方编码获取配方
        /// </summary>
        /// <param name="recipeId">配方编码</param>
        /// <returns>配方</returns>
        public static Base_RecipeInfo GetRecipeById(string recipeId)
        {
            // Returns null when no Base_RecipeInfo row has this recipe_Id.
            Base_RecipeInfo newRecipe = null;

            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.SERVER);
            if (dbHelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            dbHelper.CommandType = CommandType.Text;

            string sql = "SELECT top 1 * FROM Base_RecipeInfo WHERE recipe_Id = @recipeId";

            dbHelper.CommandText = sql;
            dbHelper.ClearParameter();
            dbHelper.AddParameter("@recipeId", recipeId);

            DataTable dt = dbHelper.ToDataTable();
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    newRecipe = ConvertDataRowToBaseRepiceInfo(dr);

                    break;
                }
            }

            return newRecipe;
        }

        /// <summary>
        /// 根据配方GUID获取配方DataRow
        /// </summary>
        /// <param name="recipeGUID">配方GUID</param>
        /// <returns>处理结果</returns>
        public static DataRow GetRecipeByGUID(string recipeGUID)
        {
            // Delegates to BaseDataHelper with the table name "Pmt_recipe"; the two-argument
            // overload below queries PmtRecipe directly.
            return BaseDataHelper.GetDataRowByTableAndGUID("Pmt_recipe", recipeGUID);
        }

        /// <summary>
        /// 根据配方GUID和版本获取配方
        /// </summary>
        /// <param name="recipeGUID">配方GUID</param>
        /// <param name="recipeVersion">配方版本</param>
        /// <returns>处理结果</returns>
        public static DataRow GetRecipeByGUID(string recipeGUID, string recipeVersion)
        {
            // Needs both GUID and version to match; no match gives null, which
            // ConvertDataRowToRecipeEntity passes through as a null entity.
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.SERVER);
            if (dbHelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            dbHelper.ClearParameter();
            dbHelper.CommandType = CommandType.Text;

            string sql = "select * from PmtRecipe where GUID = @RecipeGUID and RecipeVersion = @RecipeVersion";

            dbHelper.CommandText = sql;
            dbHelper.AddParameter("@RecipeGUID", recipeGUID);
            dbHelper.AddParameter("@RecipeVersion", recipeVersion);

            DataTable dt = dbHelper.ToDataTable();
            if (dt != null && dt.Rows.Count > 0)
            {
                // If several rows match, only the first one the database returns is used.
                return dt.Rows[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 根据配方物料名称和版本获取配方
        /// </summary>
        /// <param name="recipeMaterialName">配方物料名称</param>
        /// <param name="recipeVersion">配方版本</param>
        /// <returns>处理结果</returns>
        public static DataRow GetRecipeByRecipeMaterialName(string recipeMaterialName, string recipeVersion)
        {
            // Same as the GUID-and-version lookup but keyed on RecipeMaterialName; null when
            // nothing matches.
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.SERVER);
            if (dbHelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            dbHelper.ClearParameter();
            dbHelper.CommandType = CommandType.Text;

            string sql = "select * from PmtRecipe where RecipeMaterialName = @RecipeMaterialName and RecipeVersion = @RecipeVersion";

            dbHelper.CommandText = sql;
            dbHelper.AddParameter("@RecipeMaterialName", recipeMaterialName);
            dbHelper.AddParameter("@RecipeVersion", recipeVersion);

            DataTable dt = dbHelper.ToDataTable();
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
        /// 根据配方GUID获取配方实体
        /// </summary>
        /// <param name="recipeGUID">配方GUID</param>
        /// <returns>配方</returns>
        public static Pmt_recipe GetRecipeEntityByGUID(string recipeGUID)
        {
            // A missing row flows through as null, so the result is null when the GUID is unknown.
            DataRow dr = GetRecipeByGUID(recipeGUID);

            Pmt_recipe recipe = ConvertDataRowToRecipeEntity(dr);

            return recipe;
        }

        /// <summary>
        /// 根据配方GUID和版本获取配方实体
        /// </summary>
        /// <param name="recipeGUID">配方GUID</param>
        /// <param name="recipeVersion">配方版本</param>
        /// <returns>配方</returns>
        public static Pmt_recipe GetRecipeEntityByGUID(string recipeGUID, string recipeVersion)
        {
            // Null when no row has this GUID and version.
            DataRow dr = GetRecipeByGUID(recipeGUID, recipeVersion);

            Pmt_recipe recipe = ConvertDataRowToRecipeEntity(dr);

            return recipe;
        }

        /// <summary>
        /// 根据配方物料号和版本获取配方
        /// </summary>
        /// <param name="recipeMaterialName">配方物料名称</param>
        /// <param name="recipeVersion">配方版本</param>
        /// <returns>配方</returns>
        public static Pmt_recipe GetRecipeEntityByRecipeMaterialName(string recipeMaterialName, string recipeVersion)
        {
            // Null when no row has this material name and version.
            DataRow dr = GetRecipeByRecipeMaterialName(recipeMaterialName, recipeVersion);

            Pmt_recipe recipe = ConvertDataRowToRecipeEntity(dr);

            return recipe;
        }

        /// <summary>
        /// 数据库Recipe行与配方实体之间转换
        /// </summary>
        /// <param name="dr">数据行</param>
        /// <returns>配方实体对象</returns>
        public static Pmt_recipe ConvertDataRowToRecipeEntity(DataRow dr)
        {
            // Maps the row field by field into a Pmt_recipe; a null row returns null, so the
            // lookup methods above can pass their result straight in.
            if (dr != null)
            {
                Pmt_recipe pmt_recipe = new Pmt_recipe();
                // Each column is read through DataProcessor.RowValue with the third argument as
                // its fallback: an empty string for text fields, 0 for the integer flags and 0.0M
                // for the two decimal weights.
                pmt_recipe.ID = DataProcessor.RowValue(dr, "ID", string.Empty);//配方ID
                pmt_recipe.Equip_Code = DataProcessor.RowValue(dr, "Equip_Code", string.Empty);//设备编号
                pmt_recipe.Recipe_Code = DataProcessor.RowValue(dr, "Recipe_Code", string.Empty);//配方编号
                pmt_recipe.Version = DataProcessor.RowValue(dr, "Version", string.Empty);//配方版本
                pmt_recipe.Recipe_Name = DataProcessor.RowValue(dr, "Recipe_Name", string.Empty);//配方名称
                pmt_recipe.Mixer_line = DataProcessor.RowValue(dr, "Mixer_line", string.Empty);//转向顺序
                pmt_recipe.Recipe_type = DataProcessor.RowValue(dr, "Recipe_type", 0);//配方类型
                pmt_recipe.Recipe_Used = DataProcessor.RowValue(dr, "Recipe_Used", 0);//使用状态
                pmt_recipe.Recipe_Verify = DataProcessor.RowValue(dr, "Recipe_Verify", 0);//是否审核
                pmt_recipe.Total_Weight = DataProcessor.RowValue(dr, "Total_Weight", 0.0M);//胶料总重
                pmt_recipe.Total_Error = DataProcessor.RowValue(dr, "Total_Error", 0.0M);//配方误差
                pmt_recipe.End_datetime = DataProcessor.RowValue(dr, "End_datetime", string.Empty);//最新使用时间
                pmt_recipe.Remark = DataProcessor.RowValue(dr, "Remark", string.Empty);//备注
                pmt_recipe.Attach_User = DataProcessor.RowValue(dr, "Attach_User", 0);//保存人
                pmt_recipe.GroupBags = DataProcessor.RowValue(dr, "GroupBags", 0);//强制一组料包数
                pmt_recipe.IF_FLAG = DataProcessor.RowValue(dr, "IF_FLAG", 0);//是否报表
                pmt_recipe.Validity = DataProcessor.RowValue(dr, "Validity", 0);//是否有效
                return pmt_recipe;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 根据配方物料名称和版本获取配方物料GUID
        /// </summary>
        /// <param name="recipeMaterialName">配方物料名称</param>
        /// <param name="recipeVersion">配方版本</param>
        /// <returns>配方物料GUID</returns>
        public static string GetRecipeMaterialGUID(string recipeMaterialName, string recipeVersion)
        {
            // Returns the first MaterialGUID matching name and version as text, or an empty string
            // when none matches or the value is DBNull.
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.SERVER);
            if (dbHelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            dbHelper.CommandType = CommandType.Text;

            string sql = "select top 1 MaterialGUID from PmtRecipe where RecipeMaterialName = @RecipeMaterialName and RecipeVersion = @RecipeVersion";

            dbHelper.CommandText = sql;
            dbHelper.ClearParameter();
            dbHelper.AddParameter("@RecipeMaterialName", recipeMaterialName);
            dbHelper.AddParameter("@RecipeVersion", recipeVersion);
            object result = dbHelper.ToScalar();
            if (result != null && result != DBNull.Value)
            {
                return result.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// 保存配方
        /// </summary>
        /// <param name="recipe">配方</param>
        /// <returns>配方GUID</returns>
        public static string SaveRecipe(Pmt_recipe recipe)
        {
            // The ID is cleared first, so the version lookup below is made with an empty material
            // GUID and the branch choice below sees an empty ID.
            recipe.ID = string.Empty;

            //生成配方版本和配方编号
            recipe.Version = RecipeHelper.GenerateNextRecipeVersion(recipe.ID);
            // The version must be produced before the code, because GenerateNextRecipeCode appends
            // it to the existing Recipe_Code; the resulting code replaces Recipe_Code on the
            // passed object.
            recipe.Recipe_Code = RecipeHelper.GenerateNextRecipeCode(recipe.Recipe_Code, recipe.Version);

            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.SERVER);
            if (dbHelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            dbHelper.CommandType = CommandType.Text;

            string sql = string.Empty;
            // An empty ID or one that IsExists cannot find in Base_RecipeInfo selects the insert
            // statement; otherwise the update keyed on GUID is used.
            if (string.IsNullOrEmpty(recipe.ID) || RecipeHelper.IsExists(recipe.ID) == false)
            {
                sql = @"insert into PmtRecipe(GUID, MaterialGUID, RecipeMaterialCode, RecipeMaterialName, RecipeCode, RecipeName, RecipeDesc, RecipeVersion, RecipeType, RecipeState, ShelfLotCount, LotTotalWeight, CreateTime, CreateActor, LastModifyTime, LastModifyActor, DataSource, DeleteFlag) 
                            values(@GUID, @MaterialGUID, @RecipeMaterialCode, @RecipeMaterialName, @RecipeCode, @RecipeName, @RecipeDesc, @RecipeVersion, @RecipeType, @RecipeState, @ShelfLotCount, @LotTotalWeight, @CreateTime, @CreateActor, @LastModifyTime, @LastModifyActor, @DataSource, @DeleteFlag)";
                // On the insert path a new GUID in upper-case hyphenated form is stored in
                // recipe.ID, and that value is what the method returns.
                recipe.ID = System.Guid.NewGuid().ToString().ToUpper();
            }
            else
            {
                sql = @"update PmtRecipe set MaterialGUID=@MaterialGUID, RecipeMaterialCode=@RecipeMaterialCode, RecipeMaterialName=@RecipeMaterialName, RecipeCode=@RecipeCode, RecipeName=@RecipeName, RecipeDesc=@RecipeDesc,
                            RecipeVersion=@RecipeVersion, RecipeType=@RecipeType, RecipeState=@RecipeState, ShelfLotCount=@ShelfLotCount, LotTotalWeight=@LotTotalWeight, CreateTime=@CreateTime, CreateActor=@CreateActor, LastModifyTime=@LastModifyTime, LastModifyActor=@LastModifyActor, DataSource=@DataSource, DeleteFlag=@DeleteFlag where GUID = @GUID";
            }

            dbHelper.ClearParameter();
            dbHelper.CommandText = sql;
            dbHelper.ExecuteNonQuery();

            // The returned value is the same one left in recipe.ID, so the caller's object also
            // carries it.
            return recipe.ID;
        }
        #endregion

        #region 插入配方称量
        /// <summary>
        /// 插入配方称量
        /// </summary>
        /// <param name="recipeMaterial">配方称量<see cref="Base_RecipeMaterial"/></param>
        public static void InsertWeigh(Base_RecipeMaterial recipeMaterial)
        {
            // Upserts one material row for a recipe: the key is recipe_Id plus material name, not
            // material_Id.
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.SERVER);
            if (dbHelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            dbHelper.CommandType = CommandType.Text;

            string sql = string.Empty;
            // The existence check and the write are separate commands, so two callers saving the
            // same recipe and material at once can both choose the insert path.
            if (!IsExistsRecipeMaterial(recipeMaterial.recipeId, recipeMaterial.materialName))
            {
                //执行插入操作
                sql = @"insert into Base_RecipeMaterial (recipe_Id, material_Id, material_Nme, material_Weight, put_Time, edit_User) 
                        VALUES (@recipe_Id, @material_Id, @material_Nme, @material_Weight, @put_Time, @edit_User)";

                dbHelper.ClearParameter();
                dbHelper.CommandText = sql;
                dbHelper.AddParameter("@recipe_Id", recipeMaterial.recipeId);
                dbHelper.AddParameter("@material_Id", recipeMaterial.materialId);
                dbHelper.AddParameter("@material_Nme", recipeMaterial.materialName);
                dbHelper.AddParameter("@material_Weight", recipeMaterial.materialWeight);
                dbHelper.AddParameter("@put_Time", recipeMaterial.putTime);
                dbHelper.AddParameter("@edit_User", recipeMaterial.editUser);
            }
            else
            {
                //执行修改操作
                sql = @"update Base_RecipeMaterial set material_Weight=@material_Weight where recipe_Id = @recipe_Id and material_Nme = @material_Nme ";
                // The update path changes only material_Weight; material_Id, put_Time and
                // edit_User keep their stored values even when the entity carries new ones.
                dbHelper.ClearParameter();
                dbHelper.CommandText = sql;
                dbHelper.AddParameter("@recipe_Id", recipeMaterial.recipeId);
                dbHelper.AddParameter("@material_Nme", recipeMaterial.materialName);
                dbHelper.AddParameter("@material_Weight", recipeMaterial.materialWeight);
            }

            dbHelper.ExecuteNonQuery();
        }
        #endregion

        #region  根据configID删除开练数据
        /// <summary>
        /// 根据config删除数据
        /// </summary>
        /// <param name="recipeID">配方ID</param>
        public static void DelWeighByRecipeID(string recipeID)
        {
            // Removes every Base_RecipeMaterial row of the recipe; a recipe with no materials
            // simply deletes nothing.
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.SERVER);
            if (dbHelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            dbHelper.CommandType = CommandType.Text;

            string sql = string.Empty;
            sql = "delete from Base_RecipeMaterial where recipe_Id = @Recipe_ID";
            dbHelper.ClearParameter();
            dbHelper.CommandText = sql;
            dbHelper.AddParameter("@Recipe_ID", recipeID);
            dbHelper.ExecuteNonQuery();
        }
        #endregion

        #region  根据configID删除炼胶工艺
        /// <summary>
        /// 根据config删除数据
        /// </summary>
        /// <param name="recipeId">配方ID</param>
        public static void DelCratParamByRecipeId(string recipeId)
        {
            // Removes every Base_RecipeCratParam row of the recipe; DeleteCratParam below runs the
            // same delete.
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.SERVER);
            if (dbHelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            dbHelper.CommandType = CommandType.Text;

            string sql = string.Empty;
            sql = "delete from Base_RecipeCratParam where recipe_Id = @Recipe_ID";
            dbHelper.ClearParameter();
            dbHelper.CommandText = sql;
            dbHelper.AddParameter("@Recipe_ID", recipeId);
            dbHelper.ExecuteNonQuery();
        }
        #endregion

        #region 删除配置配方
        /// <summary>
        /// 删除配方
        /// </summary>
        /// <param name="recipeID">配方ID</param>
        public static void DeleteRecipe(string recipeID)
        {
            // Deletes only the Base_RecipeInfo row; its material and parameter rows are removed by
            // DelWeighByRecipeID and DelCratParamByRecipeId, which callers run separately.
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.SERVER);
            if (dbHelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            dbHelper.CommandType = CommandType.Text;

            string sql = "delete from Base_RecipeInfo where recipe_Id = @ID";
            dbHelper.ClearParameter();
            dbHelper.CommandText = sql;
            dbHelper.AddParameter("@ID", recipeID);
            dbHelper.ExecuteNonQuery();
        }
        #endregion

        #region 导入/导出配方主表
        /// <summary>
        /// 导入配方主表
        /// </summary>
        /// <param name="fileName">导入文件名</param>
        /// <param name="isClearOriginal">是否先清空原有数据进行导入</param>
        /// <returns>true:导入成功，false:导入失败</returns>
        public static bool ImportPmtRecipe(string fileName, bool isClearOriginal)
        {
            // Any exception, including a missing connection, a bad file or a missing column, is
            // logged and turned into false, so callers only see the boolean.
            try
            {
                DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.SERVER);
                if (dbHelper == null)
                {
                    throw new Exception(LanguageHelper.DataBaseConnectError);
                }

                // With isClearOriginal the whole PmtRecipe table is truncated before the file is
                // read.
                if (isClearOriginal)
                {
                    dbHelper.CommandType = CommandType.Text;
                    string sql = "truncate table PmtRecipe";
                    dbHelper.ClearParameter();
                    dbHelper.CommandText = sql;
                    dbHelper.ExecuteNonQuery();
                    LoggingService<RecipeHelper>.Debug("在导入配方主表时，清空了原有配方主表数据!");
                }

                int recordIndex = 0;
                // Each row runs a delete by GUID followed by the insert, so importing the same
                // file twice replaces rows instead of duplicating them.
                string sqlInsert = @"delete from PmtRecipe where GUID=@GUID;
                                     insert into PmtRecipe(GUID, MaterialGUID, RecipeMaterialCode, RecipeMaterialName, RecipeCode, RecipeName, RecipeDesc, RecipeVersion, RecipeType, RecipeUserVersion, RecipeState, LotDoneTime, ShelfLotCount, LotTotalWeight, AuditFlag, AuditUser, AuditDateTime, StartDatetime, EndDatetime, CreateTime, CreateActor, LastModifyTime, LastModifyActor, DataSource, DeleteFlag, Remark) 
                                     values(@GUID, @MaterialGUID, @RecipeMaterialCode, @RecipeMaterialName, @RecipeCode, @RecipeName, @RecipeDesc, @RecipeVersion, @RecipeType, @RecipeUserVersion, @RecipeState, @LotDoneTime, @ShelfLotCount, @LotTotalWeight, @AuditFlag, @AuditUser, @AuditDateTime, @StartDatetime, @EndDatetime, @CreateTime, @CreateActor, @LastModifyTime, @LastModifyActor, @DataSource, @DeleteFlag, @Remark)";
                // The file must hold a serialized DataTable, as ExportPmtRecipe writes; every
                // column named in the loop below must exist in it, otherwise the indexer throws
                // and the catch returns false.
                DataTable dtPmtRecipe = SerializeHandler.Deserialize<DataTable>(fileName);
                // A null or empty table skips the loop, logs a count of 0 and still returns true.
                if (dtPmtRecipe != null && dtPmtRecipe.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtPmtRecipe.Rows)
                    {
                        // Parameters are cleared on every row because the same DbHelper and
                        // command text are reused for all rows.
                        dbHelper.ClearParameter();
                        dbHelper.CommandText = sqlInsert;
                        dbHelper.AddParameter("@GUID", dr["GUID"]);
                        dbHelper.AddParameter("@MaterialGUID", dr["MaterialGUID"]);
                        dbHelper.AddParameter("@RecipeMaterialCode", dr["RecipeMaterialCode"]);
                        dbHelper.AddParameter("@RecipeMaterialName", dr["RecipeMaterialName"]);
                        dbHelper.AddParameter("@RecipeCode", dr["RecipeCode"]);
                        dbHelper.AddParameter("@RecipeName", dr["RecipeName"]);
                        dbHelper.AddParameter("@RecipeDesc", dr["RecipeDesc"]);
                        dbHelper.AddParameter("@RecipeVersion", dr["RecipeVersion"]);
                        dbHelper.AddParameter("@RecipeType", dr["RecipeType"]);
                        dbHelper.AddParameter("@RecipeUserVersion", dr["RecipeUserVersion"]);
                        dbHelper.AddParameter("@RecipeState", dr["RecipeState"]);
                        dbHelper.AddParameter("@LotDoneTime", dr["LotDoneTime"]);
                        dbHelper.AddParameter("@ShelfLotCount", dr["ShelfLotCount"]);
                        dbHelper.AddParameter("@LotTotalWeight", dr["LotTotalWeight"]);
                        dbHelper.AddParameter("@AuditFlag", dr["AuditFlag"]);
                        dbHelper.AddParameter("@AuditUser", dr["AuditUser"]);
                        dbHelper.AddParameter("@AuditDateTime", dr["AuditDateTime"]);
                        dbHelper.AddParameter("@StartDatetime", dr["StartDatetime"]);
                        dbHelper.AddParameter("@EndDatetime", dr["EndDatetime"]);
                        dbHelper.AddParameter("@CreateTime", dr["CreateTime"]);
                        dbHelper.AddParameter("@CreateActor", dr["CreateActor"]);
                        dbHelper.AddParameter("@LastModifyTime", dr["LastModifyTime"]);
                        dbHelper.AddParameter("@LastModifyActor", dr["LastModifyActor"]);
                        dbHelper.AddParameter("@DataSource", dr["DataSource"]);
                        dbHelper.AddParameter("@DeleteFlag", dr["DeleteFlag"]);
                        dbHelper.AddParameter("@Remark", dr["Remark"]);
                        dbHelper.ExecuteNonQuery();
                        // The 2 ms pause per row adds time in proportion to the row count: 1,000
                        // rows add about 2 seconds.
                        recordIndex++;
                        //添加这个休息是为了让用户看到工作还在进行
                        System.Threading.Thread.Sleep(2);
                    }
                }
                // recordIndex counts rows written before the log line; on an exception this line
                // is not reached and the catch logs instead.
                LoggingService<RecipeHelper>.Debug("导入配方主表完毕，导入记录数：" + recordIndex.ToString() + "，导入文件名：" + fileName);
                return true;
            }
            catch (Exception err)
            {
                // The exception object is passed to the logger along with its message, so the
                // stack trace is kept in the log.
                LoggingService<RecipeHelper>.Error("导入配方主表异常：" + err.Message, err);
                return false;
            }
        }

        /// <summary>
        /// 导入下辅机称量物料数据
        /// </summary>
        /// <param name="fileName">导入文件名</param>
        /// <param name="isClearOriginal">是否先清空原有数据进行导入</param>
        /// <returns>true:导入成功，false:导入失败</returns>
        public static bool ImportPmtMillWeight(string fileName, bool isClearOriginal)
        {
            // Same flow as ImportPmtRecipe for PmtMillWeight: optional truncate, then a delete and
            // an insert per row, with a boolean result and any exception logged.
            try
            {
                DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.SERVER);
                if (dbHelper == null)
                {
                    throw new Exception(LanguageHelper.DataBaseConnectError);
                }

                if (isClearOriginal)
                {
                    dbHelper.CommandType = CommandType.Text;
                    string sql = "truncate table PmtMillWeight";
                    dbHelper.ClearParameter();
                    dbHelper.CommandText = sql;
                    dbHelper.ExecuteNonQuery();
                    LoggingService<RecipeHelper>.Debug("在导入下辅机称量物料数据时，清空了原有下辅机称量物料数据!");
                }

                int recordIndex = 0;
                // The delete matches either the row's GUID or its MillWeightHeadGUID and WeightID
                // pair, so an imported row replaces an existing row that has the same weight slot
                // under a different GUID.
                string sqlInsert = @"delete from PmtMillWeight where GUID=@GUID or (MillWeightHeadGUID=@MillWeightHeadGUID and WeightID=@WeightID);
                                     insert into PmtMillWeight(GUID, MillWeightHeadGUID, WeightID, ActCode, MaterialGUID, MaterialCode, MaterialName, SetWeight, SetUpTolerance, SetLowTolerance, MaterialType, NeedMaterialCode, ChanYongFlag, AutoPloy, Remark) 
                                     values(@GUID, @MillWeightHeadGUID, @WeightID, @ActCode, @MaterialGUID, @MaterialCode, @MaterialName, @SetWeight, @SetUpTolerance, @SetLowTolerance, @MaterialType, @NeedMaterialCode, @ChanYongFlag, @AutoPloy, @Remark)";
                // The file is expected to contain a table written by ExportPmtMillWeight.
                DataTable dtPmtRecipe = SerializeHandler.Deserialize<DataTable>(fileName);
                if (dtPmtRecipe != null && dtPmtRecipe.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtPmtRecipe.Rows)
                    {
                        dbHelper.ClearParameter();
                        dbHelper.CommandText = sqlInsert;
                        dbHelper.AddParameter("@GUID", dr["GUID"]);
                        dbHelper.AddParameter("@MillWeightHeadGUID", dr["MillWeightHeadGUID"]);
                        dbHelper.AddParameter("@WeightID", dr["WeightID"]);
                        dbHelper.AddParameter("@ActCode", dr["ActCode"]);
                        dbHelper.AddParameter("@MaterialGUID", dr["MaterialGUID"]);
                        dbHelper.AddParameter("@MaterialCode", dr["MaterialCode"]);
                        dbHelper.AddParameter("@MaterialName", dr["MaterialName"]);
                        dbHelper.AddParameter("@SetWeight", dr["SetWeight"]);
                        dbHelper.AddParameter("@SetUpTolerance", dr["SetUpTolerance"]);
                        dbHelper.AddParameter("@SetLowTolerance", dr["SetLowTolerance"]);
                        dbHelper.AddParameter("@MaterialType", dr["MaterialType"]);
                        dbHelper.AddParameter("@NeedMaterialCode", dr["NeedMaterialCode"]);
                        dbHelper.AddParameter("@ChanYongFlag", dr["ChanYongFlag"]);
                        dbHelper.AddParameter("@AutoPloy", dr["AutoPloy"]);
                        dbHelper.AddParameter("@Remark", dr["Remark"]);
                        dbHelper.ExecuteNonQuery();
                        recordIndex++;
                        //添加这个休息是为了让用户看到工作还在进行
                        System.Threading.Thread.Sleep(2);
                    }
                }
                LoggingService<RecipeHelper>.Debug("导入下辅机称量物料数据完毕，导入记录数：" + recordIndex.ToString() + "，导入文件名：" + fileName);
                return true;
            }
            catch (Exception err)
            {
                LoggingService<RecipeHelper>.Error("导入下辅机称量物料数据异常：" + err.Message, err);
                return false;
            }
        }

        /// <summary>
        /// 导出配方主表
        /// </summary>
        /// <param name="fileName">导出文件名</param>
        /// <returns>true:导出成功，false:导出失败</returns>
        public static bool ExportPmtRecipe(string fileName)
        {
            // Writes all of PmtRecipe to a file in the form ImportPmtRecipe reads back; any
            // failure is logged and returned as false.
            try
            {
                DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.SERVER);
                if (dbHelper == null)
                {
                    throw new Exception(LanguageHelper.DataBaseConnectError);
                }
                dbHelper.CommandType = CommandType.Text;
                string sql = "select * from PmtRecipe";
                // GetDataTableBySql takes the SQL directly, so no parameters or CommandText are
                // set for this read.
                DataTable dt = dbHelper.GetDataTableBySql(sql);
                SerializeHandler.Serialize<DataTable>(dt, fileName);
                LoggingService<RecipeHelper>.Debug("导出配方主表完毕，文件名：" + fileName);
                return true;
            }
            catch (Exception err)
            {
                LoggingService<RecipeHelper>.Error("导出配方主表异常:" + err.Message, err);
                return false;
            }
        }

        /// <summary>
        /// 导出下辅机称量物料数据
        /// </summary>
        /// <param name="fileName">导出文件名</param>
        /// <returns>true:导出成功，false:导出失败</returns>
        public static bool ExportPmtMillWeight(string fileName)
        {
            try
            {
                // Exports all of PmtMillWeight in the file form ImportPmtMillWeight reads; any
                // failure is logged and returned as false.
                DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.SERVER);
                if (dbHelper == null)
                {
                    throw new Exception(LanguageHelper.DataBaseConnectError);
                }
                dbHelper.CommandType = CommandType.Text;
                string sql = "select * from PmtMillWeight";
                DataTable dt = dbHelper.GetDataTableBySql(sql);
                SerializeHandler.Serialize<DataTable>(dt, fileName);
                LoggingService<RecipeHelper>.Debug("导出下辅机称量物料数据完毕，文件名：" + fileName);
                return true;
            }
            catch (Exception err)
            {
                LoggingService<RecipeHelper>.Error("导出下辅机称量物料数据异常:" + err.Message, err);
                return false;
            }
        }
        #endregion

        #region 【pmt_recipe】表新方法

        /// <summary>
        /// 获取指定配方【PmtRecipe】信息
        /// </summary>
        /// <param name="recipeGUID">配方GUID</param>
        /// <returns>配方信息</returns>
        public static DataTable GetPmtRecipe(string recipeGUID)
        {
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.SERVER);
            // Unlike most methods here, a missing connection gives an empty DataTable instead of
            // an exception.
            if (null == dbHelper)
            {
                return new DataTable();
            }

            // The SysCode type filters sit in the ON clauses of the LEFT JOINs, so a recipe whose
            // type or state code has no SysCode entry is still returned, with a null
            // RecipeTypeName or RecipeStateName.
            string sql = @"SELECT TA.*,TB.ItemName AS RecipeTypeName,TC.ItemName AS RecipeStateName FROM PmtRecipe TA 
                              LEFT JOIN SysCode TB ON TA.RecipeType=TB.ItemCode AND TB.TypeID='PmtType'
                              LEFT JOIN SysCode TC ON TA.RecipeState=TC.ItemCode AND TC.TypeID='PmtState'
                              WHERE TA.GUID = @RecipeGUID ";

            dbHelper.ClearParameter();
            dbHelper.CommandType = CommandType.Text;
            dbHelper.CommandText = sql;
            dbHelper.AddParameter("@RecipeGUID", recipeGUID);

            DataTable dtResult = dbHelper.ToDataTable();
            return dtResult;
        }
        #endregion

        #region 【base_recipeinfo】表常用方法

        /// <summary>
        /// 获取基本配方表
        /// </summary>
        /// <param name="recipeId">配方ID</param>
        /// <returns>处理结果</returns>
        public static DataTable GetBaseRecipeInfo(string recipeId)
        {
            // Lists Base_RecipeInfo rows numbered by edit_Time in index_Id, with recipe_State
            // turned into '是' for '1' and '否' otherwise.
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.SERVER);
            if (dbHelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            dbHelper.ClearParameter();
            dbHelper.CommandType = CommandType.Text;

            string sql = @"select row_number() over (order by edit_Time) as index_Id,recipe_Id,recipe_Name,recipe_Type,recipe_Weight,edit_User,edit_Time,remark, case recipe_State when '1' then '是' else '否' end as 'recipe_State'";
            sql += "from Base_RecipeInfo where 1=1";

            // An empty string means no filter and returns all recipes; null is not equal to "" and
            // so adds the recipe_Id condition with a null parameter.
            if (recipeId != "")
            {
                sql += "and recipe_Id = @recipeId";
                dbHelper.AddParameter("@recipeId", recipeId);
            }

            dbHelper.CommandText = sql;

            DataTable dt = dbHelper.ToDataTable();
            return dt;
        }

        /// <summary>
        /// 获取物料集合
        /// </summary>
        /// <param name="recipeId">配方ID</param>
        /// <returns>处理结果</returns>
        public static DataTable GetRecipeMaterialInfo(string recipeId)
        {
            // Same filtering rule as GetBaseRecipeInfo: an empty recipeId returns the materials of
            // every recipe, numbered by edit_Time.
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.SERVER);
            if (dbHelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            dbHelper.ClearParameter();
            dbHelper.CommandType = CommandType.Text;

            string sql = "select row_number() over (order by edit_Time) as index_Id,* from Base_RecipeMaterial where 1=1 ";
            if (recipeId != "")
            {
                sql += "and recipe_Id = @recipeId";
                dbHelper.AddParameter("@recipeId", recipeId);
            }
            dbHelper.CommandText = sql;

            DataTable dt = dbHelper.ToDataTable();
            return dt;
        }

        /// <summary>
        /// 获取物料集合
        /// </summary>
        /// <param name="recipeId">配方ID</param>
        /// <returns>处理结果</returns>
        public static List<Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.entity.Base_RecipeMaterial> GetRecipeMaterialInfoByRecipeId(string recipeId)
        {
            // Returns an empty list, not null, when no rows match.
            List<Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.entity.Base_RecipeMaterial> listRecipeMaterial = new List<Base_RecipeMaterial>();

            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.SERVER);
            if (dbHelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            dbHelper.ClearParameter();
            dbHelper.CommandType = CommandType.Text;

            // Rows are numbered by material_Id here rather than edit_Time, so index_Id follows
            // material order.
            string sql = "select row_number() over (order by material_Id) as index_Id,* from Base_RecipeMaterial where 1=1 ";
            if (recipeId != "")
            {
                sql += "and recipe_Id = @recipeId";
                dbHelper.AddParameter("@recipeId", recipeId);
            }
            dbHelper.CommandText = sql;

            DataTable dt = dbHelper.ToDataTable();
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Each row goes through ConvertDataRowToBaseRecipeMaterial, which expects
                    // numeric material_Weight and put_Time values.
                    Base_RecipeMaterial recipeMaterial = ConvertDataRowToBaseRecipeMaterial(dr);

                    listRecipeMaterial.Add(recipeMaterial);
                }
            }

            return listRecipeMaterial;
        }

        /// <summary>
        /// 根据配方ID和物料ID获取配方称量
        /// </summary>
        /// <param name="recipeId">配方ID</param>
        /// <param name="materialId">物料ID</param>
        /// <returns>处理结果</returns>
        public static DataTable GerCratParamByRecipeAndMaterial(string recipeId, string materialId)
        {
            // Builds the filter from whichever arguments are non-empty: both empty lists every
            // parameter row, recipe only lists that recipe's rows, and both narrow to one material
            // of one recipe.
            try
            {
                DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.SERVER);
                if (dbHelper == null)
                {
                    throw new Exception(LanguageHelper.DataBaseConnectError);
                }

                dbHelper.ClearParameter();
                dbHelper.CommandType = CommandType.Text;

                string sql = "select row_number() over (order by edit_Time) as index_Id,* from Base_RecipeCratParam where 1=1";

                if (recipeId != "")
                {
                    sql += " and recipe_Id = @recipeId";
                    dbHelper.AddParameter("@recipeId", recipeId);
                }

                if (materialId != "")
                {
                    sql += " and material_Id = @materialId";
                    dbHelper.AddParameter("@materialId", materialId);
                }

                dbHelper.CommandText = sql;

                DataTable dt = dbHelper.ToDataTable();
                return dt;
            }
            catch (Exception)
            {
                // Any exception, including a missing connection, gives null here instead of an
                // exception; GetCratParamByRecipeAndMaterial runs the same query but throws.
                return null;
            }
        }

        /// <summary>
        /// 根据配方ID和物料ID获取配方称量
        /// </summary>
        /// <param name="recipeId">配方ID</param>
        /// <param name="materialId">物料ID</param>
        /// <returns>处理结果</returns>
        public static List<Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.entity.Base_RecipeCratParam> GetCratParamListByRecipeAndMaterial(string recipeId, string materialId)
        {
            // Same query and filtering as GerCratParamByRecipeAndMaterial, with each row mapped to
            // an entity; no rows gives an empty list and any exception gives null.
            try
            {
                List<Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.entity.Base_RecipeCratParam> cratParamList = new List<Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.entity.Base_RecipeCratParam>();

                DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.SERVER);
                if (dbHelper == null)
                {
                    throw new Exception(LanguageHelper.DataBaseConnectError);
                }

                dbHelper.ClearParameter();
                dbHelper.CommandType = CommandType.Text;

                string sql = "select row_number() over (order by edit_Time) as index_Id,* from Base_RecipeCratParam where 1=1";

                if (recipeId != "")
                {
                    sql += " and recipe_Id = @recipeId";
                    dbHelper.AddParameter("@recipeId", recipeId);
                }

                if (materialId != "")
                {
                    sql += " and material_Id = @materialId";
                    dbHelper.AddParameter("@materialId", materialId);
                }

                dbHelper.CommandText = sql;

                DataTable dt = dbHelper.ToDataTable();
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        Base_RecipeCratParam baseRecipeCratParam = ConvertDataRowToBaseRecipeCratParam(dr);

                        cratParamList.Add(baseRecipeCratParam);
                    }
                }

                return cratParamList;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 插入或者修改配方信息
        /// </summary>
        /// <param name="recipeInfo">基本配方实体对象</param>
        /// <returns>返回配方ID</returns>
        public static string InsertRecipe(Base_RecipeInfo recipeInfo)
        {
            // Writes one Base_RecipeInfo row and returns its recipeId; IsExists on that id chooses
            // between insert and update, and both statements take the same eight parameters.
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.SERVER);
            if (dbHelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }
            dbHelper.CommandType = CommandType.Text;

            string sql = string.Empty;
            if (RecipeHelper.IsExists(recipeInfo.recipeId) == false)
            {
                sql = @"insert into Base_RecipeInfo(recipe_Id, recipe_Name, recipe_Type, recipe_Weight, recipe_State, edit_User, edit_Time, remark) values (@recipe_Id, @recipe_Name, @recipe_Type, @recipe_Weight, @recipe_State, @edit_User, @edit_Time, @remark)";
            }
            else
            {
                // The update is keyed on recipe_Id and also assigns it to itself, so the id of an
                // existing recipe cannot change through this path.
                sql = @"update Base_RecipeInfo set recipe_Id=@recipe_Id, recipe_Name=@recipe_Name, recipe_Type=@recipe_Type, recipe_Weight=@recipe_Weight, recipe_State=@recipe_State, edit_User=@edit_User,
                            edit_Time=@edit_Time, remark=@remark where recipe_Id = @recipe_Id";
            }
            dbHelper.ClearParameter();
            dbHelper.CommandText = sql;
            dbHelper.AddParameter("@recipe_Id", recipeInfo.recipeId);
            dbHelper.AddParameter("@recipe_Name", recipeInfo.recipeName);
            dbHelper.AddParameter("@recipe_Type", recipeInfo.recipeType);
            dbHelper.AddParameter("@recipe_Weight", recipeInfo.recipeWeight);
            dbHelper.AddParameter("@recipe_State", recipeInfo.recipeState);
            dbHelper.AddParameter("@edit_User", recipeInfo.editUser);
            dbHelper.AddParameter("@edit_Time", recipeInfo.editTime);
            dbHelper.AddParameter("@remark", recipeInfo.remark);
            dbHelper.ExecuteNonQuery();
            // The id returned is the caller's own value; nothing is generated here, so the caller
            // must supply a recipeId.
            return recipeInfo.recipeId;
        }

        /// <summary>
        /// 数据库BaseRepice行与基本配方实体之间转换
        /// </summary>
        /// <param name="dr">数据行</param>
        /// <returns>基本配方实体对象</returns>
        public static Base_RecipeInfo ConvertDataRowToBaseRepiceInfo(DataRow dr)
        {
            // Maps a Base_RecipeInfo row into the entity, filling state, weight, user and remark
            // as well as id, name and type; a null row returns null.
            if (dr != null)
            {
                Base_RecipeInfo recipeInfo = new Base_RecipeInfo();
                recipeInfo.recipeId = DataProcessor.RowValue(dr, "recipe_Id", string.Empty);
                recipeInfo.recipeName = DataProcessor.RowValue(dr, "recipe_Name", string.Empty);
                // recipe_State and recipe_Weight are converted with Convert.ToInt32 and
                // Convert.ToDecimal, so a row passed here must hold numeric values in both
                // columns.
                recipeInfo.recipeState = Convert.ToInt32(DataProcessor.RowValue(dr, "recipe_State", string.Empty));
                recipeInfo.recipeType = DataProcessor.RowValue(dr, "recipe_Type", string.Empty);
                recipeInfo.recipeWeight = Convert.ToDecimal(DataProcessor.RowValue(dr, "recipe_Weight", string.Empty));
                recipeInfo.editUser = DataProcessor.RowValue(dr, "edit_User", string.Empty);
                recipeInfo.remark = DataProcessor.RowValue(dr, "remark", string.Empty);
                return recipeInfo;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 数据库BaseRepiceItem行与配方称量实体之间转换
        /// </summary>
        /// <param name="dr">数据行</param>
        /// <returns>配方称量实体对象</returns>
        public static Base_RecipeMaterial ConvertDataRowToBaseRecipeMaterial(DataRow dr)
        {
            // Maps a Base_RecipeMaterial row; the material name comes from the column spelled
            // material_Nme, the spelling the insert and update statements also use.
            if (dr != null)
            {
                Base_RecipeMaterial recipeMaterial = new Base_RecipeMaterial();
                recipeMaterial.materialId = DataProcessor.RowValue(dr, "material_Id", string.Empty);
                recipeMaterial.materialName = DataProcessor.RowValue(dr, "material_Nme", string.Empty);
                recipeMaterial.recipeId = DataProcessor.RowValue(dr, "recipe_Id", string.Empty);
                // Weight and put time are converted with Convert, so both columns need numeric
                // values for the mapping to succeed.
                recipeMaterial.materialWeight = Convert.ToDecimal(DataProcessor.RowValue(dr, "material_Weight", string.Empty));
                recipeMaterial.putTime = Convert.ToInt32(DataProcessor.RowValue(dr, "put_Time", string.Empty));
                return recipeMaterial;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 数据库Recipe行与配方称量参数实体之间转换
        /// </summary>
        /// <param name="dr">数据行</param>
        /// <returns>配方称量参数实体对象</returns>
        public static Base_RecipeCratParam ConvertDataRowToBaseRecipeCratParam(DataRow dr)
        {
            // Maps a Base_RecipeCratParam row into the entity, with an empty string as the
            // fallback for each text field; a null row returns null.
            if (dr != null)
            {
                Base_RecipeCratParam cratParam = new Base_RecipeCratParam();
                cratParam.paramId = DataProcessor.RowValue(dr, "param_Id", string.Empty);
                cratParam.paramName = DataProcessor.RowValue(dr, "param_Name", string.Empty);
                cratParam.paramValue = DataProcessor.RowValue(dr, "param_Value", string.Empty);
                cratParam.recipeId = DataProcessor.RowValue(dr, "recipe_Id", string.Empty);
                cratParam.materialId = DataProcessor.RowValue(dr, "material_Id", string.Empty);
                return cratParam;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 根据recipeId和material显示参数栏对话框
        /// </summary>
        /// <param name="recipeId">配方ID</param>
        /// <param name="material">物料</param>
        /// <returns>处理结果</returns>
        public static DataTable GetCratParamByRecipeAndMaterial(string recipeId, string material)
        {
            // Same filtering as GerCratParamByRecipeAndMaterial, but a missing connection or a
            // query error is thrown to the caller instead of being turned into null.
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.SERVER);
            if (dbHelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            dbHelper.ClearParameter();
            dbHelper.CommandType = CommandType.Text;
            string sql = "select row_number() over (order by edit_Time) as index_Id ,* from Base_RecipeCratParam where 1=1";
            if (recipeId != "")
            {
                sql += " and recipe_Id = @recipeId";
                dbHelper.AddParameter("@recipeId", recipeId);
            }
            if (material != "")
            {
                sql += " and material_Id = @material";
                dbHelper.AddParameter("@material", material);
            }
            dbHelper.CommandText = sql;

            DataTable dt = dbHelper.ToDataTable();
            return dt;
        }

        /// <summary>
        /// 删除称量参数
        /// </summary>
        /// <param name="recipeID">配方ID</param>
        public static void DeleteCratParam(string recipeID)
        {
            // Removes every parameter row of the recipe; this is the same delete as
            // DelCratParamByRecipeId.
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.SERVER);
            if (dbHelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            dbHelper.CommandType = CommandType.Text;
            string sql = "delete from Base_RecipeCratParam where recipe_Id = @recipeID ";
            dbHelper.ClearParameter();
            dbHelper.AddParameter("@recipeID", recipeID);
            dbHelper.CommandText = sql;
            dbHelper.ExecuteNonQuery();
        }

        /// <summary>
        /// 判断配方参数是否已经存在
        /// </summary>
        /// <param name="recipeID">配方ID</param>
        /// <param name="param_Name">参数名称</param>
        /// <returns>处理结果</returns>
        public static bool IsExistsCratParam(string recipeID, string param_Name)
        {
            // Counts parameter rows by recipe_Id and param_Name; material_Id is not part of the
            // key, so the same parameter name under two materials of one recipe counts as one.
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.SERVER);
            if (dbHelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            dbHelper.CommandType = CommandType.Text;
            dbHelper.ClearParameter();

            string sql = "select count(recipe_Id) from Base_RecipeCratParam where recipe_Id = @RecipeID and param_Name = @param_Name";

            dbHelper.CommandText = sql;
            dbHelper.AddParameter("@RecipeID", recipeID);
            dbHelper.AddParameter("@param_Name", param_Name);

            object counts = dbHelper.ToScalar();

            if (counts != null && counts != DBNull.Value)
            {
                int c = 0;
                int.TryParse(counts.ToString(), out c);
                if (c > 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// 判断配方物料称量是否已经存在
        /// </summary>
        /// <param name="recipeID">配方ID</param>
        /// <param name="material_Nme">物料名称</param>
        /// <returns>处理结果</returns>
        public static bool IsExistsRecipeMaterial(string recipeID, string material_Nme)
        {
            // Counts material rows by recipe_Id and material name; InsertWeigh uses the answer to
            // choose between insert and update.
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.SERVER);
            if (dbHelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            dbHelper.CommandType = CommandType.Text;
            dbHelper.ClearParameter();

            string sql = "select count(recipe_Id) from Base_RecipeMaterial where recipe_Id = @RecipeID and material_Nme = @material_Nme";

            dbHelper.CommandText = sql;
            dbHelper.AddParameter("@RecipeID", recipeID);
            dbHelper.AddParameter("@material_Nme", material_Nme);

            object counts = dbHelper.ToScalar();

            if (counts != null && counts != DBNull.Value)
            {
                int c = 0;
                int.TryParse(counts.ToString(), out c);
                if (c > 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// 插入配方称量预设值数据
        /// </summary>
        /// <param name="cratParam">配方称量预设<see cref="Base_RecipeCratParam"/></param>
        public static void InsertCratParam(Base_RecipeCratParam cratParam)
        {
            // Upserts one parameter keyed on recipe_Id plus param_Name, the same key
            // IsExistsCratParam checks.
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.SERVER);
            if (dbHelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            dbHelper.CommandType = CommandType.Text;

            string sql = string.Empty;
            if (!IsExistsCratParam(cratParam.recipeId, cratParam.paramName))
            {
                //执行插入操作
                sql = @"insert into Base_RecipeCratParam (param_Id, param_Name, recipe_Id, material_Id, param_Value, edit_User) 
                        values (@param_Id, @param_Name, @recipe_Id, @material_Id,@param_Value, @edit_User)";

                dbHelper.ClearParameter();
                dbHelper.CommandText = sql;
                // When the entity has no paramId, a new GUID in the "N" format (32 hex digits, no
                // hyphens) is stored as the id.
                dbHelper.AddParameter("@param_Id", string.IsNullOrEmpty(cratParam.paramId) ? System.Guid.NewGuid().ToString("N") : cratParam.paramId);
                dbHelper.AddParameter("@param_Name", cratParam.paramName);
                dbHelper.AddParameter("@recipe_Id", cratParam.recipeId);
                dbHelper.AddParameter("@material_Id", cratParam.materialId);
                dbHelper.AddParameter("@param_Value", cratParam.paramValue);
                dbHelper.AddParameter("@edit_User", cratParam.editUser);
            }
            else
            {
                //执行修改操作
                sql = @"update Base_RecipeCratParam set param_Value=@param_Value where recipe_Id = @recipe_Id and param_Name = @param_Name ";
                // The update path changes only param_Value; material_Id and edit_User keep their
                // stored values.
                dbHelper.ClearParameter();
                dbHelper.CommandText = sql;
                dbHelper.AddParameter("@param_Name", cratParam.paramName);
                dbHelper.AddParameter("@recipe_Id", cratParam.recipeId);
                dbHelper.AddParameter("@param_Value", cratParam.paramValue);
            }

            dbHelper.ExecuteNonQuery();
        }

        /// <summary>
        /// 获取基本配方表
        /// </summary>
        /// <returns>处理结果</returns>
        public static List<Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe.entity.Base_RecipeInfo> GetBaseRecipeInfo()
        {
            // Lists every Base_RecipeInfo row ordered by recipe_Name; no rows gives an empty list.
            List<Base_RecipeInfo> result = new List<Base_RecipeInfo>();

            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.SERVER);
            if (dbHelper == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }

            dbHelper.ClearParameter();
            dbHelper.CommandType = CommandType.Text;

            string sql = "select row_number() over (order by recipe_Name) as index_Id,* from Base_RecipeInfo where 1=1 ";

            dbHelper.CommandText = sql;

            DataTable dt = dbHelper.ToDataTable();
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Uses the light mapper below, so only id, name and type are filled; state,
                    // weight, user and remark keep the defaults of a new Base_RecipeInfo.
                    Base_RecipeInfo baseRecipeInfo = ConvertDataRowToBaseRecipeInfo(dr);

                    result.Add(baseRecipeInfo);
                }
            }
            return result;
        }

        /// <summary>
        /// 数据库BaseRecipeInfo行与配方功能实体之间转换
        /// </summary>
        /// <param name="dr">数据行</param>
        /// <returns>配方功能实体对象</returns>
        public static Base_RecipeInfo ConvertDataRowToBaseRecipeInfo(DataRow dr)
        {
            // Fills only recipeId, recipeName and recipeType, which is enough for name lists; use
            // ConvertDataRowToBaseRepiceInfo when the other fields are needed.
            if (dr != null)
            {
                Base_RecipeInfo baseRecipeInfo = new Base_RecipeInfo();
                baseRecipeInfo.recipeId = DataProcessor.RowValue(dr, "recipe_Id", string.Empty);
                baseRecipeInfo.recipeName = DataProcessor.RowValue(dr, "recipe_Name", string.Empty);
                baseRecipeInfo.recipeType = DataProcessor.RowValue(dr, "recipe_Type", string.Empty);
                return baseRecipeInfo;
            }
            else
            {
                return null;
            }
        }
        #endregion
    }
}
