/*
 * Four ordered steps: pick lines, pick labels, show the form, then end.
 */
namespace Sollanix.ModBIM.CivilModel.AppAddin.Listener
{
    /// <summary>
    /// 识别监听的操作步骤，按顺序排列：右键一次进入下一步
    /// </summary>
    public enum StepEnum
    {
        PickLine,
        PickLabel,
        ShowForm,
        EndStep
    }
}
