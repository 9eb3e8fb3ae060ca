/*
 * Collects Revit element geometry and derives faces, points, bounding boxes and intersection tests
 * from it. GetElementGeometrys is the hub: it reads an element's geometry and flattens it into one
 * list. By default, family instances are read through their original geometry placed by the
 * instance transform. GetElementSolids filters that list to solids, and most other methods build
 * on one of the two. Point sampling tessellates edges and curves and merges the points through a
 * shared static delegate that drops near-duplicates. Intersection checks come in two strengths: a
 * cheap axis-aligned box overlap and an exact solid Boolean intersection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Sollanix.QUAMEVIK.ToolKit.Utils;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;

namespace Sollanix.ModBIM.CivilModel.Utils
{
    /// <summary>
    /// Revit专用算法类
    /// </summary>
    public static class HMRevitAlgorithm
    {
        /// <summary>
        /// 合并List
        /// </summary>
        /// <param name="list1"></param>
        /// <param name="list2"></param>
        private static Action<List<XYZ>, List<XYZ>> mergaListAction;
        /// <summary>
        /// Appends each point of list2 to list1 unless list1 already holds a point within 0.001 of
        /// it. Because list1 grows during the loop, repeats inside list2 are dropped too, and the
        /// cost is quadratic in the list sizes. Example: list1 {(0,0,0)} merged with list2
        /// {(0,0,0.0005),(1,0,0)} leaves list1 as {(0,0,0),(1,0,0)}.
        /// </summary>
        private static void MergeList(List<XYZ> list1, List<XYZ> list2)
        {
            foreach (var item in list2)
            {
                // FindIndex returns -1 only when no existing point lies within tolerance, and that
                // is the only case that adds the point.
                if (list1.FindIndex((xyz) => { return xyz.DistanceTo(item) < 0.001; }) == -1)
                {
                    list1.Add(item);
                }
            }
        }
        /// <summary>
        /// 依据几何计算获取元素真实的包围盒
        /// </summary>
        /// <returns></returns>
        public static BoundingBoxXYZ GetBoundingBox_ByGeometry(this Element element)
        {
            // A null element, or one without a document, yields null before any geometry is read.
            if (element == null || element.Document == null)
            {
                return null;
            }
            //拿到空间用形体列表
            List<GeometryObject> geometries = HMRevitAlgorithm.GetElementGeometrys(element);
            // With no geometry (a read failure or an empty list), falls back to the element's box
            // in the active view, which can itself be null.
            if (geometries == null || geometries.Count < 1)
            {
                return element.get_BoundingBox(element.Document.ActiveView);
            }
            // Extremes start far outside normal coordinates so the first usable box overwrites
            // them; isok records whether any box was merged at all.
            double minx = 1e9;
            double maxx = -1e9;
            double miny = 1e9;
            double maxy = -1e9;
            double minz = 1e9;
            double maxz = -1e9;
            bool isok = false;
            foreach (var item in geometries)
            {
                //获取几何的包围盒
                var boundingBoxOfGeometry = HMRevitAlgorithm.GetGeometryBoundingBox(item);
                // GetGeometryBoundingBox returns null for kinds other than solid, curve, polyline
                // or mesh, and those objects are skipped.
                if (boundingBoxOfGeometry != null)
                {
                    isok = true;
                    minx = Math.Min(minx, boundingBoxOfGeometry.Min.X);
                    miny = Math.Min(miny, boundingBoxOfGeometry.Min.Y);
                    minz = Math.Min(minz, boundingBoxOfGeometry.Min.Z);
                    maxx = Math.Max(maxx, boundingBoxOfGeometry.Max.X);
                    maxy = Math.Max(maxy, boundingBoxOfGeometry.Max.Y);
                    maxz = Math.Max(maxz, boundingBoxOfGeometry.Max.Z);
                }
            }
            // When no handled geometry was found, falls back to the view box, and any exception
            // from that call becomes null.
            if (!isok)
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
            else
            {
                // The merged box is built in model coordinates, so its transform is identity.
                var boundingBoxXYZ = new BoundingBoxXYZ()
                {
                    Min = new XYZ(minx, miny, minz),
                    Max = new XYZ(maxx, maxy, maxz),
                    Transform = Transform.Identity,
                };
                return boundingBoxXYZ;
            }
        }
        /// <summary>
        /// 获取形体的面
        /// </summary>
        /// <param name="element"></param>
        /// <param name="view"></param>
        /// <returns></returns>
        public static List<Face> GetElementFaces(Element element, View view = null, bool bGetOrginalWhenIsFamilyInstance = true)
        {
            var solids = HMRevitAlgorithm.GetElementSolids(element, view, bGetOrginalWhenIsFamilyInstance);
            // Null means the geometry could not be read; an element with geometry but no solids
            // gives an empty list instead.
            if (solids == null)
            {
                return null;
            }
            List<Face> faces = new List<Face>();
            foreach (var item in solids)
            {
                // Faces of every solid are concatenated in solid order, with no deduplication.
                if (item.Faces != null)
                {
                    foreach (Face item2 in item.Faces)
                    {
                        faces.Add(item2);
                    }
                }
            }
            return faces;
        }
        /// <summary>
        /// 获取元素上下左右四个面
        /// </summary>
        /// <param name="element"></param>
        /// <param name="upFaces"></param>
        /// <param name="downFaces"></param>
        /// <param name="sideFaces"></param>
        /// <param name="baseZVec"></param>
        /// <returns></returns>
        public static bool GetElementFaces(Element element, out List<Face> upFaces, out List<Face> downFaces, out List<Face> sideFaces, XYZ baseZVec = null)
        {
            // The out lists are created first, so callers get empty, non-null lists even when
            // false is returned.
            upFaces = new List<Face>();
            downFaces = new List<Face>();
            sideFaces = new List<Face>();
            //拿到空间用形体列表
            List<Solid> solids = HMRevitAlgorithm.GetElementSolids(element);
            // Returns false when the geometry could not be read or contains no solids.
            if (solids == null || solids.Count == 0)
            {
                return false;
            }
            if (baseZVec == null)
            {
                baseZVec = XYZ.BasisZ;
            }
            foreach (var item in solids)
            {
                if (item.Faces == null || item.Faces.Size == 0)
                {
                    continue;
                }
                foreach (Face face in item.Faces)
                {
                    //获取每个面的法向量
                    double num = face.ComputeNormal(new UV(0.0, 0.0)).DotProduct(baseZVec);
                    // Example with the default Z axis: a face with normal (0,0,1) gives 1 and goes
                    // to up; a wall face (1,0,0) gives 0 and goes to side; a sloped underside
                    // (0,0.6,-0.8) gives -0.8 and goes to down.
                    if (Math.Abs(num) < 0.001)
                    {
                        sideFaces.Add(face);
                    }
                    else if (num > 0.0)
                    {
                        upFaces.Add(face);
                    }
                    else
                    {
                        downFaces.Add(face);
                    }
                }

            }
            return true;
        }

        /// <summary>
        /// 获取元素的几何体公共方法(族实例会自动变换到空间)
        /// 如果该元素是族实例，则使用已经转换到主建空间的几何形体
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static List<GeometryObject> GetElementGeometrys(Element element, View view = null, bool bGetOrginalWhenIsFamilyInstance = true)
        {
            // Any exception while reading geometry is swallowed and returned as null, so callers
            // must treat null as failure.
            try
            {
                if (element == null)
                {
                    return null;
                }
                //族实例的几何只能从元素几何上获取
                if (element is FamilyInstance && bGetOrginalWhenIsFamilyInstance)
                {
                    return HMRevitAlgorithm.GetOrginalTransformedGeometry(element as FamilyInstance);
                }
                List<GeometryObject> allGeometry = new List<GeometryObject>();
                // ComputeReferences makes the returned geometry carry references to the element.
                Options geomOption = new Options()
                {
                    ComputeReferences = true,
                };
                // Without a view, fine detail is requested; with a view, that view's settings
                // decide which geometry is produced.
                if (view == null)
                {
                    geomOption.DetailLevel = ViewDetailLevel.Fine;
                }
                else
                {
                    geomOption.View = view;
                }
                foreach (var item in element.get_Geometry(geomOption))
                {
                    if (item == null)
                    {
                        continue;
                    }
                    if (item is Solid)
                    {
                        var solid = item as Solid;
                        // Solids with an empty face collection are dropped, but a null Faces
                        // collection is still kept.
                        if (solid.Faces == null || (!solid.Faces.IsEmpty))
                        {
                            allGeometry.Add(solid);
                        }
                    }
                    else if (item is GeometryInstance)
                    {
                        var geoIns = item as GeometryInstance;
                        // GetInstanceGeometry yields nested geometry already placed in model
                        // coordinates; only its solids are kept, and nested curves, meshes and
                        // other kinds are discarded.
                        foreach (var nestedItem in geoIns.GetInstanceGeometry())
                        {
                            if (nestedItem is Solid)
                            {
                                var solid = nestedItem as Solid;
                                if (solid.Faces == null || (!solid.Faces.IsEmpty))
                                {
                                    allGeometry.Add(solid);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Top-level curves, polylines, meshes and points are kept unfiltered.
                        allGeometry.Add(item);
                    }
                }
                return allGeometry;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 获取元素第一个有效的形体，如果获取失败则返回null
        /// </summary>
        /// <param name="element"></param>
        /// <param name="view"></param>
        /// <returns></returns>
        public static Solid GetElementSolid_First(Element element, View view = null)
        {
            var solids = HMRevitAlgorithm.GetElementSolids(element, view);
            // Returns the first solid in geometry order, or null when there is none or reading
            // failed.
            return solids != null && solids.Count >= 1 ? solids[0] : null;
        }

        /// <summary>
        /// 获取元素的几何体公共方法(族实例会自动变换到空间)
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static List<Solid> GetElementSolids(Element element, View view = null, bool bGetOrginalWhenIsFamilyInstance = true)
        {
            //拿到空间用形体列表
            List<GeometryObject> geometries = HMRevitAlgorithm.GetElementGeometrys(element, view, bGetOrginalWhenIsFamilyInstance);
            // Null is passed through so that a read failure stays distinct from having no solids,
            // which gives an empty list.
            if (geometries == null)
            {
                return null;
            }
            List<Solid> solids = new List<Solid>();
            foreach (var item in geometries)
            {
                if (item is Solid)
                {
                    solids.Add(item as Solid);
                }
            }
            return solids;
        }
        /// <summary>
        /// 获取元素在实图中的形体
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static List<Solid> GetElementSolidsAtView(Element element, View view, bool bGetOrginalWhenIsFamilyInstance = false)
        {
            // Unlike GetElementSolids, the flag defaults to false here, so family instances are
            // read through the given view rather than through their original geometry.
            List<GeometryObject> geometries = HMRevitAlgorithm.GetElementGeometrys(element, view, bGetOrginalWhenIsFamilyInstance);
            if (geometries == null)
            {
                return null;
            }
            List<Solid> solids = new List<Solid>();
            foreach (var item in geometries)
            {
                if (item is Solid)
                {
                    solids.Add(item as Solid);
                }
            }
            return solids;
        }
        /// <summary>
        /// 获取没有切割实体的族实例形体 如果失败则返回null
        /// </summary>
        /// <param name="familyInstance"></param>
        /// <param name="solidTrans"></param>
        /// <returns></returns>
        public static Solid GetFamilyInstanceNoCutSolid(FamilyInstance familyInstance, Transform solidTrans = null)
        {
            // GetOriginalGeometry returns the family geometry before cuts and joins modify it; the
            // first solid is returned, or null.
            var solids = HMRevitAlgorithm.GetOrginalTransformedSolid(familyInstance, solidTrans);
            return solids != null && solids.Count > 0 ? solids[0] : null;
        }
        /// <summary>
        /// 获取几何体的点列表
        /// </summary>
        /// <param name="element">元素</param>
        /// <param name="bAddCurveMidPt">是否增加曲线的中点</param>
        /// <returns></returns>
        public static List<XYZ> GetGeometryAsPts(Element element, bool bAddCurveMidPt = false)
        {
            List<XYZ> pts = new List<XYZ>();
            // The merge delegate is assigned lazily and then shared by every later call.
            if (mergaListAction == null)
            {
                mergaListAction = MergeList;
            }
            //如果为开洞
            if (element is Opening)
            {
                var opening = element as Opening;
                // Rectangular openings return their boundary points directly, without tessellation
                // or deduplication.
                if (opening.IsRectBoundary)
                {
                    foreach (var xyz in opening.BoundaryRect)
                    {
                        pts.Add(xyz);
                    }
                    return pts;
                }
                // For other openings, each boundary curve is tessellated and merged, so an
                // endpoint shared by consecutive curves appears once.
                foreach (Curve curve in opening.BoundaryCurves)
                {
                    var curvePts = curve.Tessellate() as List<XYZ>;
                    mergaListAction(pts, curvePts);
                }
                return pts;
            }
            //拿到空间用形体列表
            List<GeometryObject> geometries = HMRevitAlgorithm.GetElementGeometrys(element);
            // An element with no readable geometry yields an empty list, not null.
            if (geometries == null || geometries.Count < 1)
            {
                return pts;
            }
            foreach (var item in geometries)
            {
                if (item is Solid)
                {
                    // Every solid edge is tessellated; a vertex shared by several edges is stored
                    // once because of the merge tolerance.
                    foreach (var edge in (item as Solid).Edges)
                    {
                        Curve curve = (edge as Edge).AsCurve();
                        var curvePts = curve.Tessellate() as List<XYZ>;
                        if (bAddCurveMidPt)
                        {
                            // Evaluating at normalized parameter 0.5 gives the parameter midpoint.
                            // For straight edges, whose tessellation holds only the endpoints,
                            // this adds an interior sample.
                            XYZ xyz_mid = curve.Evaluate(0.5, true);
                            curvePts.Add(xyz_mid);
                        }
                        mergaListAction(pts, curvePts);
                    }
                }
                else if (item is Curve)
                {
                    var curve = item as Curve;
                    var curvePts = curve.Tessellate() as List<XYZ>;
                    if (bAddCurveMidPt)
                    {
                        XYZ xyz_mid = curve.Evaluate(0.5, true);
                        curvePts.Add(xyz_mid);
                    }
                    mergaListAction(pts, curvePts);
                }
                else if (item is PolyLine)
                {
                    //取折线的坐标
                    var curvePts = (item as PolyLine).GetCoordinates() as List<XYZ>;
                    // Polyline vertices are merged directly.
                    mergaListAction(pts, curvePts);
                }
            }
            // Meshes, points and other geometry kinds add nothing to the result.
            return pts;
        }
        /// <summary>
        /// 获取空间几何体的体心
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static XYZ GetGeometryBaryCenter(Element element)
        {
            // Midpoints are requested so that straight edges contribute interior points to the
            // average.
            var allPts = GetGeometryAsPts(element, true);
            double sum_x = 0;
            double sum_y = 0;
            double sum_z = 0;
            // Empty input returns the origin, which callers cannot tell apart from a real center
            // at the origin.
            if (allPts.Count < 1)
            {
                return XYZ.Zero;
            }
            foreach (var item in allPts)
            {
                sum_x += item.X;
                sum_y += item.Y;
                sum_z += item.Z;
            }
            // The result is the mean of distinct sample points, not a volume centroid, so it
            // shifts toward densely tessellated regions. Example: for a 2×2 square at z=0, the
            // four corners plus the four edge midpoints average to (1,1,0).
            return new XYZ(sum_x / allPts.Count, sum_y / allPts.Count, sum_z / allPts.Count);
        }

        /// <summary>
        /// 获取空间几何体的包围盒
        /// </summary>
        /// <param name="geometry"></param>
        /// <returns></returns>
        public static BoundingBoxXYZ GetGeometryBoundingBox(GeometryObject geometry)
        {
            if (geometry is Solid)
            {
                var solid = geometry as Solid;

                // A solid's GetBoundingBox is expressed in its own frame; both corners are mapped
                // through that box's Transform into model coordinates.
                var boundingBox = solid.GetBoundingBox();

                var minMaxTransformed = boundingBox.Transform.OfPoint(boundingBox.Min);
                var maxMinTransformed = boundingBox.Transform.OfPoint(boundingBox.Max);
                var boundingBoxXYZ = new BoundingBoxXYZ()
                {
                    Min = minMaxTransformed,
                    Max = maxMinTransformed,
                    Transform = Transform.Identity,
                };
                return boundingBoxXYZ;
            }
            else if (geometry is Curve)
            {
                // Curves and polylines are bounded by their sampled points, so a curved segment is
                // bounded by its tessellation points.
                return HMRevitAlgorithm.GetPtsBoundingBox((geometry as Curve).Tessellate() as List<XYZ>);
            }
            else if (geometry is PolyLine)
            {
                return HMRevitAlgorithm.GetPtsBoundingBox((geometry as PolyLine).GetCoordinates() as List<XYZ>);
            }
            else if (geometry is Mesh)
            {
                var mesh = geometry as Mesh;
                return HMRevitAlgorithm.GetPtsBoundingBox(mesh.Vertices as List<XYZ>);
            }
            // Any other kind, such as a point or a geometry instance, yields null, and
            // GetBoundingBox_ByGeometry skips it.
            return null;
        }

        /// <summary>
        /// 获取族实例在主体空间中的转换后的几何
        /// </summary>
        /// <param name="familyInstance"></param>
        /// <param name="solidTrans">额外变换选项</param>
        /// <returns></returns>
        public static List<GeometryObject> GetOrginalTransformedGeometry(FamilyInstance familyInstance, Transform solidTrans = null)
        {
            List<GeometryObject> geometries = new List<GeometryObject>();
            if (familyInstance != null)
            {
                // Uses a fresh Options with no view, at fine detail.
                var geomOption = new Options();
                geomOption.DetailLevel = ViewDetailLevel.Fine;
                GeometryElement geom = familyInstance.GetOriginalGeometry(geomOption);
                // GetTotalTransform maps family coordinates into the model.
                Transform tf = familyInstance.GetTotalTransform();
                if (solidTrans != null)
                {
                    // tf.Multiply(solidTrans) applies solidTrans first, in family coordinates, and
                    // the instance transform after it. Example: a 1-unit shift along X in family
                    // space becomes a shift of 1 along model Y for an instance rotated 90° about
                    // Z.
                    tf = tf.Multiply(solidTrans);
                }
                var newGeom = geom.GetTransformed(tf);
                foreach (var item in newGeom)
                {
                    // Keeps every non-solid object, and only those solids that have faces.
                    if (item is Solid == false || (item is Solid && (item as Solid).Faces.IsEmpty == false))
                    {
                        geometries.Add(item);
                    }
                }
            }
            // A null instance gives an empty list rather than null.
            return geometries;
        }

        /// <summary>
        /// 获取族实例在主体空间中的转换后的几何
        /// </summary>
        /// <param name="familyInstance">族实例</param>
        /// <param name="solidTrans">额外变换选项</param>
        /// <returns></returns>
        public static List<Solid> GetOrginalTransformedSolid(FamilyInstance familyInstance, Transform solidTrans = null)
        {
            // Returns an empty list when the instance is null or has no solid.
            List<Solid> solids = new List<Solid>();
            if (familyInstance != null)
            {
                var transformedGeom = HMRevitAlgorithm.GetOrginalTransformedGeometry(familyInstance, solidTrans);
                foreach (var item in transformedGeom)
                {
                    if (item is Solid)
                    {
                        solids.Add(item as Solid);
                    }
                }
            }
            return solids;
        }

        /// <summary>
        /// 依据点列表获取点列表的包围盒
        /// </summary>
        /// <param name="allPts"></param>
        /// <returns></returns>
        public static BoundingBoxXYZ GetPtsBoundingBox(List<XYZ> allPts)
        {
            // An empty list leaves the sentinels in place, producing an inverted box with Min
            // (1e9,1e9,1e9) and Max (-1e9,-1e9,-1e9).
            double minx = 1e9;
            double maxx = -1e9;
            double miny = 1e9;
            double maxy = -1e9;
            double minz = 1e9;
            double maxz = -1e9;
            // Example: the points (1,5,0) and (3,2,4) produce Min (1,2,0) and Max (3,5,4).
            foreach (var item in allPts)
            {
                minx = Math.Min(minx, item.X);
                miny = Math.Min(miny, item.Y);
                minz = Math.Min(minz, item.Z);
                maxx = Math.Max(maxx, item.X);
                maxy = Math.Max(maxy, item.Y);
                maxz = Math.Max(maxz, item.Z);
            }
            var boundingBoxXYZ = new BoundingBoxXYZ()
            {
                Min = new XYZ(minx, miny, minz),
                Max = new XYZ(maxx, maxy, maxz),
                Transform = Transform.Identity,
            };
            return boundingBoxXYZ;
        }

        /// <summary>
        /// 判断两个元素的包围盒轮廓是否相交
        /// </summary>
        /// <param name="document"></param>
        /// <param name="ele1"></param>
        /// <param name="ele2"></param>
        /// <param name="dZVal">z轴方向放大量</param>
        /// <returns></returns>
        public static bool IsTwoElementOutLineIntersect(Document document, Element ele1, Element ele2, double dZVal = 0.0)
        {
            // These boxes depend on the active view, and an element not shown there falls back to
            // its model box.
            var bimBox1 = ele1.get_BoundingBox(document.ActiveView) ?? ele1.get_BoundingBox(null);
            var bimBox2 = ele2.get_BoundingBox(document.ActiveView) ?? ele2.get_BoundingBox(null);

            //取出外轮廓线
            XYZ outMin = new XYZ(bimBox1.Min.X, bimBox1.Min.Y, bimBox1.Min.Z - dZVal);
            // dZVal extends both boxes downward and upward, in Z only. Example: box1 at Z 0..10
            // and box2 at Z 10.5..20 do not overlap, but with dZVal 0.5 they become -0.5..10.5 and
            // 10..20.5 and do.
            XYZ outMax = new XYZ(bimBox1.Max.X, bimBox1.Max.Y, bimBox1.Max.Z + dZVal);

            //取出内轮廓线
            XYZ inMin = new XYZ(bimBox2.Min.X, bimBox2.Min.Y, bimBox2.Min.Z - dZVal);
            XYZ inMax = new XYZ(bimBox2.Max.X, bimBox2.Max.Y, bimBox2.Max.Z + dZVal);

            //获取轮廓矩形
            var outLine = new Outline(outMin, outMax);
            // Only Min and Max are used, so both boxes are treated as axis-aligned in model
            // coordinates regardless of their Transform.
            var inLine = new Outline(inMin, inMax);

            return outLine.Intersects(inLine, 0.001);
        }
        /// <summary>
        /// 判断某构件和某些构件是否相交
        /// </summary>
        /// <param name="document"></param>
        /// <param name="ele1"></param>
        /// <param name="eles"></param>
        /// <param name="dZVal"></param>
        /// <returns></returns>
        public static bool IsTwoElementOutLineIntersect(Document document, Element ele1, List<Element> eles, double dZVal = 0.0)
        {
            // Returns true at the first overlapping element; an empty list gives false.
            foreach (var item in eles)
            {
                if (IsTwoElementOutLineIntersect(document, ele1, item, dZVal))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 判断两个元素的形体是否相交
        /// </summary>
        /// <param name="document"></param>
        /// <param name="ele1"></param>
        /// <param name="ele2"></param>
        /// <returns></returns>
        public static bool IsTwoElementSolidIntersect(Document document, Element ele1, Element ele2)
        {
            try
            {
                //拿到空间用形体列表
                List<Solid> solids1 = HMRevitAlgorithm.GetElementSolids(ele1);
                List<Solid> solids2 = HMRevitAlgorithm.GetElementSolids(ele2);
                // If either element's geometry could not be read, the null list makes the loop
                // throw, and the catch turns that into false, as it does for Boolean failures.
                return IsTwoSolidIntersect(solids1, solids2);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 判断两个实体列表是否相交
        /// </summary>
        /// <param name="solids1"></param>
        /// <param name="solids2"></param>
        /// <returns></returns>
        public static bool IsTwoSolidIntersect(List<Solid> solids1, List<Solid> solids2)
        {
            foreach (var solid1 in solids1)
            {
                foreach (var solid2 in solids2)
                {
                    // Stops at the first intersecting pair; an empty list on either side gives
                    // false.
                    if (HMRevitAlgorithm.IsTwoSolidIntersect(solid1, solid2))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 判断两个型体是否相交
        /// 20170905增加dSurfaceAreaTol参数手动指定相交的面积
        /// </summary>
        /// <param name="solid1"></param>
        /// <param name="solid2"></param>
        /// <returns></returns>
        public static bool IsTwoSolidIntersect(Solid solid1, Solid solid2, double dSurfaceAreaTol = 0.001)
        {
            Solid solid = null;
            // Exceptions from the Boolean operation are not caught here; only the element-level
            // overload catches them.
            solid = BooleanOperationsUtils.ExecuteBooleanOperation(solid1, solid2, BooleanOperationsType.Intersect);
            // A hit requires more than two edges, more than two faces and a surface area above
            // dSurfaceAreaTol. A null or degenerate result, such as from solids that only touch,
            // therefore counts as no intersection.
            if (solid != null && solid.Edges.Size > 2 && solid.Faces.Size > 2 && solid.SurfaceArea > dSurfaceAreaTol)
            {
                return true;
            }
            return false;
        }
    }
}
