/*
 * Exports the production analysis grid to an .xls workbook through Excel automation. Run reads the
 * start and end date and time controls and the recipe name combo box, asks ReportHelper for the
 * matching plan IDs, and stops with a message when there are none. It then lets the user pick a
 * file, finds the multi-header grid, and loads the material list of the first plan.
 * DataTabletoExcel writes a three-row header, partly through RangeBuild, puts the grid rows below
 * it, and closes Excel in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Excel = Microsoft.Office.Interop.Excel;
using Zenrolor.Action.Base;
using Zenrolor.Basic;
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Codd.Session;
using Zenrolor.Controls.Base;
using Zenrolor.Controls.Default;
using System.Windows.Forms;
using Zenrolor.Equips;
using ICSharpCode.Core;

namespace Zenrolor.Action.ChemicalWeighing.Report.ProductionAnalysisReport
{
    /// <summary>
    /// 生产分析报表 导出
    /// </summary>
    class ExportAction : ChemicalWeighingAction, IAction
    {
        /// <summary>
        /// View层Gui自动调用的唯一方法
        /// </summary>
        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            LoggingService<ExportAction>.Debug("生产分析报表-导出...");
            List<DbMCControl> dbMCControls = GetAllDbMCControlsByOption(DbOptionTypes.Select);
            // Keys are compared lower-cased, so "StartDate" and "startdate" both match; the first
            // match wins, and a missing control gives null through ?. instead of throwing.
            _startdate = dbMCControls.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "startdate").FirstOrDefault()?.BaseControl;
            _starttime = dbMCControls.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "starttime").FirstOrDefault()?.BaseControl;
            if (_startdate == null || _starttime == null)
            {
                LoggingService<SelectAnalysisAction>.Debug("{生产分析报表} 缺少key值为startdate或者starttime的时间查询条件...");
                return;
            }
            // The date comes from the date control and the clock time from the time control, e.g.
            // a time control at 08:30:00 gives "yyyy-MM-dd 08:30:00"; this string is the lower
            // bound passed to GetPlanIDList.
            string startDate = Convert.ToDateTime(_startdate.MCValue).ToString("yyyy-MM-dd") + " " + Convert.ToDateTime(_starttime.MCValue).ToString("HH:mm:ss");
            _enddate = dbMCControls.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "enddate").FirstOrDefault()?.BaseControl;
            _endtime = dbMCControls.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "endtime").FirstOrDefault()?.BaseControl;

            if (_enddate == null || _endtime == null)
            {
                LoggingService<SelectAnalysisAction>.Debug("{生产分析报表} 缺少key值为enddate或者enddate的时间查询条件...");
                return;
            }
            string endDate = Convert.ToDateTime(_enddate.MCValue).ToString("yyyy-MM-dd") + " " + Convert.ToDateTime(_endtime.MCValue).ToString("HH:mm:ss");
            // The recipe control is found by its Oracle-typed DbMC key, unlike the date controls,
            // which are matched by MCKey among the select controls.
            _recipeNameControl = GetDbMCControlByKey(DataSourceFactory.MCDbType.MCOracleDbType, "[Pmt_recipe].[Recipe_Name]")
                .FirstOrDefault();
            if (_recipeNameControl == null)
            {
                LoggingService<SelectAnalysisAction>.Warn("{生产分析报表} 缺少配方名控件...");
                runtime.IsReturn = false;
                return;
            }
            // The combo box's displayed Text is used both as the plan filter and as the recipe
            // name written into the sheet header.
            ComboBox recipeNameBox = _recipeNameControl.BaseControl as ComboBox;
            List<string> planIds = ReportHelper.GetPlanIDList(startDate, endDate, recipeNameBox.Text);
            if (planIds.Count == 0)
            {
                MessageBox.Show("未查询到该时间段的配方计划信息", LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // Only the first plan ID is used later, to fetch the material list that lays out the
            // header columns.
            string firstPlanId = planIds[0];
            string recipeName = recipeNameBox.Text;
            #region
            // If the dialog is cancelled, Run ends with nothing written and IsReturn untouched.
            SaveFileDialog fileDialog = new SaveFileDialog();
            fileDialog.Filter = "xls files(*.xls)|*.xls";
            // The default name carries today's stamp in yyyyMMdd form, and AddExtension appends
            // .xls when the user types a name without it.
            fileDialog.FileName = string.Format("生产分析报表_{0:yyyyMMdd}", DateTime.Now);
            fileDialog.AddExtension = true;
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                // The grid is chosen by a name substring, and the first match wins; the field
                // keeps the found control between calls on the same instance.
                foreach (var control in GetAllControls())
                {
                    if (control.Name.Contains("MultiColHeaderDgv"))
                    {
                        _clientDGV = control;
                        break;
                    }
                }
                if (_clientDGV == null)
                {
                    LoggingService<ExportAction>.Warn("{生产分析报表-导出} 缺少DataGridView控件...");
                    runtime.IsReturn = false;
                    return;
                }
                MultiColHeaderDgv multiColHead = _clientDGV as MultiColHeaderDgv;
                // The grid's DataSource must be a DataTable; any other source gives null here, and
                // the export then fails inside the try below.
                DataTable dtSource = multiColHead.DataSource as DataTable;
                string fileName = fileDialog.FileName;
                try
                {
                    if (string.IsNullOrEmpty(fileName))
                    {
                        return;
                    }
                    else
                    {
                        // Any exception from loading materials or from Excel, including a failed
                        // SaveAs, is caught below and shown with its message.
                        List<LR_recipe> lR_Recipes = ReportHelper.GetLR_recipeList(firstPlanId);
                        //调用导出方法
                        DataTabletoExcel(dtSource, fileName, lR_Recipes, recipeName);
                        string tip = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Report_ProductionAnalysisReport_ExportAction_msg1"));
                        LoggingService<ExportAction>.Info(tip);
                        DBLog(tip);
                        MessageBox.Show(tip, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
                catch(Exception error)
                {
                    // The msg2 resource serves as a format string that takes the exception
                    // message; IsReturn becomes true here, while missing controls set it to false.
                    string tip = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Report_ProductionAnalysisReport_ExportAction_msg2"));
                    tip = string.Format(tip, error.Message);
                    LoggingService<ExportAction>.Error(tip);
                    DBLog(tip);
                    MessageBox.Show(tip, LanguageHelper.WarnCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    runtime.IsReturn = true;
                    return;
                }
            }
            #endregion
        }


        /// <summary>
        /// Row 1 holds the recipe name, row 2 holds merged material titles, and row 3 holds each
        /// material's set weight, set error and a T(s) label, starting at column 3. With two
        /// materials they fill columns 3-5 and 6-8, the sum block fills 9-11 and the check-weight
        /// block fills 12-15. Grid rows start at row 4, column 1, whatever the header layout.
        /// </summary>
        public void DataTabletoExcel(DataTable tmpDataTable,string strFileName, List<LR_recipe> lR_Recipes, string recipeName)
        {
            int rowNum = tmpDataTable.Rows.Count;
            int columnNum = tmpDataTable.Columns.Count;
            Excel.Application myExcel = new Excel.Application();
            Excel.Workbook myWorkBook = myExcel.Workbooks.Add();
            Excel._Worksheet myWorkSheet = (Excel._Worksheet)myWorkBook.Worksheets[1];
            try
            {
                myWorkSheet.Cells[1, 1] = "配方名";
                myWorkSheet.Cells[1, 2] = recipeName;
                RangeBuild(myWorkSheet, myWorkSheet.Cells[2, 1], myWorkSheet.Cells[2, 2], "物料");
                myWorkSheet.Cells[3, 1] = "车次";
                myWorkSheet.Cells[3, 2] = "检量时间";
                // Totals are decimals built from casts of each Set_Weight and Set_Error, and the
                // same totals go under both the sum block and the check-weight block.
                decimal Set_Total_Weight_sum = 0.0M;
                decimal Set_Total_Error_sum = 0.0M;
                int print_Col_No = 3;
                if (lR_Recipes != null && lR_Recipes.Count > 0)
                {
                    for (int a = 0; a < lR_Recipes.Count; a++)
                    {
                        Set_Total_Weight_sum += (decimal)lR_Recipes[a].Set_Weight;
                        Set_Total_Error_sum += (decimal)lR_Recipes[a].Set_Error;
                        RangeBuild(myWorkSheet, myWorkSheet.Cells[2, print_Col_No], myWorkSheet.Cells[2, print_Col_No + 2], lR_Recipes[a].Material_Name);//合并单元格，第2行第一个称量物料
                        // Per-material values print with three decimals, while the totals below
                        // use decimal's default ToString without fixed digits.
                        myWorkSheet.Cells[3, print_Col_No] = lR_Recipes[a].Set_Weight.ToString("0.000");
                        myWorkSheet.Cells[3, print_Col_No + 1] = lR_Recipes[a].Set_Error.ToString("0.000");
                        myWorkSheet.Cells[3, print_Col_No + 2] = "T(s)";
                        // Each material takes three columns, so the next one starts right after
                        // this one's T(s) column.
                        print_Col_No += 3;
                    }
                    RangeBuild(myWorkSheet, myWorkSheet.Cells[2, print_Col_No], myWorkSheet.Cells[2, print_Col_No + 2], "加和重量");//合并单元格，第2行加和
                    myWorkSheet.Cells[3, print_Col_No] = Set_Total_Weight_sum.ToString();
                    myWorkSheet.Cells[3, print_Col_No + 1] = Set_Total_Error_sum.ToString();
                    myWorkSheet.Cells[3, print_Col_No + 2] = "T(s)";
                    print_Col_No = print_Col_No + 3;
                    RangeBuild(myWorkSheet, myWorkSheet.Cells[2, print_Col_No], myWorkSheet.Cells[2, print_Col_No + 3], "检量重量");
                    myWorkSheet.Cells[3, print_Col_No] = Set_Total_Weight_sum.ToString();
                    myWorkSheet.Cells[3, print_Col_No + 1] = Set_Total_Error_sum.ToString();
                    myWorkSheet.Cells[3, print_Col_No + 2] = "T(s)";
                    myWorkSheet.Cells[3, print_Col_No + 3] = "皮重";

                    print_Col_No = print_Col_No + 4;
                }

                //写入数值
                for (int r = 0; r < rowNum; r++)
                {
                    for (int i = 0; i < columnNum; i++)
                    {
                        // Cells here comes from the Excel application, meaning the active sheet,
                        // which is the first sheet of the freshly added workbook. Every value goes
                        // in as text via ToString. Table row r lands on sheet row r+4, so the
                        // first row sits just under the header.
                        myExcel.Cells[r + 4, i + 1] = tmpDataTable.Rows[r][i].ToString();
                    }
                }
                // Only the path is given; every other SaveAs option is left to Excel through
                // Type.Missing.
                myWorkSheet.SaveAs(strFileName, Type.Missing, Type.Missing,
                   Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                   Type.Missing);
            }
            finally
            {
                //关闭工作簿、退出Excel并释放COM对象，不留下Excel进程
                myWorkBook.Close(false, Type.Missing, Type.Missing);
                myExcel.Quit();
                myWorkSheet = null;
                myWorkBook = null;
                myExcel = null;
                // The references are dropped first so that the collection and the finalizer wait
                // can release their COM wrappers.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        #region 合并单元格及样式

        /// <summary>
        /// Callers pass two cells on row 2, e.g. Cells[2,3] to Cells[2,5], which become one merged
        /// title over three columns.
        /// </summary>
        private static void RangeBuild(Excel._Worksheet oSheet, object startcell, object endcell,
            string value)
        {
            // Merge receives the range's current MergeCells state as its Across flag; for a fresh,
            // unmerged block that is false, so the whole block becomes one cell.
            Excel.Range range = oSheet.get_Range(startcell, endcell);
            //合并单元格
            range.Merge(range.MergeCells); //合并单元格  
            //向单元格中添加数据  
            range.set_Value(Type.Missing, value);
            //设置显示样式  
            range.HorizontalAlignment = Excel.XlVAlign.xlVAlignCenter;
            // Widths are fitted once, from what the columns hold at this moment, which is before
            // any data rows are written.
            range.EntireColumn.AutoFit();//设置列宽  
            // Line style 1 is Excel's continuous border, applied to every cell in the range.
            range.Cells.Borders.LineStyle = 1;
        }

        #endregion

        #region Private Varible
        private IBaseControl _startdate = null;
        private IBaseControl _enddate = null;
        private IBaseControl _starttime = null;
        private IBaseControl _endtime = null;


        //配方名控件
        private DbMCControl _recipeNameControl = null;
        //View客户端----DataGridView
        private Control _clientDGV = null;
        #endregion
    }
}
