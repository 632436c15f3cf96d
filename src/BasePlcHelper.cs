/*
 * Wraps the equipment layer of Zenrolor.Equips.Factory for the chemical weighing module behind one
 * lazily created shared instance. That instance also carries named DataKeyValue handles for
 * status, handshake, plan, recipe and result signals. Reads pass straight through to the factory.
 * Every write overload ends in either PlcVarWrite, which assigns a matched data entry's Value, or
 * PlcWrite, which finds the entry across all equipment, computes its address and writes words,
 * using a read-modify-write for bit fields. Typed overloads first turn ints, bools, floats and
 * strings into word arrays in the brand's word order, while DataWrite records values into an
 * exchange database table instead of the device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.IO.Ports;
using System.Data;
using System.Text.RegularExpressions;
using System.Diagnostics;

using ICSharpCode.Core;

using Zenrolor.Codd;
using Zenrolor.Codd.Session;
using Zenrolor.Basic;
using Zenrolor.Controls.Default;
using Zenrolor.Gui;
using Zenrolor.PlugIn;
using Zenrolor.Action.Base;
using Zenrolor.Equips;
using Zenrolor.Action.ChemicalWeighing.Entity;
namespace Zenrolor.Action.ChemicalWeighing
{
    public class BasePlcHelper
    {
        /// <summary>
        /// Backing field for the shared instance; it stays null until Instance is first read.
        /// </summary>
        static BasePlcHelper _this;
        public static BasePlcHelper Instance
        {
            get
            {
                // The instance is created on first access through the private constructor, and
                // later reads return the same object, so all callers share the DataKeyValue fields
                // below.
                if (_this == null)
                    _this = new BasePlcHelper();
                return _this;
            }
        }
        public int MinPlanNum = 3;

        /// <summary>
        /// Each handle is built from a key string. GetDataKeyValue finds these public fields by the
        /// handle's FieldKey, the write and read helpers use its EquipKey and EquipData, and
        /// DataWrite uses its Name and EquipRunName.
        /// </summary>
        public DataKeyValue ChemicalWeighing_PC_Online = new DataKeyValue("PC_Online");
        public DataKeyValue ChemicalWeighing_PLC_Online_Flag = new DataKeyValue("PLC_Online_Flag");
        public DataKeyValue ChemicalWeighing_Scheduled_Num = new DataKeyValue("Scheduled_Num");
        public DataKeyValue ChemicalWeighing_PLC_LoadingStatus = new DataKeyValue("PLC_LoadingStatus");
        public DataKeyValue ChemicalWeighing_PC_LoadingStatus = new DataKeyValue("PC_LoadingStatus");
        public DataKeyValue DwSpeed = new DataKeyValue("DwSpeed");

        /// <summary>
        /// Signals are declared in groups of handshake, feedback and payload handles; the key is
        /// the string passed to the constructor, so renaming a member does not change the key it is
        /// created with.
        /// </summary>
        public DataKeyValue ChemicalWeighing_PLC_Plan_Status_ShakeHand = new DataKeyValue("PLC_Plan_Status_ShakeHand");
        public DataKeyValue ChemicalWeighing_PLC_Plan_Status_FeedBack = new DataKeyValue("PLC_Plan_Status_FeedBack");
        public DataKeyValue ChemicalWeighing_Plan_Serial = new DataKeyValue("Plan_Serial");
        public DataKeyValue ChemicalWeighing_Plan_Status = new DataKeyValue("Plan_Status");
        public DataKeyValue ChemicalWeighing_Plan_Number = new DataKeyValue("Plan_Number");
        public DataKeyValue ChemicalWeighing_Remain_Number = new DataKeyValue("Remain_Number");

        public DataKeyValue ChemicalWeighing_HMI_Request_Recipe_Name_ShakeHand = new DataKeyValue("HMI_Request_Recipe_Name_ShakeHand");
        public DataKeyValue ChemicalWeighing_HMI_Request_Recipe_Name_FeedBack = new DataKeyValue("HMI_Request_Recipe_Name_FeedBack");
        public DataKeyValue ChemicalWeighing_Sys_Machine = new DataKeyValue("Sys_Machine");
        public DataKeyValue ChemicalWeighing_Plan_Code = new DataKeyValue("Plan_Code");

        public DataKeyValue ChemicalWeighing_HMI_Confirm_Recipe_ShakeHand = new DataKeyValue("HMI_Confirm_Recipe_ShakeHand");
        public DataKeyValue ChemicalWeighing_HMI_Confirm_Recipe_FeedBack = new DataKeyValue("HMI_Confirm_Recipe_FeedBack");
        public DataKeyValue ChemicalWeighing_Sys_Machine1 = new DataKeyValue("Sys_Machine1");
        public DataKeyValue ChemicalWeighing_Plan_Code1 = new DataKeyValue("Plan_Code1");
        public DataKeyValue ChemicalWeighing_HMI_Plan_Num = new DataKeyValue("HMI_Plan_Num");

        public DataKeyValue ChemicalWeighing_HMI_Request_Recipe_Change_ShakeHand = new DataKeyValue("HMI_Request_Recipe_Change_ShakeHand");
        public DataKeyValue ChemicalWeighing_HMI_Request_Recipe_Change_FeedBack = new DataKeyValue("HMI_Request_Recipe_Change_FeedBack");
        public DataKeyValue ChemicalWeighing_HMI_Request_Recipe_Change_Command = new DataKeyValue("HMI_Request_Recipe_Change_Command");
        public DataKeyValue ChemicalWeighing_Sys_Machine2 = new DataKeyValue("Sys_Machine2");
        public DataKeyValue ChemicalWeighing_HMIChange_PlanId = new DataKeyValue("HMIChange_PlanId");
        public DataKeyValue ChemicalWeighing_HMIChange_PlanNum = new DataKeyValue("HMIChange_PlanNum");

        public DataKeyValue ChemicalWeighing_PLC_Request_Save_ShakeHand = new DataKeyValue("Plc_Request_Save_ShakeHand");
        public DataKeyValue ChemicalWeighing_PC_Request_Save_FeedBack = new DataKeyValue("PC_Request_Save_FeedBack");
        public DataKeyValue ChemicalWeighing_Report_Update_Block_BaseInf = new DataKeyValue("Report_Update_Block_BaseInf");
        public DataKeyValue ChemicalWeighing_Report_Update_Block_Material_Report = new DataKeyValue("Report_Update_Block_Material_Report");

        public DataKeyValue ChemicalWeighing_Plan_Status_Com_ShakeHand = new DataKeyValue("Plan_Status_Com_ShakeHand");
        public DataKeyValue ChemicalWeighing_Plan_Status_Com_FeedBack = new DataKeyValue("Plan_Status_Com_FeedBack");
        public DataKeyValue ChemicalWeighing_Hopper_No_103 = new DataKeyValue("Hopper_No_103");

        public DataKeyValue ChemicalWeighing_ScanCommand = new DataKeyValue("Command");

        public DataKeyValue ChemicalWeighing_Open_door_Command_ShakeHand = new DataKeyValue("Open_door_Command_ShakeHand");

        public DataKeyValue ChemicalWeighing_PLC_LoadingConfig = new DataKeyValue("PLC_LoadingConfig");
        public DataKeyValue ChemicalWeighing_PC_LoadingConfig = new DataKeyValue("PC_LoadingConfig");

        public List<DataKeyValue> dataKeyValues = new List<DataKeyValue>();

         public DataKeyValue GH_PC_ConfirmOnline = new DataKeyValue("Sign_Confirm_ConfirmOnline");
         public DataKeyValue GH_PC_ConfirmRemote = new DataKeyValue("Sign_Confirm_ConfirmRemote");
         public DataKeyValue GH_PC_ConfirmReady = new DataKeyValue("Sign_Confirm_ConfirmReady");
         public DataKeyValue GH_PC_ConfirmRun = new DataKeyValue("Sign_Confirm_ConfirmRun");
         public DataKeyValue GH_PC_ConfirmForc = new DataKeyValue("Sign_Confirm_ConfirmForc");

         /****************************接收HMI下达配料任务配方参数******************/
         public DataKeyValue ChemicalWeighing_PC_RecipeCode = new DataKeyValue("Recipe_Code");
         public DataKeyValue ChemicalWeighing_PC_RecipeName = new DataKeyValue("recipe_name");
         public DataKeyValue ChemicalWeighing_PC_SetCarNumber = new DataKeyValue("set_carnumber");
         public DataKeyValue ChemicalWeighing_PC_SetGeNumber = new DataKeyValue("set_genumber");
         public DataKeyValue ChemicalWeighing_PC_SetLineNumber = new DataKeyValue("set_linenumber");
         public DataKeyValue ChemicalWeighing_PC_Hlsd1 = new DataKeyValue("hlsd1");
         public DataKeyValue ChemicalWeighing_PC_Hlsd2 = new DataKeyValue("hlsd2");
         public DataKeyValue ChemicalWeighing_PC_Hlsd3 = new DataKeyValue("hlsd3");
         public DataKeyValue ChemicalWeighing_PC_Jlsj = new DataKeyValue("jl_sj");
         public DataKeyValue ChemicalWeighing_PC_Hlsj = new DataKeyValue("hl_sj");
         public DataKeyValue ChemicalWeighing_PC_VCCJl = new DataKeyValue("vcc_jl");
         public DataKeyValue ChemicalWeighing_PC_VCCJlWc = new DataKeyValue("vcc_jlwc");
         public DataKeyValue ChemicalWeighing_PC_GFAJl = new DataKeyValue("gfa_jl");
         public DataKeyValue ChemicalWeighing_PC_GFAJlWc = new DataKeyValue("gfa_jlwc");
         public DataKeyValue ChemicalWeighing_PC_SZJl = new DataKeyValue("sz_jl");
         public DataKeyValue ChemicalWeighing_PC_SZJlWc = new DataKeyValue("sz_jlwc");
         public DataKeyValue ChemicalWeighing_PC_VCC_2th = new DataKeyValue("vcc2th_jl");
         public DataKeyValue ChemicalWeighing_PC_GFA_2th = new DataKeyValue("GFA2th_jl");

         public DataKeyValue ChemicalWeighing_PC_RpFinished = new DataKeyValue("PlanDownLoad");
         public DataKeyValue ChemicalWeighing_PC_RecipeNum = new DataKeyValue("RecipeNum");
         public DataKeyValue ChemicalWeighing_PC_PlanNo = new DataKeyValue("PlanNo");
         public DataKeyValue ChemicalWeighing_PC_RpCancel = new DataKeyValue("RpCancel");

         public DataKeyValue TestWriteBool1 = new DataKeyValue("TestWriteBool1");
         public DataKeyValue TestWriteBool2 = new DataKeyValue("TestWriteBool2");

         public DataKeyValue GH_PC_ConfirmSDReady = new DataKeyValue("Sign_Confirm_ConfirmSDReady");

         /*****************配料结果**********************/
         public DataKeyValue GH_PC_SaveCode = new DataKeyValue("SaveCode");
         public DataKeyValue GH_PC_SaveFinishedNum = new DataKeyValue("SaveFinishedNum");
         public DataKeyValue GH_PC_SaveRow = new DataKeyValue("SaveRow");
         public DataKeyValue GH_PC_SaveCol = new DataKeyValue("SaveCol");
         public DataKeyValue GH_PC_SaveVCCSet = new DataKeyValue("SaveVCCSet");
         public DataKeyValue GH_PC_SaveVCCAct = new DataKeyValue("SaveVCCAct");
         public DataKeyValue GH_PC_SaveGFASet = new DataKeyValue("SaveGFASet");
         public DataKeyValue GH_PC_SaveGFAAct = new DataKeyValue("SaveGFAAct");
         public DataKeyValue GH_PC_Save3thSet = new DataKeyValue("Save3thSet");
         public DataKeyValue GH_PC_Save3thAct = new DataKeyValue("Save3thAct");
         public DataKeyValue GH_PC_SaveLevel = new DataKeyValue("SaveLevel");
         public DataKeyValue GH_PC_SaveFillTime = new DataKeyValue("SaveFillTime");
         public DataKeyValue GH_PC_SaveSpeed1 = new DataKeyValue("SaveSpeed1");
         public DataKeyValue GH_PC_SaveSpeed2 = new DataKeyValue("SaveSpeed2");
         public DataKeyValue GH_PC_SaveTime = new DataKeyValue("SaveTime");
         public DataKeyValue GH_PC_SavePlanId = new DataKeyValue("SavePlanId");
         public DataKeyValue GH_PC_SaveVCC2thSet = new DataKeyValue("SaveVCC2thSet");
         public DataKeyValue GH_PC_SaveVCC2thAct = new DataKeyValue("SaveVCC2thAct");
         public DataKeyValue GH_PC_SaveGFA2thSet = new DataKeyValue("SaveGFA2thSet");
         public DataKeyValue GH_PC_SaveGFA2thAct = new DataKeyValue("SaveGFA2thAct");
         public DataKeyValue ChemicalWeighing_PC_RpSaved = new DataKeyValue("RpSaved");
        /// <summary>
        /// Being private, this constructor runs only through Instance. Field initializers have
        /// already created every DataKeyValue field before this body runs.
        /// </summary>
        private BasePlcHelper()
        {
            // Scans public properties, not fields. Any property typed DataKeyValue is replaced by
            // a new DataKeyValue keyed by the property's own name, while the fields declared above
            // keep the keys given in their initializers.
            foreach (var item in this.GetType().GetProperties())
            {
                if (item.PropertyType == typeof(DataKeyValue))
                {
                    DataKeyValue dataKeyValue = new DataKeyValue(item.Name);
                    item.SetValue(this, dataKeyValue, null);
                }
            }
      
        }

        /// <summary>
        /// Finds a handle by key, comparing both sides after ToLower, so "plc_online_flag" and
        /// "PLC_ONLINE_FLAG" reach the same handle when its FieldKey is "PLC_Online_Flag".
        /// </summary>
        public DataKeyValue GetDataKeyValue(string key)
        {
            // GetFields returns only public fields here, so the private _this is never visited,
            // and the type check also passes over MinPlanNum and the dataKeyValues list. The first
            // matching field in reflection order wins, and a null key throws on ToLower.
            foreach (var item in this.GetType().GetFields())
            {
                if (item.FieldType == typeof(DataKeyValue))
                {
                    DataKeyValue dataKeyValue = (DataKeyValue)item.GetValue(this);
                    if (dataKeyValue.FieldKey.ToLower() == key.ToLower())
                    {
                        return dataKeyValue;
                    }
                }
            }
            // Reached when no DataKeyValue field has the key, so callers must handle a null
            // handle.
            return null;
        }
        /// <summary>
        /// Raw read by equipment data name; both the success flag and the values come straight from
        /// the factory.
        /// </summary>
        public bool PlcRead(string dataName, out int[] dataValue)
        {
            return Zenrolor.Equips.Factory.Instance.Read(dataName, out dataValue);
        }
        /// <summary>
        /// Reads len words starting at start in the named block of one equipment, returned as
        /// shorts.
        /// </summary>
        public bool PlcRead(string equipName, string block, int start, int len, out short[] dataValue)
        {
            return Zenrolor.Equips.Factory.Instance.Read(equipName, block, start, len, out dataValue);
        }

        /// <summary>
        /// Reads through the handle's EquipKey, the same key the write helpers compare with a data
        /// entry's KeyName.
        /// </summary>
        public bool PlcRead(DataKeyValue dataKey, out int[] dataValue)
        {
            return PlcRead(dataKey.EquipKey, out dataValue);
        }
        /// <summary>
        /// Reads by the run name registered in the software rather than by the PLC key.
        /// </summary>
        public bool PlcReadByRunName(string runName, out int[] dataValue)
        {
            return Zenrolor.Equips.Factory.Instance.ReadByRunName(runName, out dataValue);
        }
        /// <summary>
        /// Returns the factory's last stored value for the name, as an object here or as an int
        /// array with a success flag in the next overload.
        /// </summary>
        public object PlcLastValueRead(string dataName)
        {
            return Zenrolor.Equips.Factory.Instance.ReadLastValue(dataName);
        }
        public bool PlcLastValueRead(string dataName, out int[] dataValue)
        {
            return Zenrolor.Equips.Factory.Instance.ReadLastValue(dataName, out dataValue);
        }
        /// <summary>
        /// Sets the Value of the first writable data entry whose KeyName equals equipKey or whose
        /// non-empty RunName equals runName. It returns true on that first match, and false when
        /// nothing matches or an exception occurs.
        /// </summary>
        public bool PlcVarWrite(string equipKey, string runName, int shifting, object dataValue)
        {
            StringBuilder write = new StringBuilder();
            try
            {
                // The search goes equipment, then group, then data entry in the order the
                // factory's collections enumerate them, so when several entries share a key only
                // the first one reached receives the value.
                foreach (Zenrolor.Equips.BaseEquip item in Zenrolor.Equips.Factory.Instance.AllEquips.Values)
                {
                    foreach (Zenrolor.Equips.BaseInfo.Group group in item.Group.Values)
                    {
                        // 只采集 Write或者ReadWrite 的数据块
                        if (group.Access == FileAccess.Write || group.Access == FileAccess.ReadWrite)
                        {
                            // Groups whose Access is Read are never searched, so a read-only entry
                            // with the same key is left untouched.
                            foreach (Zenrolor.Equips.BaseInfo.Data data in group.Data.Values)
                            {
                                // 根据PLC的数据变量名称何运行软件里边注册的变量
                                if (data.KeyName == equipKey || (!string.IsNullOrEmpty(data.RunName) && data.RunName == runName))
                                {
                                    try
                                    {
                                        // The assignment hands the value to the equipment layer. A
                                        // failure there is reported as false at once, and no later
                                        // entry is tried.
                                        data.Value = dataValue;
                                        return true;
                                    }
                                    catch (Exception err)
                                    {
                                        // Only the message is logged here, without the exception
                                        // object.
                                        LoggingService.Error(err.Message);
                                        return false;
                                    }
                                    
                                }
                            }
                        }
                    }
                }
                // Reached only when no entry in any writable group matched.
                return false;
            }
            catch (Exception err)
            {
                LoggingService.Error("写入PLC变量值失败：" + err.Message, err);
                return false;
            }
            finally
            {
            }
        }


        public bool PlcVarWriteByDataKey(string equipKey, int shifting, object dataValue)
        {
            // With an empty run name only the KeyName comparison can match, because the RunName
            // test needs a non-empty RunName.
            return PlcVarWrite(equipKey, string.Empty, shifting, dataValue);
        }
        public bool PlcVarWriteByDataKey(DataKeyValue dataKey, int shifting, object dataValue)
        {
            return PlcVarWriteByDataKey(dataKey.EquipKey, shifting, dataValue);
        }
        /// <summary>
        /// Shorthand for a shifting of 0.
        /// </summary>
        public bool PlcVarWriteByDataKey(DataKeyValue dataKey, object dataValue)
        {
            return PlcVarWriteByDataKey(dataKey, 0, dataValue);
        }

        /// <summary>
        /// Core write: walks every equipment, writable group and data entry, and acts on the first
        /// entry that matches by KeyName or non-empty RunName and whose group Block text parses as
        /// an integer. Entries with a non-numeric Block are passed over and the search goes on. The
        /// target address is group.Start + data.Start + shifting, for example 100 + 4 + 2 = 106.
        /// Each outcome is appended to a debug record that the finally block logs.
        /// </summary>
        private bool PlcWrite(string equipKey, string runName, int shifting, object[] dataValue, params bool[] isOutFlag)
        {
            StringBuilder write = new StringBuilder();
            try
            {
                // The record is built up across the whole search; later appends close each
                // bracket, so it reads as one line of key, address, values and result.
                write.Append("equipKey=[").Append(equipKey).Append("]runName=[").Append(runName);

                foreach (Zenrolor.Equips.BaseEquip item in Zenrolor.Equips.Factory.Instance.AllEquips.Values)
                {
                    
                    foreach (Zenrolor.Equips.BaseInfo.Group group in item.Group.Values)
                    {
                        // 只采集 Write或者ReadWrite 的数据块
                        if (group.Access == FileAccess.Write || group.Access == FileAccess.ReadWrite)
                        {
                            foreach (Zenrolor.Equips.BaseInfo.Data data in group.Data.Values)
                            {
                                // 根据PLC的数据变量名称何运行软件里边注册的变量
                                if (data.KeyName == equipKey || (!string.IsNullOrEmpty(data.RunName) && data.RunName == runName))
                                {
                                    int block;
                                    // The Block is converted through its text, so any Block whose
                                    // ToString is an integer qualifies as the block number for the
                                    // device write.
                                    if (int.TryParse(group.Block.ToString(), out block))
                                    {
                                        // Records the computed address, the number of values and
                                        // each value, with null shown as empty.
                                        write.Append("]shifting=[").Append((group.Start + data.Start + shifting).ToString());
                                        write.Append("]dataLen=[").Append(dataValue.Length);
                                        write.Append("]Find Result=");
                                        foreach (object obj in dataValue)
                                        {
                                            write.Append((obj == null ? string.Empty : obj.ToString()) + ",");
                                        }

                                        //二进制特殊处理
                                        if (data.Method.StartsWith("Default_Bit"))
                                        {
                                            // Bit parameters come from the Method text.
                                            // "Default_Bit(3,2)" gives startPos 3 and itemCount 2,
                                            // and "Default_Bit(5)" gives startPos 5 with itemCount
                                            // left at 1. An unparsable part ends the write with
                                            // false, and with three or more parts neither branch
                                            // runs, so the defaults 0 and 1 stay.
                                            string strEx = data.Method.Replace("Default_Bit(", string.Empty).Replace(")", string.Empty);
                                            string[] exs = strEx.Split(',');

                                            int startPos = 0;
                                            int itemCount = 1;

                                            if (exs.Length == 1)
                                            {
                                                if (!int.TryParse(exs[0], out startPos))
                                                {
                                                    write.Append("[false](Convert The Bit method first parameter to int failure!)");
                                                    return false;
                                                }
                                            }
                                            else if (exs.Length == 2)
                                            {
                                                if (!int.TryParse(exs[0], out startPos))
                                                {
                                                    write.Append("[false](Convert The Bit method first parameter to int failure!)");
                                                    return false;
                                                }
                                                if (!int.TryParse(exs[1], out itemCount))
                                                {
                                                    write.Append("[false](Convert The Bit method second parameter to int failure!)");
                                                    return false;
                                                }
                                            }
                                            // Bits are written by read-modify-write: the current
                                            // word or double word is read first, so bits outside
                                            // the chosen range keep their present values.
                                            object oldDataValue = 0;
                                            // Single-word entry: the first read value goes through
                                            // short.Parse and DataProcessor.Swap. A value outside
                                            // the short range makes short.Parse throw, which the
                                            // outer catch turns into false.
                                            if (data.Len == 1)
                                            {
                                                int[] oldValues = null;
                                                if (PlcRead(data.KeyName, out oldValues))
                                                {
                                                    oldDataValue = oldValues[0];
                                                    oldDataValue = DataProcessor.Swap(short.Parse(oldDataValue.ToString()));//交换高低位
                                                }
                                                else
                                                {
                                                    LoggingService<BasePlcHelper>.Warn(string.Format("在进行二进制写入时读取设备变量[{0}]失败!", data.KeyName));
                                                    return false;
                                                }
                                            }
                                            else if (data.Len == 2)
                                            {
                                                // Double-word entry: the two read words are joined
                                                // into one Int32. A failed read here, as for one
                                                // word, logs a warning and returns false before
                                                // anything is written.
                                                int[] oldValues = null;
                                                if (PlcRead(data.KeyName, out oldValues))
                                                {
                                                    // This brand test is an exact, case-sensitive match
                                                    // on "Siemens"; it picks the Siemens word-order
                                                    // combiner, and any other brand text uses the
                                                    // generic one.
                                                    if (item.Main.Brand == "Siemens")
                                                    {
                                                         oldDataValue = DataProcessor.ToSiemensInt32(oldValues);
                                                    }
                                                    else
                                                    {
                                                         oldDataValue = DataProcessor.ToInt32(oldValues);
                                                    }
                                                }
                                                else
                                                {
                                                    LoggingService<BasePlcHelper>.Warn(string.Format("在进行二进制写入时读取设备变量[{0}]失败!", data.KeyName));
                                                    return false;
                                                }
                                            }

                                            //修改指定位数后的新值
                                            object[] newData = null;
                                            // Only dataValue[0] is used in bit mode; it is placed
                                            // into itemCount bits starting at startPos of the old
                                            // value.
                                            if (data.Len == 1)
                                            {
                                                // The new single word goes through the same Swap
                                                // call as the read, so it leaves in the same order
                                                // in which it arrived.
                                                newData = new object[] { DataProcessor.SetBitValue(oldDataValue, startPos, itemCount, dataValue[0]) };
                                                int newDataValue = DataProcessor.Swap(short.Parse(newData[0].ToString()));//交换高低位
                                                newData = new object[] { newDataValue };
                                            }
                                            else if (data.Len == 2)
                                            {
                                                // For a double word, the 32-bit result is split back
                                                // into a word array in the brand's order before
                                                // writing.
                                                object newDataValue = DataProcessor.SetBitValue32(oldDataValue, startPos, itemCount, dataValue[0]);
                                                int newValue = Convert.ToInt32(newDataValue);

                                                if (item.Main.Brand == "Siemens")
                                                {
                                                     newData = DataProcessor.ToSiemensPLCDataArray(newValue);
                                                }
                                                else
                                                {
                                                     newData = DataProcessor.ToPLCDataArray(newValue);
                                                }
                                                
                                            }

                                            //写入PLC
                                            if (item.Write(block, group.Start + data.Start + shifting, newData))
                                            {
                                                // The record ends in [true] or [false] according to
                                                // the device write's result.
                                                write.Append("[true]");
                                                return true;
                                            }
                                            write.Append("[false]");
                                            return false;
                                        }


                                        // Non-bit entries write the caller's array unchanged at
                                        // the computed address, so its length decides how many
                                        // words are written.
                                        if (item.Write(block, group.Start + data.Start + shifting, dataValue))
                                        {
                                            write.Append("[true]");
                                            return true;
                                        }

                                        write.Append("[false]");
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
                // No writable entry matched. Returning false here still runs the finally block,
                // which logs the search.
                write.Append("]No Find");
                return false;
            }
            catch (Exception ex)
            {
                // Any exception, including from parsing or the device write, is logged as an error
                // and reported as false.
                LoggingService<BasePlcHelper>.Error("下传PLC失败：" + ex.Message, ex);
                return false;
            }
            finally
            {
                
                // Logging is on by default: when no flag is passed the params array is empty, so
                // only an explicit false turns it off.
                if (isOutFlag == null || isOutFlag.Length == 0 || isOutFlag[0] == true)
                {
                    // This is exactly the text produced when both keys are empty and nothing
                    // matched. Only longer records are logged, which includes every record for a
                    // non-empty key.
                    const string emptyWriteLog = "equipKey=[]runName=[]No Find";
                    //判断是否有内容
                    if (write.Length > emptyWriteLog.Length)
                    {
                        // The record is written at debug level with "..." and a line break
                        // appended.
                        LoggingService<BasePlcHelper>.Debug(write.AppendLine("...").ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Searches by run name, passing an empty string on the key side.
        /// </summary>
        public bool PlcWriteByRunName(string runName, int shifting, object[] dataValue)
        {
            return PlcWrite(string.Empty, runName, shifting, dataValue);
        }
        public bool PlcWriteByRunName(string runName, object[] dataValue)
        {
            return PlcWriteByRunName(runName, 0, dataValue);
        }

        /// <summary>
        /// Searches by PLC key only, since the empty run name cannot satisfy the RunName test.
        /// </summary>
        public bool PlcWriteByEquipKey(string equipKey, int shifting, object[] dataValue)
        {
            return PlcWrite(equipKey, string.Empty, shifting, dataValue);
        }
        public bool PlcWriteByEquipKey(string equipKey, object[] dataValue)
        {
            return PlcWriteByEquipKey(equipKey, 0, dataValue);
        }
        /// <summary>
        /// Every DataKeyValue write resolves to the handle's EquipKey.
        /// </summary>
        public bool PlcWriteByDataKey(DataKeyValue dataKey, int shifting, object[] dataValue)
        {
            return PlcWriteByEquipKey(dataKey.EquipKey, shifting, dataValue);
        }
        public bool PlcWriteByDataKey(DataKeyValue dataKey, object[] dataValue)
        {
            return PlcWriteByDataKey(dataKey, 0, dataValue);
        }
        /// <summary>
        /// 写入单个整数值，双字变量按设备品牌的字序拆成两个字
        /// </summary>
        public bool PlcWriteByDataKey(DataKeyValue dataKey, int dataValue)
        {
            // Without EquipData, or with a length other than 2, the int is written as one element.
            // A two-word entry gets the int split into two words.
            if (dataKey.EquipData != null && dataKey.EquipData.Len == 2)
            {
                // This brand comparison ignores case and decides the word order of the split.
                if (dataKey.EquipData.Group.Equip.Main.Brand.Equals("Siemens", StringComparison.CurrentCultureIgnoreCase))
                {
                    return PlcWriteByDataKey(dataKey, 0, DataProcessor.ToSiemensPLCDataArray(dataValue));
                }
                return PlcWriteByDataKey(dataKey, 0, DataProcessor.ToPLCDataArray(dataValue));
            }
            return PlcWriteByDataKey(dataKey, 0, new object[] { dataValue });
        }
        /// <summary>
        /// 写入开关量，true=1，false=0
        /// </summary>
        public bool PlcWriteByDataKey(DataKeyValue dataKey, bool dataValue)
        {
            // Routed through the int overload, so a two-word entry receives the 0 or 1 split into
            // two words.
            return PlcWriteByDataKey(dataKey, dataValue ? 1 : 0);
        }
        /// <summary>
        /// 采用IO,PLC上是文本内容
        /// </summary>
        /// <param name="dataKey"></param>
        /// <param name="dataValue"></param>
        public bool PlcWriteByDataKey(DataKeyValue dataKey, string dataValue)
        {
            //注意：如果采用IO.STRING类型，长度必需保存和PLC的一致,每次都采用数据类型里边定义的长度，避免长度不一致
            object[] plcData
                = null;

            // The buffer always has EquipData.Len elements, zero-filled, so EquipData must be set.
            // For example, with Len 4 a converted string of 6 elements keeps the first 4, and one
            // of 2 elements is padded with two zeros.
            plcData = new object[dataKey.EquipData.Len];
            for (int i = 0; i < plcData.Length; i++)
            {
                plcData[i] = 0;
            }

            object[] result = DataProcessor.ToPLCDataArray(dataValue);

            if (result.Length > plcData.Length)
            {
                Array.Copy(result, plcData, plcData.Length);
            }
            else
            {
                Array.Copy(result, plcData, result.Length);
            }
            // Written through the object[] overload with a shifting of 0, so the same key search
            // and logging apply as for other writes.
            return PlcWriteByDataKey(dataKey, plcData);
        }


        /// <summary>
        /// These overloads forward isOutLog as the single params flag, so passing false writes
        /// without the debug record.
        /// </summary>
        public bool PlcWriteByEquipKey(string equipKey, int shifting, object[] dataValue, bool isOutLog)
        {
            return PlcWrite(equipKey, string.Empty, shifting, dataValue, isOutLog);
        }
        public bool PlcWriteByDataKey(DataKeyValue dataKey, int shifting, object[] dataValue, bool isOutLog)
        {
            return PlcWriteByEquipKey(dataKey.EquipKey, shifting, dataValue, isOutLog);
        }
        public bool PlcWriteByDataKey(DataKeyValue dataKey, object[] dataValue, bool isOutLog)
        {
            return PlcWriteByDataKey(dataKey, 0, dataValue, isOutLog);
        }

        /// <summary>
        /// Only the part of EquipKey before the first dot names the equipment, so "PLC1.DB10.Speed"
        /// looks up "PLC1". Its brand, compared without case, then picks the Siemens or the generic
        /// float-to-word conversion.
        /// </summary>
        public bool PlcWriteFloatByDataKey(DataKeyValue dataKey, float dataValue)
        {
            string equipKey = dataKey.EquipKey;
            if (dataKey.EquipKey.Contains("."))
            {
                equipKey = dataKey.EquipKey.Split('.')[0];
            }
            if (Zenrolor.Equips.Factory.Instance.AllEquips[equipKey].Main.Brand.Equals("Siemens", StringComparison.CurrentCultureIgnoreCase))
            {
                return PlcWriteByDataKey(dataKey, 0, DataProcessor.ToSiemensPLCDataArray(dataValue));
            }
            else
            {
                return PlcWriteByDataKey(dataKey, 0, DataProcessor.ToPLCDataArray(dataValue));
            }
        }
        /// <summary>
        /// Same lookup and conversion as the overload above, with isOutLog passed through to the
        /// write.
        /// </summary>
        public bool PlcWriteFloatByDataKey(DataKeyValue dataKey, float dataValue, bool isOutLog)
        {
            string equipKey = dataKey.EquipKey;
            if (dataKey.EquipKey.Contains("."))
            {
                equipKey = dataKey.EquipKey.Split('.')[0];
            }
            if (Zenrolor.Equips.Factory.Instance.AllEquips[equipKey].Main.Brand.Equals("Siemens", StringComparison.CurrentCultureIgnoreCase))
            {
                return PlcWriteByDataKey(dataKey, 0, DataProcessor.ToSiemensPLCDataArray(dataValue), isOutLog);
            }
            else
            {
                return PlcWriteByDataKey(dataKey, 0, DataProcessor.ToPLCDataArray(dataValue), isOutLog);
            }
        }

        /// <summary>
        /// 记录和PLC的数据交互
        /// </summary>
        public bool DataWrite(string dataKey, string equipKey, int shifting, object[] dataValue)
        {
            // Each blank key falls back to the other, so a call with only one of them fills both
            // columns with it; if both are blank they stay blank.
            if (string.IsNullOrWhiteSpace(dataKey))
            {
                dataKey = equipKey;
            }
            if (string.IsNullOrWhiteSpace(equipKey))
            {
                equipKey = dataKey;
            }
            // Uses the exchange database. A missing helper throws instead of returning false, and
            // database errors from the insert also propagate, since nothing here catches them.
            DbHelper handler = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Exchange);
            if (handler == null)
            {
                throw new Exception(LanguageHelper.DataBaseConnectError);
            }
            // Parameters left from an earlier command on the same helper are cleared before new
            // ones are added.
            handler.CommandType = CommandType.Text;
            handler.ClearParameter();

            // All values go into one statement with one SELECT of parameters per element, joined
            // by UNION ALL, so a three-element array inserts three rows at once. PlcDownState is
            // the constant 0 in every row.
            StringBuilder insertTable = new StringBuilder("INSERT INTO PptPlcData (PlcSchemaField, EquipRunName, PlcDataValue, PlcDataIndex, PlcDownState) ");
            for (int i = 0; i < dataValue.Length; i++)
            {
                var data = dataValue[i];
                // Null and DBNull elements are stored as empty strings.
                if (data == null || data == DBNull.Value)
                {
                    data = string.Empty;
                }
                // Parameter names carry the element index, such as @PlcDataValue0 and
                // @PlcDataValue1, so they stay unique within the single statement.
                string columnName = "@PlcSchemaField" + i;
                string columnNameE = "@EquipRunName" + i;
                string columnNameV = "@PlcDataValue" + i;
                string columnNameI = "@PlcDataIndex" + i;
                insertTable.Append(" (select ").Append(columnName).Append(" as PlcSchemaField"). // PlcSchemaField
                    Append(",").Append(columnNameE).Append(" as EquipRunName"). // EquipRunName
                    Append(",").Append(columnNameV).Append(" as PlcDataValue"). // PlcDataValue
                    Append(",").Append(columnNameI).Append(" as PlcDataIndex"). // PlcDataIndex
                    Append(",0 as PlcDownState)");
                // The separator goes only between SELECTs, not after the last one.
                if (i < dataValue.Length - 1)
                {
                    insertTable.AppendLine("union all");
                }


                // A PlcDataInfo element can override the field name and run name; blank values
                // fall back to dataKey and equipKey, and a null value is stored as 0.
                if (data is Zenrolor.Action.ChemicalWeighing.Entity.PlcDataInfo)
                {
                    Zenrolor.Action.ChemicalWeighing.Entity.PlcDataInfo plcData = data as Zenrolor.Action.ChemicalWeighing.Entity.PlcDataInfo;

                    handler.AddParameter(columnName, string.IsNullOrWhiteSpace(plcData.PlcSchemaField) ? dataKey : plcData.PlcSchemaField); // PlcSchemaField
                    handler.AddParameter(columnNameE, string.IsNullOrWhiteSpace(plcData.EquipRunName) ? equipKey : plcData.EquipRunName); // EquipRunName
                    handler.AddParameter(columnNameV, plcData.PlcDataValue == null ? (object)0 : plcData.PlcDataValue); // PlcDataValue
                    // The index is shifting plus the element's position, as text, so a shifting of
                    // 10 with three values gives "10", "11" and "12".
                    handler.AddParameter(columnNameI, (shifting + i).ToString()); // PlcDataIndex
                    
                }
                else
                {
                    handler.AddParameter(columnName, dataKey); // PlcSchemaField
                    handler.AddParameter(columnNameE, equipKey); // EquipRunName
                    handler.AddParameter(columnNameV, data); // PlcDataValue
                    handler.AddParameter(columnNameI, (shifting + i).ToString()); // PlcDataIndex
                }
            }
            handler.CommandText = insertTable.ToString();
            handler.ExecuteNonQuery();
            // Returns true once the insert has run; failures surface as exceptions rather than as
            // false.
            return true;
        }

        /// <summary>
        /// 记录和PLC的数据交互
        /// </summary>
        public bool DataWrite(string dataKey, string equipKey, object[] dataValue)
        {
            return DataWrite(dataKey, equipKey, 0, dataValue);
        }
        /// <summary>
        /// 记录和PLC的数据交互,数据值和设备标识同名
        /// </summary>
        public bool DataWrite(string equipKey, object[] dataValue)
        {
            // The single key fills both the PlcSchemaField and the EquipRunName columns.
            return DataWrite(equipKey, equipKey, 0, dataValue);
        }
        /// <summary>
        /// 记录和PLC的数据交互
        /// </summary>
        public bool DataWrite(DataKeyValue dataKey, int shifting, object[] dataValue)
        {
            // The handle's Name fills PlcSchemaField and its EquipRunName fills EquipRunName.
            return DataWrite(dataKey.Name, dataKey.EquipRunName, shifting, dataValue);
        }
        /// <summary>
        /// 记录和PLC的数据交互
        /// </summary>
        public bool DataWrite(DataKeyValue dataKey, object[] dataValue)
        {
            // Shorthand for a shifting of 0.
            return DataWrite(dataKey, 0, dataValue);
        }
    }
}
