/*
 * Registers the device-parameter keys in the shared PLC key list on the first run in the process,
 * then fills one form text box per registered key with that key's current value. The static
 * IsFirstRun flag guards registration, so opening the form again does not add the same keys twice.
 * The key list lives on the BasePlcHelper singleton, and the select and write actions in this
 * folder read it. Twelve weight keys are displayed as floats and every other key as an integer.
 */
using ICSharpCode.Core;
using Zenrolor.Action.Base;
using System.Windows.Forms;
using Zenrolor.Action.ChemicalWeighing.Entity;

namespace Zenrolor.Action.ChemicalWeighing.DeviceParamManage
{
    /// <summary>
    /// 设备参数管理-窗体初始化业务
    /// </summary>
    public class InitDeviceParamInfo : ChemicalWeighingAction, IAction
    {
        /// <summary>
        /// Static, so every instance shares it. Once the first Run has registered the keys it stays
        /// false for the rest of the process. Setting it back to true would make the next Run
        /// append a second copy of every key to the shared list.
        /// </summary>
        public static bool IsFirstRun = true;
        /// <summary>
        /// 设备参数管理-窗体初始化业务
        /// </summary>
        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            if (IsFirstRun)
            {
                // The flag is cleared before any key is added, so if an Add throws, the
                // registration is not retried on a later Run.
                IsFirstRun = false;
                LoggingService<InitDeviceParamInfo>.Debug("设备参数管理-窗体初始化业务...");
                // Each DataKeyValue is built from its name alone, and that name must equal the
                // name of a TextBox on the form, because the loop below looks up the control by
                // the same string.
                DataKeyValue ConFeq = new DataKeyValue("ConFeq");
                BasePlcHelper.Instance.dataKeyValues.Add(ConFeq);
                DataKeyValue FanDelay = new DataKeyValue("FanDelay");
                BasePlcHelper.Instance.dataKeyValues.Add(FanDelay);
                DataKeyValue DisSpeed = new DataKeyValue("DisSpeed");        //抽风机风速
                BasePlcHelper.Instance.dataKeyValues.Add(DisSpeed);
                DataKeyValue DisTime = new DataKeyValue("DisTime");
                BasePlcHelper.Instance.dataKeyValues.Add(DisTime);
                DataKeyValue JZJDisDelay = new DataKeyValue("JZJDisDelay");
                BasePlcHelper.Instance.dataKeyValues.Add(JZJDisDelay);

                //VCC称
                DataKeyValue VccHighFrq = new DataKeyValue("VccHighFrq");
                // Each scale group registers the same suffixes. The Vcc and GFA groups add nine
                // keys each, while the Resin group adds eight and has no Hco key, so 31 keys are
                // added in all.
                BasePlcHelper.Instance.dataKeyValues.Add(VccHighFrq);
                DataKeyValue VccMidFrq = new DataKeyValue("VccMidFrq");
                BasePlcHelper.Instance.dataKeyValues.Add(VccMidFrq);
                DataKeyValue VccLoeFrq = new DataKeyValue("VccLoeFrq");
                BasePlcHelper.Instance.dataKeyValues.Add(VccLoeFrq);
                DataKeyValue VccHighWei = new DataKeyValue("VccHighWei");
                BasePlcHelper.Instance.dataKeyValues.Add(VccHighWei);
                DataKeyValue VccLowWei = new DataKeyValue("VccLowWei");
                BasePlcHelper.Instance.dataKeyValues.Add(VccLowWei);
                DataKeyValue VccJogWei = new DataKeyValue("VccJogWei");
                BasePlcHelper.Instance.dataKeyValues.Add(VccJogWei);
                DataKeyValue VccExcWei = new DataKeyValue("VccExcWei");
                BasePlcHelper.Instance.dataKeyValues.Add(VccExcWei);
                DataKeyValue VccTimeout = new DataKeyValue("VccTimeout");
                BasePlcHelper.Instance.dataKeyValues.Add(VccTimeout);
                DataKeyValue VccHco = new DataKeyValue("VccHco");
                BasePlcHelper.Instance.dataKeyValues.Add(VccHco);

                //歧立GFA
                DataKeyValue GFAHighFrq = new DataKeyValue("GFAHighFrq");
                BasePlcHelper.Instance.dataKeyValues.Add(GFAHighFrq);
                DataKeyValue GFAMidFrq = new DataKeyValue("GFAMidFrq");
                BasePlcHelper.Instance.dataKeyValues.Add(GFAMidFrq);
                DataKeyValue GFALoeFrq = new DataKeyValue("GFALoeFrq");
                BasePlcHelper.Instance.dataKeyValues.Add(GFALoeFrq);
                DataKeyValue GFAHighWei = new DataKeyValue("GFAHighWei");
                BasePlcHelper.Instance.dataKeyValues.Add(GFAHighWei);
                DataKeyValue GFALowWei = new DataKeyValue("GFALowWei");
                BasePlcHelper.Instance.dataKeyValues.Add(GFALowWei);
                DataKeyValue GFAJogWei = new DataKeyValue("GFAJogWei");
                BasePlcHelper.Instance.dataKeyValues.Add(GFAJogWei);
                DataKeyValue GFAExcWei = new DataKeyValue("GFAExcWei");
                BasePlcHelper.Instance.dataKeyValues.Add(GFAExcWei);
                DataKeyValue GFATimeout = new DataKeyValue("GFATimeout");
                BasePlcHelper.Instance.dataKeyValues.Add(GFATimeout);
                DataKeyValue GFAHco = new DataKeyValue("GFAHco");
                BasePlcHelper.Instance.dataKeyValues.Add(GFAHco);

                //绿色液体称
                DataKeyValue ResinHighFrq = new DataKeyValue("ResinHighFrq");
                BasePlcHelper.Instance.dataKeyValues.Add(ResinHighFrq);
                DataKeyValue ResinMidFrq = new DataKeyValue("ResinMidFrq");
                BasePlcHelper.Instance.dataKeyValues.Add(ResinMidFrq);
                DataKeyValue ResinLoeFrq = new DataKeyValue("ResinLoeFrq");
                BasePlcHelper.Instance.dataKeyValues.Add(ResinLoeFrq);
                DataKeyValue ResinHighWei = new DataKeyValue("ResinHighWei");
                BasePlcHelper.Instance.dataKeyValues.Add(ResinHighWei);
                DataKeyValue ResinLowWei = new DataKeyValue("ResinLowWei");
                BasePlcHelper.Instance.dataKeyValues.Add(ResinLowWei);
                DataKeyValue ResinJogWei = new DataKeyValue("ResinJogWei");
                BasePlcHelper.Instance.dataKeyValues.Add(ResinJogWei);
                DataKeyValue ResinExcWei = new DataKeyValue("ResinExcWei");
                BasePlcHelper.Instance.dataKeyValues.Add(ResinExcWei);
                DataKeyValue ResinTimeout = new DataKeyValue("ResinTimeout");
                BasePlcHelper.Instance.dataKeyValues.Add(ResinTimeout);
            }

            // Runs on every call, not only the first, so the boxes are refreshed from NowValue
            // each time. It walks every entry in the shared list, and each entry needs a TextBox
            // with the same name: a missing control makes the as-cast yield null and the Text
            // assignment throw.
            foreach (var item in BasePlcHelper.Instance.dataKeyValues)
            {
                // Only these twelve weight keys go through ToFloat; frequency, timeout, delay,
                // speed and Hco keys go through ToInt and are shown without a fraction. The same
                // twelve-name list appears in the select and write actions, so a key moved between
                // the two cases here must be moved there too.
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
