/*
 * Prepares the system-log form when it loads. It first requires a grid control keyed "SysLog" on
 * the local database and logs an error and stops before changing anything if it is absent. It then
 * sets localized texts on the search and export buttons and on the start and end labels, styles
 * the grid and gives its columns localized headers by bound field. Last, it defaults the start
 * date control to one day before now.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Zenrolor.Action.Base;
using Zenrolor.Basic;
using Zenrolor.Controls.Base;
using Zenrolor.Controls.Default;
using ICSharpCode.Core;

namespace Zenrolor.Action.ChemicalWeighing.Basic.SysLog
{
    public class InitFormAction : ChemicalWeighingAction, IAction
    {
        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            LoggingService<InitFormAction>.Debug("系统日志-窗体初始化...");

            DbMCControl dbControl = GetDbMCControlByKey(DataSourceFactory.MCDbType.LocalDb,"SysLog").FirstOrDefault();
            if (dbControl == null)
            {
                LoggingService<InitFormAction>.Error("{操作日志-窗体加载} 缺少日志网格控件...");
                return;
            }
            List<IBaseControl> baseControls = GetAllMCControls();
            foreach (IBaseControl control in baseControls)    //循环所有控件类
            {
                // Buttons match by case-insensitive substring, so a key such as "MCButtonSearch2"
                // qualifies. The checks are independent ifs, so a key containing both button
                // substrings ends with the export text.
                if (control.MCKey != null && control.MCKey.ToLower().Contains("mcbuttonSearch".ToLower()))// 查询
                {
                    Button btn = control as Button;
                    btn.Text = StringParser.Parse(ResourceService.GetString("Frm_SelectBtn"));     //初始化按钮文本
                }
                if (control.MCKey != null && control.MCKey.ToLower().Contains("mcbuttonExport".ToLower()))// 导出
                {
                    Button btn = control as Button;
                    btn.Text = StringParser.Parse(ResourceService.GetString("Frm_ExportBtn"));    //初始化按钮文本
                }
                // Labels, unlike buttons, need an exact, case-sensitive key match.
                if (control.MCKey != null && control.MCKey == "OperationRecord_StartLable")
                {
                    Label label = control as Label;
                    label.Text = StringParser.Parse(ResourceService.GetString("Frm_StartLable"));  //初始化开始时间
                }
                if (control.MCKey != null && control.MCKey == "OperationRecord_EndLable")
                {
                    Label label = control as Label;
                    label.Text = StringParser.Parse(ResourceService.GetString("Frm_EndLable"));    //初始化结束时间
                }
            }
            MCDataGridView dgView = dbControl.BaseControl as MCDataGridView;
            // The header style and the 26-pixel row template apply to this grid only; RowTemplate
            // height affects rows created after this point.
            dgView.ColumnHeadersDefaultCellStyle.Font = new Font("微软雅黑", 10, FontStyle.Bold); ;        //设置标题行字体
            dgView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;  //不允许调整标题行高度
            dgView.RowTemplate.Height = 26; //设置数据行高度

            #region 初始化数据表格列名

            // Each column is matched on its FiledData field name, and continue skips the remaining
            // checks once one matches. Columns bound to any other field keep their existing
            // display name.
            for (int i = 0; i < dgView.DgvColumn.Count; i++)
            {
                DataGridViewColumns column = dgView.DgvColumn[i];
                if (column.FiledData == "RecordTime")//记录时间
                {
                    column.DisplayName = StringParser.Parse(ResourceService.GetString("Frm_DGV_RecordTime"));
                    continue;
                }
                if (column.FiledData == "UserName")//姓名
                {
                    column.DisplayName = StringParser.Parse(ResourceService.GetString("Frm_DGV_UserName"));
                    continue;
                }
                if (column.FiledData == "WorkType")//操作类型
                {
                    column.DisplayName = StringParser.Parse(ResourceService.GetString("Frm_DGV_WorkType"));
                    continue;
                }
                if (column.FiledData == "OperDest")//操作描述
                {
                    column.DisplayName = StringParser.Parse(ResourceService.GetString("Frm_DGV_OperDest"));
                    continue;
                }
                if (column.FiledData == "Remark")//备注
                {
                    column.DisplayName = StringParser.Parse(ResourceService.GetString("Frm_DGV_Remark"));
                    continue;
                }
            }
            #endregion

            List<DbMCControl> dbControls = GetAllDbMCControlsByOption(DbOptionTypes.Select);
            // Uses the same lower-cased "startdate" match as the select and export actions. Only
            // the start date gets a default; the end date and both time controls keep their
            // current values.
            IBaseControl startDateControl = dbControls.Where(t => t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "startdate").FirstOrDefault().BaseControl;
            // The value carries the current time of day, but the queries read only its date part.
            // So the default range starts yesterday at whatever the start time control holds.
            startDateControl.MCValue = DateTime.Now.AddDays(-1);    //开始时间日期起始时间为昨天
        }
    }
}
