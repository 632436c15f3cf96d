/*
 * Manually downloads the plan list for the date and shift chosen in two bound controls. The
 * outcome is shown in a dialog, and on success the static DownloadPlan event is raised with the
 * root control as sender so listeners can reload.
 */
using ICSharpCode.Core;
using Zenrolor.Action.Base;
using Zenrolor.Basic;
using static Zenrolor.Basic.DataSourceFactory;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Zenrolor.Action.ChemicalWeighing.Product.PptPlan
{
    public class DownloadAction : ChemicalWeighingAction, IAction
    {
        public static event EventHandler DownloadPlan;

        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);

            LoggingService<DownloadAction>.Debug( "手动下传计划列表业务...");

            DbMCControl dpPlanDate = GetDbMCControlByKey(MCDbType.CW, "[RT_plan].[Plan_Date]").FirstOrDefault();
            DbMCControl pmtShift = GetDbMCControlByKey(MCDbType.CW, "Pmt_Shiftime").FirstOrDefault();
            // Both controls must exist; a missing one is only logged and the action ends with no
            // dialog.
            if (dpPlanDate == null)
            {
                LoggingService<RefreshAction>.Error( "{当班计划-手动下传计划列表} 缺少日期选择控件...");
                return;
            }
            if (pmtShift == null)
            {
                LoggingService<RefreshAction>.Error( "{当班计划-手动下传计划列表} 缺少班次组合框控件...");
                return;
            }
            string msg = string.Empty;
            // The date is passed as the string form of the control value, and the shift value is
            // converted to int, so a non-numeric shift value throws at this call.
            bool result = PlanHelper.DownloadPlanInfo(dpPlanDate.BaseControl.MCValue.ToString(),
                Convert.ToInt32(pmtShift.BaseControl.MCValue),
                out msg);

            if (result)
            {
                msg = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_Msg_Success"));
                MessageBox.Show(msg, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                if (DownloadPlan != null)
                {
                    DownloadPlan(runtime.BaseControl.MCRoot, EventArgs.Empty);
                }
            }
            else
            {
                // On failure msg holds the text PlanHelper set through its out parameter.
                MessageBox.Show(msg, LanguageHelper.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
    }
}
