/*
 * Builds and configures Revit 3D views for a level, a picked rectangle or a set of selected
 * elements. Each Create*View entry point first asks ViewRedirectHelper to switch to an allowed
 * view type. It then creates or reuses a named isometric view through Create3DView and computes a
 * section box from level elevations, the picked rectangle or element geometry. After applying the
 * box it adjusts visibility and display style and makes the view active. Each step that changes
 * the document opens and commits its own transaction, so callers must not hold an open transaction
 * on the document. Geometry boxes are unioned from ±1e9 start values and fall back to level
 * elevations or DefaultApiHightest when nothing measurable is found.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Sollanix.QUAMEVIK.ToolKit.View3D
{
    /// <summary>
    /// 三维视图帮助类
    /// </summary>
    public static class View3DHelper
    {
        /// <summary>
        /// 默认楼层最大高度（8m）
        /// </summary>
        private static readonly double DefaultAutualLevelHightest;
        /// <summary>
        /// 内部最大高度（Api）
        /// </summary>
        private static readonly double DefaultApiHightest;
        /// <summary>
        /// 创建三维视图
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Autodesk.Revit.DB.View3D Create3DView(UIDocument uidoc, string viewName)
        {
            // Wraps the whole find-or-create step in one transaction; if CreateView3D or a setter
            // throws, the rollback discards the partly made view and the caller receives null
            // instead of an exception.
            Autodesk.Revit.DB.Transaction CreateViewTrans = new Autodesk.Revit.DB.Transaction(uidoc.Document);
            CreateViewTrans.Start("Create3DView");
            try
            {
                // When a view with this name already exists it comes back unchanged and the commit
                // records nothing new, so repeated calls with one name keep reusing a single view.
                Autodesk.Revit.DB.View3D view3d = CreateView3D(uidoc, viewName);
                CreateViewTrans.Commit();
                return view3d;
            }
            catch (System.Exception)
            {
                CreateViewTrans.RollBack();
                return null;
            }
        }
        /// <summary>
        /// 创建三维视图
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Autodesk.Revit.DB.View3D CreateView3D(UIDocument uidoc, string view3dName)
        {
            Autodesk.Revit.DB.Document doc = uidoc.Document;
            // Looking up by exact name first keeps one view per name, which matters because Revit
            // rejects a second view with a name already in use.
            Autodesk.Revit.DB.View3D ExistedView = GetView3D(doc, view3dName);
            if (ExistedView != null)
            {
                return ExistedView;
            }
            // The forward vector points down and toward -X and +Y; NewView3D derives the eye
            // position and the up vector from it.
            XYZ direction = new XYZ(-1, 1, -1);
            Autodesk.Revit.DB.View3D view3d = NewView3D(doc, direction);
            if (null == view3d)
            {
                return null;
            }
            //设置视图名称
            view3d.Name = view3dName;
            //设置视图规程为协调
            SetElementParameterValue(view3d, BuiltInParameter.VIEW_DISCIPLINE, ViewDiscipline.Coordination);
            // The boolean from setting the discipline is not checked, so the named view is
            // returned even if that parameter could not be set.
            return view3d;
        }
        /// <summary>
        ///     设置元素参数值
        /// </summary>
        /// <param name="element">元素</param>
        /// <param name="enumValue">参数值</param>
        /// <param name="objParametetValue"></param>
        /// <returns>是否成功设置参数值</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool SetElementParameterValue(Autodesk.Revit.DB.Element element, BuiltInParameter enumValue,object objParametetValue)
        {
            // A missing element or a missing built-in parameter gives false rather than an
            // exception, so callers can treat the result as best effort.
            if (null == element) { return false; }
            Parameter viewPara = element.get_Parameter(enumValue);
            if (null == viewPara) { return false; }
            try
            {
                // Dispatching on the runtime type picks the matching Parameter.Set overload, and
                // the double branch comes first so a boxed double never reaches the int branch.
                if (objParametetValue is double)
                {
                    double objValue = (double)objParametetValue;
                    viewPara.Set(objValue);
                }
                else if (objParametetValue is ElementId)
                {
                    viewPara.Set(objParametetValue as ElementId);
                }
                else if ((objParametetValue is int) || (objParametetValue is Enum))
                {
                    // A boxed enum unboxes straight to int only when its underlying type is int,
                    // as with ViewDiscipline; an enum with another underlying type throws
                    // InvalidCastException here and ends in the catch returning false.
                    int objValue = (int)objParametetValue;
                    viewPara.Set(objValue);
                }
                else if (objParametetValue is string)
                {
                    viewPara.Set(objParametetValue as string);
                }
                else
                {
                    // Any other type, null included, is reported as not set.
                    return false;
                }
                return true;
            }
            catch (System.Exception)
            {
                // Exceptions thrown by Parameter.Set are turned into false.
                return false;
            }
        }
        /// <summary>
        /// 创建一个三维视图（指定方向）
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Autodesk.Revit.DB.View3D NewView3D(Document document, XYZ direction)
        {
            // Without a 3D view family type no isometric view can be created, so null is passed
            // back up.
            var thisViewFamilyTypeId = GetOrCreateView3DFamilyType(document);
            if (null == thisViewFamilyTypeId) { return null; }
            var newView3D = Autodesk.Revit.DB.View3D.CreateIsometric(document, thisViewFamilyTypeId);
            if (newView3D != null)
            {
                // The eye sits at ten times the direction vector, so for (-1,1,-1) it is at
                // (-10,10,-10), while the forward vector stays the unscaled direction.
                XYZ result = direction * 10;
                XYZ upDirection;
                // Dropping Z gives the horizontal part of the direction; it is near zero only when
                // looking straight up or down, with MathTool.mmToRevit(0.1) as the tolerance.
                XYZ horizontal = new XYZ(direction.X, direction.Y, 0.0);
                if (!horizontal.IsAlmostEqualTo(XYZ.Zero, MathTool.mmToRevit(0.1)))
                {
                    // 1.5707963267949 is π/2. Turning the horizontal part by -90° about Z gives an
                    // axis perpendicular to the direction, and turning the direction +90° about
                    // that axis gives an up vector at right angles to it. For (-1,1,-1), the
                    // horizontal part (-1,1,0) becomes (1,1,0), and the up vector lies along
                    // (-1,1,2), which has positive Z and zero dot product with the direction.
                    horizontal = RotateByAxis(horizontal, -1.5707963267949, XYZ.BasisZ);
                    upDirection = RotateByAxis(direction, 1.5707963267949, horizontal);
                }
                else
                {
                    // A vertical direction has no horizontal part to build an axis from, so +Y is
                    // used as up.
                    upDirection = XYZ.BasisY;
                }
                // ViewOrientation3D takes eye, up and forward in that order; this runs inside the
                // caller's open transaction.
                newView3D.SetOrientation(new ViewOrientation3D(result, upDirection, direction));
            }
            return newView3D;
        }

        /// <summary>
        /// 获取VIew3d的FamilyType种类
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ElementId GetOrCreateView3DFamilyType(Document document)
        {
            // Keeps only the ViewFamilyTypes of the ThreeDimensional family; the query is lazy and
            // runs when First is called.
            var viewFamilyTypeIds = (from element in new FilteredElementCollector(document).OfClass(typeof(ViewFamilyType)).ToElements() select new { element, theViewFamilyType = element as ViewFamilyType } into _ where _.theViewFamilyType.ViewFamily == ViewFamily.ThreeDimensional select _.theViewFamilyType);            
            // The first 3D type in collector order is used; First throws InvalidOperationException
            // when none exists, and Create3DView's catch turns that into a null view.
            var theViewFamilyType = viewFamilyTypeIds.First();
            if (null == theViewFamilyType) { return null; }
            return theViewFamilyType.Id;
        }


        /// <summary>
        /// 将点绕轴旋转指定角度获得旋转后位置
        /// </summary>
        /// <param name="xyz"></param>
        /// <param name="angle"></param>
        /// <param name="axis"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static XYZ RotateByAxis(XYZ xyz, double angle, XYZ axis)
        {
            // The rotation is built about the world origin, so it rotates the vector with no
            // translation; the angle is in radians.
            Transform transform = Transform.CreateRotationAtPoint(axis, angle, new XYZ(0, 0, 0));
            return RotateByAxis(xyz, transform);
        }
        /// <summary>
        /// Xyz与Transform相乘获得点的移动后位置
        /// </summary>
        /// <param name="xyz"></param>
        /// <param name="transform"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static XYZ RotateByAxis(XYZ xyz,Transform transform)
        {
            // Applies the transform as a basis matrix plus origin offset, giving x·BasisX +
            // y·BasisY + z·BasisZ + Origin, which is the point mapping of the transform.
            double x1 = xyz.X, y1 = xyz.Y, z1 = xyz.Z;
            //旋转矩阵
            XYZ x = transform.BasisX, y = transform.BasisY, z = transform.BasisZ, or = transform.Origin;
            double x2 = x1 * x.X + y1 * y.X + z1 * z.X + or.X;
            double y2 = x1 * x.Y + y1 * y.Y + z1 * z.Y + or.Y;
            double z2 = x1 * x.Z + y1 * y.Z + z1 * z.Z + or.Z;
            return new XYZ(x2, y2, z2);
        }
        /// <summary>
        /// 获取三维视图
        /// </summary>
        /// <param name="document"></param>
        /// <param name="view3dName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Autodesk.Revit.DB.View3D GetView3D(Autodesk.Revit.DB.Document document, string view3dName)
        {
            // Scans every View3D element, view templates included, and compares names with
            // case-sensitive ordinal Equals; the first match in collector order wins, and null
            // means none matched.
            var filterViews = new FilteredElementCollector(document).OfClass(typeof(Autodesk.Revit.DB.View3D)).ToElements();
            foreach (var element in filterViews)
            {
                var thisview3d = element as Autodesk.Revit.DB.View3D;
                if (thisview3d.Name.Equals(view3dName))
                {
                    return thisview3d;
                }
            }
            return null;
        }
        /// <summary>
        /// 进入编辑状态后,设置三维视图的范围框
        /// 激活一个视图.ActiveView.Document和uidoc.ActiveView.Document是同一个文档;
        /// 不处于激活状态,ActiveView无效,另外没有激活尝试编辑也无效
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        //设置编辑三维视图范围
        public static void Set3DViewSectionBox(Document doc, Autodesk.Revit.DB.View3D levelView3D, BoundingBoxXYZ sectionBox)
        {
            // With no box supplied, the current section box is reused for X and Y while both
            // corners take its minimum Z. For example, a current box of (0,0,0)-(10,10,3) becomes
            // (0,0,0)-(10,10,0).
            if (sectionBox == null)
            {
                var sectionBoxNow = levelView3D.GetSectionBox();
                var maxPoint = new XYZ(sectionBoxNow.Max.X, sectionBoxNow.Max.Y, sectionBoxNow.Min.Z);
                var minPoint = new XYZ(sectionBoxNow.Min.X, sectionBoxNow.Min.Y, sectionBoxNow.Min.Z);
                sectionBox = new BoundingBoxXYZ
                {
                    Max = maxPoint,
                    Min = minPoint
                };
            }

            // SetSectionBox needs an open transaction; on failure the rollback undoes the change
            // and the exception is rethrown to the caller.
            Autodesk.Revit.DB.Transaction Transs = new Autodesk.Revit.DB.Transaction(doc);
            Transs.Start("Set ViewBoundingBox");
            try
            {
                levelView3D.SetSectionBox(sectionBox);
                Transs.Commit();
            }
            catch (System.Exception)
            {
                Transs.RollBack();
                throw;
            }

        }

        /// <summary>
        /// 隐藏三维视图剖面框
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="view3D"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void HideSectionBox(Document doc, Autodesk.Revit.DB.View3D view3D)
        {
            // OfCategory narrows this same collector, so the loop below walks section-box elements
            // only.
            var collector = new FilteredElementCollector(doc);
            var collection = collector.OfCategory(BuiltInCategory.OST_SectionBox).ToElements();
            Element sectionBox = null;
            // Of the section boxes that can be hidden in this view, the last one in collector
            // order is kept.
            foreach (var ele in collector)
            {
                if (ele.CanBeHidden(view3D) == true)
                    sectionBox = ele;
            }
            var hides = new List<ElementId>();
            hides.Add(sectionBox.Id);
            using (var tansaction = new Autodesk.Revit.DB.Transaction(doc, "Hide"))
            {
                tansaction.Start();
                // Hiding only when the box is still visible lets repeated calls leave the view
                // unchanged.
                if (!sectionBox.IsHidden(view3D))
                    view3D.HideElements(hides);
                tansaction.Commit();
            }
        }

        /// <summary>
        /// 在三维视图中隐藏元素
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="view3D"></param>
        /// <param name="eleList"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void HideElements(Document doc, Autodesk.Revit.DB.View3D view3D, List<Element> eleList)
        {
            // An empty list returns before any transaction is opened; each element is reduced to
            // its id for the id-based overload.
            if(eleList.Count <= 0)
            {
                return;
            }
            List<ElementId> eleIdList = eleList.Select(_ => _.Id).ToList();
            HideElements(doc, view3D, eleIdList);
        }

        /// <summary>
        /// 在三维视图中隐藏元素
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="view3D"></param>
        /// <param name="eleIdList"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void HideElements(Document doc, Autodesk.Revit.DB.View3D view3D, List<ElementId> eleIdList)
        {
            try
            {
                // If HideElements throws before Commit, disposing the started transaction rolls it
                // back and the exception propagates.
                using (var tansaction = new Autodesk.Revit.DB.Transaction(doc, "Hide"))
                {
                    tansaction.Start();
                    view3D.HideElements(eleIdList);
                    tansaction.Commit();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 在三维视图中恢复元素
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="view3D"></param>
        /// <param name="eleList"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UnhideElements(Document doc, Autodesk.Revit.DB.View3D view3D, List<Element> eleList)
        {
            // An empty list returns before any transaction is opened, so an empty unhide never
            // touches the document.
            if (eleList.Count <= 0)
            {
                return;
            }
            List<ElementId> eleIdList = eleList.Select(_ => _.Id).ToList();
            UnhideElements(doc, view3D, eleIdList);
        }

        /// <summary>
        /// 在三维视图中恢复元素
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="view3D"></param>
        /// <param name="eleIdList"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UnhideElements(Document doc, Autodesk.Revit.DB.View3D view3D, List<ElementId> eleIdList)
        {
            try
            {
                // As with hiding, an exception before Commit leaves the disposed transaction
                // rolled back and the exception propagates to the caller.
                using (var tansaction = new Autodesk.Revit.DB.Transaction(doc, "Unhide"))
                {
                    tansaction.Start();
                    view3D.UnhideElements(eleIdList);
                    tansaction.Commit();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 获取某个BoundingBox范围内的元素
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="view3D"></param>
        /// <param name="boundingBoxXyz"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IList<Element> GetElementsInBoundingBox(Document doc, Autodesk.Revit.DB.View3D view3D,
            BoundingBoxXYZ boundingBoxXyz)
        {
            // The query covers the whole document, and view3D is not consulted. Only Min and Max
            // build the Outline, so a Transform on the box is not applied before filtering.
            var collector = new FilteredElementCollector(doc);
            var filter2 = new BoundingBoxIntersectsFilter(new Outline(boundingBoxXyz.Min, boundingBoxXyz.Max));
            return collector.WherePasses(filter2).ToElements();
        }

        /// <summary>
        /// 设置三维视图显示模式
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="view3D"></param>
        /// <param name="displayStyle"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetDisplayStyle(Document doc, Autodesk.Revit.DB.View3D view3D, DisplayStyle displayStyle)
        {
            // Each setter opens its own named transaction, commits on success and rolls back
            // before rethrowing on failure.
            var tansaction = new Autodesk.Revit.DB.Transaction(doc, "Set displayStyle");
            tansaction.Start();
            try
            {
                view3D.DisplayStyle = displayStyle;
                tansaction.Commit();
            }
            catch (Exception)
            {
                tansaction.RollBack();
                throw;
            }
        }
        /// <summary>
        /// 设置三维视图详细程度
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="view3D"></param>
        /// <param name="detailLevel"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetDetailLevel(Document doc, Autodesk.Revit.DB.View3D view3D, ViewDetailLevel detailLevel)
        {
            var tansaction = new Autodesk.Revit.DB.Transaction(doc, "Set DetailLevel");
            tansaction.Start();
            try
            {
                view3D.DetailLevel = detailLevel;
                tansaction.Commit();
            }
            catch (Exception)
            {
                tansaction.RollBack();
                throw;
            }
        }
        /// <summary>
        /// 设置三维视图缩放
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="view3D"></param>
        /// <param name="scale"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetScale(Document doc, Autodesk.Revit.DB.View3D view3D, int scale)
        {
            var tansaction = new Autodesk.Revit.DB.Transaction(doc, "Set Scale");
            tansaction.Start();
            try
            {
                // Scale is the view's scale denominator, for example 100 for 1:100; a value the
                // property rejects throws, is rolled back and is rethrown.
                view3D.Scale = scale;
                tansaction.Commit();
            }
            catch (Exception)
            {
                tansaction.RollBack();
                throw;
            }
        }
        /// <summary>
        /// 获取标高上的图元
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Element> GetElementsOnLevel(Document doc, Autodesk.Revit.DB.Level level)
        {
            // A null level yields an empty list, never null.
            var eleList = new List<Element>();
            if (level != null)
            {
                var collection = new FilteredElementCollector(doc);
                // ElementLevelFilter keeps elements associated with this level id; elements with
                // no level association do not pass.
                var filter = new ElementLevelFilter(level.Id);
                eleList = collection.WherePasses(filter).ToElements().ToList();
            }
            return eleList.ToList();
        }

        /// <summary>
        /// 在三维视图下显示包围盒范围内的指定元素，隐藏范围内的其余元素
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DisplayElementsInBoundingBox(Document doc, Autodesk.Revit.DB.View3D view3D,
            BoundingBoxXYZ boundingBox, List<Element> cureleList)
        {
            // Selected elements in the box that are currently hidden go to unhideList, and every
            // other hideable element in the box goes to hideList. Selected elements that are
            // already visible are left alone.
            List<Element> unhideList = new List<Element>();
            List<Element> hideList = new List<Element>();
            foreach (var ele in GetElesInBoundingBox(doc, view3D, boundingBox))
            {

                // Elements that cannot be hidden in this view are skipped for both lists.
                if (ele.CanBeHidden(view3D) == true)
                {
                    // Matching is by ElementId, so separate Element objects for the same element
                    // still count as selected; cureleList is scanned once per candidate.
                    if (cureleList.Exists(m => m.Id == ele.Id))
                    {
                        if (ele.IsHidden(view3D))
                            unhideList.Add(ele);
                    }
                    else
                    {
                        hideList.Add(ele);
                    }
                }         
            }

            // Unhide runs before hide, each in its own transaction, and the Element overloads
            // return early on empty lists without opening one.
            UnhideElements(doc, view3D, unhideList);
            HideElements(doc, view3D, hideList);    
        }

        /// <summary>
        /// Runs the same document-wide query as GetElementsInBoundingBox, but any exception, such
        /// as one from a null box, yields null instead of propagating.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IList<Element> GetElesInBoundingBox(Document doc, Autodesk.Revit.DB.View3D view3D, BoundingBoxXYZ boundingBoxXyz)
        {
            try
            {
                var collector = new FilteredElementCollector(doc);
                var filter2 = new BoundingBoxIntersectsFilter(new Outline(boundingBoxXyz.Min, boundingBoxXyz.Max));
                return collector.WherePasses(filter2).ToElements();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 创建某个图元的3D视图
        /// 问题:按照包围盒查找的图元还是不够准确
        /// </summary>
        /// <param name="uiDocument"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CreatePart3DView(UIDocument uiDocument)
        {
            // ViewRedirectHelper is asked to move to a structural, floor or ceiling plan, and its
            // answer decides whether the 3D view is built at all.
            bool redirected = false;
            try
            {
                var redriectViewTypes = new List<ViewType>();
                redriectViewTypes.Add(ViewType.EngineeringPlan);
                redriectViewTypes.Add(ViewType.FloorPlan);
                redriectViewTypes.Add(ViewType.CeilingPlan);
                redirected = ViewRedirectHelper.RedirectToView(uiDocument, redriectViewTypes);
            }
            catch
            {
                return false;
            }
            // When no redirect happened the method returns true without building a view, while an
            // exception during redirection returns false.
            if (redirected)
            {
                try
                {
                    var doc = uiDocument.Document;
                    var selection = uiDocument.Selection;

                    //创建3d视图
                    var levelView3D = Create3DView(uiDocument, "PartView3D");
                    //设置3d视图区域范围
                    var sectionBox = GetPart3DBoundBox(doc, selection);
                    // The box comes from the rectangle picked in GetPart3DBoundBox; a null box
                    // there falls back to the view's current box, and a null view from
                    // Create3DView throws here and ends in false.
                    Set3DViewSectionBox(doc, levelView3D, sectionBox);

                    //设置displayStyle为Realistic
                    SetDisplayStyle(doc, levelView3D, DisplayStyle.Realistic);

                    //设置3d视图与当前活动视图关联
                    uiDocument.ActiveView = levelView3D;
                    // The active view is switched last, after every transaction in this method has
                    // been committed, because Revit refuses to change the active view while a
                    // transaction is open.
                    return true;
                }
                catch (System.Exception)
                {
                    // Any failure, including a cancelled pick, ends in false, and the transactions
                    // already committed stay in the document.
                    return false;
                }
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// 根据选择的组件创建3d视图
        /// </summary>
        /// <param name="uiDocument"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CreateComponent3DView(UIDocument uiDocument)
        {
            // Unlike the part and floor paths, an existing 3D view is also an accepted starting
            // view type here.
            bool redirected = false;
            try
            {
                var redriectViewTypes = new List<ViewType>();
                redriectViewTypes.Add(ViewType.EngineeringPlan);
                redriectViewTypes.Add(ViewType.FloorPlan);
                redriectViewTypes.Add(ViewType.CeilingPlan);
                redriectViewTypes.Add(ViewType.ThreeD);
                redirected = ViewRedirectHelper.RedirectToView(uiDocument, redriectViewTypes);
            }
            catch
            {
                return;
            }

            if (redirected)
            {
                try
                {
                    var doc = uiDocument.Document;
                    var selection = uiDocument.Selection;

                    //图元选择
                    var filterLogic = new CommSelectionFilter();
                    // ImportInstance is registered on CommSelectionFilter, and PickObjects
                    // receives the filter that SelFilter.GetLogicalNotFilter builds from it.
                    filterLogic.AddAllowElementType(typeof(ImportInstance));
                    var filter = SelFilter.GetLogicalNotFilter(filterLogic);

                    // PickObjects blocks until the user finishes; pressing Esc raises
                    // OperationCanceledException, which the empty catch below swallows.
                    var references = selection.PickObjects(ObjectType.Element, filter, "选择组件");
                    var eleList = new List<Element>();
                    foreach (var reference in references)
                    {
                        // Each picked reference is resolved to its element, and the list feeds
                        // both the section box and the visibility step.
                        eleList.Add(doc.GetElement(reference.ElementId));
                    }
                    //创建3d视图
                    var levelView3D = Create3DView(uiDocument, "Component3DView");
                    //设置3d视图区域范围
                    var sectionBox = GetMaxBoundingBox(eleList);
                    // The union of the selected elements' geometry boxes becomes the section box,
                    // with null falling back to the view's current box. It is applied before
                    // DisplayElementsInBoundingBox, which reuses the same box to decide what to
                    // hide.
                    Set3DViewSectionBox(doc, levelView3D, sectionBox);
                    //设置显示选中的图元范围外的元素
                    DisplayElementsInBoundingBox(doc, levelView3D, sectionBox, eleList);

                    //隐藏剖面框
                    HideSectionBox(doc, levelView3D);

                    //设置displayStyle为Realistic
                    SetDisplayStyle(doc, levelView3D, DisplayStyle.Realistic);

                    //设置3d视图与当前活动视图关联
                    uiDocument.ActiveView = levelView3D;
                }
                catch (System.Exception)
                {
                }
            }

        }
        /// <summary>
        /// 获取所有图元的外接矩形盒
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BoundingBoxXYZ GetMaxBoundingBox(List<Element> listEles)
        {
            // Minimums start at +1e9 and maximums at -1e9, so the first real box replaces every
            // value.
            var minZ = 1000000000.0;
            var maxZ = -1000000000.0;
            var minx = 1000000000.0;
            var miny = 1000000000.0;
            var maxX = -1000000000.0;
            var maxY = -1000000000.0;
            foreach (var ele in listEles)
            {
                // Null or deleted elements, and elements whose geometry gives no box, add nothing
                // to the union.
                if (ele == null || !ele.IsValidObject)
                    continue;
                BoundingBoxXYZ bounding = null;
                if (ele != null)
                {
                    if ((bounding = GetBoundingBox_ByGeometry(ele)) != null)
                    {
                        // For example, boxes (0,0,0)-(1,1,1) and (2,-1,0.5)-(3,0,4) merge into
                        // (0,-1,0)-(3,1,4).
                        minZ = bounding.Min.Z < minZ ? bounding.Min.Z : minZ;
                        maxZ = bounding.Max.Z > maxZ ? bounding.Max.Z : maxZ;
                        minx = bounding.Min.X < minx ? bounding.Min.X : minx;
                        maxX = bounding.Max.X > maxX ? bounding.Max.X : maxX;
                        miny = bounding.Min.Y < miny ? bounding.Min.Y : miny;
                        maxY = bounding.Max.Y > maxY ? bounding.Max.Y : maxY;

                    }
                }
            }
            // All six bounds update together, so checking the Z start values is enough: if both
            // moved, at least one box was merged; otherwise, as for an empty list, null is
            // returned.
            if (Math.Abs(minZ - 1000000000.0) >= 0.001 && Math.Abs(maxZ - (-1000000000.0)) >= 0.001)
            {
                var maxpoint = new XYZ(maxX, maxY, maxZ);
                var minpoint = new XYZ(minx, miny, minZ);
                return new BoundingBoxXYZ
                {
                    Max = maxpoint,
                    Min = minpoint
                };
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 获取图元的包围盒
        /// </summary>
        /// <param name="element"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BoundingBoxXYZ GetBoundingBox_ByGeometry(this Element element)
        {
            // Works as an extension method on Element; a missing element or document gives null.
            if (element == null || element.Document == null)
            {
                return null;
            }
            // With no geometry list, null after an exception or empty, it falls back to Revit's
            // own box for the element in the document's active view, which may itself be null.
            var geometrys = GetElementGeometrys(element);
            if (geometrys == null || geometrys.Count < 1)
            {
                return element.get_BoundingBox(element.Document.ActiveView);
            }

            var lowX = 10E8;
            var highX = -10E8;
            var lowY = 10E8;
            var highY = -10E8;
            var lowZ = 10E8;
            var highZ = -10E8; var calced = false;
            foreach (GeometryObject geometry in geometrys)
            {
                // Boxes of all supported geometry pieces are unioned, pieces
                // GetGeometryBoundingBox cannot measure return null and are ignored, and calced
                // records whether any piece counted.
                var bounding = GetGeometryBoundingBox(geometry);
                if (bounding != null)
                {
                    calced = true;
                    lowX = Math.Min(lowX, bounding.Min.X);
                    lowY = Math.Min(lowY, bounding.Min.Y);
                    lowZ = Math.Min(lowZ, bounding.Min.Z);
                    highX = Math.Max(highX, bounding.Max.X);
                    highY = Math.Max(highY, bounding.Max.Y);
                    highZ = Math.Max(highZ, bounding.Max.Z);
                }
            }

            // When no piece gave a box, the view-based box is tried instead, with any exception
            // turned into null.
            if (!calced)
            {
                try
                {
                    return element.get_BoundingBox(element.Document.ActiveView);
                }
                catch (Exception)
                {
                    return null;
                }
            }

            // The union is already in model coordinates, so an identity transform is set
            // explicitly.
            return new BoundingBoxXYZ
            {
                Min = new XYZ(lowX, lowY, lowZ),
                Max = new XYZ(highX, highY, highZ),
                Transform = Transform.Identity
            };
        }

        /// <summary>
        /// 获取图形盒的底盘中的最小点值和最大点值
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BoundingBoxXYZ GetGeometryBoundingBox(GeometryObject geometry)
        {
            // A solid's box is local to its own Transform, so both corners are mapped into model
            // coordinates and returned with an identity transform.
            if (geometry is Solid)
            {
                var geometryBox = (geometry as Solid).GetBoundingBox();
                var p1 = geometryBox.Transform.OfPoint(geometryBox.Min);
                var p2 = geometryBox.Transform.OfPoint(geometryBox.Max);
                return new BoundingBoxXYZ
                {
                    Min = p1,
                    Max = p2,
                    Transform = Transform.Identity
                };

            }
            if (geometry is Curve)
            {
                // Curves are tessellated into points and the extremes of those points form the
                // box; polylines use their coordinates and meshes their vertices in the same way.
                return GetPtsBoundingBox((geometry as Curve).Tessellate() as List<XYZ>);
            }
            if (geometry is PolyLine)
            {
                return GetPtsBoundingBox((geometry as PolyLine).GetCoordinates() as List<XYZ>);
            }
            if (geometry is Mesh)
            {
                return GetPtsBoundingBox((geometry as Mesh).Vertices as List<XYZ>);
            }
            // Other geometry types return null and are skipped by the caller.
            return null;
        }
        /// <summary>
        /// 获取点的最小和最大
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BoundingBoxXYZ GetPtsBoundingBox(List<XYZ> allPts)
        {
            // The start values ±1e9 are replaced by the first point. For example, points (1,5,0)
            // and (3,2,2) give (1,2,0)-(3,5,2), while an empty list leaves the box running from
            // (1e9,1e9,1e9) to (-1e9,-1e9,-1e9).
            double xMin = 10E8, xMax = -10E8, yMin = 10E8, yMax = -10E8, zMin = 10E8, zMax = -10E8;
            foreach (var p in allPts)
            {
                xMin = Math.Min(xMin, p.X);
                yMin = Math.Min(yMin, p.Y);
                zMin = Math.Min(zMin, p.Z);

                xMax = Math.Max(xMax, p.X);
                yMax = Math.Max(yMax, p.Y);
                zMax = Math.Max(zMax, p.Z);
            }
            return new BoundingBoxXYZ
            {
                Min = new XYZ(xMin, yMin, zMin),
                Max = new XYZ(xMax, yMax, zMax),
                Transform = Transform.Identity
            };
        }
        /// <summary>
        /// 获取图元的GeometryObject的几何数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<GeometryObject> GetElementGeometrys(Element element, View view = null, bool bGetOrginalWhenIsFamilyInstance = true)
        {
            try
            {
                if (element == null)
                    return null;
                // By default a family instance reads its family's original geometry moved by the
                // instance transform; passing false reads the instance's own geometry instead.
                if ((element is FamilyInstance) && bGetOrginalWhenIsFamilyInstance)
                    return GetOrginalTransformedGeometry(element as FamilyInstance);

                var geoList = new List<GeometryObject>();
                var option = new Options()
                {
                    ComputeReferences = true,
                };

                // Without a view the finest detail level is requested; with a view, the geometry
                // follows that view's settings.
                if (view == null)
                {
                    option.DetailLevel = ViewDetailLevel.Fine;
                }
                else
                {
                    option.View = view;
                }
                var eleGeos = element.get_Geometry(option);
                foreach (var geo in eleGeos)
                {
                    if (geo == null)
                        continue;
                    if (geo is Solid)
                    {
                        var solid = (geo as Solid);
                        // Solids with an empty face array carry no shape and are dropped.
                        if (solid.Faces != null && solid.Faces.IsEmpty) //if no faces, do not add it
                            continue;
                        geoList.Add(solid);
                    }
                    else if (geo is GeometryInstance)
                    {
                        // Nested instance geometry is expanded in place, but only its non-empty
                        // solids are kept; curves and meshes inside a GeometryInstance are not
                        // collected.
                        var insGeos = (geo as GeometryInstance).GetInstanceGeometry();
                        foreach (var insGeo in insGeos)
                        {
                            if (insGeo is Solid)
                            {
                                var solid = (insGeo as Solid);
                                if (solid.Faces != null && solid.Faces.IsEmpty) //if no faces, do not add it
                                    continue;
                                geoList.Add(solid);
                                continue;
                            }

                        }
                    }
                    else
                    {
                        // Top-level non-solid pieces such as curves and meshes are kept for
                        // GetGeometryBoundingBox to measure.
                        geoList.Add(geo);
                    }
                }

                return geoList;
            }
            catch (Exception)
            {
                // Any failure yields null, which callers treat the same as having no geometry.
                return null;
            }
        }


        /// <summary>
        /// 获取FamilyInstance的几何融合了位移方向的几何数据
        /// 无几何则无返回
        /// </summary>
        /// <param name="familyInstance"></param>
        /// <param name="solidTrans"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<GeometryObject> GetOrginalTransformedGeometry(FamilyInstance familyInstance, Transform solidTrans = null)
        {
            var geoList = new List<GeometryObject>();
            if (familyInstance != null)
            {
                var option = new Options();
                option.DetailLevel = ViewDetailLevel.Fine;
                // Original geometry is in family coordinates, and GetTotalTransform moves it into
                // the model. An optional extra transform is multiplied on the right, so it acts on
                // the geometry before the instance transform.
                var orginalGeo = familyInstance.GetOriginalGeometry(option);
                var trans = familyInstance.GetTotalTransform();
                if (solidTrans != null)
                    trans = trans.Multiply(solidTrans);
                foreach (var geo in orginalGeo.GetTransformed(trans))
                {
                    if (geo is Solid)
                    {
                        var solid = geo as Solid;
                        // Empty solids are skipped, and every other piece is added unchanged.
                        if (solid.Faces.IsEmpty) //if no faces, do not add it
                            continue;
                        geoList.Add(geo);
                    }
                    else
                    {
                        geoList.Add(geo);
                    }
                }
            }
            // A null instance yields an empty list, never null.
            return geoList;
        }
        /// <summary>
        /// 创建楼板的3d视图
        /// </summary>
        /// <param name="uiDocument"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CreateFloor3DView(UIDocument uiDocument)
        {
            bool redirected = false;
            try
            {
                var redriectViewTypes = new List<ViewType>();
                redriectViewTypes.Add(ViewType.EngineeringPlan);
                redriectViewTypes.Add(ViewType.FloorPlan);
                redriectViewTypes.Add(ViewType.CeilingPlan);
                redirected = ViewRedirectHelper.RedirectToView(uiDocument, redriectViewTypes);
            }
            catch (System.Exception)
            {
                return false;
            }
            // Unlike CreatePart3DView, a redirect that does not happen returns false here.
            if (redirected)
            {
                try
                {
                    // The view is named from the active level's name plus "Floor3DView", so each
                    // level keeps its own reused view; a null level throws on Name and the method
                    // returns false.
                    var doc = uiDocument.Document;
                    //获取激活视图所在标高
                    var activeLevel = LevelTool.GetCurrentLevel(doc);
                    //创建3d视图
                    var levelView3D = Create3DView(uiDocument, activeLevel.Name + "Floor3DView");
                    //设置3d视图区域范围
                    var sectionBox = GetFloor3DBoundingBox(doc, activeLevel);
                    // The floor box spans this level up to the next one; if computing it failed,
                    // the null box makes Set3DViewSectionBox reuse the view's current box.
                    Set3DViewSectionBox(doc, levelView3D, sectionBox);
                    //隐藏剖面框
                    HideSectionBox(doc, levelView3D);

                    //设置displayStyle为Realistic
                    SetDisplayStyle(doc, levelView3D, DisplayStyle.Realistic);

                    //设置3d视图与当前活动视图关联
                    uiDocument.ActiveView = levelView3D;
                    return true;
                }
                catch (System.Exception)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 获取框选范围的包围盒
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static BoundingBoxXYZ GetPart3DBoundBox(Document doc, Selection selection)
        {
            // PickBox with Crossing style waits for the user to drag a rectangle; cancelling
            // throws out of this method to the caller's catch.
            var pickBox = selection.PickBox(PickBoxStyle.Crossing, "请拉取解剖范围绘制部品大样图区");
            return GetBoundingBoxFromPickBox(doc, pickBox);
        }
        /// <summary>
        /// 根据框选获取包围盒
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="pickBox"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static BoundingBoxXYZ GetBoundingBoxFromPickBox(Document doc, PickedBox pickBox)
        {
            try
            {
                double minY = 0;
                double baseZ = 0;
                double maxY = 0;
                double topZ = 0;
                // For the Z range, the base is the current level's elevation, or 0 with no level,
                // and the top is the next level's elevation. With no level above, the top of the
                // current level's elements is used, and with no measurable elements the base plus
                // DefaultApiHightest.
                var curLevel = LevelTool.GetCurrentLevel(doc);
                var upLevel = LevelTool.GetUpLevel(doc, curLevel, 0);
                if (curLevel != null)
                {
                    baseZ = curLevel.Elevation;
                }
                if (upLevel != null)
                {
                    topZ = upLevel.Elevation;
                }
                else
                {
                    var maxBounding = GetMaxBoundingBox(GetElementsOnLevel(doc, curLevel));
                    if (maxBounding != null)
                    {
                        topZ = maxBounding.Max.Z;
                    }
                    else
                    {
                        topZ = baseZ + DefaultApiHightest;
                    }
                }
                // Picked corners depend on the drag direction, so each axis is sorted. For
                // example, Min (5,2) and Max (1,8) give X from 1 to 5 and Y from 2 to 8, combined
                // with the level-based Z range.
                double minX = pickBox.Min.X < pickBox.Max.X ? pickBox.Min.X : pickBox.Max.X;
                minY = pickBox.Min.Y < pickBox.Max.Y ? pickBox.Min.Y : pickBox.Max.Y;
                double maxX = pickBox.Max.X > pickBox.Min.X ? pickBox.Max.X : pickBox.Min.X;
                maxY = pickBox.Max.Y > pickBox.Min.Y ? pickBox.Max.Y : pickBox.Min.Y;
                var maxPoint = new XYZ(maxX, maxY, topZ);
                var minPoint = new XYZ(minX, minY, baseZ);
                return new BoundingBoxXYZ
                {
                    Max = maxPoint,
                    Min = minPoint
                };
            }
            catch (System.Exception)
            {
                // Any exception gives null, leaving Set3DViewSectionBox to fall back on the view's
                // current box.
                return null;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void GetDocMaxBoundingBox(Document doc)
        {
        }
        /// <summary>
        /// 获取楼板所在的包围盒
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="floorlevel"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static BoundingBoxXYZ GetFloor3DBoundingBox(Document doc, Autodesk.Revit.DB.Level floorlevel)
        {
            try
            {
                if (floorlevel == null)
                    return null;
                double Xmax = 0;
                double Ymax = 0;
                double Xmin = 0;
                double Ymin = 0;
                double baseZ = floorlevel.Elevation;
                double topZ = baseZ;
                //算法：获取所有当前楼层的边框+(其余楼层图元的边框和标高情况) = 三维视图的边框
                var bounding = GetBoundingBoxBaseOnLevel(doc, floorlevel);
                Xmax = bounding.Max.X;
                Ymax = bounding.Max.Y;
                Xmin = bounding.Min.X;
                Ymin = bounding.Min.Y;

                var filter = new FilteredElementCollector(doc);
                // Elements of every other level widen only the XY extent, so the floor view covers
                // the whole model's footprint while Z stays limited to this floor.
                foreach (var ele in filter.OfClass(typeof(Autodesk.Revit.DB.Level)).ToElements())
                {
                    if (ele.Id != floorlevel.Id)
                    {
                        var levelEles = GetElementsOnLevel(doc, ele as Autodesk.Revit.DB.Level);
                        // The id-based overload drops invalid elements and returns null for a
                        // level with no elements, which leaves the extent unchanged.
                        var thisBounding = GetMaxBoundingBox(doc, levelEles.Select(a => a.Id).ToList());
                        if (thisBounding != null)
                        {
                            Xmax = Xmax > thisBounding.Max.X ? Xmax : thisBounding.Max.X;
                            Ymax = Ymax > thisBounding.Max.Y ? Ymax : thisBounding.Max.Y;
                            Xmin = Xmin < thisBounding.Min.X ? Xmin : thisBounding.Min.X;
                            Ymin = Ymin < thisBounding.Min.Y ? Ymin : thisBounding.Min.Y;
                        }
                    }

                }

                // Z runs from this level's elevation up to the next level's. Without a level above
                // it runs to the top of this level's elements, or to base plus DefaultApiHightest
                // when none has a box, so the section box always gets a height.
                var upLevel = LevelTool.GetUpLevel(doc, floorlevel, 0);

                //上层标高确定
                if (upLevel != null)
                {
                    topZ = upLevel.Elevation;
                    baseZ = floorlevel.Elevation;
                }
                else
                {
                    //如果包围盒中拿不到,各种情况下都不能拿到
                    //那算法是这样的，如果包围盒拿不到，那MaxZ为0或者-10E6情况是很常见的，这样形成的三维视图是一个扁平的不可见的窗口
                    //为了使这样的情况下，依然能够正常显示三维视图，可以拿剖面窗口的时候，如果发现MaxZ异常，就采用默认高度来作为剖面的包围盒
                    
                    var eles = GetElementsOnLevel(doc, floorlevel);
                    if(eles == null || eles.Count <= 0)
                    {
                        topZ = baseZ + DefaultApiHightest;
                    }
                    else
                    {
                        var thisBounding = GetMaxBoundingBox(eles);
                        if(thisBounding == null)
                        {
                            topZ = baseZ + DefaultApiHightest;
                        }
                        else
                        {
                            topZ = thisBounding.Max.Z;
                        }    
                    }
                }
                var maxPoint = new XYZ(Xmax, Ymax, topZ);
                var minPoint = new XYZ(Xmin, Ymin, baseZ);
                return new BoundingBoxXYZ
                {
                    Max = maxPoint,
                    Min = minPoint
                };
            }
            catch (System.Exception)
            {
                // Any exception, for instance from a null box returned by
                // GetBoundingBoxBaseOnLevel, gives null.
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static BoundingBoxXYZ GetMaxBoundingBox(Document document, List<ElementId> listIds)
        {
            // Resolves the ids and keeps only elements that exist and are still valid; with no
            // survivors, null is returned without running the union.
            var listEles = new List<Element>();
            foreach (var eleid in listIds)
            {
                var ele = document.GetElement(eleid);
                if(ele != null && ele.IsValidObject)
                {
                    listEles.Add(ele);
                }     
            }
            if(listEles.Count == 0) { return null; }
            return GetMaxBoundingBox(listEles);
        }
        //获取剖面指定楼层的最大包围盒
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static BoundingBoxXYZ GetBoundingBoxBaseOnLevel(Document doc, Autodesk.Revit.DB.Level level)
        {
            try
            {
                // All coordinates default to zero, so a level without measurable elements gives a
                // zero-sized box at the origin.
                double Xmax = 0;
                double Ymax = 0;
                double topZ = 0;
                double Xmin = 0;
                double Ymin = 0;
                double baseZ = 0;
                var thisBouding = GetMaxBoundingBox(GetElementsOnLevel(doc, level));
                if (null != thisBouding)
                {
                    // The top is the next level's elevation when there is one and the elements'
                    // maximum Z otherwise; the base is the level elevation rather than the
                    // elements' minimum Z.
                    var upLevel = LevelTool.GetUpLevel(doc, level, 0);
                    if (upLevel != null)
                        topZ = upLevel.Elevation;
                    else
                        topZ = thisBouding.Max.Z;

                    Xmax = thisBouding.Max.X;
                    Ymax = thisBouding.Max.Y;
                    Xmin = thisBouding.Min.X;
                    Ymin = thisBouding.Min.Y;
                    baseZ = level.Elevation;

                }
                var maxPoint = new XYZ(Xmax, Ymax, topZ);
                var minPoint = new XYZ(Xmin, Ymin, baseZ);
                return new BoundingBoxXYZ
                {
                    Max = maxPoint,
                    Min = minPoint
                };
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Runs once before the class is first used. DefaultAutualLevelHightest holds 8 in metres,
        /// and DefaultApiHightest holds that length after RevitConvertTool.CovertToApi converts it
        /// from metres into API units.
        /// </summary>
        static View3DHelper()
        {
            DefaultAutualLevelHightest = 8.0;
            DefaultApiHightest = RevitConvertTool.CovertToApi(DefaultAutualLevelHightest, DisplayUnitType.DUT_METERS);
        }
    }
}
