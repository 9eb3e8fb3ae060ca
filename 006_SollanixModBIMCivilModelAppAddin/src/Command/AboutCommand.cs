/*
 * Shows the add-in's About window through the shared LoginController instance, passing a display
 * title and the SmartBIM key. It reports success without touching the document.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Command
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class AboutCommand : BaseCommand
    {
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            LoginController.Instance.ShowAbout("示例建模(土建)插件", "SmartBIM");
            return Result.Succeeded;
        }
    }
}
