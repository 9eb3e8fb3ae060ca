using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin;
using Sollanix.ModBIM.MEPModel.CommonTools;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Command
{
    /// <summary>
    /// 关于
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class AboutMemberCommand : BaseCommand
    {
        /// <summary>
        /// 重载方法
        /// </summary>
        /// <param name="commandData">
        /// The command Data.
        /// </param>
        /// <param name="message">
        /// The message.
        /// </param>
        /// <param name="elements">
        /// The elements.
        /// </param>
        /// <returns>
        /// The <see cref="Result"/>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Shows the member about dialog. The command needs no document, view or selection.
            LoginController.Instance.ShowAboutMember();
            // An exception from the dialog is turned into Failed by BaseCommand, not by this
            // method.
            return Result.Succeeded;
        }
    }
}
