/*
 * Singleton service that attaches ReadData to the equipment Factory's read-data event and detaches
 * it again. On each event it runs alarm saving, the plan download, FinishBatchHelper.SaveGHData
 * and the shift check, in that order. runState keeps Start and Stop from attaching or detaching
 * twice.
 */
using ICSharpCode.Core;
using Zenrolor.Action.ChemicalWeighing.ChemicalWeighingPlc;
using Zenrolor.Action.ChemicalWeighing.FinishBatch.SaveHelper;
using Zenrolor.Equips;

namespace Zenrolor.Action.ChemicalWeighing.FinishBatch
{
    /// <summary>
    /// 数据存盘服务
    /// </summary>
    public class FinishBatchService
    {
        #region 变量

        private static FinishBatchService _instance = null;
        /// <summary>
        /// Set only after the handler has been attached, so a Start that threw can be called again;
        /// it is checked before the lock is taken.
        /// </summary>
        private bool runState = false;

        private FinishBatchService()
        {
        }

        /// <summary>
        /// 创建实例
        /// </summary>
        /// <value>The instance.</value>
        public static FinishBatchService Instance
        {
            get
            {
                // Every lock in this class is taken on the interned string.Empty instance, so
                // instance creation, Start, Stop and each ReadData run exclude one another.
                lock (string.Empty)
                {
                    if (_instance == null)
                    {
                        _instance = new FinishBatchService();
                    }

                    return _instance;
                }
            }
        }

        #endregion



        #region 方法

        /// <summary>
        /// 开启业务
        /// </summary>
        public void Start()
        {
            try
            {
                if (runState) return;

                lock (string.Empty)
                {
                    //添加Plc数据的反馈接收和存盘事件
                    Factory.Instance.SetMinHZReadDataEvent(new ReadDataHandler(ReadData));
                    runState = true;
                }
            }
            catch (System.Exception e)
            {
                LoggingService<FinishBatchService>.Error("自动更新计划状态服务异常：" + e.Message, e);
            }
        }

        /// <summary>
        /// 关闭业务
        /// </summary>
        public void Stop()
        {
            try
            {
                if (!runState) return;
                lock (string.Empty)
                {
                    LoggingService<FinishBatchService>.Debug("开始停止生产数据存盘服务...");
                    Factory.Instance.ClearMinHZReadDataEvent(new ReadDataHandler(ReadData));
                    LoggingService<FinishBatchService>.Debug("停止生产数据存盘服务完毕!");
                    runState = false;
                }
            }
            catch (System.Exception e)
            {
                LoggingService<FinishBatchService>.Error("停止生产数据存盘业务服务异常：" + e.Message, e);
            }
        }

        #endregion

        #region 操作接口和调用的实现方法

        void ReadData(object sender, ReadEventArgs e)
        {
            try
            {
                 lock (string.Empty)
                 {
                     // An exception that reaches this method from any step skips the remaining
                     // steps of that run and is logged below; the next event starts again from the
                     // alarm save.
                     AlarmSaveHelper.Save();

                    #region 高混

                    PlcPlanHelper.GHDownloadPlanData();
                    FinishBatchHelper.SaveGHData();
                    //换班
                    PlcPlanHelper.shiftIDAutoChange();

                    #endregion

                 }
            }
            catch (System.Exception exp)
            {
                LoggingService<FinishBatchService>.Error(exp.Message, exp);
            }
            finally
            {
            }
        }

        #endregion
    }
}
