/*
 * Holds process-wide state for chemical weighing in a lazily created PublicVar singleton. That
 * state includes mutable runtime flags and lists that other code reads and writes directly, plus
 * ListenServerIP, Port and RecipeExportPath, which are fixed when the singleton is built. The many
 * configuration-backed properties store nothing here: each get calls
 * RunSchema.Instance.GetConfigValue with a key and a default, so the result is whatever the run
 * schema reports at that moment. Global itself and ProtocalHeader only serve as containers.
 */
using System;
using System.Collections.Generic;
using Zenrolor.Action.Base;
using Zenrolor.Controls.Base;
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Basic;

namespace Zenrolor.Action.ChemicalWeighing
{
    public class Global
    {
        public Global()
        {

        }
        public class ProtocalHeader
        {
            public ProtocalHeader()
            {

            }
        }

        /// <summary>
        /// 全局变量
        /// </summary>
        public class PublicVar
        {
            /// <summary>
            /// Backing field for Instance; it stays null until the first Instance access.
            /// </summary>
            private static PublicVar instance;

            /// <summary>
            /// Creates the instance on first access and returns that same object on every later
            /// access; the private constructor leaves this as the only way to get one.
            /// </summary>
            public static PublicVar Instance
            {
                get
                {
                    if (instance == null)
                    {
                        instance = new PublicVar();
                    }
                    return instance;
                }
            }
            /// <summary>
            /// 化工配料自动化PLC的连接状态
            /// </summary>
            private bool _chemicalWeighingPlcOnlineFlag = false;
            /// <summary>
            /// Backing field for LocalPlanIsRefresh; it starts false and changes only through that
            /// property's setter.
            /// </summary>
            private bool _localPlanIsRefresh = false;

            /// <summary>
            /// 用于记录该车次已经标记了实际称量值的物料ID
            /// </summary>
            private List<string> _lstRubCtrl = new List<string>();
            /// <summary>
            /// 通讯服务端IP地址
            /// </summary>
            public readonly string ListenServerIP = Zenrolor.Basic.AppConfigHelper.GetAppSettingValue("ListenServerIP", "127.0.0.1");
            /// <summary>
            /// 通讯服务端端口号
            /// </summary>
            public readonly int Port = Zenrolor.Basic.AppConfigHelper.GetAppSettingValue("Port", 6666);
            /// <summary>
            /// 数据库登录用户
            /// </summary>
            public readonly string LoginGUID = "CD72C0AB64BB4F81824C22A4A4BED295";

            /// <summary>
            /// 配方的PLC导出数据路径
            /// </summary>
            public readonly string RecipeExportPath = System.IO.Path.Combine(ICSharpCode.Core.FileUtility.ApplicationRootPath, "Data", "RecipeDataExport");

            /// <summary>
            /// This alarm text list and the flash flags and counter below are plain public fields
            /// on the shared instance, so every caller reads and writes the same objects, starting
            /// from these initial values.
            /// </summary>
            public List<string> AlarmStrList = new List<string>();
            public bool isFlashFlag = false;
            public bool isFlashFlagExtend = false;
            public int alarmNumCount = 0;

            /// <summary>
            /// Plain public fields with defaults of 0 and 10, so any caller can change them at run
            /// time.
            /// </summary>
            public int ScanCodeStrStart = 0;
            public int ScanCodeStrEnd = 10;

            /// <summary>
            /// Starts false and is changed only by whichever caller assigns it.
            /// </summary>
            public bool ManualWeightFlag = false;

            private PublicVar()
            {
            }

            /// <summary>
            /// W工控机 + C上位机
            /// </summary>
            public BaseAction.NetTypes NetType
            {
                get
                {
                    // A setting of 0, or a missing setting, gives Client; any other value, such as
                    // 1 or -1, gives Server.
                    int configValue = RunSchema.Instance.GetConfigValue("NetType", 0);
                    if (configValue == 0)
                    {
                        return BaseAction.NetTypes.Client;
                    }
                    return BaseAction.NetTypes.Server;
                }
            }
            /// <summary>
            /// 模式：
            /// 0、无限制，即按PLC逻辑状态
            /// 1、上位机、大秤满足 正配状态
            /// 2、上位机、PLC、大秤满足 正配状态
            /// 3、上位机、桥称满足 正配状态
            /// 4、PLC、桥称满足 正配状态
            /// 5、上位机、PLC满足 正配状态
            /// 6、上位机满足 正配状态
            /// 7、上位机、生产允许满足 正配状态
            /// 8、上位机、生产允许、PLC满足 正配状态
            /// 9、上位机、生产允许、大秤满足 正配状态
            /// </summary>
            public int CheckConnectMode
            {
                get
                {
                    // Returns the raw mode number with 1 as the default; nothing here checks that
                    // it lies in the documented 0 to 9 range.
                    int configValue = RunSchema.Instance.GetConfigValue("CheckConnectMode", 1);
                    return configValue;
                }
            }

            /// <summary>
            /// Public mutable field that starts at 0; nothing in this class updates it.
            /// </summary>
            public int globalShiftID = 0;

            /// <summary>
            /// 数据库服务IP
            /// </summary>
            public string NetDbServerIP
            {
                get
                {
                    // Returns an empty string when NetDbServerIP is not configured.
                    string configValue = RunSchema.Instance.GetConfigValue("NetDbServerIP", string.Empty);
                    return configValue;
                }
            }

            /// <summary>
            /// 密炼机设备唯一编号
            /// </summary>
            public string EquipCode
            {
                get
                {
                    string configValue = RunSchema.Instance.GetConfigValue("EquipCode", "01001");
                    return configValue;
                }
            }

