namespace Zenrolor.Action.ChemicalWeighing.ProjectDebug
{
    /// <summary>
    /// 工程调试（器件状态、速度设置）的日志类别
    /// </summary>
    public class DJF_DebugAction : ChemicalWeighingAction
    {
    }
}
