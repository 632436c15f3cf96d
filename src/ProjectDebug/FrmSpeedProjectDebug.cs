/*
 * Reuses the PLC-write dialog with speed wording in its label, messages and log lines.
 */
namespace Zenrolor.Action.ChemicalWeighing.ProjectDebug
{
    /// <summary>
    /// 工程调试：速度设置，将设定速度写入PLC变量
    /// </summary>
    public class FrmSpeedProjectDebug : FrmProjectDebug
    {
        public FrmSpeedProjectDebug() : base("速度", "速度", "速度") { }
    }
}
