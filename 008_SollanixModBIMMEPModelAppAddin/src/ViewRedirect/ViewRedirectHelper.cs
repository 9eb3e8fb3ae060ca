/*
 * Checks that the user is in a plan view before a command continues. It returns true at once for a
 * missing UIDocument or a ViewPlan; otherwise it returns the outcome of a modal redirect dialog.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.ModBIM.MEPModel.AppAddin.View;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewModel;

namespace Sollanix.ModBIM.MEPModel.AppAddin.ViewRedirect
{
    public static class ViewRedirectHelper
    {
        public static bool RedirectToViewPlane(UIDocument uiDoc)
        {
            if (uiDoc == null || uiDoc.ActiveView is ViewPlan)
            {
                return true;
            }
            var viewRedirectViewModel = new ViewRedirectViewModel(uiDoc);
            var form = new ViewRedirectForm
            {
                DataContext = viewRedirectViewModel
            };
            var dialogRes = form.ShowDialog();
            // Only a DialogResult of true lets the caller proceed.
            return dialogRes != null && (bool)dialogRes;
        }
    }
}
