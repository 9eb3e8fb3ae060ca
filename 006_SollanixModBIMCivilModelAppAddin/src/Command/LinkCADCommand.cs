/*
 * Links a DWG file into the active plan view inside one transaction group. DoExecute redirects to
 * a plan view and asks for a file through a custom open dialog, whose child window supplies the
 * current-view-only and placement choices. The link's reference point is the centre of the view's
 * element extents, taken from GetViewELementCenterPoint. If the helper already returns an import
 * instance for the file, that instance is used. Otherwise older copies may be deleted after a
 * prompt, and a new link is made. The resulting instance is then isolated through
 * CadRecognitionHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Core;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Revit;

using Sollanix.ModBIM.CivilModel.AppAddin.View;
using Sollanix.ModBIM.CivilModel.AppAddin.Helper;
using Environment = System.Environment;
using CustomFileDialog = Sollanix.QUAMEVIK.ToolKit.Dialogs;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Command
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class LinkCADCommand : BaseCommand
    {
        /// <summary>
        /// 得到当前视图元素的中心点
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="view"></param>
        /// <returns></returns>
        public XYZ GetViewELementCenterPoint(Document doc, Autodesk.Revit.DB.View view)
        {
            // The extremes start inverted so the first box sets them. If no element has a box, max
            // and min stay at double.MinValue and double.MaxValue, their sum is 0, and X and Y
            // come out as 0.
            double maxX = double.MinValue;
            double maxY = double.MinValue;
            double maxZ = double.MinValue;
            double minX = double.MaxValue;
            double minY = double.MaxValue;
            double minZ = double.MaxValue;
            List<Element> viewElement = new FilteredElementCollector(doc, view.Id).ToElements().ToList();
            Level curViewLevel = doc.GetElement(view.LevelId) as Level;
            // Falls back to GenLevel when LevelId does not resolve to a Level.
            if (curViewLevel == null)
            {
                curViewLevel = view.GenLevel;
            }
            foreach (Element element in viewElement)
            {
                BoundingBoxXYZ box = element.get_BoundingBox(view);
                if (box != null)
                {
                    maxX = Math.Max(maxX, box.Max.X);
                    maxY = Math.Max(maxY, box.Max.Y);
                    maxZ = Math.Max(maxZ, box.Max.Z);
                    minX = Math.Min(minX, box.Min.X);
                    minY = Math.Min(minY, box.Min.Y);
                    minZ = Math.Min(minZ, box.Min.Z);
                }
            }
            return new XYZ((maxX + minX) / 2, (maxY + minY) / 2, curViewLevel != null ? curViewLevel.Elevation : (maxZ + minZ) / 2.0);
        }
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIApplication uiApplication = commandData.Application;
            Document document = uiApplication.ActiveUIDocument.Document;
            try
            {
                if (!ViewRedirectHelper.RedirectToViewPlane(uiApplication.ActiveUIDocument)) return Result.Succeeded;
            }
            catch (Exception)
            {
                return Result.Failed;
            }
            bool success = false;
            ElementId importInstanceId = null;
            // The group turns the delete and link transactions below into a single undo step when
            // it is assimilated at the end. If an exception occurs, they are undone together.
            TransactionGroup transactionGroup = new TransactionGroup(document, "添加CAD");
            try
            {
                transactionGroup.Start();
                CustomFileDialog.OpenFileDialog<LinkCADWindow> dialog =
                    new CustomFileDialog.OpenFileDialog<LinkCADWindow>
                    {
                        Filter = "CAD文件(*.dwg)|*.dwg",
                        Multiselect = false,
                        Title = "添加CAD",
                        FileDlgStartLocation = CustomFileDialog.AddonWindowLocation.Bottom,
                        FileDlgDefaultViewMode = CustomFileDialog.NativeMethods.FolderViewMode.Tiles,
                        FileDlgOkCaption = "确定(&O)",
                        FileDlgEnableOkBtn = true
                    };
                dialog.SetPlaces("最近访问",
                    (int)Environment.SpecialFolder.Personal,
                    (int)Environment.SpecialFolder.Favorites,
                    (int)Environment.SpecialFolder.CommonDesktopDirectory,
                    (int)Environment.SpecialFolder.CommonDocuments);

                if (dialog.ShowDialog() == true)
                {

                    DWGImportOptions options = new DWGImportOptions
                    {
                        ThisViewOnly = dialog.ChildWnd.GetCBOnlyCurrentView(),
                        ColorMode = ImportColorMode.Preserved,
                        Unit = ImportUnit.Foot,
                        AutoCorrectAlmostVHLines = true,
                        Placement = dialog.ChildWnd.GetcomboBoxPlacement(),
                        ReferencePoint = GetViewELementCenterPoint(document, document.ActiveView),
                        VisibleLayersOnly = false,
                        OrientToView = true
                    };

                    // When the helper returns an instance, its id is used and no new link is
                    // created.
                    ImportInstance importInstance = CadRecognitionHelper.ShowLinkedImportInstance(document, dialog.FileName);
                    if (importInstance != null)
                    {
                        success = true;
                        importInstanceId = importInstance.Id;
                    }
                    else
                    {
                        bool deleteSuccess = true;
                        ICollection<ElementId> existImpId = CadRecognitionHelper.CheckLinkedImportInstanceExistInfo(document, dialog.FileName);
                        // If copies of this file are already in the document, the user chooses
                        // what happens. Yes deletes them and links the file anew. No leaves
                        // deleteSuccess false, so nothing is linked. With no copies, deleteSuccess
                        // stays true and the file is linked directly.
                        if (existImpId.Count > 0)
                        {
                            // 提示是否删除,防止卡顿
                            deleteSuccess = DXMessageBox.Show("检测到此文件已经引入过，是否将重复引入的CAD文件删除？",
                                        "CAD收集程序", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
                            if (deleteSuccess)
                            {
                                Transaction deleteTransaction = new Transaction(document, "删除重复CAD");
                                deleteTransaction.Start();
                                document.Delete(existImpId);
                                deleteTransaction.Commit();
                            }
                        }
                        if (deleteSuccess)
                        {
                            Transaction transaction = new Transaction(document, "添加CAD");
                            transaction.Start();
                            // Link reports success and outputs the new instance id. The options
                            // carry the dialog's view and placement choices and the computed
                            // reference point.
                            success = document.Link(dialog.FileName, options, document.ActiveView, out importInstanceId);
                            transaction.Commit();
                        }
                    }
                    if (success)
                    {
                        CadRecognitionHelper.OnlyShowCurrentImportIntance(uiApplication.ActiveUIDocument, importInstanceId);
                    }
                }
                // This line is also reached when the dialog is cancelled, and then the group holds
                // no transactions.
                transactionGroup.Assimilate();
            }
            catch (Exception)
            {
                // Any exception rolls back every transaction in the group, yet the command still
                // returns Succeeded.
                transactionGroup.RollBack();
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// 获取立面3D视图
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        private View3D GetView3D(Document doc)
        {
            View3D resultView = null;
            var views = new FilteredElementCollector(doc).OfClass(typeof(View3D)).ToElements();
            foreach (Element i in views)
            {
                if (i.Name.Equals("Elevation") || i.Name.Equals("立面"))
                {
                    resultView = i as View3D;
                    break;
                }
            }
            return resultView;
        }
    }
}
