/*
 * Finds structural columns and frames that intersect and coincide with a slab-like element and
 * lists the pairs in a window for adjustment. DoExecute collects candidate elements, and
 * InitSlabAndColumnElementSet splits them into slab and column lists. A per-column loop then tests
 * intersection and coincidence through ElementSoildProcess while a progress window counts the
 * columns. The results go to a static window, together with an ExternalEvent and its
 * RequestHandler for work after this command has returned.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.CivilModel.AppAddin.ExternalEvent;
using Sollanix.ModBIM.CivilModel.AppAddin.View;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem;
using Sollanix.ModBIM.CivilModel.ModelFixing;
using System;
using System.Collections.Generic;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Command
{
    /// <summary>
    /// 柱附着墙构件调整命令
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ColumnExtendAdjustCommand : BaseCommand
    {
        /// <summary>
        /// Static, so the window reference is kept across runs of the command rather than per
        /// command instance.
        /// </summary>
        static WxQsElementColumnAdjustWnd frm1;

        Document document;

        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIApplication uiapp = commandData.Application;
            document = uiapp.ActiveUIDocument.Document;

            // All collection and geometry checks run inside this transaction. Any exception rolls
            // it back and returns the exception's message to Revit as Failed.
            Transaction trans = new Transaction(document, "柱附着墙构件");
            try
            {
                trans.Start();
                var filters = new List<ElementFilter>();
                filters.Add(new ElementClassFilter(typeof(HostObject)));
                filters.Add(new ElementClassFilter(typeof(FamilyInstance)));
                filters.Add(new ElementClassFilter(typeof(SpatialElement)));
                filters.Add(new ElementClassFilter(typeof(Autodesk.Revit.DB.Architecture.Stairs)));
                filters.Add(new ElementClassFilter(typeof(Autodesk.Revit.DB.Structure.Rebar)));

                // The OR filter keeps elements that match any of the five classes.
                // InitSlabAndColumnElementSet then narrows them to slabs and columns.
                var doc = new FilteredElementCollector(document).WherePasses(new LogicalOrFilter(filters));
                var items = doc.ToElements();

                IList<ModelCheckItem> slabElements = new List<ModelCheckItem>();
                IList<ModelCheckItem> columnElements = new List<ModelCheckItem>();

                InitSlabAndColumnElementSet(items, slabElements, columnElements);

                var viewModelItem = new CheckStructStandardDataList();

                ThreadingProgressHelper.ShowProgressWindow();
                var pg = ThreadingProgressHelper.CreateProgressBar($"共处理{columnElements.Count}个柱子...", columnElements.Count);
                ThreadingProgressHelper.ThreadingProgressWindow.Topmost = true;
                IList<ModelCheckItem> listIntersect = new List<ModelCheckItem>();
                for (int i = 0; i < columnElements.Count; i++)
                {
                    ModelCheckItem columnItem = columnElements[i];
                    // The list is reused, so it is cleared for each column before collecting the
                    // slabs that intersect that column.
                    listIntersect.Clear();
                    foreach (var slab in slabElements)
                    {
                        if (ElementSoildProcess.CheckIsIntersection(slab, columnItem))
                        {
                            listIntersect.Add(slab);
                        }
                    }
                    // Only the single element returned by GetMaxZElement is checked for
                    // coincidence with the column. A null result skips the column.
                    var maxZItem = ElementSoildProcess.GetMaxZElement(listIntersect);
                    if (maxZItem != null && ElementSoildProcess.CheckIsCoincide(maxZItem, columnItem, true))
                    {

                        CheckStructStandardData item = new CheckStructStandardData();
                        // Found pairs start out selected in the list shown to the user.
                        item.Selected = true;
                        item.ColumnElement = columnItem;
                        item.SlabElement = maxZItem;
                        viewModelItem.Add(item);
                    }
                    if (pg != null)
                    {
                        // One step per column, matching the total passed to CreateProgressBar.
                        // ProcessMessages lets the progress window repaint during the loop.
                        pg.Report(1);
                        ThreadingProgressHelper.ProcessMessages();
                    }
                }

                if (ThreadingProgressHelper.ThreadingProgressWindow != null)
                {
                    // The progress window is closed before the commit and before the result window
                    // opens.
                    ThreadingProgressHelper.CloseProgressWindow();
                }

                trans.Commit();

                RequestHandler request = new RequestHandler();
                // The handler and event are created after the commit and passed to the window. A
                // modeless window cannot call the Revit API directly outside an API context, so it
                // needs them for later work.
                Autodesk.Revit.UI.ExternalEvent treatEvent = Autodesk.Revit.UI.ExternalEvent.Create(request);

                // frm1 is passed by reference so the helper can assign the static field.
                WPFWindowsManager.CreateAndShowWindow(ref frm1);
                frm1.InitData(commandData, viewModelItem.GetCheckStructStandardDispItemList(), treatEvent, request);

                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                trans.RollBack();
                message = ex.Message;
                return Result.Failed;
            }
        }

        /// <summary>
        /// 解析需要净距调整的构件
        /// </summary>
        /// <param name="elements"></param>
        /// <param name="slabElements"></param>
        /// <param name="columnElements"></param>
        private void InitSlabAndColumnElementSet(IList<Element> elements, IList<ModelCheckItem> slabElements, IList<ModelCheckItem> columnElements)
        {
            foreach (var ele in elements)
            {
                // Floors, footprint roofs, elevation markers and ceilings all count as slabs here.
                if (ele is Floor
                    || ele is FootPrintRoof
                    || ele is ElevationMarker
                    || ele is Ceiling)
                {
                    ModelCheckItem item = new ModelCheckItem(ele);
                    slabElements.Add(item);
                }

                var catename = ele.Category.Name;
                // Columns are FamilyInstances matched by exact category name text. Category.Name
                // follows the Revit UI language, so the match depends on that language.
                if (ele is FamilyInstance && (catename == "结构框架" || catename == "结构柱"))
                {
                    ModelCheckItem item = new ModelCheckItem(ele);
                    columnElements.Add(item);
                }
            }
        }
    }
}
