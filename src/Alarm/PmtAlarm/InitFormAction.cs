/*
 * Fills the Alarm_PLC combo box on the alarm parameter form. Each equipment key from the Equips
 * factory becomes one item, and a "please select" item comes first.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ICSharpCode.Core;
using Zenrolor.Action.Base;
using Zenrolor.Basic;
using Zenrolor.Controls.Default;
using Zenrolor.Equips;

namespace Zenrolor.Action.ChemicalWeighing.Alarm.PmtAlarm
{
    /// <summary>
    /// 报警参数-窗体初始化.
    /// </summary>
    public class InitFormAction : ChemicalWeighingAction, IAction
    {
        /// <summary>
        /// 报警参数-窗体初始化.
        /// </summary>
        /// <param name="runtime">参数.</param>
        public void Run(RuntimeParameter runtime)
        {
            this.RunIni(runtime);
            LoggingService<InitFormAction>.Debug("报警参数-窗体初始化...");
            // The combo box is found by its [table].[column] key. If it is missing or is not a
            // ComboBox, only a warning is logged.
            DbMCControl dc = GetDbMCControlByKey(DataSourceFactory.MCDbType.Local, "[Pmt_Alarm].[Alarm_PLC]").FirstOrDefault();
            if (dc == null || !(dc.BaseControl is ComboBox))
            {
                LoggingService<InitFormAction>.Warn("报警参数-窗体初始化-界面中缺少报警PLC组合框控件...");
                return;
            }
            // Each item shows the key as its display name and uses the same key as its value.
            DataTable dtb = new DataTable();
            dtb.Columns.Add("ItemName", typeof(string));
            dtb.Columns.Add("ItemValue", typeof(string));
            // The placeholder row comes first. SelectAction treats this value as "no PLC filter".
            DataRow drdef = dtb.NewRow();
            drdef["ItemName"] = LanguageHelper.PleaseSelect;
            drdef["ItemValue"] = LanguageHelper.PleaseSelect;
            dtb.Rows.Add(drdef);
            foreach (string key in Zenrolor.Equips.Factory.Instance.AllEquips.Keys)
            {
                DataRow dr = dtb.NewRow();
                dr["ItemName"] = key;
                dr["ItemValue"] = key;
                dtb.Rows.Add(dr);
            }
            dc.BaseControl.BindDataSource = dtb;
        }
    }
}
