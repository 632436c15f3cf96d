/*
 * Reads each key's text box on the device-parameter form, parses it and writes the value to the
 * PLC through the BasePlcHelper singleton, then shows one message with the combined result. Weight
 * keys are parsed as decimal and written as float; all other keys are parsed and written as int.
 */
using Zenrolor.Action.Base;
using Zenrolor.Basic;
using System;
using System.Windows.Forms;

namespace Zenrolor.Action.ChemicalWeighing.DeviceParamManage
{
    /// <summary>
    /// 设备参数管理-修改设备参数实际值
    /// </summary>
    public class WriteDeviceParamInfo : ChemicalWeighingAction, IAction
    {
        public void Run(RuntimeParameter runtime)
        {
            try
            {
                RunIni(runtime);
                bool success = true;
                foreach (var item in BasePlcHelper.Instance.dataKeyValues)
                {
                    if (item.Name == "VccHighWei" ||
                        item.Name == "VccLowWei" ||
                        item.Name == "VccJogWei" ||
                        item.Name == "VccExcWei" ||
                        item.Name == "GFAHighWei" ||
                        item.Name == "GFALowWei" ||
                        item.Name == "GFAJogWei" ||
                        item.Name == "GFAExcWei" ||
                        item.Name == "ResinHighWei" ||
                        item.Name == "ResinLowWei" ||
                        item.Name == "ResinJogWei" ||
                        item.Name == "ResinExcWei")
                    {
                        TextBox txt = GetControlById(item.Name) as TextBox;
                        // decimal.Parse uses the current culture and throws on empty or
                        // non-numeric text. The exception skips the remaining keys, and writes
                        // already sent for earlier keys stay in place.
                        decimal inpVal = decimal.Parse(txt.Text);
                        // The write call sits left of the &&, so it still runs after an earlier
                        // failure; once any write returns false, success stays false.
                        success = BasePlcHelper.Instance.PlcWriteFloatByDataKey(item, (float)inpVal) && success;
                    }
                    else
                    {
                        TextBox txt = GetControlById(item.Name) as TextBox;
                        int inpVal = int.Parse(txt.Text);
                        success = BasePlcHelper.Instance.PlcWriteByDataKey(item, inpVal) && success;
                    }
                }
                MessageBox.Show(success ? "修改成功!" : "修改失败!", LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception)
            {

                // Any exception, such as a parse failure or a missing control, ends here with the
                // same message a false write result gives.
                MessageBox.Show("修改失败!", LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

        }
    }
}
