/*
 * Prepares the shift plan form. It clears the shared PlanHelper.IsInit flag, finds the local grid
 * bound to Base_PlanInfo, styles the grid and hooks its events, then sets IsInit back to true.
 * Other plan actions, such as changing a plan count, read that flag and refuse to work while it is
 * false, so a missing grid leaves them blocked.
 */
using ICSharpCode.Core;
using Zenrolor.Action.Base;
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Basic;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Zenrolor.Action.ChemicalWeighing.Product.PptPlan
{
    /// <summary>
    /// 当班计划 - 窗体初始化
    /// </summary>
    public class InitFormAction : ChemicalWeighingAction, IAction
    {
        // 是否首次运行
        public static bool IsFirstRun = true;
        //运行时环境变量
        private RuntimeParameter _runtime = null;
        // 计划列表控件
        private DbMCControl _clientGridControl = null;

        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="runtime">运行时环境变量</param>
        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            // IsFirstRun is static, so this debug line is written only on the first Run in the
            // whole process, not once per instance.
            if (IsFirstRun)
            {
                IsFirstRun = false;
                LoggingService<InitFormAction>.Debug("当班计划-窗体初始化业务...");
            }

            //默认初始化为false
            PlanHelper.IsInit = false;            

            // FirstOrDefault takes the first matching control. If there is no grid, the method
            // returns early and IsInit stays false.
            DbMCControl clientGridControl = GetDbMCControlByKey(Zenrolor.Basic.DataSourceFactory.MCDbType.Local, "Base_PlanInfo").FirstOrDefault();
            if (clientGridControl == null)
            {
                LoggingService<InitFormAction>.Error("{当班计划-窗体加载} 缺少计划列表网格控件...");
                return;
            }

            _runtime = runtime;
            _clientGridControl = clientGridControl;

            //设置网格事件
            DataGridView dgv = _clientGridControl.BaseControl as DataGridView;
            // If BaseControl is not a DataGridView, the cast gives null and InitGridViewEvent
            // skips all setup.
            InitGridViewEvent(dgv);

            //初始化网格数据
            InitData();
            //当初始化完成时，允许修改单元格颜色
            PlanHelper.IsInit = true;
        }

        /// <summary>
        /// 初始化网格事件
        /// </summary>
        /// <param name="dgv">网格</param>
        private void InitGridViewEvent(DataGridView dgv)
        {
            if (dgv != null)
            {
                //设置网格样式
                PlanHelper.SetDataGridViewStyle(dgv);

                //双击单元格时，取消任何行被选中状态
                dgv.CellDoubleClick += (sender, e) =>
                {
                    // Clears every row's selection so that a double click leaves no row selected.
                    // Actions that need exactly one selected row will then reject the click.
                    if (dgv.Rows != null && dgv.Rows.Count > 0)
                    {
                        foreach (DataGridViewRow dgvr in dgv.Rows)
                        {
                            dgvr.Selected = false;
                        }
                    }
                };

                //窗体可见性改变事件
                dgv.VisibleChanged += (sender, e) =>
                {
                    //设置背景颜色
                    PlanHelper.SetBackColor(dgv);
                };
            }
        }       

        private void Cms_Click(object sender, EventArgs e)
        {
        }

     
        /// <summary>
        /// 初始化网格数据
        /// </summary>
        private void InitData()
        {            
            if (PlanHelper.PlanLog != null)
            {
            }
        }
    }
}
