/*
 * Opens the component arrangement adjustment form for the active document, with the title passed
 * in, once the view has been redirected to a plan view.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.AppAddin.View;
using System;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Command
{
    /// <summary>
    /// 构件排布调整
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class DecorateComponentCommand : BaseCommand
    {
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIApplication uiApp = commandData?.Application;

            //在楼层平面中点击
            bool redirected;
            try
            {
                // An exception here fails the command. A false result ends it as Succeeded without
                // opening the form.
                redirected = ViewRedirectHelper.RedirectToViewPlane(uiApp.ActiveUIDocument);
            }
            catch
            {
                return Result.Failed;
            }

            if (!redirected)
            {
                return Result.Succeeded;
            }

            try
            {
                ComponentArrangementForm frm = new ComponentArrangementForm("构件排布调整", uiApp.ActiveUIDocument.Document, uiApp);
                // ShowDialog is modal, so the command only returns after the user closes the form.
                frm.ShowDialog();

                return Result.Succeeded;
            }
            catch (Exception)
            {
                return Result.Failed;
            }
        }
    }
}
