/*
 * Shows the parameter dialog for one storage bin, filled with the bin's current values read from
 * the PLC, and writes the edited values back when the user confirms. The bin number comes from the
 * clicked SpecialButton2 and selects both the PLC schema entry and the dialog title. The schema's
 * reader items define how the flat int array read from the PLC is cut into fields. Reflection then
 * matches those fields by name onto an RT_Parameter object. Six speed and factor fields are shown
 * and edited, PlcStorageBinParaSetHelper sends the updated object, and the dialog is disposed on
 * each return path after it is created.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using ICSharpCode.Core;
using Zenrolor.Action.ChemicalWeighing.ChemicalWeighingPlc;
using Zenrolor.Action.ChemicalWeighing.Entity;
using Zenrolor.Action.ChemicalWeighing.Product.StorageBinViewDio;
using Zenrolor.Basic;
using Zenrolor.Controls.Default;
using Zenrolor.Equips;
using Zenrolor.Action.Base;

namespace Zenrolor.Action.ChemicalWeighing.Product.StorageBinViewDio
{
    /// <summary>
    /// 料仓参数设置。从界面点击，下传到PLC中。
    /// </summary>
    public class SBVSetFromViewAction : ChemicalWeighingAction, IAction
    {
        /// <summary>
        /// 料仓参数设置。
        /// </summary>
        /// <param name="runtime"></param>
        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            LoggingService<SBVSetFromViewAction>.Debug("料仓参数设置");

            BasePlcHelper plchelper = BasePlcHelper.Instance;

            SpecialButton2 button = runtime.Sender as SpecialButton2;
            int iSbvNumber = button.SbvNumber;
            // Zero is rejected before the dialog is created, so nothing needs disposing on this
            // path.
            if (iSbvNumber == 0)
            {
                LoggingService<SBVSetFromViewAction>.Warn(string.Format("请设置正确的料仓号!"));
                return;
            }

            //打开设置窗口
            StorageBinViewSetForm frmSBVSet = new StorageBinViewSetForm(iSbvNumber);
            // The title is the bin number followed by the form's own caption.
            frmSBVSet.Text = iSbvNumber + frmSBVSet.Text;

            //读取PLC的参数设置到界面中
            int dataIdx = 0;
            int[] values = null;         
            RT_Parameter rtParameter = new RT_Parameter();
            string runName = "";
            PropertyInfo[] prop = null;

            //定义料仓参数数据地址的变量名 
            string sbvDataKey = "FeederParameter" + iSbvNumber.ToString() + "Data";

            //从xml文件中读取 料仓参数的 数据读写规则
            List<PlcRecipeReader> sbvReaderList = PlcSchemaHelper.Instance.GetCWSSPlcReader(sbvDataKey);
            // For bin 3 the key is FeederParameter3Data; without a schema entry the dialog is
            // disposed and the action stops.
            if (sbvReaderList == null || sbvReaderList.Count == 0)
            {
                LoggingService<SBVSetFromViewAction>.Warn(string.Format("设置料仓时读取PLC数据结构失败：PlcSchema.xml中没有对应WeighDataInfo的配置节!"));
                frmSBVSet.Dispose();
                return;
            }

            //得到plc设备变量名称
            runName = sbvReaderList[0].PlcFiledName;
            // The PLC read uses only the first reader's field name, fetching the whole bin block
            // in one call, while each reader and item still gets the brand looked up for its own
            // field name.
            foreach (PlcRecipeReader reader in sbvReaderList)
            {
                string equipBrand = Zenrolor.Equips.Factory.Instance.GetEquipBrandByRunName(reader.PlcFiledName);
                reader.EquipBrand = equipBrand;
                foreach (PlcRecipeReaderItem item in reader.ItemList)
                {
                    item.EquipBrand = equipBrand;
                }
            }

            //从PLC读取 料仓参数的 数据
            if (!plchelper.PlcReadByRunName(runName, out values))
            {
                // A failed read disposes the dialog and stops, so values is used only after a
                // successful read.
                LoggingService<SBVSetFromViewAction>.Warn(string.Format("基础报表数据存盘失败：读取对应的PLC设备变量[{0}]数据失败！", runName));
                frmSBVSet.Dispose();
                return;
            }
            LoggingService<SBVSetFromViewAction>.Debug(string.Format("基础报表数据存盘_读取PLC设备变量[{0}]成功，长度={1}", runName, values.Length));
            foreach (PlcRecipeReader reader in sbvReaderList)
            {
                prop = typeof(RT_Parameter).GetProperties();
                foreach (PlcRecipeReaderItem item in reader.ItemList)
                {
                    //读取PLC中项
                    int[] arrayValue = new int[item.ValueLen];
                    // Items consume the array in schema order: dataIdx advances by each ValueLen,
                    // so lengths 2, 1 and 2 read offsets 0, 2 and 3 and use five ints in total;
                    // the schema must match the PLC block layout.
                    Array.Copy(values, dataIdx, arrayValue, 0, arrayValue.Length);
                    item.SetValue = arrayValue;
                    dataIdx += arrayValue.Length;
                    //数值本系统中属性
                    foreach (var pro in prop)
                    {
                        if (pro.Name == item.DataFieldName)
                        {
                            object value = null;
                            try
                            {
                                // If conversion to the property type fails, the raw item value is
                                // assigned instead.
                                value = DataProcessor.ChangeType(item.GetValue(), pro.PropertyType);
                            }
                            catch
                            {
                                value = item.GetValue();
                            }
                            pro.SetValue(rtParameter, value, null);
                        }
                    }
                }
            }

            //显示界面
            frmSBVSet.numericUpDown_HighMax.Value = (decimal)rtParameter.Big_MaxSpeed.Value;
            frmSBVSet.numericUpDown_HighMin.Value = (decimal)rtParameter.Big_MinSpeed.Value;
            frmSBVSet.numericUpDown_BigF.Value = (decimal)rtParameter.Big_F.Value;
            frmSBVSet.numericUpDown_LowMax.Value = (decimal)rtParameter.Small_MaxSpeed.Value;
            frmSBVSet.numericUpDown_LowMin.Value = (decimal)rtParameter.Small_MinSpeed.Value;
            frmSBVSet.numericUpDown_SmallF.Value = (decimal)rtParameter.Small_F.Value;
            //加料进度不设置    
            DialogResult dr = frmSBVSet.ShowDialog();

            //下传PLC
            if (dr == DialogResult.OK)
            {
                //大料 加料强度    
                rtParameter.Big_MaxSpeed = (int)frmSBVSet.numericUpDown_HighMax.Value;
                // Casting the decimal to int drops any fraction, e.g. 12.7 becomes 12.
                rtParameter.Big_MinSpeed = (int)frmSBVSet.numericUpDown_HighMin.Value;
                rtParameter.Big_F = (int)frmSBVSet.numericUpDown_BigF.Value;
                //小料 加料强度
                rtParameter.Small_MaxSpeed = (int)frmSBVSet.numericUpDown_LowMax.Value;
                rtParameter.Small_MinSpeed = (int)frmSBVSet.numericUpDown_LowMin.Value;
                rtParameter.Small_F = (int)frmSBVSet.numericUpDown_SmallF.Value;
                //加料进度不设置

                LoggingService<SBVSetFromViewAction>.Debug("下传" + iSbvNumber.ToString() + "号料仓参数");
                try
                {
                    List<string> msgList = new List<string>();
                    // msgList collects the helper's messages; they are combined, logged and shown
                    // only when it reports failure.
                    bool isOk = PlcStorageBinParaSetHelper.DownloadStorageBinPara(msgList, sbvDataKey, rtParameter, iSbvNumber);
                    if (isOk)
                    {
                        var message = StringParser.Parse(ResourceService.GetString("Zenrolor_Action_ChemicalWeighing_Product_SBVSetFromViewAction_DownloadAction_msg1"));
                        MessageBox.Show(message, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    else
                    {
                        string msg = DataProcessor.CombineMsgList(msgList);
                        DBLog(msg);
                        MessageBox.Show(msg, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
                catch (Exception ex)
                {
                    LoggingService<SBVSetFromViewAction>.Error("下传" + iSbvNumber.ToString() + "号料仓参数异常:" + ex.Message, ex);
                    MessageBox.Show(ex.Message, LanguageHelper.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            // Reached after OK or any other dialog result, so the form is released in both cases.
            frmSBVSet.Dispose();
            return;
        }
    }
}
