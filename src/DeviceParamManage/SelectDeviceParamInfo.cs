/*
 * Refreshes the device-parameter form from the current NowValue of every key in the shared PLC key
 * list. It registers nothing, so it shows only keys that are already in that list. The twelve
 * weight keys are shown as floats and the rest as integers, the same split the form initialization
 * action uses.
 */
using Zenrolor.Action.Base;
using System.Windows.Forms;

namespace Zenrolor.Action.ChemicalWeighing.DeviceParamManage
{
    public class SelectDeviceParamInfo : ChemicalWeighingAction, IAction
    {
        private RuntimeParameter _runtime;

        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);

            _runtime = runtime;
            foreach (var item in BasePlcHelper.Instance.dataKeyValues)
            {
                // Each entry needs a TextBox whose name equals the key name; otherwise the as-cast
                // gives null and setting Text throws.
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
                    txt.Text = item.NowValue.ToFloat().ToString();
                }
                else
                {
                    TextBox txt = GetControlById(item.Name) as TextBox;
                    txt.Text = item.NowValue.ToInt().ToString();
                }
            }

        }
    }
}
