/*
 * Static helpers that read geometry from Revit elements and solids, answer questions about it, and
 * convert it into the toolkit's HyPoint3D, HyLineSeg3D, HyLoop and HyPlanarFace types. GetLocation
 * is the shared entry point for element placement. It returns the element's LocationCurve or
 * LocationPoint and falls back to the analytical model, and it may hand back only a curve through
 * its ref argument, so several length, shape and section methods test both outputs. Section work
 * runs GetLineElementSectionFace, which converts the whole solid with CommonSolidConvert and cuts
 * it with a plane normal to the location curve; IsRectangular and IsCircle then classify the first
 * outer loop. Intersection tests combine bounding-box overlap with Solid.IntersectWithCurve on
 * edges, while the opening, delete and join helpers change the document and so must run inside an
 * open Revit transaction. The class holds no state, and lengths stay in Revit's internal feet
 * unless a method converts them explicitly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;
using Coordinate = NetTopologySuite.Geometries.Coordinate;
using CoordinateZ = NetTopologySuite.Geometries.CoordinateZ;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using NetTopologySuite.Algorithm;
using NetTopologySuite.GeometriesGraph;
using NetTopologySuite.GeometriesGraph.Index;
using Polygon = Sollanix.QUAMEVIK.ToolKit.Utils.Geometry.Polygon;
using Edge = Autodesk.Revit.DB.Edge;
using Location = Autodesk.Revit.DB.Location;
using NtsEdge = NetTopologySuite.GeometriesGraph.Edge;
using System.Runtime.CompilerServices;

namespace Sollanix.QUAMEVIK.ToolKit.Revit
{
    /// <summary>
    /// Revit构件的相关处理方法
    /// </summary>
    public static class ElementCommonFunc
    {
        /// <summary>
        /// 计算给定线段与给定构件的相交线段
        /// </summary>
        /// <param name="curvePoints">线段点集合，最少两个点，最大三个点</param>
        /// <param name="solid">与线段相交的构件几何体</param>
        /// <returns>返回相交线段集合</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<HyCurve3D> BreakWithSolid(List<HyPoint3D> curvePoints, Autodesk.Revit.DB.Solid solid)
        {
            // Two points describe a straight segment and three describe an arc through the middle
            // point. Any other count, or a missing solid, yields null rather than an empty list,
            // so a caller can tell bad input apart from a curve that simply misses the solid.
            if (solid == null || curvePoints == null || curvePoints.Count < 2 || curvePoints.Count > 3)
            {
                return null;
            }

            var hyCurves = new List<HyCurve3D>();
            var sciOption = new SolidCurveIntersectionOptions();
            var startPoint = new XYZ(curvePoints[0].X, curvePoints[0].Y, curvePoints[0].Z);
            // The end point is always the last entry, so with three points index 2 is the arc end
            // and index 1 only sets how the arc bends.
            var endPoint = new XYZ(curvePoints[curvePoints.Count - 1].X, curvePoints[curvePoints.Count - 1].Y,
                curvePoints[curvePoints.Count - 1].Z);

            SolidCurveIntersection sci = null;

            // 如果是直线
            if (curvePoints.Count == 2)
            {
                // Line.CreateBound throws when the two points are closer than Revit's short-curve
                // tolerance, and IntersectWithCurve can throw on awkward geometry. Either way the
                // exception is dropped, sci stays null and the method returns an empty list.
                try
                {
                    var line = Line.CreateBound(startPoint, endPoint);
                    sci = solid.IntersectWithCurve(line, sciOption);
                }
                catch (Exception)
                {
                }
            }
            else if (curvePoints.Count == 3)
            {
                try
                {
                    var midPoint = new XYZ(curvePoints[1].X, curvePoints[1].Y, curvePoints[1].Z);
                    // Arc.Create takes both ends first and a point on the arc last. Three
                    // collinear or coincident points make it throw, which again leaves sci null.
                    var arc = Arc.Create(startPoint, endPoint, midPoint);
                    sci = solid.IntersectWithCurve(arc, sciOption);
                }
                catch (Exception)
                {
                }
            }

            // Each returned segment is one stretch of the curve lying in the solid, so a curve
            // that crosses the solid twice gives two segments.
            if (sci != null)
            {
                // 求线段与磨具几何体相交线最大区域范围
                for (var i = 0; i < sci.SegmentCount; i++)
                {
                    var dbCurve = sci.GetCurveSegment(i);
                    if (dbCurve == null)
                    {
                        continue;
                    }

                    var hyCurve = new HyCurve3D();
                    // Only the first and last tessellation points take part in merging; the
                    // interior points matter only when the segment is stored as a new polyline.
                    var tessellate = dbCurve.Tessellate();
                    var startPt = tessellate[0];
                    var endPt = tessellate[tessellate.Count - 1];
                    var hyStartPt = new HyPoint3D(startPt.X, startPt.Y, startPt.Z);
                    var hyEndPt = new HyPoint3D(endPt.X, endPt.Y, endPt.Z);

                    // A segment whose start or end lies within 0.001 of any point already stored
                    // is merged instead of stored: that stored point is removed and the segment's
                    // other end is appended. For example, with a stored polyline [A, B, C] and a
                    // new segment running from a point within 0.001 of C to D, C is removed and D
                    // added, giving [A, B, D]; the new segment's interior points are not copied.
                    var existNear = false;
                    for (var count = 0; count < hyCurves.Count; count++)
                    {
                        for (var subIndex = 0; subIndex < hyCurves[count].Count; subIndex++)
                        {
                            if (MathCalcFunc.CheckIsSamePoint(hyCurves[count][subIndex], hyStartPt, 0.001))
                            {
                                hyCurves[count].Remove(hyCurves[count][subIndex]);
                                hyCurves[count].Add(hyEndPt);
                                existNear = true;
                                continue;
                            }

                            if (MathCalcFunc.CheckIsSamePoint(hyCurves[count][subIndex], hyEndPt, 0.001))
                            {
                                hyCurves[count].Remove(hyCurves[count][subIndex]);
                                hyCurves[count].Add(hyStartPt);
                                existNear = true;
                                continue;
                            }
                        }
                    }


                    // A merged segment is not stored again, so touching pieces extend one polyline
                    // instead of producing overlapping entries.
                    if (existNear)
                    {
                        continue;
                    }

                    // An unconnected segment keeps every tessellation point, so a piece of an arc
                    // stays a polyline that follows the arc.
                    for (var pointIndex = 0; pointIndex < tessellate.Count; pointIndex++)
                    {
                        hyCurve.Add(tessellate[pointIndex].X, tessellate[pointIndex].Y, tessellate[pointIndex].Z);
                    }

                    hyCurves.Add(hyCurve);
                }
            }

            // An empty list means the curve missed the solid or could not be built or intersected.
            return hyCurves;
        }

        /// <summary>
        /// 计算定位点类型构件距离线类型构件之间的最近距离
        /// </summary>
        /// <param name="pointElement">定位点类型构件</param>
        /// <param name="lineElement">定位线类型构件</param>
        /// <returns>如果不满足条件返回0</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double CalcLocationPointToLinePointLength(Element pointElement, Element lineElement)
        {
            // The result stays 0 unless the first element is point-located, the second is
            // curve-located and a perpendicular foot exists, so callers cannot tell a failure from
            // a genuine zero distance.
            var length = 0.0;
            Curve curve = null;
            var perpendicularPoint = new HyPoint3D();
            // Both calls share the curve ref. It is written only by GetLocation's analytical-curve
            // fallback and is not read here.
            var locationPoint = GetLocation(pointElement, ref curve);
            var locationLine = GetLocation(lineElement, ref curve);
            // Argument order matters: swapping the two elements makes both type checks fail, and
            // the method returns 0.
            if (locationPoint != null && locationPoint is LocationPoint && (locationLine != null &&
                                                                            (locationLine is LocationCurve)))
            {
                var xyz = (locationPoint as LocationPoint).Point;
                var pt = new HyPoint3D(xyz.X, xyz.Y, xyz.Z);
                var tempCurve = (locationLine as LocationCurve).Curve;
                var lineFirstPoint = tempCurve.GetEndPoint(0);
                var lineSecPoint = tempCurve.GetEndPoint(1);
                var hyline = new HyPoint3D(lineFirstPoint.X, lineFirstPoint.Y, lineFirstPoint.Z);
                var hyline1 = new HyPoint3D(lineSecPoint.X, lineSecPoint.Y, lineSecPoint.Z);
                // The location curve is reduced to the straight line through its two end points,
                // so an arc is handled as its chord.
                var tgline = MathCalcFunc.MakeLine(hyline, hyline1);
                if (MathCalcFunc.CalcPerpendicularPoint(pt, tgline, ref perpendicularPoint, 1e-08))
                {
                    // The result is the distance from the perpendicular foot to the nearer end of
                    // the line, not the distance from the point to the line. For a line from
                    // (0,0,0) to (10,0,0) and a point at (3,4,0), the foot is (3,0,0), the end
                    // distances are 3 and 7, and 3 feet is kept before conversion.
                    length = MathCalcFunc.Distance(perpendicularPoint, hyline);
                    var length2 = MathCalcFunc.Distance(perpendicularPoint, hyline1);
                    if (length2 < length)
                    {
                        length = length2;
                    }

                    // Revit measures in feet internally; Foot2Meter turns the kept distance into
                    // metres.
                    length *= HyProjectConst.Foot2Meter;
                }
            }

            return length;
        }

        /// <summary>
        /// 计算平面方程
        /// </summary>
        /// <param name="face">平表</param>
        /// <param name="a">输出平面方程系数a</param>
        /// <param name="b">输出平面方程系数b</param>
        /// <param name="c">输出平面方程系数c</param>
        /// <param name="d">输出平面方程系数d</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CalcPlanarFaceFormula(PlanarFace face, ref double a, ref double b,
            ref double c, ref double d)
        {
            // A null face or normal zeroes all four coefficients and returns false, so callers
            // must test the return value before using them.
            if (face == null || face.FaceNormal == null)
            {
                a = 0;
                b = 0;
                c = 0;
                d = 0;
                return false;
            }

            // The plane is a·x + b·y + c·z + d = 0, with (a, b, c) the face normal. d comes from
            // any point on the face, here the start of the first edge of the first loop. For
            // normal (0,0,1) and a point at z = 3, d = -3, giving z - 3 = 0.
            var xyz = face.EdgeLoops[0][0].AsCurve().GetEndPoint(0);
            a = face.FaceNormal.X;
            b = face.FaceNormal.Y;
            c = face.FaceNormal.Z;
            d = -(xyz.X * a + xyz.Y * b + xyz.Z * c);
            return true;
        }

        /// <summary>
        /// 检测边界相交性
        /// </summary>
        /// <param name="solidA">构件几何体A</param>
        /// <param name="solidB">构件几何体B</param>
        /// <param name="boundBoxA">构件包围盒信息A</param>
        /// <param name="boundBoxB">构件包围盒信息B</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckFaceIntersectWithSolid(Solid solidA, Solid solidB, BoundingBoxXYZ boundBoxA,
            BoundingBoxXYZ boundBoxB)
        {
            // Only the solids are null-checked; both bounding boxes must be supplied.
            if (solidA == null || solidB == null)
            {
                return false;
            }

            // Min and Max are read without applying the boxes' Transform, so the two boxes must
            // already share one coordinate system for the overlap test to hold.
            var maxA = boundBoxA.Max;
            var minA = boundBoxA.Min;
            var maxB = boundBoxB.Max;
            var minB = boundBoxB.Min;
            // The box filter rejects pairs that are apart in Z or whose X or Y ranges do not
            // overlap. The two Z clauses are the same overlap test written both ways, and touching
            // ranges still count as overlapping. With A spanning Z 0 to 3 and B spanning Z 3 to 6,
            // maxA.Z = 3 ≥ minB.Z = 3 and minA.Z = 0 ≤ 6, so the pair goes on to the exact test.
            if (!((maxA.Z.CompareTo(minB.Z) >= 0 && minA.Z.CompareTo(maxB.Z) <= 0) ||
                  (maxB.Z.CompareTo(minA.Z) >= 0 && minB.Z.CompareTo(maxA.Z) <= 0)) ||
                (Math.Max(minA.X, minB.X).CompareTo(Math.Min(maxA.X, maxB.X)) > 0 ||
                 Math.Max(minA.Y, minB.Y).CompareTo(Math.Min(maxA.Y, maxB.Y)) > 0))
            {
                return false;
            }

            // Only the highest exactly horizontal face of solidB is tested against solidA. If
            // solidB has no horizontal face, the face is null and CheckIntersect returns false.
            var topOrBottomFace = GetTopOrBottomFace(solidB, true);
            return CheckIntersect(solidA, topOrBottomFace);
        }

        /// <summary>
        /// 判断构建几何体是否与某A面相交,重载方法曲面之间的相交性判断
        /// </summary>
        /// <param name="solid"></param>
        /// <param name="face"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckIntersect(Solid solid, Face face)
        {
            if (solid == null || face == null)
            {
                return false;
            }

            var option = new SolidCurveIntersectionOptions();
            // CurveSegmentsInside makes the result hold only the parts of an edge that lie inside
            // the solid, so any count above zero means the face boundary enters it.
            option.ResultType = SolidCurveIntersectionMode.CurveSegmentsInside;
            // Only boundary edges are tested. A face whose outline stays outside the solid while
            // its interior passes through the solid is reported as not intersecting.
            foreach (EdgeArray edgeArray in face.EdgeLoops)
            {
                foreach (Edge edge in edgeArray)
                {
                    Curve curve = edge.AsCurve();
                    if (curve == null)
                    {
                        continue;
                    }

                    SolidCurveIntersection sci;
                    // An edge that Revit cannot intersect is skipped, so one bad edge does not
                    // fail the whole test.
                    try
                    {
                        sci = solid.IntersectWithCurve(curve, option);
                    }
                    catch (Exception)
                    {
                        continue;
                    }

                    if (sci != null && sci.SegmentCount > 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 检测构件几何体与构建几何体是否相交
        /// </summary>
        /// <param name="solidA">构件几何体A</param>
        /// <param name="solidB">构件几何体B</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckIntersect(Solid solidA, Solid solidB)
        {
            if (solidA == null || solidB == null)
            {
                return false;
            }

            // Default options are used here, unlike the face overload, which sets the result type
            // explicitly.
            var option = new SolidCurveIntersectionOptions();
            // Edges of A are tested against B, and then edges of B against A. The second pass
            // catches B lying wholly inside A: all of B's edges fall inside A even though no edge
            // of A reaches B. The first hit returns true.
            foreach (Edge edge in solidA.Edges)
            {
                Curve curve = edge.AsCurve();
                if (curve == null)
                {
                    continue;
                }

                SolidCurveIntersection sci;
                try
                {
                    sci = solidB.IntersectWithCurve(curve, option);
                }
                catch (Exception)
                {
                    continue;
                }

                if (sci != null && sci.SegmentCount > 0)
                {
                    return true;
                }
            }

            foreach (Edge edge in solidB.Edges)
            {
                Curve curve = edge.AsCurve();
                if (curve == null)
                {
                    continue;
                }

                SolidCurveIntersection sci;
                try
                {
                    sci = solidA.IntersectWithCurve(curve, option);
                }
                catch (Exception)
                {
                    continue;
                }

                if (sci != null && sci.SegmentCount > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 判断构建几何体与曲线是否相交
        /// </summary>
        /// <param name="solid">待判断几何体</param>
        /// <param name="curve">曲线</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckIntersect(Solid solid, Curve curve)
        {
            if (solid == null || curve == null)
            {
                return false;
            }

            // A solid volume or curve length at or below 0.0001 (cubic feet or feet) counts as no
            // intersection, so degenerate input never reaches IntersectWithCurve.
            if (solid.Volume <= 0.0001 || curve.Length <= 0.0001)
            {
                return false;
            }

            var option = new SolidCurveIntersectionOptions();
            SolidCurveIntersection sci;
            try
            {
                sci = solid.IntersectWithCurve(curve, option);
            }
            catch (Exception)
            {
                // Any failure inside IntersectWithCurve is reported as no intersection rather than
                // propagated.
                return false;
            }

            if (sci != null && sci.SegmentCount > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 检测包围盒体的相交性
        /// </summary>
        /// <param name="boundBoxA">构件A外接包围盒</param>
        /// <param name="boundBoxB">构件B外接包围盒</param>
        /// /// <param name="ep">精度</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckIntersect(BoundingBoxXYZ boundBoxA, BoundingBoxXYZ boundBoxB, double ep = 0.1)
        {
            // Both boxes must be non-null. Their Transform is not applied, so they must share one
            // coordinate system.
            var maxA = boundBoxA.Max;
            var minA = boundBoxA.Min;
            var maxB = boundBoxB.Max;
            var minB = boundBoxB.Min;
            // This is the same overlap test as in CheckFaceIntersectWithSolid, but each comparison
            // goes through MathCalcFunc.CompareValue with tolerance ep (0.1 by default) instead of
            // exact CompareTo. Both Z clauses and both plan clauses must pass for true.
            if (!((MathCalcFunc.CompareValue(maxA.Z, minB.Z, ep) >= 0 && MathCalcFunc.CompareValue(minA.Z, maxB.Z, ep) <= 0) ||
                  (MathCalcFunc.CompareValue(maxB.Z, minA.Z, ep) >= 0 && MathCalcFunc.CompareValue(minB.Z, maxA.Z, ep) <= 0)) ||
                (MathCalcFunc.CompareValue(Math.Max(minA.X, minB.X),Math.Min(maxA.X, maxB.X), ep) > 0 ||
                 MathCalcFunc.CompareValue(Math.Max(minA.Y, minB.Y), Math.Min(maxA.Y, maxB.Y), ep) > 0))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 检测是否悬梁
        /// </summary>
        /// <param name="element">构件元素</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckIsCantileveringBeam(Element element)
        {
            // Deleted elements (IsValidObject false) and elements without a category are rejected
            // before the category is read.
            if (element == null || !element.IsValidObject || element.Category == null)
            {
                return false;
            }

            // Only family instances in the structural framing category qualify, and only when
            // their family name contains the text given in the code. Renaming the family changes
            // the answer, and every other element returns false.
            if (element.Category.Id.IntegerValue == (int) BuiltInCategory.OST_StructuralFraming)
            {
                if (element is FamilyInstance faimilyIntance && faimilyIntance.Symbol != null &&
                    faimilyIntance.Symbol.Family != null &&
                    faimilyIntance.Symbol.Family.Name.Contains("悬挑梁"))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 检测面之间的相交性
        /// </summary>
        /// <param name="checkingFace">验证面</param>
        /// <param name="standFace">标准面</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckOnFace(Face checkingFace, Face standFace, double accuracy = 0.001)
        {
            // Faces of different runtime classes, for example a PlanarFace and a CylindricalFace,
            // are never treated as lying on each other.
            if (standFace == null || checkingFace == null || standFace.GetType().Name.Equals(checkingFace.GetType().Name) == false)
            {
                return false;
            }

            foreach (EdgeArray edgeArray in checkingFace.EdgeLoops)
            {
                foreach (Edge edge in edgeArray)
                {
                    // Every tessellation point of every edge of checkingFace is projected onto
                    // standFace and must lie within accuracy of it; a single far point makes the
                    // result false.
                    var ptA = edge.Tessellate();
                    for (int count = 0; count < ptA.Count; count++)
                    {
                        IntersectionResult intersectionResult;
                        try
                        {
                            // Face.Project gives null when the point cannot be projected onto the
                            // face, and that case fails the check below. A point whose projection
                            // throws is skipped instead and so does not fail it.
                            intersectionResult = standFace.Project(ptA[count]);
                        }
                        catch (Exception)
                        {
                            continue;
                        }

                        if (intersectionResult != null)
                        {
                            var distance = intersectionResult.Distance;
                            if (distance.CompareTo(accuracy) <= 0)
                            {
                                continue;
                            }
                        }

                        return false;
                    }
                }
            }

            // A checkingFace with no edges passes trivially.
            return true;
        }

        /// <summary>
        /// 将构件里的三角面转化为面域之后方便构建通用算法
        /// </summary>
        /// <param name="solid">构件几何体</param>
        /// <param name="hyFaces">面域集合</param>
        /// <param name="levelOfDetail">细节等级,默认是0</param>
        /// <param name="closed_ep">闭合容差</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CommonSolidConvert(Solid solid, List<HyPlanarFace> hyFaces, double levelOfDetail = 0.5,
            double closed_ep = 0.001)
        {
            // Results are appended to hyFaces, which is not cleared, so faces from several solids
            // can be gathered into one list.
            if (solid == null || hyFaces == null)
            {
                return;
            }

            foreach (Face face in solid.Faces)
            {
                if (face == null)
                {
                    continue;
                }

                // Planar faces keep their real boundary loops and give one HyPlanarFace each. Any
                // other face is triangulated and gives one HyPlanarFace per triangle, so later
                // section code can treat every face as planar.
                if (face is PlanarFace)
                {
                    Convert2HyPlanarFace(face, hyFaces, closed_ep);
                }
                else
                {
                    Convert2HyPlaFaceTriangulated(face, hyFaces, levelOfDetail, closed_ep);
                }
            }
        }

        /// <summary>
        /// 创建板柱相交的板开窗信息
        /// </summary>
        /// <param name="boardEle">板构件</param>
        /// <param name="pillarEle">柱构件</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Element CreateBoardPillarIntersectedOpening(Element boardEle, Element pillarEle)
        {
            // NewOpening changes the document, so this must run inside an open transaction. A null
            // board, pillar or document returns null.
            var document = boardEle?.Document;
            if (document == null || pillarEle == null)
            {
                return null;
            }

            var result = false;
            // The opening outline comes from the common volume of the two original solids. A
            // failed boolean, or an overlap of 0.001 cubic feet or less, means there is nothing to
            // cut.
            var intersectionSolid = BooleanOperation.Execute(BooleanOperation.GetOriginalSolid(boardEle),
                BooleanOperation.GetOriginalSolid(pillarEle), BoolOper.Intersect, ref result);
            if (result == false || intersectionSolid.Volume <= 0.001)
            {
                return null;
            }

            var curveArray = document.Application.Create.NewCurveArray();
            foreach (var face in intersectionSolid.Faces)
            {
                var planarFace = face as PlanarFace;
                // Only faces whose normal points straight down (Z within 0.001 of -1) are used,
                // that is, the underside of the overlap volume. Non-planar faces yield a null
                // normal and are skipped.
                var faceNormal = planarFace?.FaceNormal?.Normalize();
                if (faceNormal == null || MathCalcFunc.CompareValue(faceNormal.Z, -1, 0.001) != 0)
                {
                    continue;
                }

                foreach (var edgeArray in planarFace.EdgeLoops)
                {
                    var edgeArry = edgeArray as EdgeArray;
                    if (edgeArry == null)
                    {
                        continue;
                    }

                    foreach (var edge in edgeArry)
                    {
                        var curve = (edge as Edge)?.AsCurve();
                        // ExistCurve drops an edge already in the profile in the same direction,
                        // so no curve is appended twice.
                        if (curve != null && (ExistCurve(curveArray, curve) == false))
                        {
                            curveArray.Append(curve);
                        }
                    }
                }

                // The opening is created from the first downward face found, and the method
                // returns at once, so any further downward faces are ignored. The profile holds
                // every loop of that face, inner loops included.
                return document.Create.NewOpening(boardEle, curveArray, true);
            }

            return null;
        }

        /// <summary>
        /// 创建墙柱相关的开洞信息
        /// </summary>
        /// <param name="wallEle">墙构件</param>
        /// <param name="pillarEle">柱构件</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Element CreateWallPillarIntersectedOpening(Element wallEle, Element pillarEle)
        {
            // Only Wall elements are handled; anything else, or a null pillar, returns null.
            var wall = wallEle as Wall;
            var document = wall?.Document;
            if (document == null || pillarEle == null)
            {
                return null;
            }

            var result = false;
            var intersectionSolid = BooleanOperation.Execute(
                BooleanOperation.GetOriginalSolid(wall),
                BooleanOperation.GetOriginalSolid(pillarEle),
                BoolOper.Intersect, ref result);

            // Besides a failed or tiny intersection, an existing rectangular opening on the wall
            // with the same corners stops the method, so running it twice for the same pair adds
            // only one opening.
            if (result == false || intersectionSolid.Volume <= 0.001 || OpeningExistOnWall(wall, intersectionSolid))
            {
                return null;
            }

            // The opening is the rectangle spanned by the intersection's bounding box, with both
            // corners moved into model coordinates by the box Transform. A round pillar therefore
            // gets a rectangular hole that encloses it.
            var bBox = intersectionSolid.GetBoundingBox();
            var trans = bBox.Transform;
            return document.Create.NewOpening(wall, trans.OfPoint(bBox.Min), trans.OfPoint(bBox.Max));
        }

        /// <summary>
        /// 删除构件通过ID
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="elementIntId"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DeleteElementByIntId(Document doc, int elementIntId)
        {
            // Deletion needs an open transaction. A null document does nothing, and the int is
            // wrapped in an ElementId through its integer constructor.
            doc?.Delete(new ElementId(elementIntId));
        }

        /// <summary>
        /// 得到构件元素水平投影外轮廓线集合
        /// </summary>
        /// <param name="solid">构件Solid</param>
        /// <param name="element">构件</param>
        /// <param name="levelOfDetail">细节等级</param>
        /// <param name="ep">点精度</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<HyPoint2D> Get2DOuterLoop(Solid solid, Element element, double levelOfDetail = 0.5,
            double ep = 0.001)
        {
            // c receives only the analytical-model curve that GetLocation writes when the element
            // has no usable location curve.
            Curve c = null;
            var lc = GetLocation(element, ref c) as LocationCurve;
            if (lc != null)
            {
                c = lc.Curve;
            }

            // Without a LocationCurve the element is outlined in plan from the solid's edges, even
            // when the analytical model supplied a curve through c.
            if (lc == null)
            {
                return GetProjectedOuterLoop(solid, ep);
            }

            if (c != null)
            {
                // Curve-located elements use their cross-section at the default section point,
                // which is the midpoint between the first two tessellation points of the axis.
                var section = GetLineElementSectionFace(solid, element, null, levelOfDetail, ep);
                if (section == null)
                {
                    return null;
                }

                var points = new List<HyPoint2D>();
                foreach (var loop in section.LoopList)
                {
                    if (!loop.InnerLoop)
                    {
                        var segs = loop.GetEdgeList();
                        foreach (var seg in segs)
                        {
                            // Each outer loop is flattened by keeping Y and Z of every segment's
                            // first end point and dropping X, which projects it onto the YZ plane.
                            // Points from all outer loops are concatenated into one list.
                            var pt = new HyPoint2D(seg.EndPoint1.Y, seg.EndPoint1.Z);
                            points.Add(pt);
                        }
                    }
                }

                return points;
            }

            return null;
        }

        /// <summary>
        /// 计算体构件底面面积
        /// </summary>
        /// <param name="solid">构件Solid</param>
        /// <param name="element">构件</param>
        /// <param name="accuracy">精度(默认值）=0.001</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetBoardBottomFaceArea(Solid solid, Element element, double accuracy = 0.001)
        {
            var result = 0.0;
            if (solid != null && element != null)
            {
                // The result is the sum of the host object's bottom face areas in square feet.
                // Anything that is not a HostObject, or has no bottom faces, gives 0.
                var facesList = new List<Face>();
                if (GetBoardBottomFaces(solid, element, ref facesList, accuracy))
                {
                    result = facesList.Sum(face => face.Area);
                }
            }

            return result;
        }

        /// <summary>
        /// 获取板底面的几何体集合
        /// </summary>
        /// <param name="solid">构件Solid</param>
        /// <param name="element">构件</param>
        /// <param name="faces">底面集合</param>
        /// <param name="accuracy">精度(默认值）=0.001</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetBoardBottomFaces(Solid solid, Element element, ref List<Face> faces,
            double accuracy = 0.001)
        {
            // HostObjectUtils.GetBottomFaces works on host elements such as floors, roofs and
            // walls, so other elements return false. solid is only null-checked; the faces come
            // from the element's own geometry through references.
            if (!(element is HostObject hostObj))
            {
                return false;
            }

            if (solid == null || element == null || faces == null)
            {
                return false;
            }

            var refArry = HostObjectUtils.GetBottomFaces(hostObj);
            foreach (var reference in refArry)
            {
                // References that resolve to non-planar faces are skipped.
                if (!(hostObj.GetGeometryObjectFromReference(reference) is PlanarFace planarFace))
                {
                    continue;
                }

                faces.Add(planarFace);
            }

            // Faces are appended to the caller's list, and true means the list is non-empty, which
            // also holds when it already held faces before the call.
            return faces.Count > 0;
        }


        /// <summary>
        /// 获取构件的顶面或底面面积
        /// </summary>
        /// <param name="solid">构件Solid</param>
        /// <param name="element">构件</param>
        /// <param name="bottom">true=bottom/false=top</param>
        /// <param name="accuracy">精度(默认值）=0.001</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetBottomOrTopFaceArea(Solid solid, Element element, bool bottom,
            double accuracy = 0.001)
        {
            var result = 0.0;
            if (solid != null && element != null)
            {
                // The area is the plain sum of the matching face areas in square feet, with no
                // projection, and 0 when nothing matches.
                var facesList = new List<Face>();
                if (GetBottomOrTopFaces(solid, element, ref facesList, bottom, accuracy))
                {
                    result = facesList.Sum(face => face.Area);
                }
            }

            return result;
        }

        /// <summary>
        /// 获取构件的顶面或底面几何
        /// </summary>
        /// <param name="solid">构件Solid</param>
        /// <param name="element">构件</param>
        /// <param name="faces">顶面或底面集合</param>
        /// <param name="bottom">true=bottom/false=top</param>
        /// <param name="accuracy">精度(默认值）=0.001</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetBottomOrTopFaces(Solid solid, Element element, ref List<Face> faces, bool bottom,
            double accuracy = 0.001)
        {
            if (solid == null || element == null || faces == null)
            {
                return false;
            }

            foreach (var face in solid.Faces)
            {
                if (face is PlanarFace planarFace)
                {
                    // A planar face is a bottom when its unit normal has Z equal to -1 within
                    // accuracy, and a top when Z equals +1. Sloped and vertical faces are
                    // therefore not included, and non-planar faces are skipped.
                    var directXyz = planarFace.FaceNormal.Normalize();
                    if ((bottom && (MathCalcFunc.CompareValue(directXyz.Z, -1, accuracy) == 0))
                        || (!bottom && (MathCalcFunc.CompareValue(directXyz.Z, 1, accuracy) == 0)))
                    {
                        faces.Add(planarFace);
                    }
                }
            }

            // Matches are appended, and a list that already held faces also returns true.
            return faces.Count > 0;
        }

        /// <summary>
        /// 获取构件的顶面或者底面几何体
        /// </summary>
        /// <param name="solidList">构件Solid</param>
        /// <param name="element">构件</param>
        /// <param name="faces">顶面或底面集合</param>
        /// <param name="bottom">true=bottom/false=top</param>
        /// <param name="accuracy">精度(默认值）=0.001</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetBottomOrTopFaces(List<Solid> solidList, Element element, ref List<Face> faces,
            bool bottom, double accuracy = 0.001)
        {
            if (solidList == null || element == null || faces == null)
            {
                return false;
            }

            foreach (var solid in solidList)
            {
                // Faces from every solid accumulate in one list. The per-solid results are
                // ignored, and the final count decides the return value.
                GetBottomOrTopFaces(solid, element, ref faces, bottom, accuracy);
            }

            return faces.Count > 0;
        }

        /// <summary>
        /// 获取构件顶面或底面的HyPlanarFace
        /// </summary>
        /// <param name="solid">构件Solid</param>
        /// <param name="element">构件</param>
        /// <param name="bottom">true=bottom/false=top</param>
        /// <param name="ep_zero">精度(默认值）=0.001</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HyPlanarFace GetBottomOrTopHyPlanarFace(Solid solid, Element element, bool bottom,
            double ep_zero = 0.001)
        {
            // Top or bottom faces are picked with the default accuracy of 0.001; ep_zero only
            // decides whether a chained loop counts as closed.
            var hyPlanarFace = new HyPlanarFace();
            var faces = new List<Face>();
            if (!GetBottomOrTopFaces(solid, element, ref faces, bottom))
            {
                // No matching face gives null. A face whose loops all fail to close still returns
                // an empty HyPlanarFace, not null.
                return null;
            }

            foreach (var face in faces)
            {
                if (face == null)
                {
                    continue;
                }

                // Every edge loop of every matching face becomes one HyLoop of the same
                // HyPlanarFace, so two separate top faces end up as loops of one face.
                foreach (EdgeArray edgeArray in face.EdgeLoops)
                {
                    var hyLoop = new HyLoop();
                    foreach (Edge edge in edgeArray)
                    {
                        var curve = edge.AsCurve();
                        if (curve == null)
                        {
                            continue;
                        }

                        var tessellate = curve.Tessellate();
                        // Each tessellation step becomes a straight segment, so curved edges turn
                        // into polylines.
                        for (var i = 0; i < tessellate.Count - 1; i++)
                        {
                            var stepStart = tessellate[i];
                            var stepEnd = tessellate[i + 1];
                            var tempSeg = new HyLineSeg3D();
                            tempSeg.EndPoint1.X = stepStart.X;
                            tempSeg.EndPoint1.Y = stepStart.Y;
                            tempSeg.EndPoint1.Z = stepStart.Z;
                            tempSeg.EndPoint2.X = stepEnd.X;
                            tempSeg.EndPoint2.Y = stepEnd.Y;
                            tempSeg.EndPoint2.Z = stepEnd.Z;
                            // Segments are chained with tolerance 1e-06 by trying four placements
                            // in turn: append at the loop's end, prepend at its start, then the
                            // same two with the endpoints swapped. This covers a segment that
                            // continues the chain either way round at either end.
                            if (hyLoop.Add(tempSeg, 1e-06))
                            {
                                continue;
                            }

                            if (hyLoop.InsertFirst(tempSeg, 1e-06))
                            {
                                continue;
                            }

                            tempSeg.ExchangeEndPoint();
                            if (hyLoop.Add(tempSeg, 1e-06))
                            {
                                continue;
                            }

                            hyLoop.InsertFirst(tempSeg, 1e-06);
                        }
                    }

                    // Loops that do not close within ep_zero are dropped, and the face is returned
                    // even if this leaves it without loops.
                    if (hyLoop.Closed(ep_zero))
                    {
                        hyPlanarFace.LoopList.Add(hyLoop);
                    }
                }
            }

            return hyPlanarFace;
        }


        /// <summary>
        /// 将构件的定位线变换为线段信息,如果为圆弧则用起始点和终点连线
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HyLineSeg3D GetLocationToHyLine(Element element)
        {
            Curve oriCurve = null;
            // Only a LocationCurve is used; the analytical curve written into oriCurve is ignored.
            // An arc becomes the straight segment between its two ends.
            var locationCurve = GetLocation(element, ref oriCurve) as LocationCurve;
            if (locationCurve != null)
            {
                var curve = locationCurve.Curve;
                var startPt = curve.GetEndPoint(0);
                var endPt = curve.GetEndPoint(1);
                return new HyLineSeg3D(new HyPoint3D(startPt.X, startPt.Y, startPt.Z),
                    new HyPoint3D(endPt.X, endPt.Y, endPt.Z));
            }

            return null;
        }

        /// <summary>
        /// 通过包围盒求体的表面积(局限性为矩形体)
        /// </summary>
        /// <param name="solid"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetBoundingBoxArea(Solid solid)
        {
            // The bounding box is measured in the solid's local frame and its corners are moved by
            // Transform. The result is the surface area of that box, which equals the solid's
            // surface only when the solid is itself a box.
            var boundingBox = solid.GetBoundingBox();
            var maxPoint = boundingBox.Transform.OfPoint(boundingBox.Max);
            var minPoint = boundingBox.Transform.OfPoint(boundingBox.Min);

            // 立方体长*宽=底面积
            var length = maxPoint.Z - minPoint.Z;
            var width = maxPoint.Y - minPoint.Y;
            var area = length * width;

            // 立方体底面积*2+周长(为矩形)*长*2=总共所有表面积之和
            width = maxPoint.X - minPoint.X;
            area = length * width + area;
            length = maxPoint.Y - minPoint.Y;
            area = length * width + area;

            // The total is 2·(Z·Y + Z·X + Y·X), the three pairs of box faces. For a box 2 wide in
            // X, 3 in Y and 4 in Z: 4·3 = 12, plus 4·2 = 8 gives 20, plus 3·2 = 6 gives 26, and
            // doubling gives 52.
            return area * 2;
        }

        /// <summary>
        /// 通过包围盒求得横断面的面积(局限性为矩形横断面面)
        /// </summary>
        /// <param name="solid">几何体solid</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetBoundingBoxProfilesArea(Solid solid)
        {
            var boundingBox = solid.GetBoundingBox();
            var maxPoint = boundingBox.Transform.OfPoint(boundingBox.Max);
            var minPoint = boundingBox.Transform.OfPoint(boundingBox.Min);

            // 立方体长*宽=底面积
            var length = maxPoint.Z - minPoint.Z;
            var width = maxPoint.Y - minPoint.Y;
            var area = length * width;

            // 立方体底面积*2+周长(为矩形)*长*2=总共所有表面积之和
            width = maxPoint.X - minPoint.X;
            area = length * width + area;

            // Only the Z·Y and Z·X pairs are added, so the result covers the four vertical sides
            // of the box and leaves out the top and bottom. For 2 by 3 by 4 (X, Y, Z): 4·3 + 4·2 =
            // 20, doubled to 40.
            return area * 2;
        }

        /// <summary>
        /// 计算构件的构件长度,st构件计算的是其定位线的长度，如果是拉伸体类型这边将它的横断面的长乘于宽
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetElementLength(this Element element)
        {
            var length = 0.0;
            Curve curve = null;
            // Curve-located elements give their location curve length, elements with only an
            // analytical curve give that curve's length, and point-located or unlocated elements
            // give 0. Lengths are in feet.
            var location = GetLocation(element, ref curve);
            if (location != null && location is LocationCurve)
            {
                var locCurve = location as LocationCurve;
                length = locCurve.Curve.Length;
            }
            else if (curve != null)
            {
                length = curve.Length;
            }

            return length;
        }

        /// <summary>
        /// 获取构件成型类型
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ElementShapeType GetElementShapeType(Element element)
        {
            if (element == null)
            {
                // A null element is stOther; every non-null element gets one of the other three
                // values.
                return ElementShapeType.stOther;
            }

            Curve curve = null;
            var location = GetLocation(element, ref curve);
            // An element counts as stLine when it has a location curve, or no location but an
            // analytical curve. Slanted columns are the exception and are stPoint even though they
            // have a curve.
            if ((location == null && curve != null) || (location != null && location is LocationCurve))
            {
                if (element is FamilyInstance familyIns)
                {
                    if (familyIns.IsSlantedColumn)
                    {
                        return ElementShapeType.stPoint;
                    }
                }

                return ElementShapeType.stLine;
            }

            // Point-located elements are stPoint. Everything left, including floors, for which
            // GetLocation returns null, is stArea.
            if (location is LocationPoint)
            {
                return ElementShapeType.stPoint;
            }

            return ElementShapeType.stArea;
        }

        /// <summary>
        /// 通过构件长宽高得到构件包围盒信息
        /// </summary>
        /// <param name="solid">几何体solid</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<CurveLoop> GetElemSolidBoxBottomLoops(Solid solid)
        {
            if (solid == null)
            {
                return null;
            }

            var curveLoops = new List<CurveLoop>();
            var outerLoop = new CurveLoop();
            try
            {
                var boundingBox = solid.GetBoundingBox();
                // A missing box or transform returns null rather than an empty list.
                if (boundingBox == null || boundingBox.Transform == null)
                {
                    return null;
                }

                // Both corners are moved into model coordinates first, so the loop is built from
                // the transformed extremes.
                boundingBox.Max = boundingBox.Transform.OfPoint(boundingBox.Max);
                boundingBox.Min = boundingBox.Transform.OfPoint(boundingBox.Min);
                var minPt = new XYZ(boundingBox.Min.X, boundingBox.Min.Y, boundingBox.Min.Z);
                // The rectangle lies at the minimum Z and runs min → (maxX, minY) → (maxX, maxY) →
                // (minX, maxY) → min. For a box from (0,0) to (2,3) that is (0,0), (2,0), (2,3),
                // (0,3), counter-clockwise when seen from above.
                var pt1 = new XYZ(boundingBox.Max.X, minPt.Y, minPt.Z);
                var pt2 = new XYZ(boundingBox.Max.X, boundingBox.Max.Y, minPt.Z);
                var pt3 = new XYZ(minPt.X, pt2.Y, minPt.Z);
                var line0 = Line.CreateBound(minPt, pt1);
                var line1 = Line.CreateBound(pt1, pt2);
                var line2 = Line.CreateBound(pt2, pt3);
                var line3 = Line.CreateBound(pt3, minPt);
                outerLoop.Append(line0);
                outerLoop.Append(line1);
                outerLoop.Append(line2);
                outerLoop.Append(line3);
            }
            catch (Exception)
            {
                // A box with zero extent in X or Y makes two corners coincide, so Line.CreateBound
                // throws and null is returned.
                return null;
            }

            // On success the list holds exactly one loop.
            curveLoops.Add(outerLoop);
            return curveLoops;
        }

        /// <summary>
        /// 求平表在Z方向投影面积
        /// </summary>
        /// <param name="planarFace"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetFaceProjectedArea(PlanarFace planarFace)
        {
            if (planarFace == null)
            {
                return 0.0;
            }

            var direction = new XYZ(0.0, 0.0, -1);
            // AngleTo returns 0 to π, and the absolute cosine makes upward and downward normals
            // give the same projected area. A face of area 10 tilted 60° from horizontal gives 10
            // × 0.5 = 5, and a vertical face gives 0.
            var angle = direction.AngleTo(planarFace.FaceNormal);
            return planarFace.Area * Math.Abs(Math.Cos(angle));
        }

        /// <summary>
        /// 计算框构件的底面面积
        /// </summary>
        /// <param name="solid">构件Solid</param>
        /// <param name="element">构件</param>
        /// <param name="accuracy">精度(默认值）=0.001</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetGirderBottomFaceArea(Solid solid, Element element, double accuracy = 0.001)
        {
            var vertical = false;
            var resultArea = 0.0;
            if (solid != null && element != null)
            {
                // The element's Location must be a LocationCurve here. The member's direction is
                // the vector between its first two tessellation points, left as (0,0,0) when there
                // is only one point.
                var tessellateList = (element.Location as LocationCurve).Curve.Tessellate();
                var direction = new XYZ();
                if (tessellateList.Count > 1)
                {
                    direction = tessellateList[0] - tessellateList[1];
                }

                // When the Z of that vector compares equal to 1 or -1, the member is taken as
                // vertical and uses its horizontal bottom faces; any other member uses the single
                // most downward side face from GetGirderBottomFaces.
                if (MathCalcFunc.CompareValue(direction.Z, 1, accuracy) == 0 || MathCalcFunc.CompareValue(direction.Z, -1, accuracy) == 0)
                {
                    vertical = true;
                }

                var facesList = new List<Face>();
                if (vertical && GetBottomOrTopFaces(solid, element, ref facesList, true, accuracy))
                {
                    resultArea = facesList.Sum(face => face.Area);
                }
                else if (!vertical && GetGirderBottomFaces(solid, element, direction, ref facesList, accuracy))
                {
                    resultArea = facesList.Sum(face => face.Area);
                }
            }

            return resultArea;
        }

        /// <summary>
        /// 获取构件的底面，为非垂直的框
        /// </summary>
        /// <param name="solid">构件Solid</param>
        /// <param name="element">构件</param>
        /// <param name="locationPoint">定位点</param>
        /// <param name="faces">底面集合</param>
        /// <param name="accuracy">精度(默认值）=0.001</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetGirderBottomFaces(Solid solid, Element element, XYZ locationPoint,
            ref List<Face> faces, double accuracy = 0.001)
        {
            if (solid == null || element == null || faces == null)
            {
                return false;
            }

            var zValue = 0.0;
            PlanarFace bottomFace = null;
            foreach (var face in solid.Faces)
            {
                if (!(face is PlanarFace planarFace))
                {
                    continue;
                }

                var directXyz = planarFace.FaceNormal.Normalize();
                // locationPoint is used as a direction vector. When all three components of its
                // cross product with the face normal vanish within 0.01, the normal is parallel to
                // the member, and that end face is skipped. For direction (1,0,0) and normal
                // (-1,0,0), every product pair is 0 = 0, so the face is passed over.
                if ((MathCalcFunc.CompareValue(locationPoint.X * directXyz.Y,
                        locationPoint.Y * directXyz.X, 0.01) == 0) &&
                    (MathCalcFunc.CompareValue(locationPoint.X * directXyz.Z,
                        locationPoint.Z * directXyz.X, 0.01) == 0) &&
                    (MathCalcFunc.CompareValue(locationPoint.Y * directXyz.Z,
                        locationPoint.Z * directXyz.Y, 0.01) == 0))
                {
                    continue;
                }

                // Among the remaining faces, only those pointing downward (normal Z < 0) are
                // candidates, and the most negative Z wins. zValue starts at 0, so the first
                // downward face is accepted; ties keep the earlier face, and at most one face is
                // added.
                if (directXyz.Z >= 0 || !(directXyz.Z < zValue))
                {
                    continue;
                }

                bottomFace = planarFace;
                zValue = directXyz.Z;
            }

            if (bottomFace != null)
            {
                faces.Add(bottomFace);
            }

            return faces.Count > 0;
        }

        /// <summary>
        /// 获取柱构件的横断面集合
        /// </summary>
        /// <param name="solid"></param>
        /// <param name="element"></param>
        /// <param name="angleAccuracy"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Face> GetLineElementProfiles(this Solid solid, Element element, double angleAccuracy = 0.01)
        {
            var profiles = new List<Face>();
            if (solid != null)
            {
                Curve curve = null;
                var locationCurve = GetLocation(element, ref curve) as LocationCurve;
                // Only a real LocationCurve is used, and any analytical curve in curve is
                // overwritten. Elements without a LocationCurve return an empty list.
                if (locationCurve != null)
                {
                    curve = locationCurve.Curve;
                    var arc = curve as Arc;
                    var line = curve as Line;
                    foreach (Face face in solid.Faces)
                    {
                        // For an arc-located member, every cylindrical face, that is, each curved
                        // side, is taken.
                        if (arc != null)
                        {
                            if (face is CylindricalFace)
                            {
                                profiles.Add(face);
                            }
                        }
                        else if (line != null)
                        {
                            if (!(face is PlanarFace planarFace))
                            {
                                continue;
                            }

                            // For a straight member, a planar face is kept when its normal is at
                            // right angles both to the axis and to Z, within angleAccuracy
                            // radians. For a beam along X this keeps the ±Y sides and drops the
                            // top, bottom and end faces. Location curves of other types give an
                            // empty list.
                            if (MathCalcFunc.CompareValue(planarFace.FaceNormal.AngleTo(line.Direction),
                                    Math.PI / 2, angleAccuracy) == 0 &&
                                MathCalcFunc.CompareValue(planarFace.FaceNormal.AngleTo(XYZ.BasisZ),
                                    Math.PI / 2, angleAccuracy) == 0)
                            {
                                profiles.Add(face);
                            }
                        }
                    }
                }
            }

            return profiles;
        }

        /// <summary>
        /// 获取构件的边缘线，转化为直线线段
        /// </summary>
        /// <param name="solid">构件Solid</param>
        /// <param name="segList">转化后者的边缘线段集合</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetHyLineSeg3D(Solid solid, List<HyLineSeg3D> segList)
        {
            if (solid == null || segList == null)
            {
                return;
            }

            foreach (var edge in solid.Edges)
            {
                // Each edge is tessellated, and consecutive point pairs are appended as straight
                // segments, so curved edges become chains of chords. Results go into the caller's
                // list without clearing it.
                var tessellateList = (edge as Edge)?.Tessellate();
                if (tessellateList == null)
                {
                    continue;
                }

                for (var i = 0; i < tessellateList.Count - 1; i++)
                {
                    var hySeg = new HyLineSeg3D(
                        new HyPoint3D(tessellateList[i].X, tessellateList[i].Y, tessellateList[i].Z),
                        new HyPoint3D(tessellateList[i + 1].X, tessellateList[i + 1].Y,
                            tessellateList[i + 1].Z));
                    segList.Add(hySeg);
                }
            }
        }

        /// <summary>
        /// 获取基本信息,当ComputeReferences为true,获取最初几何,false为当前几何
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Solid> GetInitialSolids(Element element)
        {
            List<Solid> solids = null;
            if (element != null && element.IsValidObject)
            {
                // Family instances first try their original family geometry at fine detail. An
                // empty or null result falls back to the element's current geometry, which is also
                // the only source for other elements. A null or deleted element returns null.
                var option = new Options();
                option.DetailLevel = ViewDetailLevel.Fine;
                if (element is FamilyInstance)
                {
                    var fa = element as FamilyInstance;
                    solids = GetFamilyInstanceInitialGeometrySolids(fa, option);
                    if (solids == null || solids.Count == 0)
                    {
                        solids = GetSystemInstanceGeometrySolids(element);
                    }
                }
                else
                {
                    solids = GetSystemInstanceGeometrySolids(element);
                }
            }

            return solids;
        }

        /// <summary>
        /// 查看构件是否是弧形构件
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetIsArc(Element element)
        {
            // The answer is one of the HyPublicString values, not a bool.
            var result = HyPublicString.False;
            Curve c = null;
            var location = GetLocation(element, ref c);
            if (location is LocationCurve)
            {
                // IsCyclic is true for periodic curves such as arcs and circles, so any
                // arc-located element is reported as curved.
                if ((location as LocationCurve).Curve.IsCyclic)
                {
                    result = HyPublicString.True;
                }
            }
            else if (element is Stairs)
            {
                // Stairs reach this branch only when they have no LocationCurve. Their geometry in
                // the active view is then searched for a CylindricalHelix among the top-level
                // objects.
                var option = new Options
                {
                    ComputeReferences = true,
                    IncludeNonVisibleObjects = true,
                    //统一获取视图详细等级
                    View = element.Document.ActiveView
                };
                if (element.get_Geometry(option).OfType<CylindricalHelix>().Any())
                {
                    result = HyPublicString.True;
                }
            }

            return result;
        }

        /// <summary>
        /// 查看构件是否是垂直构件
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetIsVerticalColumn(Element element)
        {
            // Only a FamilyInstance flagged as a slanted column returns false; every other
            // element, including non-columns and null, returns true.
            if ((element is FamilyInstance familyIns) && familyIns.IsSlantedColumn)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 获取的过直线元素的几何截面所对应的材料单号的值
        /// </summary>
        /// <param name="oriSolid">构件Solid</param>
        /// <param name="element">构件</param>
        /// <param name="sectionPoint">截面定位点</param>
        /// <param name="levelOfDetail">细节等级</param>
        /// <param name="closed_ep">点精度</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetLineElementSectionExpr(Solid oriSolid, Element element, HyPoint3D sectionPoint = null,
            double levelOfDetail = 0.5, double closed_ep = 0.001)
        {
            var resultStr = string.Empty;
            // The section is taken at sectionPoint, or at the midpoint of the axis's first
            // tessellation step when none is given.
            var section = GetLineElementSectionFace(oriSolid, element, sectionPoint, levelOfDetail, closed_ep);
            if (section != null && section.LoopList.Count > 0)
            {
                List<HyPoint3D> hyPoints = null;
                // The first loop not marked as inner is taken as the outline; holes and any
                // further outer loops are ignored.
                foreach (var loop in section.LoopList)
                {
                    if (!loop.InnerLoop)
                    {
                        hyPoints = loop.GetLoopPoints();
                        break;
                    }
                }

                if (hyPoints != null)
                {
                    HyBuiltInUnitType.GetFootToScale(HyDisplayUnitType.MILLIMETERS, out var scale);

                    // A rectangle becomes its width, the HyPublicString.Take separator and its
                    // height, both scaled to millimetres and formatted with StringFormat. A circle
                    // becomes its diameter, and any other shape leaves the string empty.
                    if (IsRectangular(hyPoints, out var width, out var height, closed_ep))
                    {
                        resultStr = ((width * scale).ToString(HyPublicString.StringFormat) + HyPublicString.Take +
                                     (height * scale).ToString(HyPublicString.StringFormat));
                    }
                    else if (IsCircle(hyPoints, out var radius, closed_ep))
                    {
                        resultStr = ((radius * scale * 2).ToString(HyPublicString.StringFormat));
                    }
                }
            }

            return resultStr;
        }

        /// <summary>
        /// 获取直线形构件横断面的 面域集合
        /// </summary>
        /// <param name="oriSolid"></param>
        /// <param name="element"></param>
        /// <param name="sectionPoint"></param>
        /// <param name="levelOfDetail"></param>
        /// <param name="closed_ep"></param>
        /// <param name="ep_point"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HyPlanarFace GetLineElementSectionFace(Solid oriSolid, Element element,
            HyPoint3D sectionPoint = null, double levelOfDetail = 0.5, double closed_ep = 0.001, double ep_point = 0.01)
        {
            Curve c = null;
            // A real location curve is preferred; otherwise c holds the analytical-model curve
            // written by GetLocation. With neither, the method returns null.
            var lc = GetLocation(element, ref c) as LocationCurve;
            if (lc != null)
            {
                c = lc.Curve;
            }

            if (c != null)
            {
                // Only the first two tessellation points set the axis. For an arc, the direction
                // is that of its first chord, and the default section point is the midpoint of
                // that chord, not of the arc. For a straight axis from (0,0,0) to (10,0,0), the
                // plane passes through (5,0,0) with normal (10,0,0).
                var points = c.Tessellate();
                var startPt = new HyPoint3D(points[0].X, points[0].Y, points[0].Z);
                var endPt = new HyPoint3D(points[1].X, points[1].Y, points[1].Z);
                if (sectionPoint == null)
                {
                    sectionPoint = new HyPoint3D((startPt.X + endPt.X) * 0.5, (startPt.Y + endPt.Y) * 0.5,
                        (startPt.Z + endPt.Z) * 0.5);
                }

                var disdir = new Vector3D(endPt.X - startPt.X, endPt.Y - startPt.Y, endPt.Z - startPt.Z);
                var hyPlane = new HyPlane();
                hyPlane.Point.SetCoordinate(sectionPoint.X, sectionPoint.Y, sectionPoint.Z);
                hyPlane.ResetNormal(disdir.X, disdir.Y, disdir.Z);
                var allFaces = new List<HyPlanarFace>();
                // The whole solid is converted to planar faces on every call, with ep_point as the
                // loop-closing tolerance.
                CommonSolidConvert(oriSolid, allFaces, levelOfDetail, ep_point);
                // CalcSectionalLoops intersects the plane with all converted faces and builds the
                // section loops, using closed_ep and ep_point as its tolerances.
                return MathCalcFunc.CalcSectionalLoops(hyPlane, allFaces, closed_ep, ep_point);
            }

            return null;
        }

        /// <summary>
        /// 获取直线形截面轮廓点集合
        /// </summary>
        /// <param name="solid"></param>
        /// <param name="element"></param>
        /// <param name="sectionPoint"></param>
        /// <param name="levelOfDetail"></param>
        /// <param name="ep"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<HyPoint3D> GetLineElementSectionLoop(Solid solid, Element element,
            HyPoint3D sectionPoint = null, double levelOfDetail = 0.5, double ep = 1e-5)
        {
            var pointList = new List<HyPoint3D>();
            var section = GetLineElementSectionFace(solid, element, sectionPoint, levelOfDetail, ep);
            // Points are returned only when the section is a single loop; a hollow or split
            // section gives an empty list. Each point is the first end of one loop segment.
            if (section != null && section.LoopList.Count == 1)
            {
                var hyloop = section.LoopList[0];
                for (var i = 0; i < hyloop.Count; i++)
                {
                    var pt = new HyPoint3D(hyloop[i].EndPoint1);
                    pointList.Add(pt);
                }
            }

            return pointList;
        }

        /// <summary>
        /// 获取的过直线元素的几何截面所对应的材料单号的值
        /// </summary>
        /// <param name="oriSolid">构件Solid</param>
        /// <param name="element">构件</param>
        /// <param name="sectionPoint">截面定位点</param>
        /// <param name="levelOfDetail">细节等级</param>
        /// <param name="closed_ep">点精度</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static QcSectionType GetLineElementSectionType(Solid oriSolid, Element element,
            HyPoint3D sectionPoint = null, double levelOfDetail = 0.5, double closed_ep = 0.001, double ep_point = 0.01)
        {
            // Abnormities is the fallback both for a missing section and for outlines that are
            // neither rectangles nor circles.
            var resultType = QcSectionType.Abnormities;
            var section = GetLineElementSectionFace(oriSolid, element, sectionPoint, levelOfDetail, closed_ep, ep_point);
            if (section != null && section.LoopList.Count > 0)
            {
                List<HyPoint3D> hyPoints = null;
                foreach (var loop in section.LoopList)
                {
                    if (!loop.InnerLoop)
                    {
                        hyPoints = loop.GetLoopPoints();
                        break;
                    }
                }

                if (hyPoints != null)
                {
                    HyBuiltInUnitType.GetFootToScale(HyDisplayUnitType.MILLIMETERS, out var scale);
                    // The rectangle test comes first, and IsCircle needs at least twelve points,
                    // so a four-point outline is never classified as round.
                    if (IsRectangular(hyPoints, out var width, out var height, closed_ep))
                    {
                        resultType = QcSectionType.Rectangle;
                    }
                    else if (IsCircle(hyPoints, out var radius, closed_ep))
                    {
                        resultType = QcSectionType.Round;
                    }
                }
            }

            return resultType;
        }

        /// <summary>
        /// 获取直线构件的截面
        /// </summary>
        /// <param name="elemSolid">构件Solid</param>
        /// <param name="centerCurve">构件定位线</param>
        /// <param name="ep_point">两坐标精度</param>
        /// <param name="ep_zero">向量0度精度</param>
        /// <param name="ep_vector">角度精度</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static QcSectionType GetLineElementSectionType(Solid elemSolid, Curve centerCurve,
            double ep_point = 0.001, double ep_zero = 0.0001, double ep_vector = 0.0001)
        {
            var qcSection = QcSectionType.Abnormities;
            try
            {
                // The section comes from the face cut at the curve's midpoint by
                // GetSectionLoopList; ep_zero and ep_vector control that cut.
                var loopList = GetSectionLoopList(elemSolid, centerCurve, ep_zero, ep_vector);
                if (loopList.Count > 0)
                {
                    var outerLoopList = new List<CurveLoop>();
                    var innerLoopList = new List<List<CurveLoop>>();
                    // Loops are grouped so that the largest comes first as the outer outline; its
                    // holes are not used here.
                    ClassifyLoopList(loopList, outerLoopList, innerLoopList);
                    if (outerLoopList.Count > 0)
                    {
                        var outerLoop = outerLoopList[0];
                        var tmpList = new List<XYZ>();
                        // Concatenating each curve's tessellation repeats every shared corner,
                        // because one curve ends where the next begins.
                        foreach (var curve in outerLoop)
                        {
                            tmpList.AddRange(curve.Tessellate());
                        }

                        XYZ tmpXyz = null;
                        // Walking backwards, whenever a point lies within ep_point of the point
                        // after it, that later point is removed. For [A, B, B', C] with B' at B,
                        // B' is removed and [A, B, C] remains.
                        for (var i = tmpList.Count - 1; i >= 0; i--)
                        {
                            var curXyz = tmpList[i];
                            if (tmpXyz == null)
                            {
                                tmpXyz = curXyz;
                                continue;
                            }

                            if (MathCalcFunc.SameValue(tmpXyz.DistanceTo(curXyz), 0, ep_point))
                            {
                                tmpList.Remove(tmpXyz);
                            }

                            tmpXyz = curXyz;
                        }

                        // The loop's closing point repeats its first, so a first point within
                        // ep_point of the last is dropped; a rectangle then leaves four points.
                        if ((tmpList.Count > 1) &&
                            MathCalcFunc.SameValue(tmpList[0].DistanceTo(tmpList[tmpList.Count - 1]), 0, ep_point))
                        {
                            tmpList.RemoveAt(0);
                        }

                        var hyPointList = new List<HyPoint3D>();
                        foreach (var pt in tmpList)
                        {
                            var hyPoint = new HyPoint3D(pt.X, pt.Y, pt.Z);
                            hyPointList.Add(hyPoint);
                        }

                        // ep_zero also serves as IsRectangular's tolerance for the checks against
                        // the Z and Y axes.
                        if (IsRectangular(hyPointList, out var width, out var height, ep_point, ep_zero))
                        {
                            qcSection = QcSectionType.Rectangle;
                        }
                        else if (IsCircle(hyPointList, out var radius, ep_point))
                        {
                            qcSection = QcSectionType.Round;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // Any exception during the cut or the tests leaves the result at Abnormities.
            return qcSection;
        }

        /// <summary>
        /// 获取直线形截面的纵向分段集合
        /// </summary>
        /// <param name="elemSolid"></param>
        /// <param name="centerCurve"></param>
        /// <param name="ep_zero"></param>
        /// <param name="ep_vector"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<CurveLoop> GetSectionLoopList(Solid elemSolid, Curve centerCurve, double ep_zero = 0.001,
            double ep_vector = 0.0001)
        {
            var profileList = new List<CurveLoop>();
            if (elemSolid != null && centerCurve != null)
            {
                try
                {
                    // Evaluate with normalized = true takes the parameter midpoint of the curve,
                    // which for lines and arcs is also the midpoint of the length.
                    var originXyz = centerCurve.Evaluate(0.5, true);
                    // The cutting plane's normal is the end-to-end direction, so for an arc it
                    // follows the chord, not the tangent at the midpoint.
                    var normalXyz = (centerCurve.GetEndPoint(1) - centerCurve.GetEndPoint(0)).Normalize();
                    var plane = new Plane(normalXyz, originXyz);
                    // CutWithHalfSpace keeps the part of the solid on the side the plane normal
                    // points to, the half from the midpoint towards the curve's end. The new cut
                    // face of that piece therefore faces back along -normalXyz.
                    var sec = BooleanOperationsUtils.CutWithHalfSpace(elemSolid, plane);
                    if (sec != null)
                    {
                        var maxDis = double.MaxValue;
                        PlanarFace outerFace = null;
                        foreach (Face face in sec.Faces)
                        {
                            if (!(face is PlanarFace))
                            {
                                continue;
                            }

                            var pFace = face as PlanarFace;
                            // Only faces facing back along the axis, within ep_vector, can be the
                            // cut face.
                            if (!pFace.FaceNormal.IsAlmostEqualTo(-normalXyz, ep_vector))
                            {
                                continue;
                            }

                            // Of those, the face nearest the midpoint wins, since the cut face
                            // passes through it at a distance of about 0. A face onto which the
                            // midpoint cannot be projected gives null and cannot be chosen.
                            var result = pFace.Project(originXyz);
                            if (result == null || MathCalcFunc.CompareValue(result.Distance, maxDis, ep_zero) >= 0)
                            {
                                continue;
                            }

                            maxDis = result.Distance;
                            outerFace = pFace;
                        }

                        if (outerFace != null)
                        {
                            // GetEdgesAsCurveLoops gives the outer outline and any holes of the
                            // cut face as separate loops.
                            foreach (var cLoop in outerFace.GetEdgesAsCurveLoops())
                            {
                                profileList.Add(cLoop);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            // An exception, or no suitable face, leaves the list empty, which callers read as no
            // section.
            return profileList;
        }

        /// <summary>
        /// 获取构件的定位类型
        /// </summary>
        /// <param name="element"></param>
        /// <param name="curve"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Location GetLocation(this Element element, ref Curve curve)
        {
            // Floors return null without their location being read, so a floor is always treated
            // as having no placement.
            if (element == null || element is Floor)
            {
                return null;
            }

            LocationCurve locationOfCurve = null;
            LocationPoint locationOfPoint = null;

            // Both branches read Location the same way: a LocationCurve is taken first, and a
            // LocationPoint only when the location is not a curve.
            if (element is FamilyInstance)
            {
                var faInstance = element as FamilyInstance;
                locationOfCurve = faInstance.Location as LocationCurve;
                if (locationOfCurve == null)
                {
                    locationOfPoint = faInstance.Location as LocationPoint;
                }
            }
            else
            {
                locationOfCurve = element.Location as LocationCurve;
                if (locationOfCurve == null)
                {
                    locationOfPoint = element.Location as LocationPoint;
                }
            }

            // When there is no curve, or the location curve has a null Curve, the analytical
            // model's location is tried next. This can replace a LocationPoint result with the
            // analytical LocationCurve, because curves take precedence below.
            if (locationOfCurve?.Curve == null)
            {
                var analyticalModel = element.GetAnalyticalModel();
                if (analyticalModel != null)
                {
                    locationOfCurve = analyticalModel.Location as LocationCurve;
                    // 解决基础线元素的定位点也为空的问题
                    if (locationOfCurve?.Curve == null)
                    {
                        // If the analytical model has no usable location curve, its own curve is
                        // cloned into the ref parameter. Callers can then receive a null or point
                        // result together with a curve, which is why several of them also test
                        // curve. On every other path the ref is left untouched.
                        if (analyticalModel.GetCurve() != null)
                        {
                            curve = analyticalModel.GetCurve().Clone();
                        }
                    }
                }
            }


            // A LocationCurve is returned even when its Curve is null, if neither the element nor
            // the analytical model supplied one.
            if (locationOfCurve != null)
            {
                return locationOfCurve;
            }

            if (locationOfPoint != null)
            {
                return locationOfPoint;
            }

            return null;
        }

        /// <summary>
        /// 拿到构件三角面的法向量是指定值的面
        /// </summary>
        /// <param name="solid"></param>
        /// <param name="normalXyz"></param>
        /// <param name="faces"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetPlanarFacesByNormal(Solid solid, XYZ normalXyz, List<PlanarFace> faces)
        {
            if (solid == null || faces == null || normalXyz == null)
            {
                return false;
            }

            foreach (var face in solid.Faces)
            {
                if (face is PlanarFace planarFace)
                {
                    // IsAlmostEqualTo with Revit's default tolerance compares both direction and
                    // sense, so (0,0,-1) picks only faces facing straight down. Matches are
                    // appended to the caller's list.
                    if (planarFace.FaceNormal.IsAlmostEqualTo(normalXyz))
                    {
                        faces.Add(planarFace);
                    }
                }
            }

            return faces.Count > 0;
        }

        /// <summary>
        /// 通过polayline求体在平面XY的投影面积
        /// </summary>
        /// <param name="solid">构件Solid</param>
        /// <param name="eplison">距离小于该误差则认为是同一点</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetProjectedAreaByPolygon(Solid solid, double eplison = 0.001)
        {
            // The area is computed from the plan outline returned by GetProjectedOuterLoop; a null
            // solid gives 0.
            return solid == null
                ? 0.0
                : MathCalcFunc.GetPolygonArea(GetProjectedOuterLoop(solid, eplison), false);
        }

        /// <summary>
        /// 通过polayline求体在平面XY的投影面积
        /// </summary>
        /// <param name="element">构件</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetProjectedAreaByPolygon(Element element)
        {
            var area = 0.0;
            if (element == null)
            {
                return 0.0;
            }

            // Each solid's plan area is added separately, so solids stacked over each other count
            // once each: two stacked solids with 1-square-foot footprints give 2, not 1.
            var solids = BooleanOperation.GetOriginalSolids(element);
            if (solids != null)
            {
                foreach (var solid in solids)
                {
                    area += GetProjectedAreaByPolygon(solid);
                }
            }

            return area;
        }

        /// <summary>
        /// 得到构件在XY平面投影的外轮廓点集
        /// </summary>
        /// <param name="solid">构件Solid</param>
        /// <param name="eplison">距离小于该误差则认为是同一点</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<HyPoint2D> GetProjectedOuterLoop(Solid solid, double eplison = 0.001)
        {
            if (solid == null)
            {
                return null;
            }

            var segs = new List<HyLineSeg2D>();
            foreach (var edge in solid.Edges)
            {
                // Edges are tessellated and flattened to XY by dropping Z. Steps whose ends
                // coincide in plan within eplison, such as the step of a vertical edge from
                // (0,0,0) to (0,0,3), have no plan length and are skipped.
                var points = (edge as Edge)?.Tessellate();
                for (var i = 0; i < points.Count - 1; i++)
                {
                    var stepStart = points[i];
                    var stepEnd = points[i + 1];
                    if (MathCalcFunc.CheckIsSamePoint(stepStart.X, stepStart.Y, stepEnd.X, stepEnd.Y, eplison))
                    {
                        continue;
                    }

                    var seg = new HyLineSeg2D();
                    seg.EndPoint1.X = stepStart.X;
                    seg.EndPoint1.Y = stepStart.Y;
                    seg.EndPoint2.X = stepEnd.X;
                    seg.EndPoint2.Y = stepEnd.Y;
                    segs.Add(seg);
                }
            }

            // MathCalcFunc.GetMaxOuterLoop assembles the plan segments into the returned outline,
            // using fixed tolerances that eplison does not change.
            return MathCalcFunc.GetMaxOuterLoop(segs, 1e-05, 0.001);
        }

        /// <summary>
        /// 得到构件在XY平面投影的外轮廓点集
        /// </summary> 
        /// <param name="solid">构件Solid</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<HyPoint2D> GetProjectedOuterLoop(Solid solid)
        {
            // Works like the overload above with eplison fixed at 0.001. A call with only a solid
            // binds to this overload, because C# prefers a candidate that needs no default
            // arguments.
            if (solid == null)
            {
                return null;
            }

            var segs = new List<HyLineSeg2D>();
            foreach (var edge in solid.Edges)
            {
                var points = (edge as Edge)?.Tessellate();
                for (var i = 0; i < points.Count - 1; i++)
                {
                    var stepStart = points[i];
                    var stepEnd = points[i + 1];
                    if (MathCalcFunc.CheckIsSamePoint(stepStart.X, stepStart.Y, stepEnd.X, stepEnd.Y, 0.001))
                    {
                        continue;
                    }

                    var seg = new HyLineSeg2D();
                    seg.EndPoint1.X = stepStart.X;
                    seg.EndPoint1.Y = stepStart.Y;
                    seg.EndPoint2.X = stepEnd.X;
                    seg.EndPoint2.Y = stepEnd.Y;
                    segs.Add(seg);
                }
            }

            return MathCalcFunc.GetMaxOuterLoop(segs, 1e-05, 0.001);
        }

        /// <summary>
        /// 求得几何体xy平面投影后的的线段集合
        /// </summary>
        /// <param name="solid">几何体</param>
        /// <param name="plane">平面</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<HyLineSeg3D> GetProjectedSegs(Solid solid, HyPlane plane)
        {
            var segs = new List<HyLineSeg3D>();
            if (solid == null || plane == null)
            {
                return segs;
            }

            foreach (var edge in solid.Edges)
            {
                var points = (edge as Edge)?.Tessellate();
                for (var i = 0; i < points.Count - 1; i++)
                {
                    var startPt = new HyPoint3D(points[i].X, points[i].Y, points[i].Z);
                    var endPt = new HyPoint3D(points[i + 1].X, points[i + 1].Y, points[i + 1].Z);
                    var projStart = new HyPoint3D();
                    var projEnd = new HyPoint3D();
                    // Both ends of each tessellation step are projected onto the given HyPlane. If
                    // either projection fails, the step is dropped; an edge perpendicular to the
                    // plane yields a zero-length segment.
                    if (!MathCalcFunc.CalcProjected(startPt, plane, ref projStart, 0.0001) ||
                        !MathCalcFunc.CalcProjected(endPt, plane, ref projEnd, 0.0001))
                    {
                        continue;
                    }

                    var seg = new HyLineSeg3D(projStart, projEnd);
                    segs.Add(seg);
                }
            }

            return segs;
        }

        /// <summary>
        /// 获取板构件等棱柱的横断面面积
        /// </summary>
        /// <param name="oriSolid">构件Solid</param>
        /// <param name="element">构件</param>
        /// <param name="sectionPoint">截断点</param>
        /// <param name="levelOfDetail">细节等级</param>
        /// <param name="ep_zero">长度精度</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetSectionSize(Solid oriSolid, Element element, HyPoint3D sectionPoint = null,
            double levelOfDetail = 0, double ep_zero = 0.001)
        {
            var resultArea = 0.0;
            if (oriSolid == null || element == null)
            {
                return resultArea;
            }

            // scaleSqft starts at 1 and is replaced by the square-metre factor, so areas come out
            // in square metres.
            var scaleSqft = 1.0;
            HyBuiltInUnitType.GetFootToScale(HyDisplayUnitType.SQUARE_METERS, out scaleSqft);
            if (element is Wall wall)
            {
                // Walls return early with their thickness converted by the metre factor, which is
                // a length rather than a section area.
                HyBuiltInUnitType.GetFootToScale(HyDisplayUnitType.METERS, out scaleSqft);
                resultArea = wall.Width * scaleSqft;
                return resultArea;
            }

            var hyPlanarFace = new HyPlanarFace();
            Curve c = null;
            // The first call fills c from a real location curve. The second call repeats the
            // lookup to test the Location type, and it writes c only on its analytical fallback.
            if (GetLocation(element, ref c) is LocationCurve locationCurve)
            {
                // 解决为空情况,诸如拉伸面，体量等类型为空.这里不能获取分析线的值，因为分析线和模型定位线方向是相反的
                c = locationCurve.Curve;
            }

            // 扩展斜梁横断面积为空的问题
            if (GetLocation(element, ref c) is LocationCurve && c != null)
            {
                // levelOfDetail defaults to 0 here, the coarsest triangulation, and ep_zero is
                // passed as the loop-closing tolerance. The section's area is then scaled into
                // square metres.
                hyPlanarFace = GetLineElementSectionFace(oriSolid, element, sectionPoint, levelOfDetail, ep_zero);
                if (hyPlanarFace != null)
                {
                    resultArea = hyPlanarFace.GetArea() * scaleSqft;
                }
            }

            // Elements without a LocationCurve, and failed sections, give 0.
            return resultArea;
        }

        /// <summary>
        /// 获取几何体在Z方向的范围区间
        /// </summary>
        /// <param name="solid"></param>
        /// <param name="MaxZ"></param>
        /// <param name="MinZ"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetSolidZAxisRange(Solid solid, out double MaxZ, out double MinZ)
        {
            MaxZ = 0;
            MinZ = 0;
            if (solid == null)
            {
                return false;
            }

            BoundingBoxXYZ boundingBox = null;
            try
            {
                // A GetBoundingBox failure is reported as false, with both outputs left at 0.
                boundingBox = solid.GetBoundingBox();
            }
            catch
            {
                return false;
            }

            if (boundingBox != null && boundingBox.Transform != null)
            {
                // MaxZ and MinZ are the Z values of the transformed Max and Min corners, in feet.
                MaxZ = boundingBox.Transform.OfPoint(boundingBox.Max).Z;
                MinZ = boundingBox.Transform.OfPoint(boundingBox.Min).Z;
                return true;
            }

            return false;
        }

        /// <summary>
        /// 获取直线集合所在的Z轴范围
        /// </summary>
        /// <param name="curveList"></param>
        /// <param name="maxZ"></param>
        /// <param name="minZ"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetZAxisRagne(this List<Curve> curveList, out double maxZ, out double minZ)
        {
            // With no curves, the outputs keep their seeds, minZ = double.MaxValue and maxZ =
            // double.MinValue, so minZ > maxZ marks empty input. A single curve from (0,0,1) to
            // (0,0,4) gives minZ 1 and maxZ 4.
            minZ = double.MaxValue;
            maxZ = double.MinValue;
            foreach (var curve in curveList)
            {
                foreach (var xyz in curve.Tessellate())
                {
                    minZ = Math.Min(minZ, xyz.Z);
                    maxZ = Math.Max(maxZ, xyz.Z);
                }
            }
        }

        /// <summary>
        /// 获取直线点集所在的Z轴范围
        /// </summary>
        /// <param name="edgeArray">当接值边缘数组</param>
        /// <param name="maxZ">最大范围值</param>
        /// <param name="minZ">最小范围值</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetZAxisRagne(this EdgeArray edgeArray, out double maxZ, out double minZ)
        {
            // Uses the same seeding as the curve overload; each edge is turned into a curve, and
            // all of its tessellation points are scanned.
            minZ = double.MaxValue;
            maxZ = double.MinValue;
            foreach (Edge edge in edgeArray)
            {
                foreach (var xyz in edge.AsCurve().Tessellate())
                {
                    minZ = Math.Min(minZ, xyz.Z);
                    maxZ = Math.Max(maxZ, xyz.Z);
                }
            }
        }

        /// <summary>
        /// 获取构建的顶面或地面,它近似认为是水平的
        /// </summary>
        /// <param name="sSolid">几何体solid</param>
        /// <param name="isTop">1=顶面,0=底面</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Face GetTopOrBottomFace(Solid sSolid, bool isTop)
        {
            Face returnValue = null;

            double topZ = 0;
            double bottomZ = 0;
            var isFirstTime = true;
            if (sSolid != null)
            {
                foreach (Face face in sSolid.Faces)
                {
                    // IsHorizontalFace requires every mesh vertex to have exactly the same Z, so a
                    // face tilted by even a tiny amount is not a candidate.
                    if (IsHorizontalFace(face))
                    {
                        // Because all vertices share one Z, the first vertex stands for the height
                        // of the whole face.
                        var mesh = face.Triangulate();

                        // The face with the largest Z wins for isTop, and the smallest otherwise;
                        // ties keep the earlier face. A null solid, or one without a horizontal
                        // face, gives null. For horizontal faces at Z 0 and 3, isTop returns the
                        // face at 3.
                        if (isTop)
                        {
                            if (isFirstTime)
                            {
                                isFirstTime = false;

                                returnValue = face;
                                topZ = mesh.Vertices[0].Z;
                            }
                            else if (mesh.Vertices[0].Z > topZ)
                            {
                                topZ = mesh.Vertices[0].Z;
                                returnValue = face;
                            }
                        }
                        else
                        {
                            if (isFirstTime)
                            {
                                isFirstTime = false;

                                returnValue = face;
                                bottomZ = mesh.Vertices[0].Z;
                            }
                            else if (mesh.Vertices[0].Z < bottomZ)
                            {
                                bottomZ = mesh.Vertices[0].Z;
                                returnValue = face;
                            }
                        }
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// 计算构件包围在曲面集合的几何体三角片集合
        /// </summary>
        /// <param name="solids">高的曲面的几何体集合</param>
        /// <param name="trianglePoints">计算结果集合</param>
        /// <param name="levelOfDetail">精确等级</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetTriangles(List<Solid> solids, List<Point3D> trianglePoints, double levelOfDetail = 0.0)
        {
            // Only the output list is null-checked. solids itself must not be null, though null
            // entries in it are skipped.
            if (trianglePoints == null)
            {
                return false;
            }

            foreach (var solid in solids)
            {
                if (solid == null)
                {
                    continue;
                }

                foreach (var face in solid.Faces)
                {
                    if (!(face is Face item_face))
                    {
                        continue;
                    }

                    // Revit's Triangulate takes a level of detail from 0 to 1, with 0, the default
                    // here, giving the coarsest mesh.
                    var mesh = item_face.Triangulate(levelOfDetail);
                    if (mesh == null)
                    {
                        continue;
                    }

                    for (var i = 0; i < mesh.NumTriangles; i++)
                    {
                        var it = mesh.get_Triangle(i);
                        if (it == null)
                        {
                            continue;
                        }

                        // Triangles are stored flat as three consecutive points, so the k-th
                        // triangle added occupies the k-th group of three among the new entries.
                        var vertex0 = it.get_Vertex(0);
                        trianglePoints.Add(new Point3D(vertex0.X, vertex0.Y, vertex0.Z));
                        var vertex1 = it.get_Vertex(1);
                        trianglePoints.Add(new Point3D(vertex1.X, vertex1.Y, vertex1.Z));
                        var vertex2 = it.get_Vertex(2);
                        trianglePoints.Add(new Point3D(vertex2.X, vertex2.Y, vertex2.Z));
                    }
                }
            }

            // Returns true whenever the count is a multiple of three, which includes the case
            // where nothing was added.
            return trianglePoints.Count % 3 == 0;
        }

        /// <summary>
        /// 墙类型特殊处理,取构件端点集合
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<HyPoint3D> GetWallCurvePoints(Element element)
        {
            // Elements without a usable LocationCurve, including those that only have an
            // analytical curve, give an empty list.
            var result = new List<HyPoint3D>();
            Curve curve = null;
            LocationCurve locCurve = null;
            var location = GetLocation(element, ref curve);
            if (location != null && location is LocationCurve)
            {
                locCurve = location as LocationCurve;
            }

            if (locCurve != null && locCurve.Curve != null)
            {
                var firstPt = new HyPoint3D();
                var firsPt1 = locCurve.Curve.GetEndPoint(0);
                firstPt.X = firsPt1.X;
                firstPt.Y = firsPt1.Y;
                firstPt.Z = firsPt1.Z;
                result.Add(firstPt);
                // For an arc, the point halfway along it is added between the ends, so the list
                // has three points, the form BreakWithSolid reads as an arc.
                if (locCurve.Curve.IsCyclic)
                {
                    var secondPt = new HyPoint3D();
                    var secondPt1 = locCurve.Curve.Evaluate(0.5, true);
                    secondPt.X = secondPt1.X;
                    secondPt.Y = secondPt1.Y;
                    secondPt.Z = secondPt1.Z;
                    result.Add(secondPt);
                }

                var thirdPt = new HyPoint3D();
                var thirdPt1 = locCurve.Curve.GetEndPoint(1);
                thirdPt.X = thirdPt1.X;
                thirdPt.Y = thirdPt1.Y;
                thirdPt.Z = thirdPt1.Z;
                result.Add(thirdPt);
            }

            return result;
        }

        /// <summary>
        /// 获取墙构件的宽度方向
        /// </summary>
        /// <param name="wallItem"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XYZ GetWallDimensions(Element wallItem)
        {
            // The result packs the sizes into an XYZ as X = length, Y = width, Z = height; it is
            // not a point. Non-walls return null.
            if (!(wallItem is Wall wall))
            {
                return null;
            }

            var document = wall.Document;
            var wallname = wall.Name;
            // The wall's Location must be a LocationCurve; length is the length of that curve in
            // feet.
            var length = (wall.Location as LocationCurve).Curve.Length;
            var levelparameter = wall.get_Parameter(BuiltInParameter.WALL_BASE_CONSTRAINT);

            // 向上取自
            var dBaseLevelId = levelparameter.AsElementId();
            var dBaseLevel = document.GetElement(dBaseLevelId) as Level;
            var dOffsetParameterBase = wall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET);
            // The base height is the base level's elevation plus the base offset.
            var BaseOffset = dBaseLevel.Elevation + dOffsetParameterBase.AsDouble();
            var height = 0.0;
            var topcontrol = wall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE);
            // With a top level, the height is that level's elevation plus the top offset, minus
            // the base height: a base level at 0 with offset 0.5 and a top level at 10 with offset
            // -0.5 give 10 - 0.5 - 0.5 = 9. An unconnected top has no level element and falls back
            // to the unconnected height parameter. If the top-constraint parameter is missing,
            // height stays 0.
            if (topcontrol != null)
            {
                // 向下取至
                var topConstrainIntId = topcontrol.AsElementId();
                var dTopLevel = document.GetElement(topConstrainIntId) as Level;
                if (dTopLevel != null)
                {
                    var dOffsetParameterTop = wall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET);
                    height = dTopLevel.Elevation + dOffsetParameterTop.AsDouble() - BaseOffset;
                }
                // 随楼层而变化，延伸到墙顶
                else
                {
                    height = wall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble();
                }
            }

            var width = wall.Width;
            return new XYZ(length, width, height);
        }

        /// <summary>
        /// 查找墙原始solid侧面集合，本质上处理下原始基础关联构件的开窗问题
        /// </summary>
        /// <param name="OriginalSolid">几何体</param>
        /// <param name="element">构建Element</param>
        /// <param name="sideFaces">墙侧面集合</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetWallOriSolidSideFaces(Solid OriginalSolid, Element element, ref List<PlanarFace> sideFaces)
        {
            if (OriginalSolid == null || sideFaces == null || element == null || !element.IsValidObject)
            {
                return false;
            }

            // 获取墙的轴线
            Curve curve = null;
            // Both ends of the wall's location curve are projected onto every planar face of the
            // solid. A face counts as touched when an end lies within 1e-05 of it.
            if (GetLocation(element, ref curve) is LocationCurve wallCurve)
            {
                var startPt = wallCurve.Curve.GetEndPoint(0);
                var endPt = wallCurve.Curve.GetEndPoint(1);
                foreach (var face in OriginalSolid.Faces)
                {
                    if (!(face is PlanarFace planarFace))
                    {
                        continue;
                    }

                    IntersectionResult result;
                    try
                    {
                        result = planarFace.Project(startPt);
                    }
                    catch (Exception)
                    {
                        continue;
                    }

                    if (result != null)
                    {
                        // A face touched by the start is added once.
                        if (result.Distance.CompareTo(1E-05) <= 0 && sideFaces.Contains(planarFace) == false)
                        {
                            sideFaces.Add(planarFace);
                        }
                    }

                    try
                    {
                        result = planarFace.Project(endPt);
                    }
                    catch (Exception)
                    {
                        // If projecting the end throws, the start result for that face stands.
                        continue;
                    }

                    if (result != null)
                    {
                        // A face touched by the end is added if absent and removed if present. As
                        // a result, a face holding both ends drops out and a face holding exactly
                        // one end remains, and a face already in the caller's list that touches
                        // only the end is removed.
                        if (result.Distance.CompareTo(1E-05) <= 0)
                        {
                            if (sideFaces.Contains(planarFace) == false)
                            {
                                sideFaces.Add(planarFace);
                            }
                            else
                            {
                                sideFaces.Remove(planarFace);
                            }
                        }
                    }
                }
            }

            // Returns true when the list ends up non-empty.
            return sideFaces.Count > 0;
        }

        /// <summary>
        /// 获取面的值是否近似与水平面
        /// </summary>
        /// <param name="face">面</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsHorizontalFace(Face face)
        {
            var returnValue = true; // default is true

            var mesh = face.Triangulate();
            // No tolerance is applied: vertex Z values must match exactly, so rounding noise in
            // the mesh makes a face count as not horizontal.
            var firstVertexZ = mesh.Vertices[0].Z;

            foreach (var vertex in mesh.Vertices)
            {
                if (firstVertexZ != vertex.Z)
                {
                    returnValue = false;
                    break;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// 构件获取定位信息，转化为线段信息
        /// </summary>
        /// <param name="element">构件</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object LocationToSeg(Element element)
        {
            Curve curve = null;
            object seg = null;
            // Only a non-cyclic location curve produces a segment, returned as object. Arcs,
            // circles, point-located elements and failures return null. When the LocationCurve has
            // a null Curve, the analytical curve from GetLocation is used instead.
            Location location = GetLocation(element, ref curve);
            if (location is LocationCurve lc)
            {
                var tmpCurve = lc.Curve;
                if (tmpCurve != null)
                {
                    curve = tmpCurve;
                }

                if (curve != null && !curve.IsCyclic)
                {
                    var pt1 = curve.GetEndPoint(0);
                    var pt2 = curve.GetEndPoint(1);
                    seg = new HyLineSeg3D(new HyPoint3D(pt1.X, pt1.Y, pt1.Z),
                        new HyPoint3D(pt2.X, pt2.Y, pt2.Z));
                }
            }

            return seg;
        }

        /// <summary>
        /// 获取边缘构件的顶面侧边线
        /// </summary>
        /// <param name="elements"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<NtsEdge> GetEdges(Dictionary<Element, Solid> elements)
        {
            var edges = new List<NtsEdge>();
            foreach (var ele in elements)
            {
                var element = ele.Key;
                var solid = ele.Value;
                // Each element's top-face side segments become two-point NTS edges that keep Z,
                // each with a Boundary label.
                var segList = GetTopFaceSideLineSeg3Ds(solid, element);
                foreach (var it in segList)
                {
                    var edge = new NtsEdge(new Coordinate[]
                    {
                        new CoordinateZ(it.EndPoint1.X, it.EndPoint1.Y, it.EndPoint1.Z),
                        new CoordinateZ(it.EndPoint2.X, it.EndPoint2.Y, it.EndPoint2.Z)
                    }, new Label(NetTopologySuite.Geometries.Location.Boundary));
                    edges.Add(edge);
                }
            }

            return edges;
        }

        /// <summary>
        /// 规范化线段，求取所有线段的交点，分割成规范的线段形式
        /// </summary>
        /// <param name="elements"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<HyLineSeg3D> NormalizeLineSeg(Dictionary<Element, Solid> elements)
        {
            // A sweep-line intersector feeding a robust segment intersector finds the crossings
            // between the edges in the XY plane and records each crossing in the intersection
            // lists of the edges involved.
            var sweep = new SimpleMCSweepLineIntersector();
            var segmentIntersector =
                new SegmentIntersector(new RobustLineIntersector(), includeProper: true, recordIsolated: false);
            var edges = GetEdges(elements);
            // With testAllSegments set, no pair of segments is left out of the test.
            sweep.ComputeIntersections(edges, segmentIntersector, testAllSegments: true);

            IList<NtsEdge> splitEdges = new List<NtsEdge>();
            foreach (var edge in edges)
            {
                // AddSplitEdges cuts each edge at its recorded intersection points, so two
                // segments crossing at their midpoints come out as four.
                edge.EdgeIntersectionList.AddSplitEdges(splitEdges);
            }

            var hyList = new List<HyLineSeg3D>();
            foreach (var edge in splitEdges)
            {
                // A split edge may hold more than two coordinates, so every consecutive pair
                // becomes its own segment.
                for (var i = 0; i < edge.Coordinates.Length - 1; i++)
                {
                    var pt1 = edge.Coordinates[i];
                    var pt2 = edge.Coordinates[i + 1];
                    var hy = new HyLineSeg3D(new HyPoint3D(pt1.X, pt1.Y, pt1.Z), new HyPoint3D(pt2.X, pt2.Y, pt2.Z));
                    hyList.Add(hy);
                }
            }

            return hyList;
        }

        /// <summary>
        /// 获取构件顶面侧面边线
        /// </summary>
        /// <param name="solid"></param>
        /// <param name="element"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<HyLineSeg3D> GetTopFaceSideLineSeg3Ds(Solid solid, Element element)
        {
            var segs = new List<HyLineSeg3D>();
            // The top face comes from GetTopOrBottomFace, so the solid needs an exactly horizontal
            // top face.
            foreach (EdgeArray edgeArray in GetTopOrBottomFace(solid, true).EdgeLoops)
            {
                foreach (Edge edge in edgeArray)
                {
                    var points = edge.Tessellate();
                    for (var i = 0; i < points.Count - 1; i++)
                    {
                        var startPt = new HyPoint3D(points[i].X, points[i].Y, points[i].Z);
                        var endPt = new HyPoint3D(points[i + 1].X, points[i + 1].Y, points[i + 1].Z);
                        var dis = 100.0;
                        // The threshold is the element's STRUCTURAL_SECTION_DEPTH parameter in
                        // feet, which replaces the start value of 100.0 and must exist. Only steps
                        // that CompareValue reports as longer than the depth (result 1, tolerance
                        // 0.001) are kept: with a depth of 2, a 10-foot side stays and a 1.5-foot
                        // end edge is dropped.
                        dis = element.get_Parameter(BuiltInParameter.STRUCTURAL_SECTION_DEPTH).AsDouble();
                        if (MathCalcFunc.CompareValue(MathCalcFunc.Distance(startPt, endPt), dis, 0.001) != 1)
                        {
                            continue;
                        }

                        var seg = new HyLineSeg3D(startPt, endPt);
                        segs.Add(seg);
                    }
                }
            }

            return segs;
        }

        /// <summary>
        /// 构件原始几何体拷贝
        /// </summary>
        /// <param name="srcSolid"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Solid SolidClone(Solid srcSolid)
        {
            if (srcSolid == null)
            {
                return null;
            }

            try
            {
                // Any exception from SolidUtils.Clone yields null instead of propagating.
                return SolidUtils.Clone(srcSolid);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 将边缘集合信息变换为连续的曲线信息
        /// </summary>
        /// <param name="edgeArray"></param>
        /// <param name="contiguousCurves"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TransToContiguousCurves(EdgeArray edgeArray, List<Curve> contiguousCurves)
        {
            if (edgeArray == null || contiguousCurves == null)
            {
                return false;
            }

            // The output list is cleared first, so after a failure it holds only the curves
            // chained before the failure.
            contiguousCurves.Clear();
            foreach (Edge edge in edgeArray)
            {
                // Every edge is converted to a curve and cloned before chaining.
                var curve = edge.AsCurve().Clone();
                if (curve == null)
                {
                    break;
                }

                // 前后顺序插入
                if (AddToContiguousCurves(contiguousCurves, curve))
                {
                    continue;
                }

                // 前后反序插入
                var reversedCurve = HyLine.CreateReversed(curve);
                // If the curve joins neither end as given, the reversed curve from
                // HyLine.CreateReversed is tried the same way, and if that also fails, chaining
                // stops. Edges A→B then C→B chain as A→B, B→C.
                if (!AddToContiguousCurves(contiguousCurves, reversedCurve))
                {
                    break;
                }
            }

            // Success means every edge found a place, because the count equals edgeArray.Size only
            // when no edge was skipped or stopped the loop.
            return contiguousCurves.Count == edgeArray.Size;
        }

        /// <summary>
        /// 将轮廓环集合按横断面的内外信息，分类到外环和带孔外框集合中，逻辑是将外环从面积大到小排序，逐个查看内环是否在这个外环中，如果在则是带孔外框，外环和内环形成一组数据
        /// </summary>
        /// <param name="loopList">轮廓环集合</param>
        /// <param name="outerLoopList">分离出来的外围轮廓集合</param>
        /// <param name="innerLoopList">分离出来的内环集合</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClassifyLoopList(this IList<CurveLoop> loopList, List<CurveLoop> outerLoopList,
            List<List<CurveLoop>> innerLoopList)
        {
            var tmpList = new List<CurveLoop>(loopList);
            var convertLoopList = new Dictionary<CurveLoop, HyLoop>();
            var convertPtList = new Dictionary<CurveLoop, HyPoint3D>();
            // Each loop is converted once into a HyLoop with tolerance 0.1 and given a
            // representative point, the average of its tessellation points, for the containment
            // test.
            foreach (var loop in loopList)
            {
                // 求取闭合外框的轮廓线
                convertLoopList.Add(loop, Convert2HyLoop(loop, 0.1));

                // 求取闭合外框上的一点，比较快求内环的包围关系
                var centerPt = CalculateCenter(loop);
                convertPtList.Add(loop, new HyPoint3D(centerPt.X, centerPt.Y, centerPt.Z));
            }

            // Each round takes the largest remaining loop as an outer loop, gives it every
            // remaining loop whose representative point is not outside it, and removes all of them
            // from the pool, so each loop lands in one group. outerLoopList[i] and
            // innerLoopList[i] belong together. With loops of area 100, 4 (inside the first) and
            // 50 (apart), the result is 100 with [4] and 50 with [].
            while (tmpList.Count > 0)
            {
                // 取出面积最大的环
                CurveLoop mxLoop = null;
                var mx = 0.0;
                foreach (var loop in tmpList)
                {
                    var area = GetPolygonArea(loop);
                    // The comparison is strictly greater, so among equal areas the earlier loop
                    // wins.
                    if (area > mx)
                    {
                        mxLoop = loop;
                        mx = area;
                    }
                }

                // 反斥它
                tmpList.Remove(mxLoop);

                // 保存它
                outerLoopList.Add(mxLoop);
                var curveLoopList = new List<CurveLoop>();
                innerLoopList.Add(curveLoopList);
                if (!convertLoopList.TryGetValue(mxLoop, out var hyLoop))
                {
                    continue;
                }

                // 找到包含在其中的所有小环
                for (var i = tmpList.Count - 1; i >= 0; i--)
                {
                    // The loop index runs backwards, so loops can be removed from tmpList without
                    // skipping the next one.
                    var loop = tmpList[i];
                    if (!convertPtList.TryGetValue(loop, out var pt))
                    {
                        continue;
                    }

                    // Any loop not reported as outside, including one whose point lies on the
                    // boundary within 0.01, counts as inside.
                    if (MathCalcFunc.CalcPointLoopPos(pt, hyLoop, 0.01) != PointLoopPosType.ptOutside)
                    {
                        curveLoopList.Add(loop);
                        tmpList.Remove(loop);
                    }
                }
            }
        }

        /// <summary>
        /// 把CurveLoop转换为Polygon (轮廓 + 孔洞)
        /// </summary>
        /// <param name="contourLoop"></param>
        /// <param name="holeList"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Polygon Convert2Polygon(this CurveLoop contourLoop, List<CurveLoop> holeList)
        {
            var polygon = new Polygon();
            // The contour is added with the hole flag false and every hole with true; only X and Y
            // of the tessellated points are kept.
            polygon.AddContour(Convert2VertexList(contourLoop), false);
            foreach (var loop in holeList)
            {
                polygon.AddContour(Convert2VertexList(loop), true);
            }

            return polygon;
        }

        /// <summary>
        /// 线段闭合成面域中的外环
        /// </summary>
        /// <param name="loopCurveList">线段集合</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Polygon Convert2Polygon(this List<Curve> loopCurveList)
        {
            var polygon = new Polygon();
            var itemVertexList = new VertexList();
            var verList = new List<Vertex>();
            foreach (var curve in loopCurveList)
            {
                var pts = curve.Tessellate();
                // Starting at index 1 skips each curve's first point, which repeats the previous
                // curve's last point. For a closed chain, the very first point reappears as the
                // last curve's end, so every corner appears once: four lines of a square give four
                // vertices, with Z dropped.
                for (var i = 1; i < pts.Count; i++)
                {
                    var xyz = pts[i];
                    verList.Add(new Vertex(xyz.X, xyz.Y));
                }
            }

            itemVertexList.NofVertices = verList.Count;
            itemVertexList.Vertex = verList.ToArray();
            polygon.AddContour(itemVertexList,
                false);
            return polygon;
        }

        /// <summary>
        /// 测试用点集合拟合成面域中的外环
        /// </summary>
        /// <param name="loop"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Polygon Convert2Polygon(this List<HyPoint2D> loop)
        {
            var polygon = new Polygon();
            var itemVertexList = new VertexList();
            var verList = new List<Vertex>();
            // Points are copied in order as one outer contour, with no closing point added or
            // removed.
            foreach (var hy in loop)
            {
                verList.Add(new Vertex(hy.X, hy.Y));
            }

            itemVertexList.NofVertices = verList.Count;
            itemVertexList.Vertex = verList.ToArray();
            polygon.AddContour(itemVertexList, false);
            return polygon;
        }

        /// <summary>
        /// 多边形数据结构转化为线段集合的数据结构
        /// </summary>
        /// <param name="polygon"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<HyLineSeg2D> Convert2HySeg2D(Polygon polygon)
        {
            var list = new List<HyLineSeg2D>();
            for (var i = 0; i < polygon.NofContours; i++)
            {
                var vertextList = polygon.Contour[i];
                for (var j = 0; j < vertextList.NofVertices; j++)
                {
                    var hy = new HyLineSeg2D();
                    var ver1 = vertextList.Vertex[j];
                    Vertex ver2;
                    // The last vertex joins back to the first, so a contour with n vertices gives
                    // n segments, for example three for a triangle. Hole contours are converted
                    // the same way and are not marked.
                    if (j == vertextList.NofVertices - 1)
                    {
                        ver2 = vertextList.Vertex[0];
                    }
                    else
                    {
                        ver2 = vertextList.Vertex[j + 1];
                    }

                    hy.EndPoint1.SetCoordinate(ver1.X, ver1.Y);
                    hy.EndPoint2.SetCoordinate(ver2.X, ver2.Y);
                    list.Add(hy);
                }
            }

            return list;
        }

        /// <summary>
        /// 把闭合的轮廓线构成点集
        /// </summary>
        /// <param name="curveLoop">闭合外框的轮廓线集合</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static VertexList Convert2VertexList(CurveLoop curveLoop)
        {
            var itemVertexList = new VertexList();
            var verList = new List<Vertex>();
            foreach (var curve in curveLoop)
            {
                var pts = curve.Tessellate();
                // Follows the same vertex rule as the List<Curve> overload: the first tessellation
                // point of each curve is skipped to avoid repeated corners, and Z is dropped.
                for (var i = 1; i < pts.Count; i++)
                {
                    var xyz = pts[i];
                    verList.Add(new Vertex(xyz.X, xyz.Y));
                }
            }

            itemVertexList.NofVertices = verList.Count;
            itemVertexList.Vertex = verList.ToArray();
            return itemVertexList;
        }

        /// <summary>
        /// 把闭合的轮廓线构成点集
        /// </summary>
        /// <param name="curveLoop">闭合外框的轮廓线集合</param>
        /// <param name="offsetXyz"></param>
        /// <param name="reverse">反向(默认正确)</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CurveArray Convert2CurveArray(CurveLoop curveLoop, XYZ offsetXyz, bool reverse)
        {
            var curveArray = new CurveArray();
            foreach (var curve in curveLoop)
            {
                try
                {
                    // Each curve is rebuilt through HyLine.Clone with the offset and reverse flag.
                    // The first failure clears the array and stops, so callers get either every
                    // curve or none.
                    var curveTemp = HyLine.Clone(curve, offsetXyz, reverse);
                    curveArray.Append(curveTemp);
                }
                catch (Exception)
                {
                    curveArray.Clear();
                    break;
                }
            }

            return curveArray;
        }

        /// <summary>
        /// 将轮廓环集合按横断面的内外信息，分类到外环和带孔外框集合中，逻辑是将外环从面积大到小排序，逐个查看内环是否在这个外环中，如果在则是带孔外框，外环和内环形成一组数据
        /// </summary>
        /// <param name="loopList">轮廓环集合</param>
        /// <param name="outerLoopList">分离出来的外围轮廓集合</param>
        /// <param name="innerLoopList">分离出来的内环集合</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClassifyLoopByPerimeterList(IList<CurveLoop> loopList, List<CurveLoop> outerLoopList,
            List<CurveLoop> innerLoopList)
        {
            var tmpList = new List<CurveLoop>(loopList);
            var convertLoopList = new Dictionary<CurveLoop, XYZ>();

            foreach (var loop in loopList)
            {
                // 求取闭合外框的轮廓线
                convertLoopList.Add(loop, CalculateCenter(loop));
            }
        }

        /// <summary>
        /// 计算多线段集合的中点
        /// </summary>
        /// <param name="loopCurves"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XYZ CalculateCenter(List<Curve> loopCurves)
        {
            var originXyz = XYZ.Zero;
            foreach (var curve in loopCurves)
            {
                // Both ends of every curve are averaged, so in a closed chain each corner is
                // counted twice and the weights stay equal: a unit square of four lines gives
                // (0.5, 0.5, 0). Arcs contribute only their ends.
                originXyz += curve.GetEndPoint(0);
                originXyz += curve.GetEndPoint(1);
            }

            originXyz /= loopCurves.Count * 2;
            return originXyz;
        }

        /// <summary>
        /// 计算轮廓的中心点
        /// </summary>
        /// <param name="loop"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XYZ CalculateCenter(CurveLoop loop)
        {
            var originXyz = XYZ.Zero;
            var ptNum = 0;
            foreach (var curve in loop)
            {
                var tessellate = curve.Tessellate();
                // Each curve adds its tessellation points except the first, so a closed loop
                // counts every point once. The result is the average of those points, not the area
                // centroid, and an arc's many tessellation points pull it towards the arc.
                ptNum += tessellate.Count - 1;
                for (var ptIndex = 1; ptIndex < tessellate.Count; ++ptIndex)
                {
                    originXyz += tessellate[ptIndex];
                }
            }

            originXyz /= ptNum;
            return originXyz;
        }

        /// <summary>
        /// 计算轮廓的包围盒
        /// </summary>
        /// <param name="loop">轮廓环</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HyBox CaculateHyBox(CurveLoop loop)
        {
            var result = new HyBox();
            // After Init, each tessellation point is checked against both bounds on every axis
            // independently, so a single point can set both the maximum and the minimum.
            result.Init();

            foreach (var curve in loop)
            {
                var tessellate = curve.Tessellate();
                foreach (var xyz in tessellate)
                {
                    if (xyz.X > result.MaxX)
                    {
                        result.MaxX = xyz.X;
                    }

                    if (xyz.X < result.MinX)
                    {
                        result.MinX = xyz.X;
                    }

                    if (xyz.Y > result.MaxY)
                    {
                        result.MaxY = xyz.Y;
                    }

                    if (xyz.Y < result.MinY)
                    {
                        result.MinY = xyz.Y;
                    }

                    if (xyz.Z > result.MaxZ)
                    {
                        result.MaxZ = xyz.Z;
                    }

                    if (xyz.Z < result.MinZ)
                    {
                        result.MinZ = xyz.Z;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 求外包多边形
        /// </summary>
        /// <param name="oriCurves">原始的外环信息</param>
        /// <param name="aDis">外扩距离</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Curve> OuterPolygon(List<Curve> oriCurves, double aDis)
        {
            var newCurveList = new List<Curve>();

            // 少于两条不构成面
            if (oriCurves.Count < 2)
            {
                // Fewer than two curves cannot enclose a region and give an empty list.
                return newCurveList;
            }

            // Every output curve lies at the Z of the first curve's start, so the result is flat
            // even when the input is not.
            var basis_z = oriCurves[0].GetEndPoint(0).Z;
            var ptList = new List<HyPoint2D>();
            // The outline is sampled by taking each line's end point and, for an arc, its middle
            // tessellation point and its end point; each curve's start is taken to be the previous
            // curve's end. A curve that is neither a line nor an arc aborts with an empty list.
            for (var i = 0; i < oriCurves.Count; ++i)
            {
                var curve = oriCurves[i];
                if (curve is Line line)
                {
                    var tmpPt = new HyPoint2D(line.GetEndPoint(1).X, line.GetEndPoint(1).Y);
                    ptList.Add(tmpPt);
                }
                else if (curve is Arc)
                {
                    var tessellate = (curve as Arc).Tessellate();
                    var midPoint = tessellate[tessellate.Count / 2];
                    var tmpPt = new HyPoint2D(midPoint.X, midPoint.Y);
                    ptList.Add(tmpPt);
                    var tempPoints = new HyPoint2D(tessellate[tessellate.Count - 1].X,
                        tessellate[tessellate.Count - 1].Y);
                    ptList.Add(tempPoints);
                }
                else
                {
                    return newCurveList;
                }
            }

            // With two or fewer sample points, nothing is offset and the list stays empty.
            if (ptList.Count > 2)
            {
                // Orientation is read from the input points before offsetting. If they are not
                // counter-clockwise, the offset points from MathCalcFunc.OuterPolygon, built with
                // distance aDis, are reversed.
                var isCounterClock = MathCalcFunc.isConterClock(ptList);
                var resultPts = MathCalcFunc.OuterPolygon(ptList, ptList.Count, aDis);
                if (!isCounterClock)
                {
                    resultPts.Reverse();
                }

                var tmpXYZ = XYZ.Zero;
                var nextIndex = 0;
                for (var i = 0; i < oriCurves.Count; i++)
                {
                    if (oriCurves[i] is Line)
                    {
                        var tmp_start = XYZ.Zero;
                        var tmp_end = new XYZ(resultPts[nextIndex].X, resultPts[nextIndex].Y, basis_z);
                        if (nextIndex == 0)
                        {
                            tmp_start = new XYZ(resultPts[resultPts.Count - 1].X, resultPts[resultPts.Count - 1].Y,
                                basis_z);
                        }
                        else
                        {
                            tmp_start = new XYZ(resultPts[nextIndex - 1].X, resultPts[nextIndex - 1].Y, basis_z);
                        }

                        var line = Line.CreateBound(tmp_start, tmp_end);
                        newCurveList.Add(line);
                        nextIndex += 1;
                    }
                    else
                    {
                        var tmp_pt0 = new XYZ(resultPts[nextIndex].X, resultPts[nextIndex].Y, basis_z);
                        var tmp_pt1 = new XYZ(resultPts[nextIndex + 1].X, resultPts[nextIndex + 1].Y, basis_z);
                        XYZ tmp_prev = XYZ.Zero;
                        if (nextIndex == 0)
                        {
                            tmp_prev = new XYZ(resultPts[resultPts.Count - 1].X, resultPts[resultPts.Count - 1].Y,
                                basis_z);
                        }
                        else
                        {
                            tmp_prev = new XYZ(resultPts[nextIndex - 1].X, resultPts[nextIndex - 1].Y, basis_z);
                        }

                        // Arc.Create takes the two ends first and a point on the arc last, so
                        // tmp_pt0 comes third.
                        var arc = Arc.Create(tmp_prev, tmp_pt1, tmp_pt0);
                        newCurveList.Add(arc);
                        nextIndex += 2;
                    }

                    // The walk stops once every offset point has been used.
                    if (nextIndex >= resultPts.Count)
                    {
                        break;
                    }
                }
            }

            return newCurveList;
        }

        /// <summary>
        /// 获取外包环的法向量
        /// </summary>
        /// <param name="boundCurve"></param>
        /// <param name="boundPointList"></param>
        /// <param name="precision"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XYZ GetInteriorNormal(this Curve boundCurve, List<HyPoint2D> boundPointList, double precision = 0.001)
        {
            if (boundPointList == null)
            {
                return XYZ.Zero;
            }

            // The probe is placed 0.1 feet from the middle of the curve.
            var curveDelta = 0.1;
            XYZ curveNormalXyz = null;
            var tmpXyz = XYZ.Zero;
            if (boundCurve is Line)
            {
                var line = boundCurve as Line;
                // For a line, direction × Z is the horizontal perpendicular on its right:
                // direction (1,0,0) gives (0,-1,0), and the probe sits at the line's midpoint
                // shifted by that vector.
                curveNormalXyz = line.Direction.CrossProduct(XYZ.BasisZ).Normalize() * curveDelta;
                tmpXyz = (line.GetEndPoint(0) + line.GetEndPoint(1)) * 0.5 + curveNormalXyz;
            }
            else if (boundCurve is Arc)
            {
                var tessellation = (boundCurve as Arc).Tessellate();
                // For an arc, the chord from the last tessellation point to the first gives the
                // perpendicular, and the probe starts from the middle tessellation point.
                curveNormalXyz = (tessellation[0] - tessellation[tessellation.Count - 1]).CrossProduct(XYZ.BasisZ)
                    .Normalize() * curveDelta;
                tmpXyz = tessellation[tessellation.Count / 2] + curveNormalXyz;
            }
            else
            {
                // Curves other than lines and arcs return null, whereas a null point list returns
                // the zero vector.
                return null;
            }

            // If the probe lands outside the boundary, the vector is flipped, so the unit result
            // points into the region the boundary encloses.
            if (MathCalcFunc.CalcPointLoopPos(new HyPoint2D(tmpXyz.X, tmpXyz.Y), boundPointList, 0.01) == PointLoopPosType.ptOutside)
            {
                curveNormalXyz = -curveNormalXyz;
            }

            return curveNormalXyz.Normalize();
        }

        /// <summary>
        /// 求取直线与线段集合的相交点
        /// </summary>
        /// <param name="line">直接</param>
        /// <param name="curveList">线段集合</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<XYZ> CalcIntersect(Line line, List<Curve> curveList)
        {
            var ptList = new List<XYZ>();
            if (curveList != null)
            {
                foreach (var curve in curveList)
                {
                    try
                    {
                        IntersectionResultArray rltArray = new IntersectionResultArray();
                        // An Overlap result means the curves meet at points, and each point is
                        // added from rltArray; Disjoint is handled the same way. Subset or
                        // Superset means the curve runs along the line, so its two end points are
                        // added instead.
                        SetComparisonResult res = line.Intersect(curve, out rltArray);
                        if (res == SetComparisonResult.Disjoint || res == SetComparisonResult.Overlap)
                        {
                            for (var i = 0; i < rltArray.Size; i++)
                            {
                                var rltItem = rltArray[i];
                                ptList.Add(rltItem.XYZPoint);
                            }
                        }
                        else if (res == SetComparisonResult.Superset || res == SetComparisonResult.Subset)
                        {
                            ptList.Add(curve.GetEndPoint(0));
                            ptList.Add(curve.GetEndPoint(1));
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // A failure on one curve skips that curve. A point where the line meets two curves
            // that share an end is added once for each curve.
            return ptList;
        }


        /// <summary>
        /// 将单条线段加入到轮廓环集合中
        /// </summary>
        /// <param name="contiguousCurves"></param>
        /// <param name="curve"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool AddToContiguousCurves(List<Curve> contiguousCurves, Curve curve)
        {
            // An empty chain takes the curve as it is.
            if (contiguousCurves.Count == 0)
            {
                contiguousCurves.Add(curve);
                return true;
            }

            var firstCurve = contiguousCurves[0];
            // With tolerance 1e-07, the curve is appended when its start meets the chain's end,
            // and prepended when its end meets the chain's start. It is never reversed here.
            if (contiguousCurves[contiguousCurves.Count - 1].GetEndPoint(1).IsAlmostEqualTo(curve.GetEndPoint(0), 1E-07))
            {
                contiguousCurves.Add(curve);
                return true;
            }

            if (firstCurve.GetEndPoint(0).IsAlmostEqualTo(curve.GetEndPoint(1), 1E-07))
            {
                contiguousCurves.Insert(0, curve);
                return true;
            }

            return false;
        }

        /// <summary>
        ///  检查是否是正确的上下面
        /// </summary>
        /// <param name="palFace1">平表1</param>
        /// <param name="palFace2">平表2</param>
        /// <param name="checkUpper">是否是上面</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int CheckIsValidHigherOrLowerFace(PlanarFace palFace1, PlanarFace palFace2, bool checkUpper)
        {
            // Returns -1 when face1 is vertical or a face lacks Z extremes, 0 when both faces lie
            // in the same plane, and 1 when face1 lies at or above face2 (checkUpper) or at or
            // below it, within 0.001. All other cases also give -1.
            var result = -1;
            var a1 = 0.0;
            var b1 = 0.0;
            var c1 = 0.0;
            var d1 = 0.0;
            var a2 = 0.0;
            var b2 = 0.0;
            var c2 = 0.0;
            var d2 = 0.0;
            if (CalcPlanarFaceFormula(palFace1, ref a1, ref b1, ref c1, ref d1))
            {
                // A normal Z within 1e-05 of zero means face1 is vertical and cannot be an upper
                // or lower face.
                if (Math.Abs(c1).CompareTo(1E-05) <= 0)
                {
                    return result;
                }

                // All four plane coefficients within 1e-06 mean the same plane with the same
                // facing; opposite normals differ in sign and do not match.
                if (CalcPlanarFaceFormula(palFace2, ref a2, ref b2, ref c2, ref d2) &&
                    Math.Abs(a1 - a2).CompareTo(1E-06) <= 0 && Math.Abs(b1 - b2).CompareTo(1E-06) <= 0 &&
                    Math.Abs(c1 - c2).CompareTo(1E-06) <= 0 && Math.Abs(d1 - d2).CompareTo(1E-06) <= 0)
                {
                    return 0;
                }

                XYZ palFaceForMax = null;
                XYZ palFaceForMin = null;
                XYZ palFaceForMax2 = null;
                XYZ palFaceForMin2 = null;
                GetFaceZAxisMaxAndMinPoint(palFace1, ref palFaceForMax, ref palFaceForMin);
                GetFaceZAxisMaxAndMinPoint(palFace2, ref palFaceForMax2, ref palFaceForMin2);
                if (palFaceForMax == null || palFaceForMin == null || palFaceForMax2 == null ||
                    palFaceForMin2 == null)
                {
                    return result;
                }

                // Upper requires face1's lowest Z to be at least face2's lowest minus 0.001, and
                // face1's highest Z at least face2's highest minus 0.001. Face1 spanning Z 3 to 4
                // against face2 spanning Z 0 to 1 gives 1.
                if (checkUpper)
                {
                    if (palFaceForMin.Z - palFaceForMin2.Z >= -0.001 && palFaceForMax.Z - palFaceForMax2.Z >= -0.001)
                    {
                        result = 1;
                    }
                }
                else if (palFaceForMin.Z - palFaceForMin2.Z <= 0.001 &&
                         palFaceForMax.Z - palFaceForMax2.Z <= 0.001)
                {
                    // Lower is the mirror case: both of face1's extremes are no more than 0.001
                    // above face2's.
                    result = 1;
                }
            }

            return result;
        }

        /// <summary>
        /// 求取三角化之后的面域集合
        /// </summary>
        /// <param name="face">面</param>
        /// <param name="hyPlanarFaces">面域集合</param>
        /// <param name="levelOfDetail">细节等级</param>
        /// <param name="ep_point"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Convert2HyPlaFaceTriangulated(Face face, List<HyPlanarFace> hyPlanarFaces,
            double levelOfDetail = 0.5, double ep_point = 0.001)
        {
            Mesh mesh = null;
            try
            {
                // If triangulation at the requested detail throws, the coarsest level 0 is tried;
                // if that also fails, nothing is added.
                mesh = face.Triangulate(levelOfDetail);
            }
            catch
            {
                try
                {
                    mesh = face.Triangulate(0);
                }
                catch
                {
                    return;
                }
            }

            if (mesh != null)
            {
                // Every triangle becomes its own HyPlanarFace with one closed three-segment loop
                // pt1 → pt2 → pt3 → pt1, so a curved face of n triangles adds n entries.
                for (var i = 0; i < mesh.NumTriangles; i++)
                {
                    var meshTriangle = mesh.get_Triangle(i);
                    // 转化为构建三角面为HyPlaner面,方便后续面相关方法的实现

                    var pt1 = meshTriangle.get_Vertex(0);
                    var pt2 = meshTriangle.get_Vertex(1);
                    var pt3 = meshTriangle.get_Vertex(2);
                    var subPlanar = new HyPlanarFace();
                    var loop = new HyLoop();

                    var hyLineSg1 = new HyLineSeg3D();
                    hyLineSg1.EndPoint1.X = pt1.X;
                    hyLineSg1.EndPoint1.Y = pt1.Y;
                    hyLineSg1.EndPoint1.Z = pt1.Z;
                    hyLineSg1.EndPoint2.X = pt2.X;
                    hyLineSg1.EndPoint2.Y = pt2.Y;
                    hyLineSg1.EndPoint2.Z = pt2.Z;
                    loop.Add(hyLineSg1, ep_point);

                    var hyLineSg2 = new HyLineSeg3D();
                    hyLineSg2.EndPoint1.X = pt2.X;
                    hyLineSg2.EndPoint1.Y = pt2.Y;
                    hyLineSg2.EndPoint1.Z = pt2.Z;
                    hyLineSg2.EndPoint2.X = pt3.X;
                    hyLineSg2.EndPoint2.Y = pt3.Y;
                    hyLineSg2.EndPoint2.Z = pt3.Z;
                    loop.Add(hyLineSg2, ep_point);

                    var hyLineSg3 = new HyLineSeg3D();
                    hyLineSg3.EndPoint1.X = pt3.X;
                    hyLineSg3.EndPoint1.Y = pt3.Y;
                    hyLineSg3.EndPoint1.Z = pt3.Z;
                    hyLineSg3.EndPoint2.X = pt1.X;
                    hyLineSg3.EndPoint2.Y = pt1.Y;
                    hyLineSg3.EndPoint2.Z = pt1.Z;
                    loop.Add(hyLineSg3, ep_point);

                    // Triangle loops are outer loops; no holes are produced.
                    loop.InnerLoop = false;
                    subPlanar.LoopList.Add(loop);
                    hyPlanarFaces.Add(subPlanar);
                }
            }
        }

        /// <summary>
        /// 求取三角化之后的面域集合
        /// </summary>
        /// <param name="face">面</param>
        /// <param name="hyPlanarFaces">面域集合</param>
        /// <param name="closed_ep">闭合点精度</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Convert2HyPlanarFace(Face face, List<HyPlanarFace> hyPlanarFaces, double closed_ep = 0.0001)
        {
            var hyPlaFace = new HyPlanarFace();
            foreach (EdgeArray edgeArray in face.EdgeLoops)
            {
                var loop = new HyLoop();
                foreach (Edge edge in edgeArray)
                {
                    var curve = edge.AsCurve();
                    if (curve == null)
                    {
                        continue;
                    }

                    // Each edge is reduced to the straight segment between its first and last
                    // tessellation points, so a curved edge becomes its chord: a semicircular edge
                    // becomes its diameter.
                    var points = curve.Tessellate();

                    // 从曲线头部开始取点
                    var startPt = points[0];

                    // 取到最后尾端结尾
                    var endPt = points[points.Count - 1];

                    var tempParterSeg = new HyLineSeg3D();
                    tempParterSeg.EndPoint1.X = startPt.X;
                    tempParterSeg.EndPoint1.Y = startPt.Y;
                    tempParterSeg.EndPoint1.Z = startPt.Z;
                    tempParterSeg.EndPoint2.X = endPt.X;
                    tempParterSeg.EndPoint2.Y = endPt.Y;
                    tempParterSeg.EndPoint2.Z = endPt.Z;

                    // 变化线段的方向，使其可以有序的连续起来，因为原生的不具有连续性,不具有线性关系原始的点具有
                    if (loop.Add(tempParterSeg, 1e-06))
                    {
                        continue;
                    }

                    if (loop.InsertFirst(tempParterSeg, 1e-06))
                    {
                        continue;
                    }

                    tempParterSeg.ExchangeEndPoint();

                    if (loop.Add(tempParterSeg, 1e-06))
                    {
                        continue;
                    }

                    loop.InsertFirst(tempParterSeg, 1e-06);
                }

                // 只有闭合环才是有效的环
                if (loop.Closed(closed_ep))
                {
                    hyPlaFace.LoopList.Add(loop);
                }
            }

            // The face is added even when none of its loops closed, which leaves an empty
            // HyPlanarFace in the list.
            hyPlanarFaces.Add(hyPlaFace);
        }

        /// <summary>
        /// 把轮廓线转化为线段信息
        /// </summary>
        /// <param name="curveLoop"></param>
        /// <param name="ep"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HyLoop Convert2HyLoop(CurveLoop curveLoop, double ep = 0.001)
        {
            var loop = new HyLoop();
            foreach (var curve in curveLoop)
            {
                var points = curve.Tessellate();
                // Every tessellation step becomes a segment added in loop order with tolerance ep,
                // so arcs become polylines.
                for (var i = 0; i < points.Count - 1; i++)
                {
                    var startPt = points[i];
                    var endPt = points[i + 1];
                    var seg = new HyLineSeg3D();
                    seg.EndPoint1.SetCoordinate(startPt.X, startPt.Y, startPt.Z);
                    seg.EndPoint2.SetCoordinate(endPt.X, endPt.Y, endPt.Z);
                    loop.Add(seg, ep);
                }
            }

            return loop;
        }

        /// <summary>
        /// 检测直线集合是否存在
        /// </summary>
        /// <param name="curveArray">直线集合</param>
        /// <param name="curve">待检测直线</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool ExistCurve(CurveArray curveArray, Curve curve)
        {
            if (curveArray == null || curve == null)
            {
                return false;
            }

            var size = curveArray.Size;
            var pts = curve.Tessellate();

            // Curves match when they tessellate to the same number of points and each pair of
            // points agrees under IsAlmostEqualTo in the same order. The same curve in the
            // opposite direction does not match.
            for (var i = size - 1; i >= 0; i--)
            {
                var pts1 = curveArray[i]?.Tessellate();
                if (pts1 == null || pts1.Count != pts.Count)
                {
                    continue;
                }

                var sameFlag = true;
                for (var j = 0; j < pts.Count; j++)
                {
                    if (pts[j].IsAlmostEqualTo(pts1[j]))
                    {
                        continue;
                    }

                    sameFlag = false;
                    break;
                }

                if (sameFlag)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 通过平表的轮廓环求得平面在Z方向的相对最高点最低点
        /// </summary>
        /// <param name="planarFace">平面</param>
        /// <param name="minXyz">底部点</param>
        /// <param name="maxXyz">顶部点</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void GetFaceZAxisMaxAndMinPoint(PlanarFace planarFace, ref XYZ minXyz, ref XYZ maxXyz)
        {
            if (planarFace == null)
            {
                return;
            }

            // Without any point, both references stay unchanged.
            var maxZ = double.MinValue;
            var minZ = double.MaxValue;
            foreach (var o in planarFace.EdgeLoops)
            {
                if (!(o is EdgeArray edgeArray))
                {
                    continue;
                }

                foreach (var o2 in edgeArray)
                {
                    if (!(o2 is Edge edge))
                    {
                        continue;
                    }

                    var tessellate = edge.Tessellate();
                    if (tessellate == null)
                    {
                        continue;
                    }

                    foreach (var item in tessellate)
                    {
                        var z = item.Z;
                        // The comparisons are strict, so the first point found at an extreme Z is
                        // the one kept.
                        if (z.CompareTo(maxZ) > 0)
                        {
                            maxZ = item.Z;
                            maxXyz = item;
                        }

                        z = item.Z;
                        if (z.CompareTo(minZ) < 0)
                        {
                            minZ = item.Z;
                            minXyz = item;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 获取构件的基本几何图形
        /// </summary>
        /// <param name="familyInstance"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<Solid> GetFamilyInstanceInitialGeometrySolids(FamilyInstance familyInstance,
            Options options)
        {
            if (familyInstance == null)
            {
                return null;
            }

            // 得到构件实体的几何图形对象
            var geomElem = familyInstance.get_Geometry(options);
            if (geomElem == null)
            {
                return null;
            }

            // 得到构件实体几何图形的转换矩阵
            var xyzTransform = GetTransform(geomElem);
            if (xyzTransform == null)
            {
                return null;
            }

            //尝试获得构件的基本平台图形对象
            options.DetailLevel = ViewDetailLevel.Medium;
            geomElem = familyInstance.GetOriginalGeometry(options);
            if (geomElem == null)
            {
                return null;
            }

            // 将构件的基本图形几何体对象矩阵化，得到构件实体的几何图形对象列表 
            return GetSolids(geomElem.GetTransformed(xyzTransform));
        }

        /// <summary>
        /// 获取构件的几何体实例
        /// </summary>
        /// <param name="geoInstance"></param>
        /// <param name="solids"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void GetInstanceSolids(GeometryInstance geoInstance, List<Solid> solids)
        {
            if (geoInstance == null || solids == null)
            {
                return;
            }

            foreach (var gInstObject in geoInstance.GetInstanceGeometry())
            {
                var solid = gInstObject as Solid;
                // Solids with more than two faces are kept, and nested GeometryInstances are
                // searched recursively. Instance geometry comes back already placed in model
                // coordinates.
                if (null != solid && solid.Faces.Size > 2)
                {
                    solids.Add(solid);
                }
                else
                {
                    var tmpGeoInstance = gInstObject as GeometryInstance;
                    if (tmpGeoInstance != null)
                    {
                        GetInstanceSolids(tmpGeoInstance, solids);
                    }
                }
            }
        }


        /// <summary>
        /// 求闭合环面积
        /// </summary>
        /// <param name="polyLoop">闭合环</param>
        /// <returns>面积</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetPolygonArea(CurveLoop polyLoop)
        {
            var area = 0.0;
            // Open or non-planar loops give 0.
            if (!polyLoop.IsOpen() && polyLoop.HasPlane())
            {
                var loopNormal = polyLoop.GetPlane().Normal;
                XYZ endPt = null;
                foreach (var line in polyLoop)
                {
                    if (endPt == null)
                    {
                        // Every edge is fanned from the loop's first point. The triangle areas 0.5
                        // * (a × b)·n are summed with sign, which equals the area for convex and
                        // concave loops. For example, the unit square gives 0.5 + 0.5 = 1.
                        endPt = line.Tessellate()[0];
                    }

                    // Tessellation steps are used, so arc edges contribute as polylines, and the
                    // area of a curved loop is an approximation.
                    for (var i = 0; i < line.Tessellate().Count - 1; i++)
                    {
                        var stepStart = line.Tessellate()[i];
                        var stepEnd = line.Tessellate()[i + 1];
                        var lineFirstChangePt = stepStart - endPt;
                        var linesecondChangePt = stepEnd - endPt;
                        area += lineFirstChangePt.CrossProduct(linesecondChangePt).DotProduct(loopNormal);
                    }
                }

                // The sign depends on the loop's direction relative to its plane normal; taking
                // the absolute value removes it.
                area = Math.Abs(area * 0.5);
            }

            return area;
        }

        /// <summary>
        /// 得到几何体集合
        /// </summary>
        /// <param name="geomElem"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<Solid> GetSolids(GeometryElement geomElem)
        {
            Solid solid;
            var solids = new List<Solid>();
            if (geomElem == null)
            {
                return solids;
            }

            foreach (var gObject in geomElem)
            {
                solid = gObject as Solid;
                // Any solid with at least one face is kept; nested GeometryInstances are not
                // searched here.
                if (null != solid && solid.Faces.Size > 0)
                {
                    solids.Add(solid);
                }
            }

            return solids;
        }

        /// <summary>
        /// 获取构件的几何体集合
        /// </summary>
        /// <param name="element">构件</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<Solid> GetSystemInstanceGeometrySolids(Element element)
        {
            if (element == null)
            {
                return null;
            }

            // Default Options with ComputeReferences set means no view and the default detail
            // level.
            var opt = new Options();

            // 参考实体的对象
            opt.ComputeReferences = true;

            // 构件几体列表
            var solids = new List<Solid>();

            // 得到构件实体几何图形对象列表
            var geomElem = element.get_Geometry(opt);
            if (geomElem != null)
            {
                Solid solid;

                //&& solid.Faces.Size > 2)这个过滤器过滤掉了实体模型线等样式
                foreach (var gObject in geomElem)
                {
                    if (gObject == null)
                    {
                        continue;
                    }

                    solid = gObject as Solid;
                    if (null != solid && solid.Faces.Size > 2)
                    {
                        solids.Add(solid);
                    }
                }

                //得到构件实体列表 
                if (solids.Count == 0)
                {
                    // Nested instance geometry is searched only when no solid was found at the top
                    // level, so an element that has both kinds keeps only its top-level solids.
                    foreach (var gObject in geomElem)
                    {
                        if (!(gObject is GeometryInstance gInstance))
                        {
                            continue;
                        }

                        GetInstanceSolids(gInstance, solids);
                    }
                }
            }

            // The result is never null for a non-null element; an empty list means no solid was
            // found.
            return solids;
        }

        /// <summary>
        /// 获取构件转换矩阵信息
        /// </summary>
        /// <param name="geomElem"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Transform GetTransform(GeometryElement geomElem)
        {
            Transform transform = null;
            // If there are several GeometryInstances, the last one wins; none gives null.
            foreach (var gObject in geomElem)
            {
                if (!(gObject is GeometryInstance gInstance))
                {
                    continue;
                }

                transform = gInstance.Transform;
            }

            return transform;
        }

        /// <summary>
        /// 截面是否是圆
        /// </summary>
        /// <param name="endPointList"></param>
        /// <param name="radius"></param>
        /// <param name="point_ep"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsCircle(List<HyPoint3D> endPointList, out double radius, double point_ep = 0.001)
        {
            radius = 0.0;
            try
            {
                // 圆曰1=3.14159265,足够的精度需要足够的点数
                if (endPointList.Count >= 12)
                {
                    var centerPoint = new HyPoint3D(0, 0, 0);
                    foreach (var pt in endPointList)
                    {
                        centerPoint.X += pt.X;
                        centerPoint.Y += pt.Y;
                        centerPoint.Z += pt.Z;
                    }

                    // The centre is the plain average of the points, and every distance must match
                    // the first within point_ep. A regular twelve-sided outline passes, with its
                    // corner radius as the radius.
                    centerPoint.X /= endPointList.Count;
                    centerPoint.Y /= endPointList.Count;
                    centerPoint.Z /= endPointList.Count;
                    var tempRadius = MathCalcFunc.Distance(centerPoint, endPointList[0]);
                    for (var i = 1; i < endPointList.Count; i++)
                    {
                        var distance = MathCalcFunc.Distance(centerPoint, endPointList[i]);
                        if (MathCalcFunc.CompareValue(tempRadius, distance, point_ep) != 0)
                        {
                            return false;
                        }
                    }

                    radius = tempRadius;
                    return true;
                }
            }
            catch (Exception)
            {
            }

            // A null list throws inside the try and ends here as false.
            return false;
        }

        /// <summary>
        /// 是否邻边长宽相等的长方形
        /// </summary>
        /// <param name="endPointList"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="point_ep"></param>
        /// <param name="zero_ep"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsRectangular(List<HyPoint3D> endPointList, out double width, out double height,
            double point_ep = 0.001, double zero_ep = 0.00001)
        {
            width = 0.0;
            height = 0.0;
            try
            {
                // The points are copied, so removing collinear neighbours leaves the caller's list
                // untouched.
                var tempList = new List<HyPoint3D>();
                for (var i = 0; i < endPointList.Count; i++)
                {
                    tempList.Add(new HyPoint3D(endPointList[i]));
                }

                MathCalcFunc.DelNeighbCollinearPoints(tempList, point_ep);
                // Only outlines with exactly four corners after collinear neighbours are removed
                // are tested further.
                if (tempList.Count == 4)
                {
                    // 相邻两点的距离
                    var seg_1 = MathCalcFunc.Distance(tempList[0], tempList[1]);
                    var seg_2 = MathCalcFunc.Distance(tempList[1], tempList[2]);
                    var seg_3 = MathCalcFunc.Distance(tempList[2], tempList[3]);
                    var seg_4 = MathCalcFunc.Distance(tempList[3], tempList[0]);

                    // 是否同向,或者同为正方型，长度和宽度相等
                    var result = (MathCalcFunc.CompareValue(seg_1, seg_3, point_ep) == 0 &&
                                  MathCalcFunc.CompareValue(seg_2, seg_4, point_ep) == 0);
                    if (result == false)
                    {
                        return false;
                    }

                    var line1 = new Vector3D(tempList[1].X - tempList[0].X, tempList[1].Y - tempList[0].Y,
                        tempList[1].Z - tempList[0].Z);
                    var line2 = new Vector3D(tempList[3].X - tempList[0].X, tempList[3].Y - tempList[0].Y,
                        tempList[3].Z - tempList[0].Z);
                    var up_z = new Vector3D(0, 0, 1);
                    line1.Normalize();
                    line2.Normalize();
                    // cross1 and cross2 record whether side 0→1 and side 0→3 are horizontal,
                    // meaning their dot product with Z is zero within zero_ep.
                    var cross1 = MathCalcFunc.CompareValue(Vector3D.DotProduct(line1, up_z), 0, zero_ep);
                    var cross2 = MathCalcFunc.CompareValue(Vector3D.DotProduct(line2, up_z), 0, zero_ep);

                    // 截面上下线段均是垂直于Z轴
                    if (cross1 == 0 && cross2 == 0)
                    {
                        // 基于数值解析几何的方法
                        // 左右两边是垂直平表
                        var up_x = new Vector3D(0, 1, 0);
                        // With both sides horizontal, a side whose dot product with up_x, the Y
                        // axis, is zero runs along X and gives the width. For corners (0,0,0),
                        // (2,0,0), (2,3,0), (0,3,0), side 0→1 is (1,0,0), so width is 2 and height
                        // is 3; otherwise the two values are swapped.
                        var line1_d = MathCalcFunc.CompareValue(Vector3D.DotProduct(line1, up_x), 0, zero_ep);
                        var line2_d = MathCalcFunc.CompareValue(Vector3D.DotProduct(line2, up_x), 0, zero_ep);

                        // XY平表平行
                        if (line1_d == 0)
                        {
                            width = seg_1;
                            height = seg_4;
                        }

                        // YZ平表平行因此返回值对换
                        else
                        {
                            width = seg_4;
                            height = seg_1;
                        }
                    }
                    // 截面的上线是垂直，而左边平表是倾斜的，实际上也是平行的
                    else if (cross1 == 0 && cross2 != 0)
                    {
                        // With only side 0→1 horizontal, that side is the width and side 0→3 is
                        // the height. A vertical section with corners (0,0,0), (0.3,0,0),
                        // (0.3,0,0.6), (0,0,0.6) gives width 0.3 and height 0.6.
                        width = seg_1;
                        height = seg_4;
                    }
                    else // 截面的上线是倾斜的，左边的平表是垂直的，实际上也是平行的
                    {
                        // Otherwise side 0→3 is the width and side 0→1 the height.
                        width = seg_4;
                        height = seg_1;
                    }

                    return true;
                }
            }
            catch (Exception)
            {
            }

            // Any outline that is not four equal-opposite-sided corners, and any failure, ends as
            // false with both sizes 0.
            return false;
        }

        /// <summary>
        /// 获取板构件等棱柱构件的底面面积
        /// </summary>
        /// <param name="solid">构件Solid</param>
        /// <param name="element">构件</param>
        /// <param name="accuracy">精度(默认值）=0.001</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetElementBottomFaceArea(Solid solid, Element element, double accuracy = 0.001)
        {
            double result = 0;
            if (solid != null && element != null)
            {
                var facesList = new List<PlanarFace>();
                // Only planar faces whose normal matches (0,0,-1) at Revit's default tolerance are
                // summed, so sloped undersides are left out.
                if (GetPlanarFacesByNormal(solid, new XYZ(0, 0, -1), facesList))
                {
                    result = facesList.Sum(face => face.Area);
                }
            }

            return result;
        }

        /// <summary>
        /// 获取圆柱构件的横断面的大小类型
        /// </summary>
        /// <param name="oriSolid"></param>
        /// <param name="element"></param>
        /// <param name="sectionPoint"></param>
        /// <param name="levelOfDetail"></param>
        /// <param name="closed_ep"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static QcSectionType GetPegElementSectionType(Solid oriSolid, Element element,
            HyPoint3D sectionPoint = null, double levelOfDetail = 0.5, double closed_ep = 0.001)
        {
            var resultType = QcSectionType.Abnormities;
            // The top face is tried first, and the bottom only when no top face exists. A top face
            // whose loops fail to close still blocks the fallback, because it comes back non-null.
            var section = GetBottomOrTopHyPlanarFace(oriSolid, element, false, closed_ep);
            if (section == null)
            {
                section = GetBottomOrTopHyPlanarFace(oriSolid, element, true, closed_ep);
            }

            if (section != null && section.LoopList.Count > 0)
            {
                List<HyPoint3D> hyPoints = null;
                foreach (var loop in section.LoopList)
                {
                    if (!loop.InnerLoop)
                    {
                        hyPoints = loop.GetLoopPoints();
                        break;
                    }
                }

                if (hyPoints != null)
                {
                    HyBuiltInUnitType.GetFootToScale(HyDisplayUnitType.MILLIMETERS, out var scale);
                    if (IsRectangular(hyPoints, out var width, out var height, closed_ep))
                    {
                        resultType = QcSectionType.Rectangle;
                    }
                    else if (IsCircle(hyPoints, out var radius, closed_ep))
                    {
                        resultType = QcSectionType.Round;
                    }
                }
            }

            return resultType;
        }

        /// <summary>
        /// 获取圆柱构件的横断面点集
        /// </summary>
        /// <param name="oriSolid"></param>
        /// <param name="element"></param>
        /// <param name="sectionPoint"></param>
        /// <param name="levelOfDetail"></param>
        /// <param name="closed_ep"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<HyPoint3D> GetPegElementSectionOutPointList(Solid oriSolid, Element element,
            HyPoint3D sectionPoint = null, double levelOfDetail = 0.5, double closed_ep = 0.001)
        {
            List<HyPoint3D> resultList = null;
            // Uses the same face choice as GetPegElementSectionType and returns the first outer
            // loop's points, or null when there is none.
            var section = GetBottomOrTopHyPlanarFace(oriSolid, element, false, closed_ep);
            if (section == null)
            {
                section = GetBottomOrTopHyPlanarFace(oriSolid, element, true, closed_ep);
            }

            if (section != null && section.LoopList.Count > 0)
            {
                foreach (var loop in section.LoopList)
                {
                    if (!loop.InnerLoop)
                    {
                        resultList = loop.GetLoopPoints();
                        break;
                    }
                }
            }

            return resultList;
        }

        /// <summary>
        /// 计算阴影面面积,分成阴影和阳光照射面面积
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetShadedAreas(Element e)
        {
            int failure = 0;
            // Solids the analyser rejects add nothing, and their failure count is discarded; the
            // result is the sum of the plan base areas in square feet.
            var faces = GetPlanViewBoundaryFace(e, ref failure);
            if (faces == null)
            {
                return 0d;
            }

            return faces.Sum(face => face.Area);
        }

        /// <summary>
        /// 得到俯视视图边框几何集合
        /// </summary>
        /// <param name="e"></param>
        /// <param name="nFailures"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<Face> GetPlanViewBoundaryFace(Element e, ref int nFailures)
        {
            var solid = BooleanOperation.GetOriginalSolids(e);
            // The base plane is horizontal through the origin, so every face returned lies on that
            // plane.
            Plane plane = new Plane(XYZ.BasisZ, XYZ.Zero);

            var faces = new List<Face>();
            foreach (var o in solid)
            {
                var solid2 = o as Solid;
                if (!(null != solid2 && 0 < solid2.Faces.Size))
                {
                    continue;
                }

                try
                {
                    // ExtrusionAnalyzer treats the solid as an extrusion along Z, and
                    // GetExtrusionBase returns the base face on the plane, whose outline is the
                    // solid's plan boundary. Solids Revit cannot analyse throw
                    // InvalidOperationException, which is counted in nFailures.
                    var analyzer = ExtrusionAnalyzer.Create(solid2, plane, XYZ.BasisZ);
                    faces.Add(analyzer.GetExtrusionBase());
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                {
                    solid2 = null;
                    ++nFailures;
                }
            }

            return faces;
        }

        /// <summary>
        /// 连接两个构件的几何信息,组合构件其中一个是cutComponents,另一个是cutElement
        /// </summary>
        /// <param name="firstElement"></param>
        /// <param name="secondElement"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void JoinElementGeometry(Element firstElement, Element secondElement)
        {
            if (firstElement == null || secondElement == null)
            {
                return;
            }

            try
            {
                var doc = firstElement.Document;
                // Pairs that are already joined are left alone, including their current cut order.
                if (doc == null || JoinGeometryUtils.AreElementsJoined(doc, firstElement, secondElement))
                {
                    return;
                }

                JoinGeometryUtils.JoinGeometry(doc, firstElement, secondElement);
                // After joining, if firstElement is the cutting element, the order is switched so
                // that secondElement cuts firstElement. This needs an open transaction, and any
                // failure, such as elements that cannot be joined, is swallowed.
                if (JoinGeometryUtils.IsCuttingElementInJoin(doc, firstElement, secondElement))
                {
                    JoinGeometryUtils.SwitchJoinOrder(doc, firstElement, secondElement);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 取消连接两个构件的几何信息,组合构件其中一个是cutComponents,另一个是cutElement
        /// </summary>
        /// <param name="element"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UnjoinElementGeometry(Element element)
        {
            if (element == null || element.Document == null)
            {
                return;
            }

            try
            {
                var doc = element.Document;
                // Every element joined to this one is unjoined. Each unjoin has its own try, so
                // one failure does not stop the rest.
                var joinedElements = JoinGeometryUtils.GetJoinedElements(doc, element);
                if (joinedElements.Count > 0)
                {
                    foreach (var elementId in joinedElements)
                    {
                        var tempElement = doc.GetElement(elementId);
                        if (tempElement != null &&
                            JoinGeometryUtils.AreElementsJoined(doc, element, tempElement))
                        {
                            try
                            {
                                JoinGeometryUtils.UnjoinGeometry(doc, element, tempElement);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 判断墙体是否已经被该solid所开洞
        /// </summary>
        /// <param name="wall">墙体</param>
        /// <param name="openingSolid">洞口形体</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool OpeningExistOnWall(Wall wall, Solid openingSolid)
        {
            var document = wall?.Document;
            if (document == null || openingSolid == null)
            {
                return false;
            }

            var filter = new FilteredElementCollector(document);
            // Only rectangular wall openings are collected, and they are then narrowed to those
            // hosted by this wall.
            filter.OfClass(typeof(Opening)).OfCategory(BuiltInCategory.OST_SWallRectOpening);
            foreach (var ele in filter.Where(c => ((Opening) c).Host.Id == wall.Id).ToList())
            {
                var opening = ele as Opening;
                if (opening == null || opening.IsRectBoundary == false)
                {
                    continue;
                }

                var pts = opening.BoundaryRect;
                var bBox = openingSolid.GetBoundingBox();
                var trans = bBox.Transform;
                var minPoint = trans.OfPoint(bBox.Min);
                var maxPoint = trans.OfPoint(bBox.Max);
                // BoundaryRect holds two opposite corners, which are matched in either order
                // against the transformed box corners that CreateWallPillarIntersectedOpening
                // passes to NewOpening. An overlapping opening of a different size does not count
                // as existing.
                if ((pts[0].IsAlmostEqualTo(minPoint) && pts[1].IsAlmostEqualTo(maxPoint)) ||
                    (pts[0].IsAlmostEqualTo(maxPoint) && pts[1].IsAlmostEqualTo(minPoint)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 根据边集生成面集
        /// </summary>
        /// <param name="edgeArray"></param>
        /// <param name="faces"></param>
        // ReSharper disable once UnusedMember.Local
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void GetFacesByEdgeArray(EdgeArray edgeArray, List<Face> faces)
        {
            foreach (Edge edge in edgeArray)
            {
                // Both faces next to each edge are collected, and Contains keeps a face from being
                // listed twice.
                var face = edge.GetFace(0);
                if (!faces.Contains(face))
                {
                    faces.Add(face);
                }

                face = edge.GetFace(1);
                if (!faces.Contains(face))
                {
                    faces.Add(face);
                }
            }
        }
    }
}
