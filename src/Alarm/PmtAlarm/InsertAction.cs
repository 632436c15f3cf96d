/*
 * Adds one alarm parameter record. On OK, the values from FrmInsert are inserted into Pmt_Alarm
 * with equipment code "01" and PLC type 4. The alarm cache is then cleared and the grid is
 * reloaded from its own query. If the dialog is cancelled, nothing happens.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Linq;
using ICSharpCode.Core;
using Zenrolor.Action.Base;
using Zenrolor.Action.ChemicalWeighing.Cache;
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;
using Zenrolor.Controls.Default;

namespace Zenrolor.Action.ChemicalWeighing.Alarm.PmtAlarm
{
    /// <summary>
    /// 报警参数-添加.
    /// </summary>
    public class InsertAction : ChemicalWeighingAction, IAction
    {
        /// <summary>
        /// 报警参数-添加.
        /// </summary>
        /// <param name="runtime">参数.</param>
        public void Run(RuntimeParameter runtime)
        {
            this.RunIni(runtime);
            LoggingService<InsertAction>.Debug("报警参数-添加...");
            FrmInsert frm = new FrmInsert();
            DialogResult dlgr = frm.ShowDialog();
            if (dlgr == DialogResult.OK)
            {
                string AlarmPLC = frm.AlarmPLC;
                string AlarmBlock = frm.AlarmBlock;
                // Word address and bit come from the form as integers. The other fields are
                // strings.
                int AlarmAddress = frm.AlarmAddress;
                int AlarmBit = frm.AlarmBit;
                string AlarmName = frm.AlarmName;
                string AlarmPosition = frm.AlarmPosition;

                // Alarm_Word takes @AlarmAddress, Alarm_Cn_Info takes @AlarmName and
                // Alarm_Other_Info takes @AlarmPosition, the same mapping the import uses.
                string sql = @"insert into Pmt_Alarm(Equip_Code, Alarm_PLC, Alarm_Block, Alarm_Word, Alarm_Bit, Alarm_Cn_Info, Alarm_Other_Info, Plc_Type)
                                  values (@EquipCode, @AlarmPLC, @AlarmBlock, @AlarmAddress, @AlarmBit, @AlarmName, @AlarmPosition,  @PlcType)";
                DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Local);
                dbHelper.ClearParameter();
                dbHelper.CommandText = sql;
                dbHelper.CommandType = CommandType.Text;
                dbHelper.AddParameter("@EquipCode", "01");
                dbHelper.AddParameter("@AlarmPLC", AlarmPLC);
                dbHelper.AddParameter("@AlarmBlock", AlarmBlock);
                dbHelper.AddParameter("@AlarmAddress", AlarmAddress);
                dbHelper.AddParameter("@AlarmBit", AlarmBit);
                dbHelper.AddParameter("@AlarmName", AlarmName);
                dbHelper.AddParameter("@AlarmPosition", AlarmPosition);
                dbHelper.AddParameter("@PlcType", 4);
                dbHelper.ExecuteNonQuery();

                // The alarm cache is cleared after the insert has run.
                CacheHelper.ClearAlarmInfo();
                
                // If the "Pmt_Alarm" grid is missing or is not a DataGridView, the row stays
                // saved, but the action warns and sets IsReturn to false without refreshing.
                DbMCControl dc = GetDbMCControlByKey(DataSourceFactory.MCDbType.Local, "Pmt_Alarm").FirstOrDefault();
                if (dc == null || !(dc.BaseControl is DataGridView))
                {
                    LoggingService<InsertAction>.Warn("报警参数-添加-缺少报警参数DataGridView控件...");
                    runtime.IsReturn = false;
                    return;
                }
                // Reruns the grid's ActionDataSource query so the new row appears.
                DataTable dat = dbHelper.GetDataTableBySql(dc.BaseControl.ActionDataSource);
                dc.BaseControl.BindDataSource = dat;
            }
        }
    }
}
