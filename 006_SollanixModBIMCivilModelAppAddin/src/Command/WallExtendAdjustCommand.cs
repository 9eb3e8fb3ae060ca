/*
 * Pairs each wall with the lowest column, floor, roof, elevation marker or ceiling it both
 * intersects and coincides with, then shows the pairs in a window. DoExecute collects candidates,
 * lets InitBeanSlabOrWallElementSet split them into wall items and other items, and runs a nested
 * intersection loop with a progress window inside a warning-discarding transaction. After the
 * commit it passes the pairs, a new external event and its handler to the static frm1 window.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.CivilModel.AppAddin.ExternalEvent;
using Sollanix.ModBIM.CivilModel.AppAddin.View;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem;
using Sollanix.ModBIM.CivilModel.ModelFixing;
using Sollanix.ModBIM.CivilModel.Utils;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Command
{
    /// <summary>
    /// 围护结构数据校核
    /// 2020/06/23
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class WallExtendAdjustCommand : BaseCommand
    {
        /// <summary>
        /// Static, so every run of the command shares this window reference; it is passed by ref so
        /// CreateAndShowWindow can assign it.
        /// </summary>
        public static WxElementWallAdjustWnd frm1;
        private Document document = null;
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIApplication uiApplication = commandData.Application;
            document = uiApplication.ActiveUIDocument.Document;
            Transaction trans = new Transaction(document, "围护结构数据校核");
            try
            {
                //消除警告
                FailureHandlingOptions option = trans.GetFailureHandlingOptions();
                // Attached through the failure handling options before Start, so failures raised
                // when this transaction commits go through WarningDiscard.
                option.SetFailuresPreprocessor(new WarningDiscard());
                trans.SetFailureHandlingOptions(option);

                trans.Start();

                //获取墙
                List<ElementFilter> listFilter = new List<ElementFilter>();
                // The class filters are OR-combined, so an element of any of these five classes is
                // collected before being sorted into the two lists.
                listFilter.Add(new ElementClassFilter(typeof(HostObject)));
                listFilter.Add(new ElementClassFilter(typeof(FamilyInstance)));
                listFilter.Add(new ElementClassFilter(typeof(SpatialElement)));
                listFilter.Add(new ElementClassFilter(typeof(Autodesk.Revit.DB.Architecture.Stairs)));
                listFilter.Add(new ElementClassFilter(typeof(Autodesk.Revit.DB.Structure.Rebar)));
                var allElements=new FilteredElementCollector(document).WherePasses(new LogicalOrFilter(listFilter)).ToElements();
                IList<ModelCheckItem> beanSlabElementsSety = new List<ModelCheckItem>();
                IList<ModelCheckItem> wallElementsSety = new List<ModelCheckItem>();
                InitBeanSlabOrWallElementSet(allElements, beanSlabElementsSety, wallElementsSety);
                CheckStructStandardDataList checkStructStandardDataLists = new CheckStructStandardDataList();

                ThreadingProgressHelper.ShowProgressWindow();
                // The bar's total is the wall count and the loop reports 1 per wall; with 3 walls
                // the title reads 共3组 and three reports are made.
                IProgress<int> progress = ThreadingProgressHelper.CreateProgressBar(string.Format(@"分析结构体是否相互碰撞，共{0}组", wallElementsSety.Count), wallElementsSety.Count);
                ThreadingProgressHelper.ThreadingProgressWindow.Topmost = true;
                IList<ModelCheckItem> tempElements = new List<ModelCheckItem>();
                // Every wall is tested against every non-wall item, so the work grows as walls
                // times items; tempElements is cleared for each wall so it holds only that wall's
                // intersecting items.
                for (int i = 0; i < wallElementsSety.Count; i++)
                {
                    ModelCheckItem newEle = wallElementsSety[i];
                    tempElements.Clear();
                    foreach (var modelCheckItem in beanSlabElementsSety)
                    {
                        if (ElementSoildProcess.CheckIsIntersection(modelCheckItem, newEle))
                        {
                            tempElements.Add(modelCheckItem);
                        }
                    }
                    // Only the item chosen by GetMinZElement is checked for coincidence, and the
                    // null check skips walls for which none is returned; a passing wall becomes
                    // one pre-selected pair, stored as ColumnElement with the item as SlabElement.
                    ModelCheckItem minZElement = ElementSoildProcess.GetMinZElement(tempElements);
                    if(minZElement!=null && ElementSoildProcess.CheckIsCoincide(minZElement,newEle, false))
                    {
                        CheckStructStandardData checkStructStandardData = new CheckStructStandardData();
                        checkStructStandardData.Selected = true;
                        checkStructStandardData.ColumnElement = newEle;
                        checkStructStandardData.SlabElement = minZElement;
                        checkStructStandardDataLists.Add(checkStructStandardData);
                    }

                    if (progress != null)
                    {
                        progress.Report(1);
                        ThreadingProgressHelper.ProcessMessages();
                    }
                }
                if (ThreadingProgressHelper.ThreadingProgressWindow != null)
                {
                    ThreadingProgressHelper.CloseProgressWindow();
                }
                trans.Commit();

                RequestHandler handler = new RequestHandler();
                Autodesk.Revit.UI.ExternalEvent exEvent = Autodesk.Revit.UI.ExternalEvent.Create(handler);
                
                WPFWindowsManager.CreateAndShowWindow(ref frm1);
                frm1.InitData(commandData, checkStructStandardDataLists.GetCheckStructStandardDispItemList(), exEvent, handler);
                
                return Result.Succeeded;

            }
            catch (Exception e)
            {
                // The exception text goes into message, which Revit shows for a failed command.
                trans.RollBack();
                message = e.Message;
                return Result.Failed;
            }
        }

        /// <summary>
        /// 初始化ELEMENT集合
        /// </summary>
        /// <param name="elements"></param>
        /// <param name="beanSlabElements"></param>
        /// <param name="wallElements"></param>
        private void InitBeanSlabOrWallElementSet(IList<Element> elements,
            IList<ModelCheckItem> beanSlabElements,
            IList<ModelCheckItem> wallElements)
        {
            foreach (Element element in elements)
            {

                string category = element.Category.Name;
                // Columns count only as family instances whose category name is exactly 结构柱;
                // Floor, FootPrintRoof, ElevationMarker and Ceiling go into the same list whatever
                // their category.
                if ((element is FamilyInstance && category == "结构柱") ||
                    element is Floor ||
                    element is FootPrintRoof ||
                    element is ElevationMarker ||
                    element is Ceiling)
                {
                    ModelCheckItem item = new ModelCheckItem(element);
                    beanSlabElements.Add(item);
                }

                // A Wall is none of the types above, so it lands in at most the wall list; walls
                // without a 墙类型 parameter are kept, and only those whose value string is 女儿墙 are
                // left out.
                if (element is Wall)
                {
                    //判断是否是女儿墙
                    Parameter param = element.LookupParameter("墙类型");
                    if (param == null || param.AsValueString() != "女儿墙")
                    {
                        ModelCheckItem item = new ModelCheckItem(element);
                        wallElements.Add(item);
                    }
                }
            }
        }
    }
}
