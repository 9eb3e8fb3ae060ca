/*
 * Builds or reuses a named 3D view, then hides in that view the model elements that do not belong
 * to a chosen level, so that level's walls, floors, stairs, systems and other elements stay
 * visible. CreateView3D first looks for a view by name through GetView3D. If none is found,
 * NewView3D makes an isometric view, orienting it with MyRotate and MyTransformValue.
 * HideElementSetInthe3dView runs a fixed sequence of per-category collectors that all append to
 * one shared list of element ids, then hides the de-duplicated list in a single call.
 * ChangeDisplayStyle separately sets a view's display style inside its own transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Px = ModBIM.Properties.Resources;
using URF = Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Revit;

namespace Sollanix.ModBIM.CivilModel.Utils
{
    /// <summary>
    /// Stateless static helpers: every method takes the document, and where needed the view and
    /// level, as arguments, so nothing is carried between calls.
    /// </summary>
    public class ShowElementsIn3DView
    {
        /// <summary>
        /// Create a 3D view, named 3dview_name.
        /// </summary>
        /// <param name="uidoc"></param>
        /// <param name="view3dName"> the name of the new 3D view. </param>
        /// <returns>a 3D view</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Autodesk.Revit.DB.View3D CreateView3D(UIDocument uidoc, string view3dName)
        {
            Document document = uidoc.Document;//Revit文档

            // An existing 3D view with the same name is returned unchanged, with no reorientation
            // or discipline change, so repeated calls do not create duplicates.
            View3D view3D = GetView3D(document, view3dName);
            if (view3D != null) return view3D;

            //按XYZ方向返回一个View3D   
            XYZ dir = new XYZ(-1, 1, -1);
            // The default direction (-1, 1, -1) looks downward toward -X and +Y. NewView3D returns
            // null when no 3D view family type is found, and that null is passed on to the caller.
            View3D new3dview = NewView3D(document, dir);

            if (new3dview == null)
            {
                return null;
            }
            //设置3D视图的名称
            new3dview.Name = view3dName;
            //设置3D视图的规程
            RevitParameterOperator.SetElementParameterValue(new3dview, BuiltInParameter.VIEW_DISCIPLINE, ViewDiscipline.Coordination);
            // Creating the view, naming it and writing the discipline parameter all modify the
            // document, so the whole method needs an open transaction.
            return new3dview;
        }


        /// <summary>
        /// 获取已有的3D视图
        /// </summary>
        /// <param name="document"></param>
        /// <param name="view3dName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static View3D GetView3D(Document document, string view3dName)
        {
            // Scans every View3D element in the document. The name comparison is an exact,
            // case-sensitive string match, and the first hit wins; null means no view matched.
            FilteredElementCollector collector = new FilteredElementCollector(document);
            ICollection<Element> eles = collector.OfClass(typeof(View3D)).ToElements();
            foreach (Element ele in eles)
            {
                View3D view3D = ele as View3D;
                if (view3D.Name.Equals(view3dName))
                {
                    return view3D;
                }
            }

            return null;
        }


        /// <summary>
        /// 以“专业协调”显示选项设置在三维视图中显示的各类构件
        /// </summary>
        /// <param name="document"></param>
        /// <param name="view3D"></param>
        /// <param name="level"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void HideElementSetInthe3dView(Document document, View3D view3d, Level level)
        {
            // Shared accumulator passed by ref to every helper below. The helpers only append, so
            // the same id can be added more than once.
            List<ElementId> eleIdToHide = new List<ElementId>();
            //设置墙相关的构件不可见并添加到集合里
            SetWallAndRelationsEleUnvisible(document, view3d, level, ref eleIdToHide);

            //隐藏幕墙系统
            AddSpecialEleToColl(document, view3d, level, typeof(CurtainSystem), ref eleIdToHide);
            // 隐藏屋顶
            AddEleToColl(document, view3d, level, typeof(FootPrintRoof), ref eleIdToHide);
            // 隐藏地坪
            AddSpecialEleToColl(document, view3d, level, typeof(HostedSweep), ref eleIdToHide);
            // 隐藏顶棚
            AddEleToColl(document, view3d, level, typeof(Ceiling), ref eleIdToHide);
            AddEleToColl(document, view3d, level, typeof(Ceiling), ref eleIdToHide);
            //隐藏楼板
            SetFloorEleInvisible(document, view3d, level, ref eleIdToHide);
            // 隐藏坡道及附属构件
            SetRampEleInvisible(document, view3d, level, ref eleIdToHide);
            // 隐藏栏杆系统
            AddEleToColl(document, view3d, level, typeof(HandRail), ref eleIdToHide);
            AddEleToColl(document, view3d, level, typeof(Railing), ref eleIdToHide);
            AddEleToColl(document, view3d, level, typeof(TopRail), ref eleIdToHide);
            // 隐藏楼梯及附属构件
            SetStairsEleInvisible(document, view3d, level, ref eleIdToHide);
            // 隐藏梁系统
            SetIndependentEleInvisible(document, view3d, level, ref eleIdToHide);

            // 隐藏梁桁架
            AddEleToColl(document, view3d, level, typeof(Truss), ref eleIdToHide);
            // Floors pass through the generic level test here as well as through
            // SetFloorEleInvisible; any id added by both is removed by the Distinct step below.
            AddEleToColl(document, view3d, level, typeof(Floor), ref eleIdToHide);

            //隐藏基础底板
            AddSpecialEleToColl(document, view3d, level, typeof(WallFoundation), ref eleIdToHide);
            //隐藏基础条形
            AddEleToColl(document, view3d, level, typeof(FamilyInstance), ref eleIdToHide);
            //隐藏洞口
            SetHoleEleInvisible(document, view3d, level, ref eleIdToHide);

            //隐藏导入的图元
            AddEleToColl(document, view3d, level, typeof(ImportInstance), ref eleIdToHide);
            //隐藏 暖通管道
            AddEleToColl(document, view3d, level, typeof(Duct), ref eleIdToHide);
            AddEleToColl(document, view3d, level, typeof(FlexDuct), ref eleIdToHide);
            // 隐藏 给排水管道
            AddEleToColl(document, view3d, level, typeof(Pipe), ref eleIdToHide);
            AddEleToColl(document, view3d, level, typeof(FlexPipe), ref eleIdToHide);
            // 隐藏 电气-线管
            AddEleToColl(document, view3d, level, typeof(Autodesk.Revit.DB.Electrical.Conduit), ref eleIdToHide);
            // 隐藏 电气-桥架
            AddEleToColl(document, view3d, level, typeof(Autodesk.Revit.DB.Electrical.CableTray), ref eleIdToHide);

            // When nothing was collected, the HideElements call is skipped entirely.
            if (eleIdToHide.Count > 0)
            {
                //去除重复
                List<ElementId> eleIds = eleIdToHide.Distinct().ToList();

                //隐藏集合 
                view3d.HideElements(eleIds);
            }


        }


        /// <summary>
        /// 获取三维视图族类型
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ElementId GetViewFamilyTypeID(Document document)
        {
            FilteredElementCollector viewColl = new FilteredElementCollector(document);
            var ViewFamilyTypeOfThreeD = from element in viewColl.OfClass(typeof(ViewFamilyType)).ToElements()
                                         let type = element as ViewFamilyType
                                         where type.ViewFamily == ViewFamily.ThreeDimensional
                                         select type;
            // The first 3D view family type in collector order is used as the type for new
            // isometric views.
            if (ViewFamilyTypeOfThreeD.First() == null) return null;

            return ViewFamilyTypeOfThreeD.First().Id;
        }


        /// <summary>
        /// 获取一个新的3D视图
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static View3D NewView3D(Document document, XYZ direction)
        {
            // A null id stops creation, and the method returns null without touching the document.
            ElementId eleVftId = GetViewFamilyTypeID(document);
            if (null == eleVftId) return null;
            //3D 视图-正交三视图
            View3D view3D_A = View3D.CreateIsometric(document, eleVftId);

            if (view3D_A != null)
            {
                //方向的给定节点
                XYZ cornerA = direction * 10;
                //横向X-Y旋转-90°
                XYZ cornerB;
                // Horizontal projection of the view direction. It is compared to zero with a
                // tolerance of 0.1 mm converted by MathTool.mmToRevit, which detects a view
                // looking straight down or straight up.
                XYZ direction2 = new XYZ(direction.X, direction.Y, 0);
                if (!direction2.IsAlmostEqualTo(XYZ.Zero, MathTool.mmToRevit(0.1)))
                {
                    // Turning the horizontal projection -90° about Z gives a horizontal axis
                    // perpendicular to the view direction: (-1, 1, 0) becomes (1, 1, 0).
                    direction2 = MyRotate(direction2, -Math.PI / 2, XYZ.BasisZ);
                    // Rotating the view direction 90° about that axis yields an up vector
                    // perpendicular to the forward direction. For (-1, 1, -1) it points along (-1,
                    // 1, 2), whose Z is positive, so the model appears upright.
                    cornerB = MyRotate(direction, Math.PI / 2, direction2);
                }
                else
                {
                    // A vertical direction has no horizontal projection to rotate, so +Y is used
                    // as the up vector, which is perpendicular to any vertical forward direction.
                    cornerB = XYZ.BasisY;
                }
                //设置视图定位
                view3D_A.SetOrientation(new ViewOrientation3D(cornerA, cornerB, direction));
            }
            return view3D_A;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ChangeDisplayStyle(Document document, Autodesk.Revit.DB.View view, DisplayStyle style)
        {

            // Nothing happens when the document or view is null, or when CanModifyDisplayStyle
            // reports that the view's style cannot be changed.
            if (null != document && null != view && view.CanModifyDisplayStyle())
            {
                // The transaction is opened here, so if another transaction on the document is
                // already open, Start throws and the catch below absorbs it, leaving the style
                // unchanged.
                Transaction ts = new Transaction(document, Px.ShowElementsIn3DView_Utils_ChangeDisplayStyle_演示模式修改事务);
                try
                {
                    // 创建MyFailuresPreprocessor类的对象并将其分配给FailureHandlingOptions。
                    MyFailuresPreprocessor fp = new MyFailuresPreprocessor();
                    // The preprocessor is registered before Start so that it applies to the
                    // failures raised when this transaction commits.
                    ts.GetFailureHandlingOptions().SetFailuresPreprocessor(fp);

                    ts.Start();
                    view.DisplayStyle = style;
                    ts.Commit();
                }
                catch (Exception)
                {
                    //修改失败的话回滚操作
                    if (ts.GetStatus() == TransactionStatus.Started)
                    {
                        // After any exception the transaction is rolled back if it is still open.
                        // The method then returns normally, so the caller cannot tell that the
                        // style was not changed.
                        ts.RollBack();
                    }
                }
            }

        }


        /// <summary>
        /// 文-支线-几何图形-向量旋转,返回旋转后的向量
        /// </summary>
        /// <param name="xyz">自身</param>
        /// <param name="angle">旋转弧度</param>
        /// <param name="axis">旋转轴向量（如XYZ.BasisZ, 旋转X-Y基轴和现有向量）</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static XYZ MyRotate(XYZ xyz, double angle, XYZ axis)
        {
            // The rotation axis passes through the origin, so only the transform's basis vectors
            // change the result. By the right-hand rule, (1, 0, 0) rotated by -π/2 about Z becomes
            // (0, -1, 0).
            Transform transform = Transform.CreateRotationAtPoint(axis, angle, new XYZ(0, 0, 0));
            return MyTransformValue(xyz,transform);
        }


        /// <summary>
        /// 几何图形-向量变换,返回变换后的值
        /// </summary>
        /// <param name="xyz"></param>
        /// <param name="transform"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static XYZ MyTransformValue(XYZ xyz, Transform transform)
        {
            double a = xyz.X;
            double b = xyz.Y;
            double c = xyz.Z;
            XYZ xa = transform.get_Basis(0);
            XYZ xb = transform.get_Basis(1);
            XYZ xc = transform.get_Basis(2);
            XYZ xo = transform.Origin;
            // Each basis column is scaled by the matching input coordinate and the origin is
            // added. With a rotation at the origin this is a plain vector rotation: for a -π/2
            // turn about Z, basis 0 is (0, -1, 0), so (1, 0, 0) maps to (0, -1, 0).
            double x = a * xa.X + b * xb.X + c * xc.X + xo.X;
            double y = a * xa.Y + b * xb.Y + c * xc.Y + xo.Y;
            double z = a * xa.Z + b * xb.Z + c * xc.Z + xo.Z;
            return new XYZ(x, y, z);
        }


        /// <summary>
        /// 洞口依赖了其他的图元所以单独统计
        /// </summary>
        /// <param name="document"></param>
        /// <param name="view3D"></param>
        /// <param name="level"></param>
        /// <param name="eleIdToHide"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetHoleEleInvisible(Document document, View3D view3D, Level level, ref List<ElementId> hiddenIds)
        {
            // Collects every Opening in the document, regardless of level.
            FilteredElementCollector elements = new FilteredElementCollector(document);
            elements.OfClass(typeof(Opening));

            foreach (Opening hole in elements)
            {
                // 洞口的宿主
                Element host = hole.Host;
                //没有宿主  独立洞口   用它的标高参数判断
                if (null == host)
                {
                    // An opening without a host, such as a shaft opening, is judged by its base
                    // constraint: it is hidden when that constraint names another level and kept
                    // when it names the chosen level.
                    if (hole.get_Parameter(BuiltInParameter.WALL_BASE_CONSTRAINT).AsElementId() != level.Id)
                    {
                        hiddenIds.Add(hole.Id);
                        continue;
                    }
                    continue;
                }
                //有宿主
                if (hiddenIds.Contains(host.Id)) hiddenIds.Add(hole.Id);

            }
        }


        /// <summary>
        /// 设置楼板及附属构件不可见
        /// </summary>
        /// <param name="document"></param>
        /// <param name="view3D"></param>
        /// <param name="level"></param>
        /// <param name="eleIdToHide"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetFloorEleInvisible(Document document, View3D view3D, Level level, ref List<ElementId> hiddenIds)
        {

            FilteredElementCollector elements = new FilteredElementCollector(document);
            // Only Floor elements whose category name equals the resource string are processed;
            // floors with a null category are skipped entirely.
            elements.OfClass(typeof(Floor));

            foreach (Floor floor in elements)
            {
                if (floor.Category != null)
                {
                    if (!floor.Category.Name.Equals(Px.ShowElementsIn3DView_Utils_SetFloorEleInvisible_楼板))
                    {
                        continue;
                    }
                    //排除标高相同的可见构件
                    if (floor.LevelId == level.Id)
                    {
                        continue;
                    }
                    //剩余的都需要隐藏
                    if (!floor.CanBeHidden(view3D)) continue;

                    // Every HostedSweep in the document is scanned again for each floor being
                    // hidden, so the work grows with the number of floors times the number of
                    // sweeps.
                    FilteredElementCollector elements1 = new FilteredElementCollector(document);
                    elements1.OfClass(typeof(HostedSweep));

                    foreach (var item in elements1)
                    {
                        Autodesk.Revit.DB.SlabEdge slaedge = item as SlabEdge;
                        if (slaedge != null)
                        {
                            //有限判断楼板边线。不然的话会把楼板洞口的构件也隐藏了
                            if (slaedge.SlabEdgeType.Name.Equals(Px.SKETCH_ID_结构板边线))
                            {
                                //求出两个图元Box交集
                                BoundingBoxXYZ box1 = floor.get_BoundingBox(view3D);
                                BoundingBoxXYZ box2 = slaedge.get_BoundingBox(view3D);

                                // Each bounding box is reduced to a rectangle in the Y-Z plane,
                                // dropping X. An edge is hidden when MyRectData.IntersectsWith
                                // reports that its rectangle and the floor's rectangle intersect.
                                XYZ min1 = new XYZ(box1.Min.Y, box1.Min.Z, 0);
                                XYZ max1 = new XYZ(box1.Max.Y, box1.Max.Z, 0);
                                MyRectData data1 = new MyRectData(box1.Min.Y, box1.Min.Z, box1.Max.Y, box1.Max.Z);
                                XYZ min2 = new XYZ(box2.Min.Y, box2.Min.Z, 0);
                                XYZ max2 = new XYZ(box2.Max.Y, box2.Max.Z, 0);
                                MyRectData data2 = new MyRectData(box2.Min.Y, box2.Min.Z, box2.Max.Y, box2.Max.Z);
                                //判断交集
                                if (MyRectData.IntersectsWith(data1, data2))
                                {
                                    hiddenIds.Add(slaedge.Id);
                                }
                            }
                        }

                    }

                    // The floor itself is added after any matching edges.
                    hiddenIds.Add(floor.Id);
                }
            }
        }


        /// <summary>
        /// 设置楼梯及附属构件不可见
        /// </summary>
        /// <param name="document"></param>
        /// <param name="view3D"></param>
        /// <param name="level"></param>
        /// <param name="eleIdToHide"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetStairsEleInvisible(Document document, View3D view3D, Level level, ref List<ElementId> hiddenIds)
        {
            FilteredElementCollector elements = new FilteredElementCollector(document);
            elements.OfClass(typeof(Stairs));

            foreach (Stairs stairs in elements)
            {
                // The stair's base-level parameter is resolved to a Level element and compared by
                // id; stairs based on the kept level are skipped.
                ElementId id = (document.GetElement(stairs.get_Parameter(BuiltInParameter.STAIRS_BASE_LEVEL_PARAM).AsElementId()) as Level).Id;
                if (id == level.Id)
                {
                    continue;
                }
                if (!stairs.CanBeHidden(view3D)) continue;
                // Railings associated with the stair are added along with it, so they are hidden
                // together.
                IList<ElementId> ids = stairs.GetAssociatedRailings();
                foreach (ElementId railingId in ids)
                {
                    hiddenIds.Add(railingId);
                }
                hiddenIds.Add(stairs.Id);
            }
        }


        /// <summary>
        /// 设置梁系统不可见
        /// </summary>
        /// <param name="document"></param>
        /// <param name="view3D"></param>
        /// <param name="level"></param>
        /// <param name="eleIdToHide"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetIndependentEleInvisible(Document document, View3D view3D, Level level, ref List<ElementId> hiddenIds)
        {
            FilteredElementCollector collector = new FilteredElementCollector(document);
            collector.OfClass(typeof(BeamSystem));

            foreach (BeamSystem system in collector)
            {
                // The sketch plane parameter is read as text, and the level name is taken as the
                // trimmed part after the first occurrence of the resource separator. If the
                // separator is absent, IndexOf returns -1, the start becomes 0 and the whole
                // trimmed text is compared.
                string str_customField = system.get_Parameter(BuiltInParameter.SKETCH_PLANE_PARAM).AsString();
                string str_levelname = str_customField.Substring(str_customField.IndexOf(Px.ShowElementsIn3DView_Utils_SetRailingEleInvisible_stairs_) + 1, str_customField.Length - str_customField.IndexOf(Px.ShowElementsIn3DView_Utils_SetRailingEleInvisible_stairs_) - 1).Trim();
                // Beam systems whose extracted name equals the kept level's name stay visible; the
                // match is by name, not by id.
                if (str_levelname.Equals(level.Name))
                {
                    continue;
                }
                if (!system.CanBeHidden(view3D)) continue;
                hiddenIds.Add(system.Id);

            }
        }


        /// <summary>
        /// 设置坡道及其附属构件不可见
        /// </summary>
        /// <param name="document"></param>
        /// <param name="view3D"></param>
        /// <param name="level"></param>
        /// <param name="eleIdToHide"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetRampEleInvisible(Document document, View3D view3D, Level level, ref List<ElementId> hiddenIds)
        {
            FilteredElementCollector elements = new FilteredElementCollector(document);
            // This helper walks every non-type element in the document and picks out ramps by
            // category name rather than by class.
            elements.WhereElementIsNotElementType();

            ICollection<Element> eles = elements.ToElements();

            foreach (Element element in eles)
            {
                // The conditions short-circuit in order, so the base-level parameter is read only
                // from elements already identified as ramps by category.
                if (element.Category != null
                 && element.Category.Name.Equals(Px.ShowElementsIn3DView_Utils_SetRailingEleInvisible_坡道)
                 && (document.GetElement(element.get_Parameter(BuiltInParameter.STAIRS_BASE_LEVEL_PARAM).AsElementId()) as Level).Id != level.Id
                 && element.CanBeHidden(view3D)
                    )
                {
                    // For each ramp being hidden, every Railing is scanned, and those whose host
                    // is that ramp are added too.
                    FilteredElementCollector rails = new FilteredElementCollector(document);
                    rails.OfClass(typeof(Railing));

                    foreach (Railing rail in rails)
                    {
                        if (rail.HasHost)
                        {
                            if (rail.HostId == element.Id)
                            {
                                hiddenIds.Add(rail.Id);
                            }
                        }
                    }

                    hiddenIds.Add(element.Id);
                }
            }
        }


        /// <summary>
        /// 设置墙相关构件并添加到集合 
        /// </summary>
        /// <param name="document"></param>
        /// <param name="view3D"></param>
        /// <param name="level"></param>
        /// <param name="eleIdToHide"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetWallAndRelationsEleUnvisible(Document document, View3D view3D, Level level, ref List<ElementId> hiddenIds)
        {
            FilteredElementCollector elements = new FilteredElementCollector(document);
            elements.OfClass(typeof(Wall));

            foreach (Wall wall in elements)
            {
                // Walls on another level that Revit allows hiding are added; walls on the kept
                // level keep their inserts visible.
                if (wall.LevelId != level.Id && wall.CanBeHidden(view3D))
                {
                    // With all four flags true, FindInserts also returns openings, shadows and
                    // embedded walls, along with shared inserts such as doors and windows, so
                    // these are hidden with their wall.
                    foreach (var item in wall.FindInserts(true, true, true, true))
                    {
                        hiddenIds.Add(item);
                    }

                    hiddenIds.Add(wall.Id);
                }
            }
        }


        /// <summary>
        /// 添加构件到集合 
        /// </summary>
        /// <param name="document"></param>
        /// <param name="view3D"></param>
        /// <param name="level"></param>
        /// <param name="strTypeName">构件类名</param>
        /// <param name="eleIdToHide"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AddEleToColl(Document document, View3D view3D, Level level, Type strTypeName, ref List<ElementId> eleIdToHide)
        {
            // Generic filter by class, used for most categories; strTypeName is the element class
            // to collect.
            FilteredElementCollector elements = new FilteredElementCollector(document);
            elements.OfClass(strTypeName);

            foreach (Element ele in elements)
            {
                bool bCanBeHidden = ele.CanBeHidden(view3D);

                // Id -1 is used throughout as the "no level" value.
                ElementId noneEleId = new ElementId(-1);
 
                // An element whose LevelId is set, differs from the kept level and can be hidden
                // skips this block and is added at the bottom. Any other element has its level
                // looked up in the parameters below instead.
                if (ele.LevelId == noneEleId || ele.LevelId == level.Id || !bCanBeHidden)
                {
                    // 按各类构件的标高参数判断
                    BuiltInParameter[] builtInParams = new BuiltInParameter[] {
                      BuiltInParameter.RBS_START_LEVEL_PARAM,
                      BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM,
                      BuiltInParameter.FAMILY_LEVEL_PARAM,
                      BuiltInParameter.SCHEDULE_LEVEL_PARAM,
                      BuiltInParameter.INSTANCE_SCHEDULE_ONLY_LEVEL_PARAM,
                      BuiltInParameter.FABRICATION_LEVEL_PARAM

                        };

                        // Parameters are tried in order. The first one that exists and names a
                        // level other than -1 and the kept level causes the element to be added,
                        // but only if it can be hidden. For example, an element with LevelId -1
                        // whose start-level parameter names Level 2, while Level 1 is kept, is
                        // added at the first step. If that parameter named Level 1, the loop would
                        // move on to the next parameter. An element whose LevelId is the kept
                        // level is therefore still hidden when one of these parameters names a
                        // different level.
                        for (int i = 0; i < builtInParams.Length; i++)
                        {
                            Parameter para1 = ele.get_Parameter(builtInParams[i]);
                            ElementId eleId1 = noneEleId;
                            if (null != para1)
                            {
                                eleId1 = para1.AsElementId();
 

                                if (eleId1 != noneEleId && eleId1 != level.Id && bCanBeHidden)
                                {

                                    eleIdToHide.Add(ele.Id); break;

                                }
                            }
                        }

                    // Elements that reached the parameter check never fall through to the
                    // unconditional add below.
                    continue;
                }
              
                //添加所有构件
                eleIdToHide.Add(ele.Id);

            }

        }


        /// <summary>
        /// 按构件类名筛选指定类别或族的构件并添加到集合
        /// </summary>
        /// <param name="document"></param>
        /// <param name="view3D"></param>
        /// <param name="level"></param>
        /// <param name="eleType">构件类</param>
        /// <param name="eleIdToHide"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AddSpecialEleToColl(Document document, View3D view3D, Level level, Type eleType, ref List<ElementId> eleIdToHide)
        {
            // Dispatch is by the type's full name, compared with resource strings; a type matching
            // none of them adds nothing. No branch uses level or makes a CanBeHidden check.
            string typeName = eleType.FullName;
            if (typeName.Equals(Px.ShowElementsIn3DView_Utils_AddSpecialEleToColl_CurtainSystemTypeName))
            {
                FilteredElementCollector systems = new FilteredElementCollector(document);
                systems.OfClass(typeof(CurtainSystem));

                foreach (CurtainSystem system in systems)
                {
                    // Curtain systems are added only when their category name matches; those with
                    // a null category are skipped.
                    if (system.Category != null && system.Category.Name.Equals(Px.ShowElementsIn3DView_Utils_AddSpecialEleToColl_CurtainSystemCategory))
                    {
                        eleIdToHide.Add(system.Id);
                    }
                }
            }
            else if (typeName.Equals(Px.ShowElementsIn3DView_Utils_AddSpecialEleToColl_HostedSweepTypeName))
            {
                FilteredElementCollector sweeps = new FilteredElementCollector(document);
                sweeps.OfClass(typeof(HostedSweep));

                foreach (HostedSweep sweep in sweeps)
                {
                    // For sweeps, the category is read from the sweep's type element, and either
                    // of two category names qualifies.
                    Element sweepType = document.GetElement(sweep.GetTypeId());
                    if (sweepType != null && sweepType.Category != null)
                    {
                        if (sweepType.Category.Name.Equals(Px.ShowElementsIn3DView_Utils_AddSpecialEleToColl_HostedSweepCategory1)
                         || sweepType.Category.Name.Equals(Px.ShowElementsIn3DView_Utils_AddSpecialEleToColl_HostedSweepCategory2))
                        {
                            eleIdToHide.Add(sweep.Id);
                        }
                    }
                }
            }
            else if (typeName.Equals(Px.ShowElementsIn3DView_Utils_AddSpecialEleToColl_WallFoundationTypeName))
            {
                FilteredElementCollector foundations = new FilteredElementCollector(document);
                foundations.OfClass(typeof(WallFoundation));

                foreach (WallFoundation foundation in foundations)
                {
                    // The element returned by GetTypeId is cast to ElementType and its family name
                    // is compared. Any other kind of element is skipped.
                    ElementType family = document.GetElement(foundation.GetTypeId()) as ElementType;
                    if (family != null && family.FamilyName.Equals(Px.ShowElementsIn3DView_Utils_AddSpecialEleToColl_WallFoundationFamilyName))
                    {
                        eleIdToHide.Add(foundation.Id);
                    }
                }
            }
        }


    }
}
