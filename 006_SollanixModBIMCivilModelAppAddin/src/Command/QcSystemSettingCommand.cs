/*
 * Revit external command, run in manual transaction mode, whose DoExecute reports success at once
 * without reading the document or showing any window.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Command
{
    /// <summary>
    /// 系统配置
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    class QcSystemSettingCommand : BaseCommand
    {
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Result.Succeeded;
        }
    }
}
