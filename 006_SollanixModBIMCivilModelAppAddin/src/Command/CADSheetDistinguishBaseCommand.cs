/*
 * Lets the user box-select part of a linked CAD drawing in a plan view, reads the table inside
 * that box from the DWG and shows it in a recognition form. DoExecute first calls
 * SetLinkInstanceInfo, which records the linked file path, instance and transform in static fields
 * of InstanceBuilder. DoExecute then reads those fields back, so that call must come first.
 * Derived commands supply the view model through GetDistinguishView.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.AppAddin.View;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;
using Sollanix.ModBIM.CivilModel.StructureAPI.DataType;
using Sollanix.ModBIM.CivilModel.StructureAPI.DllInterface;
using Sollanix.ModBIM.CivilModel.Utils;
using System;
using System.Windows;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Command
{
    /// <summary>
    /// 外部命令基类
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CADSheetDistinguishBaseCommand : BaseCommand
    {
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIApplication uiApp = commandData.Application;
            UIDocument uiDoc = uiApp.ActiveUIDocument;
            Document doc = uiDoc.Document;

            bool redirected;
            try
            {
                // Any exception from the redirect fails the command. A false result skips the
                // whole pick and still returns Succeeded.
                redirected = ViewRedirectHelper.RedirectToViewPlane(uiApp.ActiveUIDocument);
            }
            catch
            {
                return Result.Failed;
            }

            if (redirected)
            {
                Selection Selection = uiDoc.Selection;
                try
                {
                    // Pressing Esc during the pick throws OperationCanceledException. It is caught
                    // below, so the command ends as Succeeded.
                    PickedBox pickBox = Selection.PickBox(PickBoxStyle.Crossing, "请选择CAD");

                    if (!SetLinkInstanceInfo(doc, pickBox.Min, pickBox.Max))
                    {
                        return Result.Cancelled;
                    }

                    // The inverse of the link's transform maps the picked model-space corners into
                    // the drawing's own coordinates, which is the frame GetSheetData receives.
                    Transform transInv = new Transform(InstanceBuilder._DwgTrans).Inverse;

                    XYZ p1 = transInv.OfPoint(pickBox.Min);
                    XYZ p2 = transInv.OfPoint(pickBox.Max);

                    SheetData sheetData = CSharpToInstanceParam.GetSheetData(InstanceBuilder._DwgFullPath, p1, p2);

                    // A null result or zero rows shows nothing, and the command still succeeds.
                    if (sheetData != null && sheetData.RowCount > 0)
                    {
                        CADSheetDistinguishViewBase viewBase = GetDistinguishView(uiApp);
                        if (viewBase == null)
                        {
                            return Result.Failed;
                        }
                        viewBase.InitFromSheetData(sheetData);

                        CADSheetTableRecognizeForm form = new CADSheetTableRecognizeForm(viewBase);
                        // Show is modeless, so the command returns while the form stays open.
                        form.Show();
                    }
                }
                catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                {
                }
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// 取框选范围内链接的CAD，记下其文件路径与变换；范围内没有链接的CAD时返回false
        /// </summary>
        private bool SetLinkInstanceInfo(Document doc, XYZ min, XYZ max)
        {
            // Returns on the first linked import whose bounding box overlaps the picked rectangle
            // in X and Y. Z is not tested, and any later matches are never reached.
            foreach (ImportInstance importInstance in new FilteredElementCollector(doc).OfClass(typeof(ImportInstance)))
            {
                ExternalFileReference fileReference = ExternalFileUtils.GetExternalFileReference(doc, importInstance.GetTypeId());
                BoundingBoxXYZ box = importInstance.get_BoundingBox(null);
                // Math.Min and Math.Max make the test independent of corner order. Picking from
                // (10,5) to (0,0) gives the range X 0..10, Y 0..5, so a box spanning X 12..20 is
                // skipped because 12 > 10.
                if (!importInstance.IsLinked || fileReference == null || box == null ||
                    box.Min.X > Math.Max(min.X, max.X) || box.Max.X < Math.Min(min.X, max.X) ||
                    box.Min.Y > Math.Max(min.Y, max.Y) || box.Max.Y < Math.Min(min.Y, max.Y))
                {
                    continue;
                }
                InstanceBuilder._DwgFullPath = ModelPathUtils.ConvertModelPathToUserVisiblePath(fileReference.GetAbsolutePath());
                InstanceBuilder._DwgImportInstance = importInstance;
                InstanceBuilder._DwgTrans = importInstance.GetTransform();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hook for derived commands. This base version returns null, which makes DoExecute return
        /// Failed after a successful pick.
        /// </summary>
        protected virtual CADSheetDistinguishViewBase GetDistinguishView(UIApplication uiApp)
        {
            return null;
        }
    }
}
