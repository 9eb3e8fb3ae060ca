/*
 * Switches the user to a plan view and, if that works, opens the post-cast belt settings as a
 * modeless WPF window placed at the top-left corner of the active view's window. The view model
 * receives the UIApplication. The command returns as soon as Show is called, so the window stays
 * open after the command ends.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.AppAddin.View;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Command
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ArrangePostCastBeltCommand : BaseCommand
    {
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIApplication uiApp = commandData.Application;
            UIDocument uiDoc = uiApp.ActiveUIDocument;
            Document doc = uiDoc.Document;
            bool isRedirect;
            try
            {
                // If redirection throws, the command fails at once; if it returns false, the
                // command still succeeds but shows no window.
                isRedirect = ViewRedirectHelper.RedirectToViewPlane(uiApp.ActiveUIDocument);
            }
            catch
            {
                return Result.Failed;
            }

            if (isRedirect)
            {
                PostCastBeltSettingForm frm = null;
                try
                {
                    //init form coord:uiDoc.GetOpenUIViews
                    PostCastBeltSettingViewModel pcbFormViewModel = new PostCastBeltSettingViewModel(commandData.Application);
                    frm = new PostCastBeltSettingForm { DataContext = pcbFormViewModel };
                    // Position is set before Show, so the window first appears in place.
                    InitFormPosition(uiDoc, uiDoc.ActiveView, frm);
                    frm.Show();
                    return Result.Succeeded;
                }
                catch (Exception e)
                {
                    return Result.Failed;
                }
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// Finds the open UIView whose view id equals the given view's id and copies its window
        /// rectangle's Top and Left to the form; a rectangle with Left 100 and Top 50 opens the
        /// form at 100, 50. With no match the form keeps its default position, and any exception is
        /// swallowed so positioning cannot stop the window from opening.
        /// </summary>
        private void InitFormPosition(UIDocument uiDocument, Autodesk.Revit.DB.View curView, Window form)
        {
            try
            {
                IList<UIView> uIViews = uiDocument.GetOpenUIViews();
                if (uIViews.Count > 0)
                {
                    UIView curUIView = null;
                    foreach (UIView uiView in uIViews)
                    {
                        if (uiView.ViewId.IntegerValue == curView.Id.IntegerValue)
                        {
                            curUIView = uiView;
                            break;
                        }
                    }

                    if (curUIView != null)
                    {
                        Autodesk.Revit.DB.Rectangle box = curUIView.GetWindowRectangle();
                        form.Top = box.Top;
                        form.Left = box.Left;
                    }
                }
            }
            catch (Exception e)
            {

            }
        }
    }
}
