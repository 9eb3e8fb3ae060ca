/*
 * Asks the user for preset wall widths and then starts a WallListener with them, after making sure
 * a plan view is active. A false redirect result ends as succeeded, a dialog closed with false
 * ends as cancelled, and exceptions end as failed.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.AppAddin.Listener;
using Sollanix.ModBIM.CivilModel.AppAddin.View;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Command
{
    /// <summary>
    /// 围护布置
    /// 2020/6/7
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class WallRecognitionCommand : BaseCommand
    {
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIApplication uiApplication = commandData?.Application;

            bool resultData;
            try
            {
                resultData = ViewRedirectHelper.RedirectToViewPlane(uiApplication.ActiveUIDocument);
            }
            catch
            {
                return Result.Failed;
            }

            if (resultData == false)
            {
                return Result.Succeeded;
            }

            try
            {
                PresetWidthForm designedForm = new PresetWidthForm();
                //选择布置方式
                if (designedForm.DataContext is PresetWidthViewModel data)
                {
                    data.RvtUIDoc = uiApplication.ActiveUIDocument;
                }
                else
                {
                    return Result.Failed;
                }

                bool? showDesignedForm = designedForm.ShowDialog();
                // Only an explicit false cancels; a null dialog result goes on to read the widths.
                if (showDesignedForm == false)
                {
                    return Result.Cancelled;
                }

                List<int> presetWidths = data.GetPresetWidths();
                // An empty width list falls back to the four defaults 100, 200, 300 and 400, in
                // that order.
                if (presetWidths.Count == 0)
                {
                    presetWidths.Add(100);
                    presetWidths.Add(200);
                    presetWidths.Add(300);
                    presetWidths.Add(400);
                }
                // The listener receives the UIApplication, StepEnum.ShowForm and the width list,
                // as the command's last step.
                WallListener listener =
                    new WallListener(uiApplication, StepEnum.ShowForm, presetWidths);
            }
            catch (Exception ex)
            {
                return Result.Failed;
            }

            return Result.Succeeded;
        }
    }
}
