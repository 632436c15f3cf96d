/*
 * Downloads plan information for the current moment and the global shift, but only while the PLC
 * and PC loading status tags hold the expected pair of values. On success it shows a success
 * dialog and raises the static DownloadPlan event so listeners can react; otherwise it shows the
 * message PlanHelper returned.
 */
using ICSharpCode.Core;
using Zenrolor.Action.Base;
using Zenrolor.Basic;
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;

namespace Zenrolor.Action.ChemicalWeighing.Product.PptPlan
{
    /// <summary>
    /// 自动下传计划信息
    /// </summary>
    public  class AutoDownloadAction : ChemicalWeighingAction, IAction
    {
        /// <summary>
        /// Static, so subscribers hear downloads from any instance; the sender passed is the root
        /// control of the invoking runtime.
        /// </summary>
        public static event EventHandler DownloadPlan;

        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            LoggingService<AutoDownloadAction>.Debug( "自动下传计划信息...");
            // The download goes ahead only when the PLC status reads 1 and the PC status reads 0;
            // any other combination returns silently, with no dialog.
            if (BasePlcHelper.Instance.ChemicalWeighing_PLC_LoadingStatus.NowValue.ToInt() != 1 || BasePlcHelper.Instance.ChemicalWeighing_PC_LoadingStatus.NowValue.ToInt() != 0)
            {
                return;
            }
            string msg = string.Empty;
            // 当前时间
            string selectedDate = DateTime.Now.ToString();
            bool result = PlanHelper.DownloadPlanInfo(selectedDate,
                Global.PublicVar.Instance.globalShiftID,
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
