/*
 * Builds a production analysis report in a grid with multi-level column headers. Run reads the
 * start and end date/time controls into "yyyy-MM-dd HH:mm:ss" strings, locates the recipe combo
 * box and the header grid, and resets the grid. When a recipe name is chosen, it asks ReportHelper
 * for plan IDs, the first plan's recipe materials, and the lots and weighings of every plan.
 * BuildTableHead then creates the header tree and matching columns in the shared dataTable. Next,
 * DataTableWrite adds one row per lot, and DataTableAdd appends max, min, average and total rows.
 * Columns must exist before rows are written, and the aggregates must be computed before the
 * summary rows themselves are added.
 */
using ICSharpCode.Core;
using Zenrolor.Action.Base;
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Basic;
using static Zenrolor.Basic.DataSourceFactory;
using Zenrolor.Controls.Base;
using Zenrolor.Controls.Default;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Zenrolor.Action.ChemicalWeighing.Report.ProductionAnalysisReport
{
    /// <summary>
    /// 查询配方,制造码,开始时间,结束时间等信息
    /// </summary>
    class SelectAnalysisAction : ChemicalWeighingAction, IAction
    {
        #region 全局变量

        /// <summary>
        /// Query controls are picked by their MCKey ("startdate", "enddate", "starttime",
        /// "endtime"). The date controls supply the day, and the time controls supply the clock
        /// time.
        /// </summary>
        IBaseControl _startdate = null;
        IBaseControl _enddate = null;
        IBaseControl _starttime = null;
        IBaseControl _endtime = null;

        DbMCControl _recipeNameControl = null;
        Control _clientGridControl = null;

        private RuntimeParameter _runtime;
        /// <summary>
        /// Recreated on each Run. BuildTableHead fills its columns, DataTableWrite its lot rows,
        /// and DataTableAdd its summary rows.
        /// </summary>
        DataTable dataTable = null;
        #endregion

        #region 方法


        /// <summary>
        /// 查询
        /// </summary>
        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            _runtime = runtime;
            List<DbMCControl> list = base.GetAllDbMCControlsByOption(DbOptionTypes.Select);
            // The key match ignores case, skips controls whose MCKey is null, and keeps the first
            // hit.
            _startdate = list.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "startdate").FirstOrDefault()?.BaseControl;
            _starttime = list.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "starttime").FirstOrDefault()?.BaseControl;

            // Missing start controls only log a debug message and return without touching
            // runtime.IsReturn.
            if (_startdate == null || _starttime == null)
            {
                LoggingService<SelectAnalysisAction>.Debug("{生产分析报表} 缺少key值为startdate或者starttime的时间查询条件...");
                return;
            }
            // The date comes from one control and the clock time from the other. A date control on
            // day D with a time control at 08:30:00 yields "D 08:30:00". Convert.ToDateTime throws
            // if either value cannot be read as a date.
            string startTime = Convert.ToDateTime(_startdate.MCValue).ToString("yyyy-MM-dd") + " " + Convert.ToDateTime(_starttime.MCValue).ToString("HH:mm:ss");

            _enddate = list.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "enddate").FirstOrDefault()?.BaseControl;
            _endtime = list.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "endtime").FirstOrDefault()?.BaseControl;
            if (_enddate == null || _endtime == null)
            {
                LoggingService<SelectAnalysisAction>.Debug("{生产分析报表} 缺少key值为enddate或者enddate的时间查询条件...");
                return;
            }
            string endTime = Convert.ToDateTime(_enddate.MCValue).ToString("yyyy-MM-dd") + " " + Convert.ToDateTime(_endtime.MCValue).ToString("HH:mm:ss");

            //取配方名称
            _recipeNameControl = base.GetDbMCControlByKey(MCDbType.Cycle, "[Pmt_recipe].[Recipe_Name]").FirstOrDefault();
            // Without the recipe control the report stops and sets IsReturn to false.
            if (_recipeNameControl == null)
            {
                LoggingService<SelectAnalysisAction>.Warn("{生产分析报表} 缺少配方名控件...");
                runtime.IsReturn = false;
                return;
            }
            // Its Text is the recipe filter. An empty Text leaves the grid cleared below, and no
            // query runs.
            var recipeNameBox = _recipeNameControl.BaseControl as ComboBox;

            //取多层表头列表的DataGridView控件
            foreach (Control grid in base.GetAllControls())
            {
                // This is a case-sensitive substring test on the control name. The first match in
                // GetAllControls order wins.
                if (grid.Name.Contains("MultiColHeaderDgv"))
                {
                    _clientGridControl = grid;
                    break;
                }
            }
            if (_clientGridControl == null)
            {
                LoggingService<SelectAnalysisAction>.Warn("{生产分析报表} 缺少质量分析MultiColHeaderDgv控件...");
                runtime.IsReturn = false;
                return;
            }
            var mDgv = _clientGridControl as MultiColHeaderDgv;
            // A fresh table keeps columns built for an earlier recipe from carrying over into this
            // one.
            dataTable = new DataTable("AnalysisDT");
            // The old header tree, data source, level count and column list are cleared before
            // rebuilding. The grid is therefore emptied even when no recipe is selected or a query
            // below finds nothing.
            mDgv.myColHeaderTreeView = null;
            mDgv.DataSource = null;
            mDgv.iNodeLevels = 0;
            mDgv.ColLists.Clear();
            mDgv.ColumnHeadersHeight = 23;
            mDgv.ScrollBars = ScrollBars.Both;
            mDgv.AllowUserToAddRows = false;
            mDgv.RowsDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            mDgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            mDgv.ColumnHeadersDefaultCellStyle.Font = new Font("宋体", 12.0f);
            mDgv.DefaultCellStyle.Font = new Font("宋体", 10.0f);
            if (!string.IsNullOrEmpty(recipeNameBox.Text))
            {
                // Plan IDs come from the time window and the recipe name. An empty list shows a
                // message and leaves the grid empty.
                List<String> planIds = ReportHelper.GetPlanIDList(startTime, endTime, recipeNameBox.Text);
                if (planIds.Count == 0)
                {
                    MessageBox.Show("未查询到该时间段的配方计划信息");
                    return;
                }
                // Only the first plan's recipe decides the material columns, while lots and
                // weighings are gathered from every plan in the list. The material count is passed
                // along with the plan IDs to GetAllLR_weighList.
                string planId = planIds[0];
                List<LR_recipe> lR_Recipes = ReportHelper.GetLR_recipeList(planId);
                if (lR_Recipes.Count == 0)
                {
                    MessageBox.Show("未查询到该配方计划的物料信息");
                    return;
                }
                TreeView treeView = new TreeView();
                List<LR_lot> lR_Lots = ReportHelper.GetAllLR_lotList(planIds);
                List<LR_weigh> lR_Weighs = ReportHelper.GetAllLR_weighList(planIds, lR_Recipes.Count);
                // The order matters. BuildTableHead creates the columns that DataTableWrite fills,
                // DataTableAdd aggregates over those lot rows, and the grid is bound last.
                BuildTableHead(treeView, lR_Recipes);
                mDgv.myColHeaderTreeView = treeView;
                DataTableWrite(lR_Lots, lR_Weighs);
                DataTableAdd(lR_Recipes.Count);
                mDgv.DataSource = dataTable;
            }

        }

        /// <summary>
        /// 构建表头
        /// </summary>
        private void BuildTableHead(TreeView treeView, List<LR_recipe> lR_Recipes)
        {
            // nodeIndex is the index of the newest top-level header node. Material i (zero-based)
            // becomes node i+1, and its columns take the suffix i+1, which is the same suffix
            // DataTableWrite uses for the j-th weighing.
            int nodeIndex = 0;
            TreeNode headNode = new TreeNode("物料");
            treeView.Nodes.Add(headNode);

            TreeNode noNode = new TreeNode("序号");
            TreeNode timeNode = new TreeNode("检量时间");
            treeView.Nodes[nodeIndex].Nodes.Add(noNode);
            treeView.Nodes[nodeIndex].Nodes.Add(timeNode);
            dataTable.Columns.Add("Serial_Num", typeof(String));
            dataTable.Columns.Add("Weight_Time", typeof(String));

            decimal SumSet_Weight = 0.0M, SumSet_Error = 0.0M;
            // With no recipe materials, only the serial number and time columns exist.
            if (lR_Recipes != null && lR_Recipes.Count > 0)
            {
                for (int i = 0; i < lR_Recipes.Count; i++)
                {
                    SumSet_Weight = SumSet_Weight + (decimal)lR_Recipes[i].Set_Weight;
                    SumSet_Error = SumSet_Error + (decimal)lR_Recipes[i].Set_Error;
                    TreeNode materialNode = new TreeNode(lR_Recipes[i].Material_Name);
                    treeView.Nodes.Add(materialNode);
                    nodeIndex++;

                    TreeNode weightNode = new TreeNode("重量(kg)");
                    TreeNode errorNode = new TreeNode("误差(kg)");
                    TreeNode timeNode1 = new TreeNode("时间(s)");
                    treeView.Nodes[nodeIndex].Nodes.Add(weightNode);
                    treeView.Nodes[nodeIndex].Nodes.Add(errorNode);
                    treeView.Nodes[nodeIndex].Nodes.Add(timeNode1);

                    // With two materials this adds Set_Weight1, Set_Error1 and Waste_Time1, then
                    // Set_Weight2, Set_Error2 and Waste_Time2. The sum node then sits at index 3
                    // and the check node at index 4.
                    dataTable.Columns.Add("Set_Weight" + nodeIndex, typeof(decimal));
                    dataTable.Columns.Add("Set_Error" + nodeIndex, typeof(decimal));
                    dataTable.Columns.Add("Waste_Time" + nodeIndex, typeof(decimal));
                }

                // The sum group's three sub-headers map in order to the three Sum columns added
                // below.
                TreeNode sumNode = new TreeNode("加和重量");
                treeView.Nodes.Add(sumNode);
                nodeIndex++;

                TreeNode weightNode1 = new TreeNode("重量(kg)");
                TreeNode errorNode1 = new TreeNode("误差(kg)");
                TreeNode timeNode2 = new TreeNode("T(s)");
                treeView.Nodes[nodeIndex].Nodes.Add(weightNode1);
                treeView.Nodes[nodeIndex].Nodes.Add(errorNode1);
                treeView.Nodes[nodeIndex].Nodes.Add(timeNode2);
                dataTable.Columns.Add("SumSet_Weight", typeof(decimal));
                dataTable.Columns.Add("SumSet_Error", typeof(decimal));
                dataTable.Columns.Add("SumWaste_Time", typeof(decimal));

                // The check group has four sub-headers. Its last column, CheckNet_Weight, is typed
                // string, which is why DataTableAdd does not aggregate it.
                TreeNode checkNode = new TreeNode("检量重量");
                treeView.Nodes.Add(checkNode);
                nodeIndex++;

                TreeNode setNode = new TreeNode("重量(kg)");
                TreeNode errorNode2 = new TreeNode("误差(kg)");
                TreeNode timeNode3 = new TreeNode("T(s)");
                TreeNode taresNode4 = new TreeNode("皮重");
                treeView.Nodes[nodeIndex].Nodes.Add(setNode);
                treeView.Nodes[nodeIndex].Nodes.Add(errorNode2);
                treeView.Nodes[nodeIndex].Nodes.Add(timeNode3);
                treeView.Nodes[nodeIndex].Nodes.Add(taresNode4);
                dataTable.Columns.Add("CheckSet_Weight", typeof(decimal));
                dataTable.Columns.Add("CheckSet_Error", typeof(decimal));
                dataTable.Columns.Add("CheckWaste_Time", typeof(decimal));
                dataTable.Columns.Add("CheckNet_Weight", typeof(string));
            }
        }

        /// <summary>
        /// 写入物料数据到数据集
        /// </summary>
        private void DataTableWrite(List<LR_lot> lR_Lots, List<LR_weigh> lR_Weighs)
        {
            if (lR_Lots != null && lR_Lots.Count > 0)
            {
                for (int i = 0; i < lR_Lots.Count; i++)
                {
                    // WasteSum holds the total weighing time for one lot and restarts at zero for
                    // each lot.
                    int WasteSum = 0;
                    DataRow newRows = dataTable.NewRow();
                    newRows["Serial_Num"] = lR_Lots[i].Serial_Num;
                    newRows["Weight_Time"] = lR_Lots[i].Prd_date;
                    // Weighings are matched to the lot by Serial_Num and placed by position: the
                    // j-th match goes to material column j+1. Their order must therefore follow
                    // the recipe order, and their count must not exceed the material count,
                    // because a column beyond it does not exist.
                    List<LR_weigh> weighs = lR_Weighs.FindAll(x => x.Serial_Num == lR_Lots[i].Serial_Num);
                    if (weighs != null && weighs.Count > 0)
                    {
                        for (int j = 0; j < weighs.Count; j++)
                        {
                            newRows["Set_Weight" + (j + 1)] = weighs[j].Real_Weight;
                            newRows["Set_Error" + (j + 1)] = weighs[j].Real_Error;
                            newRows["Waste_Time" + (j + 1)] = weighs[j].Waste_Time;
                            // The (int) cast truncates each time toward zero before adding. Times
                            // of 2.7 and 3.6 would total 5 rather than 6.3.
                            WasteSum += (int)weighs[j].Waste_Time;
                        }
                    }
                    // The sum group and the check group both show the lot's own Real_weight and
                    // Real_Error. They differ only in time: the sum group gets the total of the
                    // weighing times, the check group the lot's own Waste_Time.
                    newRows["SumSet_Weight"] = lR_Lots[i].Real_weight;
                    newRows["SumSet_Error"] = lR_Lots[i].Real_Error;
                    newRows["SumWaste_Time"] = WasteSum;
                    newRows["CheckSet_Weight"] = lR_Lots[i].Real_weight;
                    newRows["CheckSet_Error"] = lR_Lots[i].Real_Error;
                    newRows["CheckWaste_Time"] = lR_Lots[i].Waste_Time;
                    newRows["CheckNet_Weight"] = lR_Lots[i].Net_Weight;
                    dataTable.Rows.Add(newRows);
                }
            }
        }

        /// <summary>
        /// 计算并加入最大值，最小值，平均值，合计
        /// </summary>
        private void DataTableAdd(int mNum)
        {
            // mNum is the material count from the recipe. Compute with an empty filter aggregates
            // over every row currently in the table. Holding all four rows back until the end
            // keeps each aggregate over lot rows only. Adding the max row first, for example,
            // would count the maxima as an extra row in the average and total.
            DataRow newRows1 = dataTable.NewRow();
            // Row labels go in the Weight_Time column. Serial_Num stays empty in the four summary
            // rows.
            newRows1["Weight_Time"] = "最大值";
            for (int i = 0; i < mNum; i++)
            {
                // Per-material columns are addressed with the same 1-based suffixes that
                // BuildTableHead created.
                newRows1["Set_Weight" + (i + 1)] = dataTable.Compute("max(Set_Weight" + (i + 1) + ")", "");
                newRows1["Set_Error" + (i + 1)] = dataTable.Compute("max(Set_Error" + (i + 1) + ")", "");
                newRows1["Waste_Time" + (i + 1)] = dataTable.Compute("max(Waste_Time" + (i + 1) + ")", "");
            }
            newRows1["SumSet_Weight"] = dataTable.Compute("max(SumSet_Weight)", "");
            newRows1["SumSet_Error"] = dataTable.Compute("max(SumSet_Error)", "");
            newRows1["SumWaste_Time"] = dataTable.Compute("max(SumWaste_Time)", "");
            newRows1["CheckSet_Weight"] = dataTable.Compute("max(CheckSet_Weight)", "");
            newRows1["CheckSet_Error"] = dataTable.Compute("max(CheckSet_Error)", "");
            newRows1["CheckWaste_Time"] = dataTable.Compute("max(CheckWaste_Time)", "");

            DataRow newRows2 = dataTable.NewRow();
            // The same columns as the max row, aggregated with min.
            newRows2["Weight_Time"] = "最小值";
            for (int i = 0; i < mNum; i++)
            {
                newRows2["Set_Weight" + (i + 1)] = dataTable.Compute("min(Set_Weight" + (i + 1) + ")", "");
                newRows2["Set_Error" + (i + 1)] = dataTable.Compute("min(Set_Error" + (i + 1) + ")", "");
                newRows2["Waste_Time" + (i + 1)] = dataTable.Compute("min(Waste_Time" + (i + 1) + ")", "");
            }
            newRows2["SumSet_Weight"] = dataTable.Compute("min(SumSet_Weight)", "");
            newRows2["SumSet_Error"] = dataTable.Compute("min(SumSet_Error)", "");
            newRows2["SumWaste_Time"] = dataTable.Compute("min(SumWaste_Time)", "");
            newRows2["CheckSet_Weight"] = dataTable.Compute("min(CheckSet_Weight)", "");
            newRows2["CheckSet_Error"] = dataTable.Compute("min(CheckSet_Error)", "");
            newRows2["CheckWaste_Time"] = dataTable.Compute("min(CheckWaste_Time)", "");

            DataRow newRows3 = dataTable.NewRow();
            // For lot weights of 10, 12 and 14, avg gives 12. Cells left empty for a lot do not
            // count toward the average.
            newRows3["Weight_Time"] = "平均值";
            for (int i = 0; i < mNum; i++)
            {
                newRows3["Set_Weight" + (i + 1)] = dataTable.Compute("avg(Set_Weight" + (i + 1) + ")", "");
                newRows3["Set_Error" + (i + 1)] = dataTable.Compute("avg(Set_Error" + (i + 1) + ")", "");
                newRows3["Waste_Time" + (i + 1)] = dataTable.Compute("avg(Waste_Time" + (i + 1) + ")", "");
            }
            newRows3["SumSet_Weight"] = dataTable.Compute("avg(SumSet_Weight)", "");
            newRows3["SumSet_Error"] = dataTable.Compute("avg(SumSet_Error)", "");
            newRows3["SumWaste_Time"] = dataTable.Compute("avg(SumWaste_Time)", "");
            newRows3["CheckSet_Weight"] = dataTable.Compute("avg(CheckSet_Weight)", "");
            newRows3["CheckSet_Error"] = dataTable.Compute("avg(CheckSet_Error)", "");
            newRows3["CheckWaste_Time"] = dataTable.Compute("avg(CheckWaste_Time)", "");

            DataRow newRows4 = dataTable.NewRow();
            // For the same weights of 10, 12 and 14, sum gives 36. If no lot rows exist, Compute
            // returns DBNull, and the summary cells stay empty.
            newRows4["Weight_Time"] = "合计";
            for (int i = 0; i < mNum; i++)
            {
                newRows4["Set_Weight" + (i + 1)] = dataTable.Compute("sum(Set_Weight" + (i + 1) + ")", "");
                newRows4["Set_Error" + (i + 1)] = dataTable.Compute("sum(Set_Error" + (i + 1) + ")", "");
                newRows4["Waste_Time" + (i + 1)] = dataTable.Compute("sum(Waste_Time" + (i + 1) + ")", "");
            }
            newRows4["SumSet_Weight"] = dataTable.Compute("sum(SumSet_Weight)", "");
            newRows4["SumSet_Error"] = dataTable.Compute("sum(SumSet_Error)", "");
            newRows4["SumWaste_Time"] = dataTable.Compute("sum(SumWaste_Time)", "");
            newRows4["CheckSet_Weight"] = dataTable.Compute("sum(CheckSet_Weight)", "");
            newRows4["CheckSet_Error"] = dataTable.Compute("sum(CheckSet_Error)", "");
            newRows4["CheckWaste_Time"] = dataTable.Compute("sum(CheckWaste_Time)", "");
            // These rows are added only after all four have been computed, so that no summary
            // value feeds into another.
            dataTable.Rows.Add(newRows1);
            dataTable.Rows.Add(newRows2);
            dataTable.Rows.Add(newRows3);
            dataTable.Rows.Add(newRows4);
        }

        #endregion
    }
}