            /// <summary>
            /// 是否本地模拟
            /// </summary>
            public bool IsLocalTest
            {
                get
                {
                    // Defaults to false, so local test mode is off unless configured.
                    return RunSchema.Instance.GetConfigValue("IsLocalTest", false);
                }
            }
            /// <summary>
            /// 成功读取PLC的最大次数
            /// </summary>
            public int MaxReadPlcCount
            {
                get
                {
                    // Defaults to 10 when MaxReadPlcCount is not configured.
                    return RunSchema.Instance.GetConfigValue("MaxReadPlcCount", 10);
                }
            }
            /// <summary>
            /// 清除请求的休眠时间（请求模式为计时器清除或者定时清除时有效）
            /// </summary>
            public int ClearRequestSleep
            {
                get
                {
                    // Defaults to 0 when ClearRequestSleep is not configured.
                    return Zenrolor.Basic.RunSchema.Instance.GetConfigValue("ClearRequestSleep", 0);
                }
            }
            /// <summary>
            /// 消息弹出方式 0，关闭，1主线程，2子线程
            /// </summary>
            public int MessageDialogMode
            {
                get
                {
                    // The default of 0 corresponds to the closed mode in the listed values.
                    return Zenrolor.Basic.RunSchema.Instance.GetConfigValue("MessageDialogMode", 0);
                }
            }
            /// <summary>
            /// 计划执行方式
            /// </summary>
            public int PlanExecuteType
            {
                get
                {
                    // Defaults to 0; the meaning of each number is left to the code that reads it.
                    return Zenrolor.Basic.RunSchema.Instance.GetConfigValue("PlanExecuteType", 0);
                }
            }
            /// <summary>
            /// 自动切换班次
            /// </summary>
            public bool IsForceShift
            {
                get
                {
                    // Defaults to false, so shifts are not forced unless configured.
                    return Zenrolor.Basic.RunSchema.Instance.GetConfigValue("IsForceShift", false);
                }
            }
            /// <summary>
            /// 密炼曲线数据存SQLSERVER
            /// </summary>
            public bool IsSaveMixCurveDataToMsSQL
            {
                get
                {
                    // The SQL Server switches default to true and the InfluxDB switches below
                    // default to false, so with no configuration only the SQL Server switches are
                    // on.
                    return Zenrolor.Basic.RunSchema.Instance.GetConfigValue("IsSaveMixCurveDataToMsSQL", true);
                }
            }
            /// <summary>
            /// 压延曲线数据存SQLSERVER
            /// </summary>
            public bool IsSaveMillCurveDataToMsSQL
            {
                get
                {
                    return Zenrolor.Basic.RunSchema.Instance.GetConfigValue("IsSaveMillCurveDataToMsSQL", true);
                }
            }
            /// <summary>
            /// 密炼曲线数据存InfluxDB
            /// </summary>
            public bool IsSaveMixCurveDataToInfluxDb
            {
                get
                {
                    return Zenrolor.Basic.RunSchema.Instance.GetConfigValue("IsSaveMixCurveDataToInfluxDb", false);
                }
            }
            /// <summary>
            /// 压延曲线数据存InfluxDb
            /// </summary>
            public bool IsSaveMillCurveDataToInfluxDb
            {
                get
                {
                    return Zenrolor.Basic.RunSchema.Instance.GetConfigValue("IsSaveMillCurveDataToInfluxDb", false);
                }
            }
            /// <summary>
            /// 保存配方的历史版本数量
            /// </summary>
            public int SaveRecipeVersionMaxCount
            {
                get
                {
                    // Defaults to 5 versions when not configured.
                    return Zenrolor.Basic.RunSchema.Instance.GetConfigValue("SaveRecipeVersionMaxCount", 5);
                }
            }
            /// <summary>
            /// 默认的数值绘制精度
            /// </summary>
            public int DefaultPrecision
            {
                get
                {

                    // Defaults to 3 when DefaultPrecision is not configured.
                    return Zenrolor.Basic.RunSchema.Instance.GetConfigValue("DefaultPrecision", 3);
                }
            }

            /// <summary>
            /// 下发模式
            /// </summary>
            public int PlcDownloadMode
            {
                get
                {
                    // Defaults to 0 when PlcDownloadMode is not configured.
                    return Zenrolor.Basic.RunSchema.Instance.GetConfigValue("PlcDownloadMode", 0);
                }
            }

            /// <summary>
            /// Plain get and set over _localPlanIsRefresh; setting it triggers nothing else.
            /// </summary>
            public Boolean LocalPlanIsRefresh
            {
                get
                {
                    return _localPlanIsRefresh;
                }
                set
                {
                    _localPlanIsRefresh = value;
                }
            }
            
            /// <summary>
            /// 项目类名
            /// </summary>
            public string ProjectWizardName { get; set; }

            /// <summary>
            /// Public list shared through the singleton; it starts empty and callers replace or
            /// modify it directly.
            /// </summary>
            public List<Pmt_weigh> currentListPmt_weigh = new List<Pmt_weigh>();
            /// <summary>
            /// Starts false through the backing field; the setter only stores the value and raises
            /// no notification.
            /// </summary>
            public bool ChemicalWeighingPlcOnlineFlag
            {
                get
                {
                    return this._chemicalWeighingPlcOnlineFlag;
                }
                set
                {
                    this._chemicalWeighingPlcOnlineFlag = value;
                }
            }
        }
    }
}
