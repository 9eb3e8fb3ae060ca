/*
 * Builds the grid rows for a Revit dialog that extends columns or walls to meet the slab-like
 * element beside them, then hands the user's grid back to Revit for the actual edit. The
 * constructor reads the active document and sorts its elements into slab-like items and either
 * columns or walls, depending on the request id. It then pairs each column or wall with one
 * intersecting slab-like item. The pairing picks the item with the highest Z for columns and the
 * lowest Z for walls, and keeps the pair only if the two elements coincide. Model changes are
 * never made here: the command queues a request on the handler and raises an external event, which
 * Revit runs later in its own API context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Xpf.Grid;

using Sollanix.QUAMEVIK.ToolKit.MVVM;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.CivilModel.AppAddin.ExternalEvent;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem;
using Sollanix.ModBIM.CivilModel.ModelFixing;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel {
    /// <summary>
    /// Holds the request id fixed at construction, so one instance serves either the column case or
    /// the wall case, not both.
    /// </summary>
    public class ElementAdjustViewModel : DevBaseViewModel {

        private UIApplication uiApp;
        private Autodesk.Revit.UI.ExternalEvent exEvent;
        private RequestHandler handler;
        private RequestId requestId;

        /// <summary>
        /// Backing list for the grid, filled once during construction by InitGldbList and replaced
        /// only through the GDList setter.
        /// </summary>
        private List<CheckStructStandardDispItem> gdList;
        
        public RequestHandler Handler {
            get {
                return this.handler;
            }
        }
        public UIApplication UIApp {
            get {
                return this.uiApp;
            }
        }
        public List<CheckStructStandardDispItem> GDList {
            get {
                return gdList;
            }
            // Skips the change notification when the same list reference is assigned again.
            set {
                if (gdList == value)
                    return;
                gdList = value;
                RaisePropertyChanged("GDList");
            }
        }

        public ElementAdjustViewModel(UIApplication uiapp, RequestId requestid) {
            this.uiApp = uiapp;
            this.handler = new RequestHandler();
            // The handler is created first and then wrapped in an external event, so the command
            // can ask Revit to run it outside the dialog's own event context.
            this.exEvent = Autodesk.Revit.UI.ExternalEvent.Create(this.handler);
            this.requestId = requestid;
            //构建从中介解除数据列表
            InitGldbList(requestId);
        }

        /// <summary>
        /// Any request id other than ExtendColumn or ExtendWall leaves gdList null, so the grid
        /// gets no list.
        /// </summary>
        private void InitGldbList(RequestId requestid) {
            if (requestid == RequestId.ExtendColumn) {
                InitColumnGdList();
            } else if (requestid == RequestId.ExtendWall) {
                InitWallGdList();
            }
        }


        private void InitColumnGdList() {
            Document doc = this.uiApp.ActiveUIDocument.Document;
            // 1.收集要处理的revit元素，组装成待碰撞检查的元素集
            IList<Element> docElements = GetDocElement(doc);
            IList<ModelCheckItem> slabSetts = null;
            IList<ModelCheckItem> columnSetts = null;
            GetBeamSlabOrColumnElements(docElements, out slabSetts, out columnSetts);
            // 把过滤出来的"承台，楼板等，与柱子柱子"组装成二维表, 准备数据
            CheckStructStandardDataList columnItemList = GetColumnCheckStructDataList(slabSetts, columnSetts);
            // Assigns the field rather than the GDList property, so no PropertyChanged is raised
            // here; the list is in place before any binding reads it.
            this.gdList = columnItemList.GetCheckStructStandardDispItemList();
        }

        private void InitWallGdList() {

            Document doc = this.uiApp.ActiveUIDocument.Document;
            // 1.收集要处理的revit元素，组装成待碰撞检查的元素集
            IList<Element> docElements = GetDocElement(doc);
            IList<ModelCheckItem> slabSetts = null;
            IList<ModelCheckItem> wallSetts = null;
            GetBeanSlabOrWallElements(docElements, out slabSetts, out wallSetts);
            // 把过滤出来的"承台，楼板等，与墙"组装成二维表, 准备数据
            CheckStructStandardDataList columnItemList = GetWallCheckStructDataList(slabSetts, wallSetts);
            this.gdList = columnItemList.GetCheckStructStandardDispItemList();
        }

        /// <summary>
        /// Gathers candidate elements in one collector pass by OR-ing class filters for host
        /// objects, family instances, spatial elements, stairs and rebar; later sorting decides
        /// which of these are actually used.
        /// </summary>
        private IList<Element> GetDocElement(Document document) {
            List<ElementFilter> filterList = new List<ElementFilter>();
            filterList.Add(new ElementClassFilter(typeof(HostObject)));
            filterList.Add(new ElementClassFilter(typeof(FamilyInstance)));
            filterList.Add(new ElementClassFilter(typeof(SpatialElement)));
            filterList.Add(new ElementClassFilter(typeof(Autodesk.Revit.DB.Architecture.Stairs))); 
            filterList.Add(new ElementClassFilter(typeof(Autodesk.Revit.DB.Structure.Rebar)));// 筛出钢筋
            // 1. 收集当前文档中的东西手机到List 
            IList<Element> documentElements = new FilteredElementCollector(document)
                                                .WherePasses(new LogicalOrFilter(filterList))
                                                .ToElements();
            return documentElements;

        }

        /// <summary>
        /// 从revit文档中把收集墙，梁，板的ModelCheckItem
        /// </summary>
        public void GetBeanSlabOrWallElements(IList<Element> documentElements
                                 , out IList<ModelCheckItem> beanOrSlabElements
                                 , out IList<ModelCheckItem> wallElements) {
            // Both output lists start empty, so a document with no matching elements yields empty
            // lists rather than null.
            beanOrSlabElements = new List<ModelCheckItem>();
            wallElements = new List<ModelCheckItem>();

            // 剔掉 钢结构墙及其他包含钢结构的构件
            InitBeanSlabOrWallElementSet(documentElements, beanOrSlabElements, wallElements);
        }

        /// <summary>
        /// 从revit文档中把收集承台或板，柱的ModelCheckItem
        /// </summary>
        private void GetBeamSlabOrColumnElements(IList<Element> documentElements
                                 , out IList<ModelCheckItem> slabElements
                                 , out IList<ModelCheckItem> columnElements) {
            // Fresh lists are created on every call and filled by InitSlabAndColumnElementSet, so
            // the out parameters never carry data from an earlier call.
            slabElements = new List<ModelCheckItem>();
            columnElements = new List<ModelCheckItem>();

            InitSlabAndColumnElementSet(documentElements, slabElements, columnElements);
        }


        /// <summary>
        /// Mirrors GetColumnCheckStructDataList but for walls: it chooses the lowest intersecting
        /// slab-like item and passes false to CheckIsCoincide. The result stores the wall in the
        /// ColumnElement slot.
        /// </summary>
        private CheckStructStandardDataList GetWallCheckStructDataList(IList<ModelCheckItem> beanOrSlabElements
                        , IList<ModelCheckItem> wallElements) {

            CheckStructStandardDataList columnItemList = new CheckStructStandardDataList();
            ThreadingProgressHelper.ShowProgressWindow();
            // The progress bar's maximum is the wall count, and each loop pass reports a step of
            // 1, so three walls give three steps.
            IProgress<int> m_progress = ThreadingProgressHelper.CreateProgressBar(string.Format("处理进度，共{0}个", wallElements.Count), wallElements.Count);
            ThreadingProgressHelper.ThreadingProgressWindow.Topmost = true;

            IList<ModelCheckItem> finalMinZCould = new List<ModelCheckItem>();

            for (int i = 0; i < wallElements.Count; i++) {
                ModelCheckItem wallItem = wallElements[i];
                // The candidate list is reused across walls, so it must be cleared first;
                // otherwise slabs hit by earlier walls would enter this wall's min-Z choice.
                finalMinZCould.Clear();
                foreach (var beanOrSlalItem in beanOrSlabElements) // 承台板梁
                { // 找出与墙相交  minz底面与相交的木板合适   版存进去
                    if (ElementSoildProcess.CheckIsIntersection(beanOrSlalItem, wallItem)) {
                        finalMinZCould.Add(beanOrSlalItem);
                    }
                }
                // 求temp求 minz
                ModelCheckItem minZElement = ElementSoildProcess.GetMinZElement(finalMinZCould);
                // A wall with no intersecting slab-like item is skipped by the null check, so it
                // produces no row.
                if (minZElement != null && ElementSoildProcess.CheckIsCoincide(minZElement, wallItem, false)) {
                    CheckStructStandardData data = new CheckStructStandardData();
                    // Every found pair starts selected in the grid.
                    data.Selected = true;
                    data.ColumnElement = wallItem;
                    data.SlabElement = minZElement;
                    columnItemList.Add(data);
                }
                if (m_progress != null) {
                    m_progress.Report(1);
                    ThreadingProgressHelper.ProcessMessages();
                }
            }

            // Closes the progress window that was opened before the loop, once every element has
            // been processed.
            if (ThreadingProgressHelper.ThreadingProgressWindow != null) {
                ThreadingProgressHelper.CloseProgressWindow();
            }
            return columnItemList;
        }


        /// <summary>
        ///    slabElements板有全局坐标系MaxZ点，细柱有对应标高，判断板MaxZ点对应的标高坐标系和柱MaxZ 对应的标高坐标是否重合
        /// </summary>
        private CheckStructStandardDataList GetColumnCheckStructDataList(IList<ModelCheckItem> slabElements
                          , IList<ModelCheckItem> columnElements) {

            CheckStructStandardDataList columnItemList = new CheckStructStandardDataList();
            ThreadingProgressHelper.ShowProgressWindow();
            IProgress<int> m_progress = ThreadingProgressHelper.CreateProgressBar(string.Format("处理进度，共{0}个", columnElements.Count), columnElements.Count);
            ThreadingProgressHelper.ThreadingProgressWindow.Topmost = true;
            // Scratch list of slab-like items that intersect the current column, rebuilt on every
            // iteration.
            IList<ModelCheckItem> finalMaxZCould = new List<ModelCheckItem>();
            for (int i = 0; i < columnElements.Count; i++) {

                ModelCheckItem columnItem = columnElements[i];
                // Cleared per column for the same reason as in the wall loop: the max-Z choice
                // must see only this column's intersections.
                finalMaxZCould.Clear();
                foreach (var slabItem in slabElements) // 板梁
                { // 找出与柱子相交的板, 板存进去
                    if (ElementSoildProcess.CheckIsIntersection(slabItem, columnItem)) {
                        finalMaxZCould.Add(slabItem);
                    }
                }
                // 求 maxz
                ModelCheckItem maxZelement = ElementSoildProcess.GetMaxZElement(finalMaxZCould);
                // Example: if a column meets a footing and a floor, the one with the greater Z is
                // chosen. A row is added only if that element and the column coincide with the
                // flag set to true.
                if (maxZelement != null && ElementSoildProcess.CheckIsCoincide(maxZelement, columnItem, true)) {
                    CheckStructStandardData data = new CheckStructStandardData();
                    data.Selected = true;
                    data.ColumnElement = columnItem;
                    data.SlabElement = maxZelement;
                    columnItemList.Add(data);
                }
                if (m_progress != null) {
                    m_progress.Report(1);
                    ThreadingProgressHelper.ProcessMessages();
                }
            }

            if (ThreadingProgressHelper.ThreadingProgressWindow != null) {
                ThreadingProgressHelper.CloseProgressWindow();
            }
            return columnItemList;
        }

        /// <summary>
        /// An element goes to at most one list, since walls are never floors, roofs, ceilings or
        /// elevation markers.
        /// </summary>
        private void InitBeanSlabOrWallElementSet(IList<Element> elements
                                        , IList<ModelCheckItem> slabElements
                                        , IList<ModelCheckItem> wallElements) {
            // 装墙，板，梁
            foreach (var item in elements) {
                string level1name = item.Category?.Name;
                // Because && binds tighter than ||, the category name test applies only to family
                // instances; floors, footprint roofs, elevation markers and ceilings are taken
                // whatever their category.
                if (item is FamilyInstance && level1name == "结构框架" // structural framing 
                    || item is Floor
                    || item is FootPrintRoof
                    || item is ElevationMarker
                    || item is Ceiling) {
                    ModelCheckItem temp = new ModelCheckItem(item);
                    slabElements.Add(temp);
                }
                if (item is Wall ) {
                    // Walls whose parameter of this name shows the value string in the literal are
                    // left out; walls without the parameter are kept.
                    Parameter structRelParam = item.LookupParameter("剔除钢结构"); 
                    if (structRelParam != null && structRelParam.AsValueString() == "无") {
                        continue;
                    }
                    ModelCheckItem temp = new ModelCheckItem(item);
                    wallElements.Add(temp);
                }
            }
        }

        /// <summary>
        /// Unlike the wall case, structural framing family instances go into the column list here,
        /// along with structural columns. The slab-like list holds only floors, footprint roofs,
        /// elevation markers and ceilings.
        /// </summary>
        private void InitSlabAndColumnElementSet(IList<Element> elements
                                , IList<ModelCheckItem> slabElements
                                , IList<ModelCheckItem> columnElements) {
            foreach (var item in elements) {
                if (item is Floor
                    || item is FootPrintRoof
                    || item is ElevationMarker
                    || item is Ceiling) {
                    ModelCheckItem temp = new ModelCheckItem(item);
                    slabElements.Add(temp);
                }
                string level1name = item.Category?.Name;
                // The category name is matched against fixed strings, so these tests depend on the
                // display names the document reports for these categories.
                if (item is FamilyInstance && (level1name == "结构框架" || level1name == "结构柱")) {
                    ModelCheckItem temp = new ModelCheckItem(item);
                    columnElements.Add(temp);
                }
            }
        }


        /// <summary>
        /// 给待处理的柱子或者墙最小或最大的一个板向上移动修改，以便两个面相交
        /// </summary>
        /// <param name="grid"></param>
        [Command]
        public void ExtendAdjus(GridControl grid) {
            // The request must be recorded before raising the event, because the handler reads it
            // when Revit later runs the event.
            this.handler.Request.Make(this.requestId, grid);
            // Raise only queues the handler; the model edit happens after this method returns,
            // when Revit executes the external event.
            this.exEvent.Raise();
        }
    }
}
