/*
 * When the report's plan grid has exactly one selected row, the saved mixing records for that plan
 * are shown in a grid with multi-level column headers, followed by maximum, minimum, average and
 * total rows. Run finds the plan grid registered under "Base_PlanInfo" and the detail grid by
 * scanning for a control whose name contains "MultiColHeaderDgv". If either is missing, it logs a
 * warning, sets runtime.IsReturn to false and returns. Otherwise it resets the detail grid and
 * creates a new DataTable in the dataTable field. GHBuildTableHead, GHDataTableWrite and
 * GHDataTableAdd then fill that table in order: columns, then record rows, then summary rows.
 * BuildTableHead, DataTableWrite and DataTableAdd build a second column layout in the same field,
 * keyed by lot serial number and material position.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ICSharpCode.Core;
using Zenrolor.Action.Base;
using Zenrolor.Action.ChemicalWeighing.Entity;
using static Zenrolor.Basic.DataSourceFactory;
using Zenrolor.Controls.Default;

namespace Zenrolor.Action.ChemicalWeighing.Report.ProductionReport
{
    /// <summary>
    /// Report action for the production report. All of its work happens in Run and the private
    /// table builders, which share the dataTable field.
    /// </summary>
    public class SelectRowAction : ChemicalWeighingAction, IAction
    {
        /// <summary>
        /// Holds the runtime passed to Run. It is assigned only after RunIni has run with that same
        /// runtime.
        /// </summary>
        private RuntimeParameter _runtime;
        /// <summary>
        /// First control from GetAllControls whose name contains "MultiColHeaderDgv". Run does not
        /// clear it before scanning, so a second Run on the same instance keeps the earlier control
        /// if the new scan finds none.
        /// </summary>
        private Control _clientGridControl = null;
        /// <summary>
        /// First report control registered under "Base_PlanInfo". Run requires its BaseControl to
        /// be a DataGridView.
        /// </summary>
        private DbMCControl _dgvLRPlan = null;
        /// <summary>
        /// Table bound to the detail grid. Run replaces it on every call, and every builder method
        /// writes into whatever table this field holds at the time.
        /// </summary>
        private DataTable dataTable = null;

        /// <summary>
        /// Static, so one value is shared by every instance of the action.
        /// </summary>
        public static bool IsFirstRun = true;
        /// <summary>
        /// 执行主方法
        /// </summary>
        /// <param name="runtime"></param>
        public void Run(RuntimeParameter runtime)
        {
            //初始化各界面数据库控件
            RunIni(runtime);
            // The runtime is stored after RunIni, so RunIni sees the new runtime only through its
            // argument.
            _runtime = runtime;
            //获取生产计划dgv控件
            this._dgvLRPlan = this.GetDbMCControlByKey(MCDbType.Report, "Base_PlanInfo").FirstOrDefault();
            if (this._dgvLRPlan == null || !(this._dgvLRPlan.BaseControl is DataGridView))
            {
                LoggingService<SelectPlanAction>.Warn("{生产报表} 缺少生产计划DataGridView控件...");
                // Each early exit sets IsReturn to false and leaves the detail grid untouched.
                runtime.IsReturn = false;
                return;
            }
            //检量dgv控件
            var controls = this.GetAllControls();
            var dgv = this._dgvLRPlan.BaseControl as DataGridView;
            // Contains is a case-sensitive substring test, so a name such as "MultiColHeaderDgv1"
            // also matches. The break keeps the first match in control order.
            foreach (Control control in controls)
            {
                if (control.Name.Contains("MultiColHeaderDgv"))
                {
                    _clientGridControl = control;
                    break;
                }
            }

            if (_clientGridControl == null)
            {
                LoggingService<SelectPlanAction>.Warn("{生产报表} 缺少缺少称量名细MultiColHeaderDgv控件...");
                runtime.IsReturn = false;
                return;
            }
            //称量名细dgv控件
            var dgvCheckShow = this._clientGridControl as MultiColHeaderDgv;

            // A new table is required each time because adding a column name that already exists
            // to a DataTable throws. Reusing the old table would fail on a second Run.
            dataTable = new DataTable("ProductionDT");
            // Clearing the header tree, source, level count and column list removes the previous
            // plan's layout. If no single row is selected, the grid therefore stays empty but
            // reset.
            dgvCheckShow.myColHeaderTreeView = null;
            dgvCheckShow.DataSource = null;
            dgvCheckShow.iNodeLevels = 0;
            dgvCheckShow.ColLists.Clear();
            dgvCheckShow.ColumnHeadersHeight = 23;
            dgvCheckShow.ScrollBars = ScrollBars.Both;
            dgvCheckShow.AllowUserToAddRows = false;
            dgvCheckShow.RowsDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgvCheckShow.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvCheckShow.ColumnHeadersDefaultCellStyle.Font = new Font("宋体", 12F);
            dgvCheckShow.DefaultCellStyle.Font = new Font("宋体", 10F);
            dgvCheckShow.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            // Only exactly one selected row loads data. With zero or several selected rows, the
            // grid is left empty.
            if (dgv.SelectedRows.Count == 1)
            {
                // The "as" cast gives null for a DBNull or non-string cell, which skips loading
                // the same way an empty id does.
                string PlanId = dgv.SelectedRows[0].Cells["Plan_Id"].Value as string;
                if (!String.IsNullOrEmpty(PlanId))
                {
                    List<LR_lot> lR_Lots = ReportHelper.GetLR_lotList(PlanId);
                    List<LR_recipe> lR_Recipes = ReportHelper.GetLR_recipeList(PlanId);
                    List<LR_weigh> lR_Weighs = ReportHelper.GetLR_weighList(PlanId);
                    List<RecordSaveDataInfo> saveDataList = ReportHelper.GetReportSaveDataList(PlanId);
                    TreeView treeView = new TreeView();
                    // The order is required. Columns must exist before GHDataTableWrite assigns
                    // cells by name, and GHDataTableAdd must follow the writes because its Compute
                    // calls aggregate only the rows present at that point.
                    GHBuildTableHead(treeView, saveDataList);
                    GHDataTableWrite(saveDataList);
                    GHDataTableAdd(saveDataList.Count);
                    // The grid is bound only after the table is complete, so it picks up the final
                    // column set and all rows in one step.
                    dgvCheckShow.DataSource = dataTable;
                    // Column sorting is turned off. Sorting would move the four summary rows out
                    // of their place below the record rows.
                    for (int i = 0; i < dgvCheckShow.Columns.Count; i++)
                    {
                        dgvCheckShow.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
                    }

                }
            }
        }
        /// <summary>
        /// 创建tableview表头
        /// </summary>
        /// <param name="treeView"></param>
        private void GHBuildTableHead(TreeView treeView, List<RecordSaveDataInfo> saveDataList)
        {
            // Adds a fixed set of 16 columns. The first three are string columns, so the summary
            // rows can put their labels in 记录时间. The rest are decimal, so Compute's max, min, avg
            // and sum work numerically. Any exception while adding is caught and ignored, leaving
            // whatever columns were added before it.
            try
            {

                // Count, cell and time come first, as text.
                dataTable.Columns.Add("车数", typeof(string));
                dataTable.Columns.Add("格数", typeof(string));
                dataTable.Columns.Add("记录时间", typeof(string));

                // Each material has a pair of columns: planned (应配) followed by actual (实配).
                dataTable.Columns.Add("罐A应配", typeof(decimal));
                dataTable.Columns.Add("罐A实配", typeof(decimal));

                dataTable.Columns.Add("罐B应配", typeof(decimal));
                dataTable.Columns.Add("罐B实配", typeof(decimal));

                dataTable.Columns.Add("树脂应配", typeof(decimal));
                dataTable.Columns.Add("树脂实配", typeof(decimal));

                dataTable.Columns.Add("罐A二次应配", typeof(decimal));
                dataTable.Columns.Add("罐A二次实配", typeof(decimal));

                dataTable.Columns.Add("罐B二次应配", typeof(decimal));
                dataTable.Columns.Add("罐B二次实配", typeof(decimal));

                // Two speeds and one running time end the row. These are also summarised by
                // GHDataTableAdd.
                dataTable.Columns.Add("混料运行速度", typeof(decimal));
                dataTable.Columns.Add("混合机卸料速度", typeof(decimal));
                dataTable.Columns.Add("混料运行时间", typeof(decimal));


            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// 创建tableview表头
        /// </summary>
        /// <param name="treeView"></param>
        private void BuildTableHead(TreeView treeView, List<LR_recipe> lR_Recipes)
        {

            // j tracks the index of the last top-level header node. Root "物料" at index 0 heads the
            // two base columns, and each recipe adds one top-level node with three child headings
            // and three numbered columns.
            int j = 0;
            // Example with two recipes: nodes 1 and 2 are the materials, 3 is 加和重量 and 4 is 检量重量.
            // That gives 2 + 3×2 + 3 + 4 = 15 columns.
            TreeNode treeNode = new TreeNode("物料");
            treeView.Nodes.Add(treeNode);

            TreeNode treeNode1 = new TreeNode("车次");
            TreeNode treeNode2 = new TreeNode("检量时间");
            treeView.Nodes[j].Nodes.Add(treeNode1);
            treeView.Nodes[j].Nodes.Add(treeNode2);

            dataTable.Columns.Add("Serial_Num", typeof(string));
            dataTable.Columns.Add("Weight_Time", typeof(string));

            // Running totals of planned weight and error across all recipes. They become the
            // header text of the total and check nodes. For example, weights 10.5 and 2.25 give
            // "12.75".
            decimal SumWeight = 0.0m;
            decimal SumError = 0.0m;
            // With a null or empty recipe list, only the root node and the Serial_Num and
            // Weight_Time columns are created.
            if (lR_Recipes != null)
            {
                if (lR_Recipes.Count > 0)
                {
                    for (int j1 = 0; j1 < lR_Recipes.Count; j1++)
                    {
                        SumWeight += (decimal)(lR_Recipes[j1].Set_Weight);
                        SumError += (decimal)(lR_Recipes[j1].Set_Error);

                        TreeNode treeNode4 = new TreeNode(lR_Recipes[j1].Material_Name);
                        treeView.Nodes.Add(treeNode4);
                        j += 1;

                        TreeNode treeNode5 = new TreeNode(lR_Recipes[j1].Set_Weight.ToString("0.000"));
                        TreeNode treeNode6 = new TreeNode(lR_Recipes[j1].Set_Error.ToString("0.000"));
                        TreeNode treeNode7 = new TreeNode("T(s)");
                        treeView.Nodes[j].Nodes.Add(treeNode5);
                        treeView.Nodes[j].Nodes.Add(treeNode6);
                        treeView.Nodes[j].Nodes.Add(treeNode7);

                        // Column suffixes start at 1 because j is incremented before use, so the
                        // first recipe gets Set_Weight1. DataTableWrite and DataTableAdd depend on
                        // this numbering through their (j + 1) and (i + 1) names.
                        dataTable.Columns.Add("Set_Weight" + j.ToString(), typeof(decimal));
                        dataTable.Columns.Add("Set_Error" + j.ToString(), typeof(decimal));
                        dataTable.Columns.Add("Waste_Time" + j.ToString(), typeof(decimal));

                    }

                    TreeNode treeNode8 = new TreeNode("加和重量");
                    treeView.Nodes.Add(treeNode8);
                    j += 1;

                    TreeNode treeNode9 = new TreeNode(SumWeight.ToString());
                    TreeNode treeNode10 = new TreeNode(SumError.ToString());
                    TreeNode treeNode11 = new TreeNode("T(s)");
                    treeView.Nodes[j].Nodes.Add(treeNode9);
                    treeView.Nodes[j].Nodes.Add(treeNode10);
                    treeView.Nodes[j].Nodes.Add(treeNode11);

                    dataTable.Columns.Add("SumSet_Weight", typeof(decimal));
                    dataTable.Columns.Add("SumSet_Error", typeof(decimal));
                    dataTable.Columns.Add("SumWaste_Time", typeof(decimal));


                    // The check node repeats the same totals and adds a fourth child heading, 皮重.
                    // Its extra column, CheckNet_Weight, is a string column.
                    TreeNode treeNode12 = new TreeNode("检量重量");
                    treeView.Nodes.Add(treeNode12);
                    j += 1;
                    TreeNode treeNode13 = new TreeNode(SumWeight.ToString());
                    TreeNode treeNode14 = new TreeNode(SumError.ToString());
                    TreeNode treeNode15 = new TreeNode("T(s)");
                    TreeNode treeNode16 = new TreeNode("皮重");
                    treeView.Nodes[j].Nodes.Add(treeNode13);
                    treeView.Nodes[j].Nodes.Add(treeNode14);
                    treeView.Nodes[j].Nodes.Add(treeNode15);
                    treeView.Nodes[j].Nodes.Add(treeNode16);

                    dataTable.Columns.Add("CheckSet_Weight", typeof(decimal));
                    dataTable.Columns.Add("CheckSet_Error", typeof(decimal));
                    dataTable.Columns.Add("CheckWaste_Time", typeof(decimal));
                    dataTable.Columns.Add("CheckNet_Weight", typeof(string));
                }
            }


        }

        /// <summary>
        /// 记录数据写入表格
        /// </summary>
        /// <param name="saveDataList"></param>
        private void GHDataTableWrite(List<RecordSaveDataInfo> saveDataList)
        {
            // Writes one row per saved record, in list order. A null or empty list adds no rows.
            // The bare throw rethrows with the original stack trace.
            try
            {
                if (saveDataList != null)
                {
                    if (saveDataList.Count > 0)
                    {
                        for (int i = 0; i < saveDataList.Count; i++)
                        {
                            // NewRow only creates a row with this table's schema. The row joins
                            // the table at Rows.Add, one record at a time.
                            DataRow dr = dataTable.NewRow();
                            // Values go through DataColumn conversion on assignment, so the
                            // properties that feed decimal columns must hold values convertible to
                            // decimal.
                            dr["车数"] = saveDataList[i].SaveFinishedNum;
                            dr["格数"] = saveDataList[i].SaveCol;
                            dr["记录时间"] = saveDataList[i].RecordTime;
                            dr["罐A应配"] = saveDataList[i].SaveVCCSet;
                            dr["罐A实配"] = saveDataList[i].SaveVCCAct;
                            dr["罐B应配"] = saveDataList[i].SaveGFASet;
                            dr["罐B实配"] = saveDataList[i].SaveGFAAct;
                            dr["树脂应配"] = saveDataList[i].Save3thSet;
                            dr["树脂实配"] = saveDataList[i].Save3thAct;
                            dr["罐A二次应配"] = saveDataList[i].SaveVCC2thSet;
                            dr["罐A二次实配"] = saveDataList[i].SaveVCC2thAct;
                            dr["罐B二次应配"] = saveDataList[i].SaveGFA2thSet;
                            dr["罐B二次实配"] = saveDataList[i].SaveGFA2thAct;
                            dr["混料运行速度"] = saveDataList[i].SaveSpeed1;
                            dr["混合机卸料速度"] = saveDataList[i].SaveSpeed2;
                            dr["混料运行时间"] = saveDataList[i].SaveTime;
                            dataTable.Rows.Add(dr);
                        }
                    }
                }
            }
            catch (Exception)
            {

                throw;
            }

        }


        /// <summary>
        /// 数据源写入表格
        /// </summary>
        /// <param name="lR_Lots"></param>
        /// <param name="lR_Recipes"></param>
        /// <param name="lR_Weighs"></param>
        private void DataTableWrite(List<LR_lot> lR_Lots, List<LR_recipe> lR_Recipes, List<LR_weigh> lR_Weighs)
        {

            // Builds one row per lot. A null or empty lot list adds no rows. lR_Weighs is used
            // without a check, so it must be non-null whenever lots exist.
            if (lR_Lots != null)
            {
                if (lR_Lots.Count > 0)
                {
                    for (int i = 0; i < lR_Lots.Count; i++)
                    {
                        decimal sumTime = 0m;
                        DataRow dr = dataTable.NewRow();
                        dr["Serial_Num"] = lR_Lots[i].Serial_Num;
                        dr["Weight_Time"] = lR_Lots[i].Prd_date;

                        // Weigh entries are matched to the lot by Serial_Num and placed in the
                        // order FindAll returns them. The j-th match fills the columns with suffix
                        // j + 1.
                        var dgweighs = lR_Weighs.FindAll(x => x.Serial_Num == lR_Lots[i].Serial_Num);
                        if (dgweighs != null)
                        {
                            if (dgweighs.Count > 0)
                            {
                                // The number of matches for a lot must not exceed the number of
                                // recipe columns built by BuildTableHead. A higher index names a
                                // column that does not exist, and the assignment then throws.
                                for (int j = 0; j < dgweighs.Count; j++)
                                {
                                    // The Set_Weight and Set_Error columns receive the measured
                                    // Real_Weight and Real_Error values, while their header nodes
                                    // show the planned figures.
                                    dr["Set_Weight" + (j + 1).ToString()] = dgweighs[j].Real_Weight;
                                    dr["Set_Error" + (j + 1).ToString()] = dgweighs[j].Real_Error;
                                    dr["Waste_Time" + (j + 1).ToString()] = dgweighs[j].Waste_Time;
                                    // Example: a lot with waste times 12, 8 and 5 gives sumTime
                                    // 25, which fills SumWaste_Time.
                                    sumTime += ((decimal)dgweighs[j].Waste_Time);
                                }
                            }


                        }

                        // The total weight and error come from the lot's own Real_weight and
                        // Real_Error, not from adding up the weigh entries. Only the time total is
                        // summed here.
                        dr["SumSet_Weight"] = (decimal)(lR_Lots[i].Real_weight);
                        dr["SumSet_Error"] = (decimal)(lR_Lots[i].Real_Error);
                        dr["SumWaste_Time"] = sumTime;


                        // The check columns repeat the lot's weight and error but take the lot's
                        // own Waste_Time, so they can differ from SumWaste_Time.
                        dr["CheckSet_Weight"] = (decimal)(lR_Lots[i].Real_weight);
                        dr["CheckSet_Error"] = (decimal)(lR_Lots[i].Real_Error);
                        dr["CheckWaste_Time"] = (decimal)(lR_Lots[i].Waste_Time);
                        dr["CheckNet_Weight"] = lR_Lots[i].Net_Weight;



                        dataTable.Rows.Add(dr);
                    }
                }
            }
        }
        /// <summary>
        /// 增加统计行
        /// </summary>
        /// <param name="batchCount"></param>
        private void GHDataTableAdd(int batchCount)
        {
            // The summary rows are created with NewRow and added only at the end, so every Compute
            // call sees just the record rows. The empty filter selects all of them. Example: 罐A实配
            // values 10, 12 and 11 give max 12, min 10, avg 11 and sum 33. With no records,
            // Compute returns DBNull and the cells stay empty.
            try
            {


                // 车数 and 格数 are not set on any summary row, so they show empty there.
                DataRow drMax = dataTable.NewRow();
                // The label goes into 记录时间 because it is a string column and is not aggregated.
                drMax["记录时间"] = "最大值";
                drMax["罐A应配"] = dataTable.Compute("max(罐A应配)", "");
                drMax["罐A实配"] = dataTable.Compute("max(罐A实配)", "");

                drMax["罐B应配"] = dataTable.Compute("max(罐B应配)", "");
                drMax["罐B实配"] = dataTable.Compute("max(罐B实配)", "");

                drMax["树脂应配"] = dataTable.Compute("max(树脂应配)", "");
                drMax["树脂实配"] = dataTable.Compute("max(树脂实配)", "");

                drMax["罐A二次应配"] = dataTable.Compute("max(罐A二次应配)", "");
                drMax["罐A二次实配"] = dataTable.Compute("max(罐A二次实配)", "");

                drMax["罐B二次应配"] = dataTable.Compute("max(罐B二次应配)", "");
                drMax["罐B二次实配"] = dataTable.Compute("max(罐B二次实配)", "");

                drMax["混料运行速度"] = dataTable.Compute("max(混料运行速度)", "");
                drMax["混合机卸料速度"] = dataTable.Compute("max(混合机卸料速度)", "");
                drMax["混料运行时间"] = dataTable.Compute("max(混料运行时间)", "");
                // drMax has not been added yet, so these minimums also cover only the records.
                DataRow drMin = dataTable.NewRow();
                drMin["记录时间"] = "最小值";
                drMin["罐A应配"] = dataTable.Compute("min(罐A应配)", "");
                drMin["罐A实配"] = dataTable.Compute("min(罐A实配)", "");

                drMin["罐B应配"] = dataTable.Compute("min(罐B应配)", "");
                drMin["罐B实配"] = dataTable.Compute("min(罐B实配)", "");

                drMin["树脂应配"] = dataTable.Compute("min(树脂应配)", "");
                drMin["树脂实配"] = dataTable.Compute("min(树脂实配)", "");

                drMin["罐A二次应配"] = dataTable.Compute("min(罐A二次应配)", "");
                drMin["罐A二次实配"] = dataTable.Compute("min(罐A二次实配)", "");

                drMin["罐B二次应配"] = dataTable.Compute("min(罐B二次应配)", "");
                drMin["罐B二次实配"] = dataTable.Compute("min(罐B二次实配)", "");

                drMin["混料运行速度"] = dataTable.Compute("min(混料运行速度)", "");
                drMin["混合机卸料速度"] = dataTable.Compute("min(混合机卸料速度)", "");
                drMin["混料运行时间"] = dataTable.Compute("min(混料运行时间)", "");
                // avg over a decimal column returns a decimal, so the value fits the column
                // without conversion.
                DataRow drAvg = dataTable.NewRow();
                drAvg["记录时间"] = "平均值";
                drAvg["罐A应配"] = dataTable.Compute("avg(罐A应配)", "");
                drAvg["罐A实配"] = dataTable.Compute("avg(罐A实配)", "");

                drAvg["罐B应配"] = dataTable.Compute("avg(罐B应配)", "");
                drAvg["罐B实配"] = dataTable.Compute("avg(罐B实配)", "");

                drAvg["树脂应配"] = dataTable.Compute("avg(树脂应配)", "");
                drAvg["树脂实配"] = dataTable.Compute("avg(树脂实配)", "");

                drAvg["罐A二次应配"] = dataTable.Compute("avg(罐A二次应配)", "");
                drAvg["罐A二次实配"] = dataTable.Compute("avg(罐A二次实配)", "");

                drAvg["罐B二次应配"] = dataTable.Compute("avg(罐B二次应配)", "");
                drAvg["罐B二次实配"] = dataTable.Compute("avg(罐B二次实配)", "");

                drAvg["混料运行速度"] = dataTable.Compute("avg(混料运行速度)", "");
                drAvg["混合机卸料速度"] = dataTable.Compute("avg(混合机卸料速度)", "");
                drAvg["混料运行时间"] = dataTable.Compute("avg(混料运行时间)", "");
                // The totals add up every record row. Like the other summary rows, the sum row
                // itself does not count toward any aggregate.
                DataRow drSum = dataTable.NewRow();
                drSum["记录时间"] = "合计";
                drSum["罐A应配"] = dataTable.Compute("sum([罐A应配])", "");
                drSum["罐A实配"] = dataTable.Compute("sum([罐A实配])", "");

                drSum["罐B应配"] = dataTable.Compute("sum([罐B应配])", "");
                drSum["罐B实配"] = dataTable.Compute("sum([罐B实配])", "");

                drSum["树脂应配"] = dataTable.Compute("sum([树脂应配])", "");
                drSum["树脂实配"] = dataTable.Compute("sum([树脂实配])", "");

                drSum["罐A二次应配"] = dataTable.Compute("sum([罐A二次应配])", "");
                drSum["罐A二次实配"] = dataTable.Compute("sum([罐A二次实配])", "");

                drSum["罐B二次应配"] = dataTable.Compute("sum([罐B二次应配])", "");
                drSum["罐B二次实配"] = dataTable.Compute("sum([罐B二次实配])", "");

                drSum["混料运行速度"] = dataTable.Compute("sum([混料运行速度])", "");
                drSum["混合机卸料速度"] = dataTable.Compute("sum(混合机卸料速度)", "");
                drSum["混料运行时间"] = dataTable.Compute("sum([混料运行时间])", "");

                // The order of these Add calls sets the display order under the records: maximum,
                // minimum, average, then total.
                dataTable.Rows.Add(drMax);
                dataTable.Rows.Add(drMin);
                dataTable.Rows.Add(drAvg);
                dataTable.Rows.Add(drSum);


            }
            catch (Exception)
            {

                // Rethrows unchanged, so a failing Compute expression reaches the caller with its
                // original stack trace.
                throw;
            }
        }
        /// <summary>
        /// 原配方统计行写入表格
        /// </summary>
        /// <param name="mNum"></param>
        private void DataTableAdd(int mNum)
        {

            // mNum must equal the number of material column triples in the table. Each suffix from
            // 1 to mNum must exist, or Compute and the assignment throw. With mNum 2, Set_Weight1
            // and Set_Weight2 are summarised.
            DataRow drMax = dataTable.NewRow();
            // The label goes into Weight_Time, a string column that holds the lot date in record
            // rows.
            drMax["Weight_Time"] = "最大值";

            for (int i = 0; i < mNum; i++)
            {
                drMax["Set_Weight" + (i + 1).ToString()] = dataTable.Compute("max(Set_Weight" + (i + 1).ToString() + ")", "");
                drMax["Set_Error" + (i + 1).ToString()] = dataTable.Compute("max(Set_Error" + (i + 1).ToString() + ")", "");
                drMax["Waste_Time" + (i + 1).ToString()] = dataTable.Compute("max(Waste_Time" + (i + 1).ToString() + ")", "");
            }

            drMax["SumSet_Weight"] = dataTable.Compute("max(SumSet_Weight)", "");
            drMax["SumSet_Error"] = dataTable.Compute("max(SumSet_Error)", "");
            drMax["SumWaste_Time"] = dataTable.Compute("max(SumWaste_Time)", "");

            // CheckNet_Weight is a string column and gets no aggregate, so it stays empty in every
            // summary row.
            drMax["CheckSet_Weight"] = dataTable.Compute("max(CheckSet_Weight)", "");
            drMax["CheckSet_Error"] = dataTable.Compute("max(CheckSet_Error)", "");
            drMax["CheckWaste_Time"] = dataTable.Compute("max(CheckWaste_Time)", "");


            // drMax has not been added yet, so the minimums cover only the lot rows.
            DataRow drMin = dataTable.NewRow();
            drMin["Weight_Time"] = "最小值";

            for (int i = 0; i < mNum; i++)
            {
                drMin["Set_Weight" + (i + 1).ToString()] = dataTable.Compute("min(Set_Weight" + (i + 1).ToString() + ")", "");
                drMin["Set_Error" + (i + 1).ToString()] = dataTable.Compute("min(Set_Error" + (i + 1).ToString() + ")", "");
                drMin["Waste_Time" + (i + 1).ToString()] = dataTable.Compute("min(Waste_Time" + (i + 1).ToString() + ")", "");
            }

            drMin["SumSet_Weight"] = dataTable.Compute("min(SumSet_Weight)", "");
            drMin["SumSet_Error"] = dataTable.Compute("min(SumSet_Error)", "");
            drMin["SumWaste_Time"] = dataTable.Compute("min(SumWaste_Time)", "");

            drMin["CheckSet_Weight"] = dataTable.Compute("min(CheckSet_Weight)", "");
            drMin["CheckSet_Error"] = dataTable.Compute("min(CheckSet_Error)", "");
            drMin["CheckWaste_Time"] = dataTable.Compute("min(CheckWaste_Time)", "");

            // Averages divide by the number of non-null values, so lots with fewer weigh entries
            // do not pull down the later material columns.
            DataRow drAvg = dataTable.NewRow();
            drAvg["Weight_Time"] = "平均值";

            for (int i = 0; i < mNum; i++)
            {
                drAvg["Set_Weight" + (i + 1).ToString()] = dataTable.Compute("avg(Set_Weight" + (i + 1).ToString() + ")", "");
                drAvg["Set_Error" + (i + 1).ToString()] = dataTable.Compute("avg(Set_Error" + (i + 1).ToString() + ")", "");
                drAvg["Waste_Time" + (i + 1).ToString()] = dataTable.Compute("avg(Waste_Time" + (i + 1).ToString() + ")", "");
            }

            drAvg["SumSet_Weight"] = dataTable.Compute("avg(SumSet_Weight)", "");
            drAvg["SumSet_Error"] = dataTable.Compute("avg(SumSet_Error)", "");
            drAvg["SumWaste_Time"] = dataTable.Compute("avg(SumWaste_Time)", "");

            drAvg["CheckSet_Weight"] = dataTable.Compute("avg(CheckSet_Weight)", "");
            drAvg["CheckSet_Error"] = dataTable.Compute("avg(CheckSet_Error)", "");
            drAvg["CheckWaste_Time"] = dataTable.Compute("avg(CheckWaste_Time)", "");


            // The totals use the same Compute calls as the other three rows, over the same lot
            // rows.
            DataRow drSum = dataTable.NewRow();
            drSum["Weight_Time"] = "合计";

            for (int i = 0; i < mNum; i++)
            {
                drSum["Set_Weight" + (i + 1).ToString()] = dataTable.Compute("sum(Set_Weight" + (i + 1).ToString() + ")", "");
                drSum["Set_Error" + (i + 1).ToString()] = dataTable.Compute("sum(Set_Error" + (i + 1).ToString() + ")", "");
                drSum["Waste_Time" + (i + 1).ToString()] = dataTable.Compute("sum(Waste_Time" + (i + 1).ToString() + ")", "");
            }

            drSum["SumSet_Weight"] = dataTable.Compute("sum(SumSet_Weight)", "");
            drSum["SumSet_Error"] = dataTable.Compute("sum(SumSet_Error)", "");
            drSum["SumWaste_Time"] = dataTable.Compute("sum(SumWaste_Time)", "");

            drSum["CheckSet_Weight"] = dataTable.Compute("sum(CheckSet_Weight)", "");
            drSum["CheckSet_Error"] = dataTable.Compute("sum(CheckSet_Error)", "");
            drSum["CheckWaste_Time"] = dataTable.Compute("sum(CheckWaste_Time)", "");



            // The rows are added only after all four have been computed, so no summary row is
            // counted in another's aggregate.
            dataTable.Rows.Add(drMax);
            dataTable.Rows.Add(drMin);
            dataTable.Rows.Add(drAvg);
            dataTable.Rows.Add(drSum);
        }
    }
}
