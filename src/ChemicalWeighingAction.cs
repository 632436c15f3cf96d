/*
 * Provides the chemical weighing screen's action base: one-time process setup on the first RunIni,
 * database logging tied to the current form and function, a background refresh of one configured
 * custom device, and typed get/set of values held by bound MC controls. Value access goes through
 * GetDbMCControlByKey on the local MC source and picks the first control whose DbOptionType is one
 * of the two save options. The typed GetValueByMCKey overloads all call the string overload and
 * return their default when parsing fails. SetBackColor is a static grid helper that does not
 * touch instance state.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.Core;
using Zenrolor.Action.Base;
using System.Windows.Forms;
using Zenrolor.Basic;
using Zenrolor.Controls.Base;
using Zenrolor.Equips;
using System.Threading;
using Zenrolor.Action.ChemicalWeighing.Entity;

namespace Zenrolor.Action.ChemicalWeighing
{
    /// <summary>
    /// ChemicalWeighingAction
    /// </summary>
    public class ChemicalWeighingAction : Zenrolor.Action.Base.DatabaseAction
    {

        /// <summary>
        /// 是否第一次运行
        /// </summary>
        static bool _isFirstRun = true;

        /// <summary>
        /// 当前机台号
        /// </summary>
        protected string CurrEquipCode
        {
            // Read through the PublicVar singleton, which asks the run schema for the EquipCode
            // setting on each access, with 01001 as the default.
            get { return Global.PublicVar.Instance.EquipCode; }
        }

        private void Ini(RuntimeParameter runtime)
        {
            // The flag is cleared only after the service has started, so if Start throws, the next
            // call repeats the whole setup.
            if (_isFirstRun)
            {
                Global.PublicVar.Instance.ProjectWizardName = runtime.ProjectWizardName;
                FinishBatch.FinishBatchService.Instance.Start();
                _isFirstRun = false;
            }
        }

        public void RunIni(RuntimeParameter runtime)
        {
            // Global setup runs before the base initialisation, so ProjectWizardName is already
            // set when base.RunIni executes.
            this.Ini(runtime);
            base.RunIni(runtime);
        }

        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="operateType">操作类型</param>
        /// <param name="caption">操作标题</param>
        /// <param name="content">操作内容</param>
        public void DBLog(string operateType, string caption, string content)
        {
            // The fifth argument is always empty here, and the form and function identity come
            // from this action's own properties.
            BaseDataHelper.DBLog(this.FormGUID, this.FormText, this.FunctionGUID, this.FunctionText, string.Empty, operateType, caption, content);
        }

        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="content">操作内容</param>
        public void DBLog(string content)
        {
            // Reuses the form text and function text as operation type and caption, so only the
            // content varies between calls.
            BaseDataHelper.DBLog(this.FormGUID, this.FormText, this.FunctionGUID, this.FunctionText, string.Empty, this.FormText, this.FunctionText, content);
        }

        public void RefreshCustomEquip()
        {
            try
            {
                // Only the queueing is guarded here; errors raised while ReadEquip runs on the
                // pool thread are caught inside ReadEquip.
                ThreadPool.QueueUserWorkItem(ReadEquip);
            }
            catch (Exception ex)
            {
                LoggingService<ChemicalWeighingAction>.Error("异步刷新自定义设备变量失败：" + ex.Message);
            }
        }

        private void ReadEquip(object stateInfo)
        {
            try
            {
                // The device name comes from the configuration key Customer.EquipName and defaults
                // to FeedingCustomer; a name not present in AllEquips is skipped without a log
                // entry.
                string auto_feed_name = this.GetConfigValue("Customer.EquipName", "FeedingCustomer");
                if (Factory.Instance.AllEquips.ContainsKey(auto_feed_name))
                {
                    Factory.Instance.AllEquips[auto_feed_name].Read();
                }
            }
            catch (Exception ex)
            {
                LoggingService<ChemicalWeighingAction>.Error("刷新自定义设备变量失败：" + ex.Message);
            }
        }

        /// <summary>
        /// 根据McName获取MCValue
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public string GetValueByMCKey(string key, string defaultValue)
        {
            DbMCControl control = null;
            // Several controls can share one key; only the first one in list order with the 保存 or
            // 保存并提交 option is used.
            List<DbMCControl> controlList = this.GetDbMCControlByKey(DataSourceFactory.MCDbType.Local, key);
            foreach (DbMCControl i in controlList)
            {
                if (i.BaseControl.DbOptionType == DbOptionTypes.保存 || i.BaseControl.DbOptionType == DbOptionTypes.保存并提交)
                {
                    control = i;
                    break;
                }
            }
            if (control != null)
            {
                // A checkbox maps to "1" or "0" from its Checked state and ignores MCValue, which
                // lets the int overload parse it.
                if (control.BaseControl is System.Windows.Forms.CheckBox)
                {
                    if ((control.BaseControl as System.Windows.Forms.CheckBox).Checked)
                    {
                        return "1";
                    }
                    else
                    {
                        return "0";
                    }
                }
                // A found control whose MCValue is null falls through to defaultValue, the same as
                // when no matching control exists.
                object o = control.BaseControl.MCValue;
                if (o != null)
                {
                    return o.ToString();
                }
            }
            return defaultValue;
        }
        /// <summary>
        /// 根据McName获取MCValue
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public int GetValueByMCKey(string key, int defaultValue)
        {
            int result = defaultValue;
            // The empty inner default makes TryParse fail, so a missing control yields
            // defaultValue; "12" returns 12, while "12.5" fails int parsing and also returns
            // defaultValue.
            string strValue = this.GetValueByMCKey(key, string.Empty);
            if (int.TryParse(strValue, out result))
            {
                return result;
            }
            return defaultValue;
        }
        /// <summary>
        /// 根据McName获取MCValue
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public float GetValueByMCKey(string key, float defaultValue)
        {
            float result = defaultValue;
            string strValue = this.GetValueByMCKey(key, string.Empty);
            // Parsing uses the current culture, so the same text, such as "1,5", can parse
            // differently on machines with different regional settings.
            if (float.TryParse(strValue, out result))
            {
                return result;
            }
            return defaultValue;
        }
        /// <summary>
        /// 根据McName获取MCValue
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public decimal GetValueByMCKey(string key, decimal defaultValue)
        {
            decimal result = defaultValue;
            string strValue = this.GetValueByMCKey(key, string.Empty);
            if (decimal.TryParse(strValue, out result))
            {
                return result;
            }
            return defaultValue;
        }
        /// <summary>
        /// 根据McName获取MCValue
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public DateTime GetValueByMCKey(string key, DateTime defaultValue)
        {
            DateTime result = defaultValue;
            string strValue = this.GetValueByMCKey(key, string.Empty);
            // DateTime.TryParse also follows the current culture's date format.
            if (DateTime.TryParse(strValue, out result))
            {
                return result;
            }
            return defaultValue;
        }

        /// <summary>
        /// 设置MCValue
        /// </summary>
        /// <param name="key"></param>
        public void SetValueByMCKey(string key, object value)
        {
            DbMCControl control = null;
            // Uses the same selection rule as the string getter, so a get and a set with one key
            // touch the same control; when no save-type control exists, the value is dropped
            // without notice.
            List<DbMCControl> controlList = this.GetDbMCControlByKey(DataSourceFactory.MCDbType.Local, key);
            foreach (DbMCControl c in controlList)
            {
                if (c.BaseControl.DbOptionType == DbOptionTypes.保存 || c.BaseControl.DbOptionType == DbOptionTypes.保存并提交)
                {
                    control = c;
                    break;
                }
            }
            if (control != null)
            {
                control.BaseControl.MCValue = value;
            }
        }

        /// <summary>
        /// 根据GridViewRow 某字段的值设置不同的背景色
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="columnName"></param>
        /// <param name="filterValue"></param>
        /// <param name="c"></param>
        public static void SetBackColor(System.Windows.Forms.DataGridView grid, string columnName, object filterValue, System.Drawing.Color c)
        {
            lock (string.Empty)
            {
                try
                {
                    // A null grid is only logged as a warning and returns before any row is
                    // touched.
                    if (grid == null)
                    {
                        LoggingService.Warn("设置GridViewRow背景色失败：网格控件为null");
                        return;
                    }
                    foreach (System.Windows.Forms.DataGridViewRow dr in grid.Rows)
                    {
                        // Object.Equals compares both value and type, so a boxed int filter never
                        // matches a cell holding a long or a string of the same digits. A null
                        // filterValue or an unknown columnName throws; the catch logs it, and rows
                        // colored before the throw keep their new color.
                        if (filterValue.Equals(dr.Cells[columnName].Value))
                        {
                            // Rows that do not match keep their current color; nothing is reset.
                            dr.DefaultCellStyle.BackColor = c;
                        }
                    }
                }
                catch (Exception ex)
                {
                    LoggingService<ChemicalWeighingAction>.Error("设置GridViewRow背景色失败：" + ex.Message);
                }
            }
        }
    }
}
