using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin;
using Sollanix.QUAMEVIK.ToolKit.Config;
using Sollanix.ModBIM.MEPModel.AppAddin.Const;
using Sollanix.ModBIM.MEPModel.CommonTools;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Command
{
    /// <summary>
    /// 关于
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class AboutCommand : BaseCommand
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
            // Shows the about dialog with the package name and the product title string. No
            // document is touched, so no transaction is opened.
            LoginController.Instance.ShowAbout(Strings.PackageName, RecognitionConst.ProjectTableName);
            // This always reports success. Errors inside the dialog call are caught by BaseCommand
            // and returned as Failed.
            return Result.Succeeded;
        }
    }
}
