/*
 * Exports the plan selected in the plan grid to an .xls workbook through Excel COM automation. Run
 * reads the first selected row of the grid keyed "Base_PlanInfo" and asks for a target file. It
 * then finds the detail grid, loads the plan's recipe rows and hands everything to
 * DataTabletoExcel. DataTabletoExcel writes a fixed layout: plan headers and values in rows 1–2,
 * detail headers in row 3, and the detail table from row 4 on. Outcomes are reported through the
 * log, DBLog and a message box, and runtime.IsReturn is set on the early-exit and failure paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Zenrolor.Action.Base;
using ICSharpCode.Core;
using Zenrolor.Controls.Base;
using Zenrolor.Controls.Default;
using System.Windows.Forms;
using System.Data;
using Microsoft.Office.Interop.Excel;
using Zenrolor.Action.ChemicalWeighing.Entity;

namespace Zenrolor.Action.ChemicalWeighing.Report.ProductionReport
{
    /// <summary>
    /// 生产报表-导出
    /// </summary>
    class ExportAction : ChemicalWeighingAction, IAction
    {
        /// <summary>
        /// Detail grid, found during an export as the first control whose name contains
        /// "MultiColHeaderDgv". Run never clears this field, so once set it keeps that control for
        /// later calls on the same instance.
        /// </summary>
        private Control _clientDGV = null;
        /// <summary>
        /// Plan grid, taken as the first match for key "Base_PlanInfo" in the MC_DB data controls.
        /// </summary>
        private DbMCControl _dgvLRPlan = null;
        public void Run(RuntimeParameter runtime)
        {
            //运行参数线程
            RunIni(runtime);

            LoggingService<ExportAction>.Debug("生产报表-导出...");
            //dataGridView控件-开车计划表
            _dgvLRPlan = GetDbMCControlByKey(Zenrolor.Basic.DataSourceFactory.MCDbType.MC_DB, "Base_PlanInfo")
                .FirstOrDefault();
            
            // The plan grid's underlying control is treated as a WinForms DataGridView so its
            // selected rows can be read.
            var selectdgv = _dgvLRPlan.BaseControl as DataGridView;
            // Without a selected row there is nothing to export, so the user is told and
            // runtime.IsReturn is set to true before returning.
            if (selectdgv.SelectedRows.Count == 0)
            {
                MessageBox.Show("请选择一条要导出的计划！", Zenrolor.Basic.LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                runtime.IsReturn = true;
                return;
            }
            // Only the first selected row is used. `as string` yields null for any cell whose
            // value is not a string, such as DBNull, so those fields reach the sheet empty.
            var planId = selectdgv.SelectedRows[0].Cells["plan_Id"].Value as string;
            var recipeName = selectdgv.SelectedRows[0].Cells["recipe_Name"].Value as string;
            var startTime = selectdgv.SelectedRows[0].Cells["plan_beginTime"].Value as string;
            // Convert.ToInt32 rounds numeric cells to the nearest even integer, so 12.5 becomes
            // "12" and 12.6 becomes "13". A null value gives "0". These conversions run before the
            // try below, so a failure here is not caught by this method.
            string plan_count = Convert.ToInt32(selectdgv.SelectedRows[0].Cells["plan_Amount"].Value).ToString();
            string real_count = Convert.ToInt32(selectdgv.SelectedRows[0].Cells["real_Amount"].Value).ToString();
            var plan_State = selectdgv.SelectedRows[0].Cells["plan_State"].Value as string;
            var plan_endTime = selectdgv.SelectedRows[0].Cells["plan_endTime"].Value as string;
            var Shift_Name = selectdgv.SelectedRows[0].Cells["Shift_Name"].Value as string;
            SaveFileDialog mSaveFileDialog = new SaveFileDialog();
            // Restricts the dialog to .xls files. The default name is the report prefix followed
            // by today's date as eight digits (yyyyMMdd).
            mSaveFileDialog.Filter = "xls files(*.xls)|*.xls";
            mSaveFileDialog.FileName = string.Format("生产报表_{0:yyyyMMdd}", DateTime.Now);
            mSaveFileDialog.AddExtension = true;
            // Cancelling the dialog ends the run without touching runtime.IsReturn.
            if (mSaveFileDialog.ShowDialog() == DialogResult.OK)
            {
                //获取DataGridView控件
                foreach (Control c in GetAllControls())
                {
                    // Matching is by substring of the control name, and the loop stops at the
                    // first hit.
                    if (c.Name.Contains("MultiColHeaderDgv"))
                    {
                        _clientDGV = c;
                        break;
                    }
                }
                // If no detail grid is found, a warning is logged and IsReturn is set to false,
                // and nothing is written.
                if (_clientDGV == null)
                {
                    LoggingService<ExportAction>.Warn("{生产报表-导出} 缺少DataGridView控件...");
                    runtime.IsReturn = false;
                    return;
                }
                var mdgv = _clientDGV as MultiColHeaderDgv;
                //获取dataTable
                var dt = mdgv.DataSource as System.Data.DataTable;
                var fileName = mSaveFileDialog.FileName;
                if (!String.IsNullOrEmpty(fileName))
                {
                    try
                    {
                        // A database connection failure in ReportHelper throws here and is
                        // reported through the catch below.
                        List<LR_recipe> lR_Recipes = ReportHelper.GetLR_recipeList(planId);
                        DataTabletoExcel(dt,
                            fileName,
                            lR_Recipes,
                            planId,
                            recipeName,
                            plan_count,
                            real_count,
                            plan_State,
                            startTime,
                            plan_endTime,
                            Shift_Name);
                        //导出成功信息提示
                        var myMsg = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Report_ProductionReport_ExportAction_msg1"));
                        // The same success text goes to the log, to the database log via DBLog and
                        // to the user.
                        LoggingService<ExportAction>.Info(myMsg);
                        DBLog(myMsg);
                        MessageBox.Show(myMsg, Zenrolor.Basic.LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    catch (Exception ex)
                    {
                        //导出失败信息提示
                        var myMsg = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Report_ProductionReport_ExportAction_msg2"));
                        // The exception message is passed to the resource text as format argument
                        // 0.
                        myMsg = string.Format(myMsg, ex.Message);
                        LoggingService<ExportAction>.Error(myMsg);
                        DBLog(myMsg);
                        MessageBox.Show(myMsg, Zenrolor.Basic.LanguageHelper.WarnCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        // Only the failure path sets IsReturn to true after the file dialog was
                        // confirmed.
                        runtime.IsReturn = true;
                    }
                }
            }
        }

        /// <summary>
        /// 导出Excel
        /// </summary>
        /// <param name="tmpDataTable">datatable</param>
        /// <param name="strFileName">文件名</param>
        public void DataTabletoExcel(System.Data.DataTable tmpDataTable, string strFileName , List<LR_recipe> lR_Recipes , string planId , string recipeName , string plan_count , string real_count , string plan_State , string startTime , string plan_endTime , string Shift_Name)
        {
            // Row and column counts are taken once and bound the copy loop further down.
            int rowNum = tmpDataTable.Rows.Count;
            int columnNum = tmpDataTable.Columns.Count;
            // Starts an Excel instance through COM, so Excel must be installed on the machine
            // running the export.
            Microsoft.Office.Interop.Excel.Application app = new Microsoft.Office.Interop.Excel.ApplicationClass();
            Microsoft.Office.Interop.Excel.Workbook workbook = app.Workbooks.Add(Type.Missing);
            // Excel collections are 1-based, so index 1 is the first sheet of the new workbook.
            Worksheet worksheet = (Worksheet)workbook.Worksheets[1];

            try
            {
                // Row 1 holds the eight plan header labels, and row 2 holds the matching values
                // passed in from the selected plan row.
                worksheet.Cells[1, 1] = "计划号";
                worksheet.Cells[1, 2] = "配方名";
                worksheet.Cells[1, 3] = "计划数量";
                worksheet.Cells[1, 4] = "完成数量";
                worksheet.Cells[1, 5] = "计划状态";
                worksheet.Cells[1, 6] = "开始时间";
                worksheet.Cells[1, 7] = "完成时间";
                worksheet.Cells[1, 8] = "计划班组";

                worksheet.Cells[2, 1] = planId;
                worksheet.Cells[2, 2] = recipeName;
                worksheet.Cells[2, 3] = plan_count;
                worksheet.Cells[2, 4] = real_count;
                worksheet.Cells[2, 5] = plan_State;
                worksheet.Cells[2, 6] = startTime;
                worksheet.Cells[2, 7] = plan_endTime;
                worksheet.Cells[2, 8] = Shift_Name;

                // Row 3 labels sixteen detail columns. They line up with the DataTable columns by
                // position only, and the column count is not checked against them.
                worksheet.Cells[3, 1] = "车数";
                worksheet.Cells[3, 2] = "格数";
                worksheet.Cells[3, 3] = "完成时间";
                worksheet.Cells[3, 4] = "罐A应配";
                worksheet.Cells[3, 5] = "罐A实配";
                worksheet.Cells[3, 6] = "罐B应配";
                worksheet.Cells[3, 7] = "罐B实配";
                worksheet.Cells[3, 8] = "树脂应配";
                worksheet.Cells[3, 9] = "树脂实配";
                worksheet.Cells[3, 10] = "罐A二次应配";
                worksheet.Cells[3, 11] = "罐A二次实配";
                worksheet.Cells[3, 12] = "罐B二次应配";
                worksheet.Cells[3, 13] = "罐B二次实配";
                worksheet.Cells[3, 14] = "混料运行速度";
                worksheet.Cells[3, 15] = "混合机卸料速度";
                worksheet.Cells[3, 16] = "混合机运行时间";

                for (int i = 0; i < rowNum; i++)
                {
                    for (int j = 0; j < columnNum; j++)
                    {
                        // Table row i goes to sheet row i + 4 and column j to sheet column j + 1,
                        // so the first data row lands in row 4 under the headers. Each value is
                        // written as its ToString text, and DBNull becomes an empty string.
                        app.Cells[i + 4, j + 1] = tmpDataTable.Rows[i][j].ToString();
                    }
                }
            
                // Only the file name is given; every other SaveAs option is left at Excel's
                // default.
                worksheet.SaveAs(strFileName, Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            }
            finally
            {
                //关闭工作簿、退出Excel并释放COM对象，不留下Excel进程
                workbook.Close(false, Type.Missing, Type.Missing);
                app.Quit();
                // Local references are dropped before the forced collection, so the COM wrappers
                // they held become collectable.
                worksheet = null;
                workbook = null;
                app = null;
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// 表头excel格式
        /// </summary>
        /// <param name="oSheet">sheet</param>
        /// <param name="startcell">开始单格</param>
        /// <param name="endcell">结束单格</param>
        /// <param name="value">赋值</param>
        private static void RangeBuild(_Worksheet oSheet, object startcell, object endcell, string value)
        {
            // Merges the cells from startcell to endcell into one range, writes value into it,
            // centres it, autofits the affected columns and draws borders. Merge receives the
            // range's current MergeCells value as its argument. A border LineStyle of 1 is Excel's
            // continuous line.
            Range oRange = oSheet.get_Range(startcell, endcell);
            oRange.Merge(oRange.MergeCells);
            oRange.set_Value(Type.Missing, value);
            oRange.HorizontalAlignment = XlVAlign.xlVAlignCenter;
            oRange.EntireColumn.AutoFit();
            oRange.Cells.Borders.LineStyle = 1;
        }
    }
}
