/*
 * Creates floors from repeatedly picked walls and structural framing while a modeless settings
 * form stays open beside the view. DoExecute opens a transaction group, switches the view to
 * shaded with edges, and then loops. Each pick of two or more elements is deduplicated by
 * GetElements and passed to AutoCreateFloor with the form's current settings. Any exception from a
 * pick, including a cancel, ends the loop. The finally block then closes the form, restores the
 * display style and assimilates the group. The static fields carry values from one run into the
 * next run's view model.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.CivilModel.AppAddin.Helper;
using Sollanix.ModBIM.CivilModel.AppAddin.View;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;
using Sollanix.ModBIM.CivilModel.AutoCreation;
using Sollanix.ModBIM.CivilModel.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Sollanix.ModBIM.CivilModel.AppAddin.Command
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class SelectCreateFloorCommand : BaseCommand
    {
        /// <summary>
        /// These fields are static, so their values outlive the command object and seed
        /// CreateFloorSettingViewModel on the next run.
        /// </summary>
        private static string lastFloorTypeName;
        private static bool lastConstructional;
        private static int lastOffset;

        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            string warningInfo = null;
            UIApplication uiapp = commandData.Application;
            UIDocument uidoc = uiapp.ActiveUIDocument;
            Document doc = uidoc.Document;

            try
            {
                if (!ViewRedirectHelper.RedirectToViewPlane(uidoc))
                {
                    // Unlike the other commands, a failed redirect here returns Cancelled.
                    return Result.Cancelled;
                }
            }
            catch (Exception)
            {
                return Result.Failed;
            }
            TransactionGroup transactionGroup = new(doc, "根据主梁快速生成板");
            CreateFloorSettingForm mainView = null;
            // Saved before the change below so that the finally block can put it back.
            DisplayStyle initDisplayStyle = uidoc.ActiveView.DisplayStyle;

            try
            {
                transactionGroup.Start();
                ShowElementsIn3DView.ChangeDisplayStyle(doc, uidoc.ActiveView, DisplayStyle.ShadingWithEdges);

                var viewModel = new CreateFloorSettingViewModel(doc, lastFloorTypeName, lastOffset, lastConstructional);
                List<BuiltInCategory> list = new() { BuiltInCategory.OST_Walls, BuiltInCategory.OST_StructuralFraming };
                CommSelectionFilter selectionFilter = new(list);
                bool state = true;
                AutoCreateFloor autoCreateFloor = new(uiapp);
                // 不模态对话框，在用户选择时一同更新对话框。
                mainView = new CreateFloorSettingForm()
                {
                    DataContext = viewModel
                };
                // Places the form at the top-left corner of the active view's window before it is
                // shown.
                InitFormPosition(uidoc, uidoc.ActiveView, mainView);
                mainView.Closing += viewModel.FormClosingEvent;
                // Show returns at once, unlike ShowDialog, so the loop below can run PickObjects
                // while the form stays open.
                mainView.Show();

                while (state)
                {
                    try
                    {
                        IList<Reference> pickedRef = uidoc.Selection.PickObjects(ObjectType.Element, selectionFilter, "选择需要生成板的梁或者基础梁");
                        // A single picked element is ignored and the loop asks again. Only two or
                        // more elements reach floor creation.
                        if (pickedRef != null && pickedRef.Count > 1)
                        {
                            var elements1 = GetElements(pickedRef.ToList(),doc);
                            // Settings are read from the view model at each pick, so edits made in
                            // the open form apply to the next batch.
                            autoCreateFloor.SetCreateParam(
                                (viewModel.FloorType as FloorType).Name,
                                viewModel.Offset,
                                viewModel.CoreThickness,
                                viewModel.IsConstructional,
                                viewModel.OnlyBeam);
                            autoCreateFloor.CreateFloorsByRectangleSelect(ref elements1, out warningInfo);
                            // The floor type just created, so the next dialog opens with it.
                            lastFloorTypeName = warningInfo;
                            lastOffset = viewModel.Offset;
                            lastConstructional = viewModel.IsConstructional;
                        }
                    }
                    catch (Exception)
                    {
                        // This is the only way out of the loop. PickObjects throws when the user
                        // cancels, and any failure during creation also stops the loop.
                        state = false;
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (mainView != null && mainView.ShowActivated)
                {
                    mainView.Close();
                }
                ShowElementsIn3DView.ChangeDisplayStyle(doc, uidoc.ActiveView, initDisplayStyle);
                // The group is assimilated even after an exception, so any floors already created
                // stay together as one undo step.
                transactionGroup.Assimilate();
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// Resolves each reference to its element and keeps only the first occurrence, preserving
        /// pick order. For references to elements A, B, A, the list is A, B.
        /// </summary>
        private List<Element> GetElements(List<Reference> references, Document document)
        {
            var elementList = new List<Element>();
            foreach (var reference in references)
            {
                Element element = document.GetElement(reference.ElementId);
                if (elementList.Count == 0 || elementList.IndexOf(element) < 0)
                {
                    elementList.Add(element);
                }
            }

            return elementList;
        }

        /// <summary>
        /// 设置窗体位置
        /// </summary>
        /// <param name="uiDocument">活动的uiDocument</param>
        /// <param name="curView">当前视图</param>
        /// <param name="form">窗体</param>
        private void InitFormPosition(UIDocument uiDocument, Autodesk.Revit.DB.View curView, System.Windows.Window form)
        {
            try
            {
                // Searches the open UI views for the one showing curView by integer id. If none
                // matches or any call throws, the form keeps its default position.
                var openViews = uiDocument.GetOpenUIViews();
                if (openViews.Count > 0)
                {
                    UIView curUiView = null;
                    foreach (var openView in openViews)
                    {
                        if (openView.ViewId.IntegerValue == curView.Id.IntegerValue)
                        {
                            curUiView = openView;
                            break;
                        }
                    }

                    if (curUiView != null)
                    {
                        var rect = curUiView.GetWindowRectangle();
                        form.Top = rect.Top;
                        form.Left = rect.Left;
                    }
                }
            }
            catch (Exception)
            { }
        }
    }
}
