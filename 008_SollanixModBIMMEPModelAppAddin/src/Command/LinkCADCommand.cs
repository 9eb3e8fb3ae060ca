/*
 * Links a CAD or other exchange file into the active view, after redirecting to a plan view, and
 * then isolates the resulting import instance. All model changes run inside one transaction group,
 * so the optional clean-up of earlier copies and the new link collapse into a single undo step or
 * are rolled back together. GetViewELementCenterPoint supplies the import reference point from the
 * bounding boxes of the elements visible in the active view. When a helper returns an existing
 * import instance for the chosen file, no new link is made and that instance's id is isolated
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

using Sollanix.QUAMEVIK.ToolKit.Config;
using Sollanix.QUAMEVIK.ToolKit.View3D;
using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.MEPModel.AppAddin.View;
using Sollanix.ModBIM.MEPModel.AppAddin.Helper;
using DevExpress.Xpf.Core;
namespace Sollanix.ModBIM.MEPModel.AppAddin.Command
{
    /// <summary>
    /// CAD识别
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class LinkCADCommand : BaseCommand
    {
        /// <summary>
        /// 获取视图的中心位置
        /// </summary>
        /// <param name="view">视图</param>
        /// <returns>中心位置</returns>
        public XYZ GetViewELementCenterPoint(Document doc, Autodesk.Revit.DB.View view)
        {
            // The extremes start inverted so the first bounding box overwrites them. If no element
            // has a box, they stay at these sentinels, and since MinValue equals -MaxValue, the X
            // and Y centres come out as exactly 0.
            double maxX = Double.MinValue, maxY = Double.MinValue, maxZ = Double.MinValue;
            double minX = Double.MaxValue, minY = Double.MaxValue, minZ = Double.MaxValue;

            // Passing the view id limits the collector to elements visible in that view rather
            // than the whole document.
            List<Element> selfElements = new FilteredElementCollector(doc, view.Id).ToElements().ToList();

            //层高
            Level lvl = doc.GetElement(view.LevelId) as Level;
            // Views without an associated level give an invalid LevelId, so GetElement yields null
            // and GenLevel is tried. If both are null, Z falls back to the box midpoint.
            if(lvl == null)
            {
                lvl = view.GenLevel;
            }

            foreach (Element element in selfElements)
            {
                // Asking for the box in this view skips elements that have no geometry there,
                // since they return null.
                var bb = element.get_BoundingBox(view);
                if (bb != null)
                {
                    maxX = Math.Max(maxX, bb.Max.X);
                    maxY = Math.Max(maxY, bb.Max.Y);
                    maxZ = Math.Max(maxZ, bb.Max.Z);

                    minX = Math.Min(minX, bb.Min.X);
                    minY = Math.Min(minY, bb.Min.Y);
                    minZ = Math.Min(minZ, bb.Min.Z);
                }
            }
            // Example: boxes spanning X 0..10 and 4..20 give min 0 and max 20, so the centre X is
            // 10. Z is the level elevation when a level was found, which puts the point on the
            // level plane rather than at mid-height.
            return new XYZ((maxX + minX) / 2, (maxY + minY) / 2, lvl != null ? lvl.Elevation : (maxZ + minZ) / 2);
        }

        /// <summary>
        /// 命令执行入口
        /// </summary>
        /// <param name="commandData">commandData</param>
        /// <param name="message">data</param>
        /// <param name="elements">elements</param>
        /// <returns>result</returns>
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIApplication uiapp = commandData.Application;
            UIDocument uidoc = uiapp.ActiveUIDocument;
            Document doc = uidoc.Document;

            bool isRedirected = false;
            try
            {
                // A redirect exception fails the command; a false result skips the whole import
                // but still returns Succeeded.
                isRedirected = ViewRedirectHelper.RedirectToViewPlane(uidoc);
            }
            catch
            {
                return Result.Failed;
            }

            if (isRedirected)
            {
                bool linked = false;
                ElementId importInstanceId = null;
                Transaction tr = null;

                // The group holds the optional delete transaction and the link transaction, so
                // Assimilate merges them into one undo entry and RollBack discards both.
                TransactionGroup trGroup = new TransactionGroup(doc, "CAD识别");
                try
                {
                    trGroup.Start();

                    // The toolkit dialog hosts a LinkCADWindow child, whose controls supply the
                    // view-only flag and the placement read below.
                    Sollanix.QUAMEVIK.ToolKit.Dialogs.OpenFileDialog<LinkCADWindow> openFileDialog = new Sollanix.QUAMEVIK.ToolKit.Dialogs.OpenFileDialog<LinkCADWindow>();
                    openFileDialog.Filter = "CAD 文件 |*.dwg;*.dxf;*.dgn;*.dwf;*.dwfx;*.skp;*.ifc;*.ifczip;*.gbxml;*.fbx;*.gbxmlzip";
                    openFileDialog.Multiselect = false;
                    openFileDialog.Title = "CAD识别";
                    openFileDialog.FileDlgStartLocation = Sollanix.QUAMEVIK.ToolKit.Dialogs.AddonWindowLocation.Bottom;
                    openFileDialog.FileDlgDefaultViewMode = Sollanix.QUAMEVIK.ToolKit.Dialogs.NativeMethods.FolderViewMode.Tiles;
                    openFileDialog.FileDlgOkCaption = "链接CAD文件";
                    openFileDialog.FileDlgEnableOkBtn = true;
                    //为OpenFileDialog预定义Places
                    openFileDialog.SetPlaces(new object[]
                    {
                            Environment.SpecialFolder.MyDocuments, //将CustomPlace0设置为我的文档
                            5, //将CustomPlace1设置为5，在这里5代表桌面
                            6, //将CustomPlace2设置为 6，在这里6代表MyComputer
                            25, //将CustomPlace3设置为 25，
                            46 //将CustomPlace4设置为 46，以上都是预定义的快捷目标地址
                    });
                    bool? result = openFileDialog.ShowDialog();
                    if (result.Value)
                    {
                        // These options only reach the doc.Link call further down; the branch that
                        // reuses an existing instance never receives them.
                        DWGImportOptions options = new DWGImportOptions();
                        options.ThisViewOnly = openFileDialog.ChildWnd.GetCBOnlyCurrentView(); //CAD导入仅导入当前视图是否为true
                        options.ColorMode = ImportColorMode.Inverted;
                        options.Unit = ImportUnit.Millimeter;
                        options.AutoCorrectAlmostVHLines = true;
                        options.Placement = openFileDialog.ChildWnd.GetcomboBoxPlacement();
                        // The reference point is computed from what the active view shows before
                        // anything is linked.
                        options.ReferencePoint = GetViewELementCenterPoint(doc, doc.ActiveView);
                        options.VisibleLayersOnly = false;//CAD导入所有视图加载所有图层 否则仅加载加载设置了加载图层的视图图层
                        options.OrientToView = true;

                        // A non-null instance is reused as it is: linked is set without opening a
                        // transaction, and the same isolation step runs on it.
                        ImportInstance instance = CadRecognitionHelper.ShowLinkedImportInstance(doc, openFileDialog.FileName);
                        if (instance != null)
                        {
                            linked = true;
                            importInstanceId = instance.Id;
                        }
                        else
                        {
                            bool continueLoading = true;
                            // Ids of matching instances decide whether the user is asked.
                            // Answering No stops the load; answering Yes deletes them in their own
                            // transaction before linking afresh.
                            ICollection<ElementId> ids = CadRecognitionHelper.CheckLinkedImportInstanceExistInfo(doc, openFileDialog.FileName);
                            if (ids.Count > 0)
                            {
                                continueLoading = DXMessageBox.Show("该CAD文件在视图内已经存在，是否继续加载?", "警告", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
                                if (continueLoading)
                                {
                                    Transaction tran = new Transaction(doc, "清理重复的链接CAD对象");
                                    tran.Start();
                                    doc.Delete(ids);
                                    tran.Commit();
                                }
                            }
                            if (continueLoading)
                            {
                                // tr lives in the outer variable so the catch can roll it back if
                                // Link throws while the transaction is still started.
                                tr = new Transaction(doc, "CAD识别");
                                tr.Start();

                                // Link reports false when nothing was linked, and in that case the
                                // isolation step below is skipped.
                                linked = doc.Link(openFileDialog.FileName, options, doc.ActiveView, out importInstanceId);

                                tr.Commit();
                            }
                        }
                        if (linked)
                        {
                            // The id isolated here is either the one from the reused instance or
                            // the one returned through Link's out parameter.
                            CadRecognitionHelper.OnlyShowCurrentImportIntance(uiapp.ActiveUIDocument, importInstanceId);
                        }
                    }

                    // This is also reached when the dialog was cancelled, in which case the group
                    // contains no transactions.
                    trGroup.Assimilate();
                }
                catch (Exception)
                {
                    // An open inner transaction has to be rolled back before its group can be. The
                    // exception itself is swallowed, and the command still returns Succeeded.
                    if (tr != null && tr.GetStatus() == TransactionStatus.Started)
                    {
                        tr.RollBack();
                    }
                    trGroup.RollBack();
                }
            }

            return Result.Succeeded;
        }
        /// <summary>
        /// 获取三维视图
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        private View3D GetView3D(Document doc)
        {
            View3D view3d = null;
            foreach (Element e in new FilteredElementCollector(doc).OfClass(typeof(View3D)).ToElements())
            {
                // Returns the first View3D whose name matches either of two fixed names, or null
                // when none does. If both exist, collector order decides which one is returned.
                if (e.Name.Equals("SollanixFloor3DView") || e.Name.Equals("SollanixPart3DView"))
                {
                    view3d = e as View3D;
                    break;
                }
            }

            return view3d;
        }
    }
}
