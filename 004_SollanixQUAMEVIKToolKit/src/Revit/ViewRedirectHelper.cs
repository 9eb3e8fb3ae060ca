/*
 * Lets commands run only in suitable active views. When the active view's type is not acceptable,
 * it opens a modal ViewRedirectForm bound to a ViewRedirectViewModel for the document. The command
 * may run only if that dialog closes with a true result.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Sollanix.QUAMEVIK.ToolKit.Revit
{
    public static class ViewRedirectHelper
    {
        /// <summary>
        /// 必须在平面视图执行
        /// </summary>
        /// <param name="uiDoc">项目文档</param>
        /// <returns>是否执行该功能</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool RedirectToViewPlane(UIDocument uiDoc)
        {
            // A null uiDoc, or an active view that is already a ViewPlan, returns true without
            // showing any dialog.
            if (uiDoc != null && !(uiDoc.ActiveView is ViewPlan))
            {
                ViewRedirectForm viewRedirectForm = new ViewRedirectForm();
                viewRedirectForm.DataContext = new ViewRedirectViewModel(uiDoc);

                bool? dr = viewRedirectForm.ShowDialog();
                // Only an explicit true dialog result lets the command run; a false or null result
                // blocks it.
                return dr.HasValue && dr.Value;
            }

            return true;
        }

        /// <summary>
        /// 必须在指定的视图类型执行
        /// </summary>
        /// <param name="uiDoc">项目文档</param>
        /// <param name="viewTypes">指定的视图类型</param>
        /// <returns>是否执行该功能</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool RedirectToView(UIDocument uiDoc, List<ViewType> viewTypes)
        {
            ViewType viewType = uiDoc.ActiveView.ViewType;

            // An active view whose type is in viewTypes passes at once.
            if (uiDoc != null && !viewTypes.Contains(viewType))
            {
                // With an empty list of required view types, no dialog is shown and the command is
                // refused.
                if (viewTypes?.Count > 0)
                {
                    ViewRedirectForm viewRedirectForm = new ViewRedirectForm();
                    viewRedirectForm.DataContext = new ViewRedirectViewModel(uiDoc, viewTypes);

                    bool? dr = viewRedirectForm.ShowDialog();
                    return dr.HasValue && dr.Value;
                }
                return false;
            }

            return true;
        }
    }
}
