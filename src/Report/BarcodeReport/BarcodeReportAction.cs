/*
 * Runs the barcode scan log report query. It reads the start and end date and time from the form's
 * query controls, appends them as Scan_Time bounds to a SELECT over LR_BarcodeLog, and binds the
 * resulting table to the grid control keyed LR_BarcodeLog. The SQL adds a state column that reads
 * 通过 when Scan_State is '1' and 不通过 otherwise. If either pair of bounds is missing, the method
 * logs and returns without querying.
 */
using ICSharpCode.Core;
using Zenrolor.Action.Base;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;
using Zenrolor.Controls.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Zenrolor.Action.ChemicalWeighing.Report.BarcodeReport
{
    /// <summary>
    /// 条码扫描信息报表-查询
    /// </summary>
    class SelectBarcodeAction : ChemicalWeighingAction, IAction
    {
        /// <summary>
        /// Date and time parts are held in separate controls and combined into one 'yyyy-MM-dd
        /// HH:mm:ss' literal for each bound.
        /// </summary>
        private IBaseControl _startdate = null; // 开始日期. 
        private IBaseControl _enddate = null; // 结束日期. 
        private IBaseControl _starttime = null; // 开始时间. 
        private IBaseControl _endtime = null; // 结束时间. 

        private DbMCControl _clientDGV = null;
        private RuntimeParameter _runtime;

        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            _runtime = runtime;

            LoggingService<SelectBarcodeAction>.Debug("条码扫描信息报表-查询..");



            //查询条码扫描记录
            DbHelper dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.LocalDb);
            dbHelper.ClearParameter();
            // WHERE 1=1 lets every later condition start with And, whichever ones are added.
            StringBuilder strSql = new StringBuilder("SELECT *, CASE Scan_State WHEN '1' THEN '通过' ELSE '不通过' END AS 'state' FROM LR_BarcodeLog WHERE 1=1 ");

            List<DbMCControl> allDbMCControls = GetAllDbMCControlsByOption(DbOptionTypes.Query);

            // Keys are compared lower-cased, so StartDate or STARTDATE also match, and the first
            // match wins.
            _startdate = (from t in allDbMCControls
                          where t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "startdate"
                          select t).FirstOrDefault()?.BaseControl;
            _starttime = (from t in allDbMCControls
                          where t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "starttime"
                          select t).FirstOrDefault()?.BaseControl;

            if (_startdate != null && _starttime != null)
            {
                // Takes the date part from the date control and the time part from the time
                // control, then joins them with a space into a quoted literal that is compared
                // with Scan_Time.
                strSql.AppendLine("And Scan_Time >= '" + Convert.ToDateTime(_startdate.MCValue).ToString("yyyy-MM-dd") + " " +
                Convert.ToDateTime(_starttime.MCValue).ToString("HH:mm:ss") + "' ");
            }
            else
            {
                LoggingService<SelectBarcodeAction>.Debug("{条码扫描信息报表} 缺少key值为startdate或者starttime的时间查询条件...");
                return;
            }

            _enddate = (from t in allDbMCControls
                        where t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "enddate"
                        select t).FirstOrDefault()?.BaseControl;
            _endtime = (from t in allDbMCControls
                        where t.BaseControl.MCKey != null && t.BaseControl.MCKey.ToLower() == "endtime"
                        select t).FirstOrDefault()?.BaseControl;

            if (_enddate != null && _endtime != null)
            {
                strSql.AppendLine("And Scan_Time <= '" + Convert.ToDateTime(_enddate.MCValue).ToString("yyyy-MM-dd") + " " +
                    Convert.ToDateTime(_endtime.MCValue).ToString("HH:mm:ss") + "' ");
            }
            else
            {
                LoggingService<SelectBarcodeAction>.Debug("{条码扫描信息报表} 缺少key值为enddate或者enddate的时间查询条件...");
                return;
            }

            dbHelper.CommandText = strSql.ToString();
            dbHelper.CommandType = CommandType.Text;


            DataTable dt = dbHelper.ToDataTable();

            _clientDGV = base.GetDbMCControlByKey(DataSourceFactory.MCDbType.LocalDb, "LR_BarcodeLog").FirstOrDefault();
            // A missing grid, or one whose control is not a DataGridView, sets IsReturn false
            // instead of binding, after the query has already run.
            if (_clientDGV == null || !(_clientDGV.BaseControl is DataGridView))
            {
                LoggingService<SelectBarcodeAction>.Warn("{条码扫描信息报表-查询} 缺少DataGridView控件...");
                runtime.IsReturn = false;
            }
            else
            {
                // Clears the previous binding before the new table is assigned.
                _clientDGV.BaseControl.BindDataSource = null;
                _clientDGV.BaseControl.BindDataSource = dt;
            }


        }
    }
}
