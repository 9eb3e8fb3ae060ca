/*
 * Holds a switch-user command whose DoExecute returns succeeded straight away, alongside a private
 * helper that hides a fixed set of dockable panes.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Command
{
    /// <summary>
    /// 切换用户commadn
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class SwitchUserCommand:BaseCommand
    {
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Result.Succeeded;

        }

        /// <summary>
        /// 隐藏窗口
        /// </summary>
        void HideForm(UIApplication application)
        {
            // Each of the four GUID strings is parsed into a DockablePaneId, and the matching pane
            // is looked up through the UIApplication and hidden, so list order is only the hiding
            // order.
            List<string> paneIdList = new List<string>();
            paneIdList.Add($"1DBDF003-8C45-446F-BFC5-E959A4727C8E");
            paneIdList.Add($"5EB6D2F1-36EF-452E-89BD-C62ECCF087BD");
            paneIdList.Add($"BC2E72C0-5FFE-48FE-B1B9-8AFC2D187B0E");
            paneIdList.Add($"F7BF6046-09E4-44D8-8F75-E1846F56B28D");
            foreach (string paneIdGuid in paneIdList)
            {
                DockablePaneId dockablePaneId = new DockablePaneId(new Guid(paneIdGuid));
                application.GetDockablePane(dockablePaneId).Hide();
            }
            
        }
    }
}
