/*
 * Builds layered finishes along a path: each technology item becomes either a wall run shifted
 * sideways from a vertical path or a set of floors on closed loops. For walls, the path is split
 * so full circles become two half arcs, then chained end to end by GetSequentialCurveList with
 * CheckEndIntersect. Each chain is moved toward the side where directXyz lies by the distance from
 * GetPathOffset, and AdjustPath trims the moved curves to meet at their intersections. Side tests
 * use GetPosition2Curve and, for arcs, IsClockwise with the midpoint from GetMid. Caught errors
 * are not rethrown; many are written to Debug output.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.BIM.Decoration.Modeling.DataManager;
using Sollanix.QUAMEVIK.Model.Constants;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Sollanix.BIM.Decoration.Modeling.Modeling
{
    public class TechnologyModeling
    {
        /// <summary>
        /// Makes walls between baseLevel and topLevel for each technology item, each along the path
        /// shifted to the directXyz side by that item's offset. Bottom and top offsets and
        /// thickness on the item are millimetres and are converted before WallModeling.CreateWalls
        /// is called. Does nothing when any required argument is null or a list is empty.
        /// </summary>
        public static void CreateByVerticalPath(UIApplication uiapp, List<Curve> pathCurveList,
                                                Level baseLevel, Level topLevel, List<TechnologyItem> technologyList,
                                                XYZ directXyz)
        {
            if (uiapp == null || pathCurveList == null || pathCurveList.Count <= 0
                || baseLevel == null || topLevel == null || technologyList == null || technologyList.Count <= 0)
            {
                return;
            }

            // Shifted paths are cached by offset value, so items with equal wall offset and
            // thickness reuse one computed path; keys match only on exactly equal doubles.
            Dictionary<double, List<Curve>> pathDic = new Dictionary<double, List<Curve>>();
            try
            {
                foreach (var technology in technologyList)
                {
                    try
                    {
                        // Example: WallOffset 20 and Thickness 10 give 25, so this item's path is
                        // moved 25 mm from the drawn one.
                        double pathOff = GetPathOffset(technology);
                        List<Curve> realPathList = null;
                        if (!pathDic.TryGetValue(pathOff, out realPathList))
                        {
                            realPathList = GetRealPath(pathCurveList, directXyz, pathOff);
                            pathDic.Add(pathOff, realPathList);

                        }
                        if (realPathList != null)
                        {
                            WallModeling.CreateWalls(uiapp, realPathList, technology.MaterialDepotName,
                            baseLevel, topLevel, new ElementId(technology.MaterialDepot.MaterialQualityId),
                            MathTool.mmToRevit(technology.BottomOffset), MathTool.mmToRevit(technology.TopOffset), MathTool.mmToRevit(technology.Thickness), false);
                        }

                    }
                    catch (Exception ex)
                    {
                        Debug.WriteLine(ex.Source + ex.Message + ex.StackTrace);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Source + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Makes floors for every technology item on all given loops at baseLevel, using the item's
        /// height offset and thickness converted from millimetres. Each item gets its own floor
        /// type lookup and transaction through FloorModeling.CreateFloors, and an item that throws
        /// is logged and skipped.
        /// </summary>
        public static void CreateHorizontalByPath(UIApplication uiapp, List<CurveArray> pathLoopList,
                                                Level baseLevel, List<TechnologyItem> technologyList)
        {
            if (uiapp == null || pathLoopList == null || pathLoopList.Count <= 0
                || baseLevel == null || technologyList == null || technologyList.Count <= 0)
            {
                return;
            }

            try
            {
                foreach (var technology in technologyList)
                {
                    try
                    {

                        FloorModeling.CreateFloors(uiapp, pathLoopList, technology.MaterialDepotName, baseLevel,
                            new ElementId(technology.MaterialDepot.MaterialQualityId),
                            MathTool.mmToRevit(technology.HeighOffset),
                            MathTool.mmToRevit(technology.Thickness), false);

                    }
                    catch (Exception ex)
                    {
                        Debug.WriteLine(ex.Source + ex.Message + ex.StackTrace);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Source + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Groups curves into chains joined end to end. Each chain starts with the first curve left
        /// in the pool and keeps taking any pool curve that CheckEndIntersect joins to the chain's
        /// first or last curve, storing the oriented copy it returns; a chain ends when a full pass
        /// adds nothing. Every input curve lands in exactly one chain, an isolated curve forms a
        /// chain of one, and the input list itself is not modified.
        /// </summary>
        public static List<List<Curve>> GetSequentialCurveList(List<Curve> pathList)
        {
            List<List<Curve>> sequentialCrossCurveLists = new List<List<Curve>>();

            List<Curve> tmpCurveList = new List<Curve>(pathList);
            while (tmpCurveList.Count > 0)
            {
                List<Curve> tmpSequenceCurveList = new List<Curve>();
                tmpSequenceCurveList.Add(tmpCurveList[0]);
                tmpCurveList.RemoveAt(0);
                bool findCurve = true;
                while (findCurve)
                {
                    findCurve = false;
                    Curve firstCurve = tmpSequenceCurveList[0];
                    Curve lastCurve = tmpSequenceCurveList[tmpSequenceCurveList.Count - 1];
                    // The pool is walked backwards so removing a matched curve does not shift
                    // indexes still to be visited; firstCurve and lastCurve are updated at once so
                    // later curves in the same pass can attach to the new ends.
                    for (int j = tmpCurveList.Count - 1; j >= 0; j--)
                    {
                        Curve tmpCurve = tmpCurveList[j];
                        Curve insertCurve;
                        bool isSameCurveEnd;
                        if (CheckEndIntersect(firstCurve, tmpCurve, out insertCurve, out isSameCurveEnd)
                            && !isSameCurveEnd)
                        {
                            findCurve = true;
                            tmpSequenceCurveList.Insert(0, insertCurve);
                            firstCurve = insertCurve;

                            tmpCurveList.Remove(tmpCurve);
                        }
                        else if (CheckEndIntersect(lastCurve, tmpCurve, out insertCurve, out isSameCurveEnd)
                            && isSameCurveEnd)
                        {
                            findCurve = true;
                            tmpSequenceCurveList.Add(insertCurve);
                            lastCurve = insertCurve;

                            tmpCurveList.Remove(tmpCurve);
                        }
                    }
                }
                sequentialCrossCurveLists.Add(tmpSequenceCurveList);
            }
            return sequentialCrossCurveLists;
        }

        /// <summary>
        /// Treats the arc as clockwise, viewed from +Z, when the turn from start through midpoint
        /// to end has a cross product whose normalized Z is below 0.00001. Example: centre at the
        /// origin, radius 1, from (1,0,0) through (0,1,0) to (-1,0,0); the cross product of
        /// (-1,1,0) and (-1,-1,0) has Z = 2, so the result is false. Null or unbound arcs and any
        /// exception give false.
        /// </summary>
        public static bool IsClockwise(Arc arc)
        {
            if (arc == null || !arc.IsBound)
            {
                return false;
            }
            XYZ end0 = arc.GetEndPoint(0);
            XYZ end1 = arc.GetEndPoint(1);

            try
            {
                XYZ midPoint = GetMid(arc);
                XYZ dir1 = midPoint - end0;
                XYZ dir2 = end1 - midPoint;
                return dir1.CrossProduct(dir2).Normalize().Z < 0.00001;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Finds the point halfway along a bound arc by intersecting it with an unbound line
        /// through its centre perpendicular to the chord. The full line meets the circle twice, but
        /// only one hit lies on the arc. Returns null unless exactly one intersection is found, or
        /// on error.
        /// </summary>
        private static XYZ GetMid(Arc arc)
        {
            if (arc == null || !arc.IsBound)
            {
                return null;
            }
            XYZ end0 = arc.GetEndPoint(0);
            XYZ end1 = arc.GetEndPoint(1);

            try
            {
                // Example: for the arc from (1,0,0) to (-1,0,0) round the origin, the chord is
                // (-2,0,0) and BasisZ × chord is (0,-2,0), so the line runs along Y and meets the
                // arc at (0,1,0).
                Line resultLine = Line.CreateUnbound(arc.Center, XYZ.BasisZ.CrossProduct(end1 - end0));
                IntersectionResultArray results = new IntersectionResultArray();
                arc.Intersect(resultLine, out results);
                if (results.Size == 1)
                {
                    return results[0].XYZPoint;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message + ex.Source + ex.StackTrace);
                return null;
            }

            return null;
        }

        /// <summary>
        /// Returns the path curves, split and chained, with each chain moved sideways by offset
        /// millimetres toward the side of its nearest curve on which directPoint lies. An offset
        /// within 0.001 of zero returns the chained curves unmoved. Curves other than lines and
        /// arcs are dropped, and an exception returns only the curves gathered before it.
        /// </summary>
        private static List<Curve> GetRealPath(List<Curve> initPathList, XYZ directPoint, double offset)
        {
            // offset arrives in millimetres; this holds the same distance in internal units, used
            // for every move below.
            double lineExtend_mm = MathTool.mmToRevit(offset);
            List<Curve> tmpPathList = new List<Curve>();

            try
            {
                bool has0Check = MathCalcFunc.CompareValue(offset, 0, 0.001) == 0;
                List<List<Curve>> seqCurveList = GetSequentialCurveList(BreakPath(initPathList));
                foreach (List<Curve> crossCurveList in seqCurveList)
                {
                    if (has0Check)
                    {
                        tmpPathList.AddRange(crossCurveList);
                        continue;
                    }
                    Curve nearestPath = GetNearestPath(crossCurveList, directPoint);
                    if (nearestPath == null)
                    {
                        continue;
                    }
                    // The side is decided once per chain from the curve nearest directPoint, then
                    // applied to every curve in that chain, each judged against its own direction.
                    PointPosition position = GetPosition2Curve(directPoint, nearestPath);
                    List<Curve> crossUnitList = new List<Curve>();
                    foreach (var unit in crossCurveList)
                    {
                        XYZ moveVector = null;
                        Curve extendCurve = null;
                        // For a line, a probe point just off its midpoint on the Direction × Z
                        // side, which is the line's right in plan, shows which way that
                        // perpendicular points. If the probe's side differs from directPoint's
                        // side, the move is reversed.
                        XYZ rayPoint = (unit.GetEndPoint(0) + unit.GetEndPoint(1)) * 0.5;
                        if (unit is Line)
                        {
                            moveVector = ((unit as Line).Direction).CrossProduct(XYZ.BasisZ).Normalize();
                            rayPoint += moveVector * 0.01;
                        }
                        else if (unit is Arc)
                        {
                        }
                        else
                        {
                            // Curves that are neither lines nor arcs are not carried into the
                            // shifted chain.
                            continue;
                        }

                        if (unit is Line)
                        {
                            if (GetPosition2Curve(rayPoint, unit) != position)
                            {
                                moveVector = -moveVector;
                            }
                            moveVector = moveVector * lineExtend_mm;
                            extendCurve = HyLine.Clone(unit, moveVector, false);
                        }
                        else
                        {
                            Arc tmpArc = unit as Arc;
                            bool isClockwise = IsClockwise(tmpArc);
                            // Whether ArcExt_Indent gets the negative distance depends on the
                            // arc's turning and the wanted side: clockwise with Left, or
                            // counterclockwise with Right, passes the negative distance.
                            if ((isClockwise && position == PointPosition.Left)
                                || (!isClockwise && position == PointPosition.Right))
                            {
                                extendCurve = HyLine.ArcExt_Indent(tmpArc, -lineExtend_mm);
                            }
                            else
                            {
                                extendCurve = HyLine.ArcExt_Indent(tmpArc, lineExtend_mm);
                            }
                        }
                        if (extendCurve != null)
                        {
                            crossUnitList.Add(extendCurve);
                        }
                    }
                    if (crossUnitList.Count > 0)
                    {
                        // Shifted curves no longer meet at their ends, so neighbours are re-joined
                        // at their intersections before being added.
                        AdjustPath(crossUnitList);
                        tmpPathList.AddRange(crossUnitList);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Source + ex.Message + ex.StackTrace);
            }
            return tmpPathList;
        }

        /// <summary>
        /// Rebuilds the list in place, pairing each curve with the already adjusted one before it.
        /// Unbound copies of both are intersected, so shifted curves that stop short or run past
        /// each other still meet; with two hits, the one nearer the previous curve's start is used.
        /// The previous curve is replaced by its rebuild with isEnd0 true and the current one added
        /// as rebuilt with isEnd0 false. When there is no intersection or anything throws, the
        /// current curve is added unchanged.
        /// </summary>
        private static void AdjustPath(List<Curve> initPathList)
        {
            List<Curve> tmpCrossUnitList = new List<Curve>();
            for (int j = 0; j < initPathList.Count; j++)
            {
                Curve curCrossUnit = initPathList[j];
                if (j == 0)
                {
                    tmpCrossUnitList.Add(curCrossUnit);
                    continue;
                }
                // Index j - 1 works because the working list always holds exactly j curves at this
                // point, the last being the adjusted previous one; removing and re-adding it
                // therefore keeps its position.
                Curve preCrossUnit = tmpCrossUnitList[j - 1];
                Curve newCrossUnit = curCrossUnit.Clone();
                newCrossUnit.MakeUnbound();
                Curve preNewCrossUnit = preCrossUnit.Clone();
                preNewCrossUnit.MakeUnbound();

                try
                {
                    IntersectionResultArray resultArray = new IntersectionResultArray();
                    newCrossUnit.Intersect(preNewCrossUnit, out resultArray);
                    if (resultArray.Size > 0)
                    {
                        XYZ interPoint;
                        if (resultArray.Size == 1)
                        {
                            interPoint = resultArray[0].XYZPoint;
                        }
                        else
                        {
                            XYZ intersect1 = resultArray[0].XYZPoint;
                            XYZ intersect2 = resultArray[1].XYZPoint;
                            XYZ end0 = preCrossUnit.GetEndPoint(0);
                            if (end0.DistanceTo(intersect1) < end0.DistanceTo(intersect2))
                            {
                                interPoint = intersect1;
                            }
                            else
                            {
                                interPoint = intersect2;
                            }
                        }
                        Curve newPreCrossUnit = AdjustPath(preCrossUnit, interPoint, true);
                        if (newPreCrossUnit != null)
                        {
                            tmpCrossUnitList.Remove(preCrossUnit);
                            tmpCrossUnitList.Add(newPreCrossUnit);
                        }
                        Curve newCurUnit = AdjustPath(curCrossUnit, interPoint, false);
                        if (newCurUnit != null)
                        {
                            tmpCrossUnitList.Add(newCurUnit);
                        }
                        else
                        {
                            tmpCrossUnitList.Add(curCrossUnit);
                        }
                    }
                    else
                    {
                        tmpCrossUnitList.Add(curCrossUnit);
                    }
                }
                catch (Exception)
                {
                    tmpCrossUnitList.Add(curCrossUnit);
                }
            }
            // The caller's list object is refilled, so the caller sees the trimmed curves without
            // a return value.
            initPathList.Clear();
            initPathList.AddRange(tmpCrossUnitList);
        }

        /// <summary>
        /// Rebuilds a line or arc with one end replaced by newEnd: end 0 when isEnd0 is true, end 1
        /// otherwise. A rebuilt arc passes through the original arc's midpoint, so it keeps bulging
        /// to the same side. Other curve types, or any failure such as a line too short for Revit,
        /// give null.
        /// </summary>
        private static Curve AdjustPath(Curve initPath, XYZ newEnd, bool isEnd0)
        {
            try
            {
                if (initPath is Line)
                {
                    if (isEnd0)
                    {
                        return Line.CreateBound(newEnd, initPath.GetEndPoint(1));
                    }
                    else
                    {
                        return Line.CreateBound(initPath.GetEndPoint(0), newEnd);
                    }
                }
                else if (initPath is Arc)
                {
                    XYZ midPt = GetMid(initPath as Arc); ;
                    if (isEnd0)
                    {
                        return Arc.Create(newEnd, initPath.GetEndPoint(1), midPt);
                    }
                    else
                    {
                        return Arc.Create(initPath.GetEndPoint(0), newEnd, midPt);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Source + ex.Message + ex.StackTrace);
                return null;
            }
            return null;
        }

        /// <summary>
        /// Unbound arcs, which are full circles, become two half arcs spanning angles 0 to pi and
        /// pi to 2pi in the global X/Y plane with the same centre and radius, so every curve has
        /// two ends for chaining. Other curves pass through unchanged, and null or empty input
        /// gives an empty list.
        /// </summary>
        private static List<Curve> BreakPath(List<Curve> initPathList)
        {
            List<Curve> crossCurveList = new List<Curve>();
            if (initPathList != null && initPathList.Count > 0)
            {
                foreach (var crossRange in initPathList)
                {
                    if (crossRange is Arc)
                    {
                        Arc crossArc = crossRange as Arc;
                        if (!crossArc.IsBound)
                        {
                            Arc arc0 = Arc.Create(crossArc.Center, crossArc.Radius, 0, Math.PI, XYZ.BasisX, XYZ.BasisY);
                            Arc arc1 = Arc.Create(crossArc.Center, crossArc.Radius, Math.PI, 2 * Math.PI, XYZ.BasisX, XYZ.BasisY);
                            crossCurveList.Add(arc0);
                            crossCurveList.Add(arc1);
                        }
                        else
                        {
                            crossCurveList.Add(crossRange);
                        }
                    }
                    else
                    {
                        crossCurveList.Add(crossRange);
                    }
                }
                return crossCurveList;
            }
            return crossCurveList;
        }

        /// <summary>
        /// Returns the curve closest to directPoint, using the nearer end point when Distance
        /// throws. A curve replaces the current best only when CompareValue with tolerance 0.0001
        /// reports it smaller, so the first of equal curves is kept. Empty input gives null.
        /// </summary>
        private static Curve GetNearestPath(List<Curve> pathList, XYZ directPoint)
        {
            if (pathList.Count > 0)
            {
                double minValue = double.MaxValue;
                Curve nearestPath = null;
                foreach (var curve in pathList)
                {
                    double distance;
                    try
                    {
                        distance = curve.Distance(directPoint);
                    }
                    catch (Exception)
                    {
                        distance = Math.Min(curve.GetEndPoint(0).DistanceTo(directPoint), curve.GetEndPoint(1).DistanceTo(directPoint));
                    }

                    if (MathCalcFunc.CompareValue(distance, minValue, 0.0001) < 0)
                    {
                        nearestPath = curve;
                        minValue = distance;
                    }
                }
                return nearestPath;
            }
            return null;
        }

        /// <summary>
        /// Classifies the point as Left or Right of the curve direction by the plane angle between
        /// the tangent and the direction from the start point (for an arc, the projected point) to
        /// the point; angles near 0, pi or 2pi give On.
        /// </summary>
        private static PointPosition GetPosition2Curve(XYZ point, Curve curve)
        {
            // Example for a line from (0,0,0) to (1,0,0): point (0,1,0) lies at angle pi/2 from
            // the line, so Left; (0,-1,0) lies at 3pi/2, so Right; (2,0,0) or (-1,0,0) give 0 or
            // pi, so On.
            PointPosition result = PointPosition.On;
            XYZ normal = null;
            XYZ dir = (point - curve.GetEndPoint(0)).Normalize();
            if (curve is Line)
            {
                normal = (curve.GetEndPoint(1) - curve.GetEndPoint(0)).Normalize();
            }
            else if (curve is Arc)
            {
                Arc arc = curve as Arc;
                Arc arcClone = arc.Clone() as Arc;
                arcClone.MakeUnbound();
                XYZ projectPoint;
                try
                {
                    // Projecting onto the unbound clone finds the nearest point on the full
                    // circle, so points beyond the arc ends still get a tangent; if projection
                    // throws, the nearer end point is used instead.
                    projectPoint = arcClone.Project(point).XYZPoint;
                }
                catch (Exception)
                {
                    double distance0 = arc.GetEndPoint(0).DistanceTo(point);
                    double distance1 = arc.GetEndPoint(1).DistanceTo(point);
                    if (MathCalcFunc.CompareValue(distance0, distance1, 0.0001) < 0)
                    {
                        projectPoint = arc.GetEndPoint(0);
                    }
                    else
                    {
                        projectPoint = arc.GetEndPoint(1);
                    }
                }
                dir = (point - projectPoint).Normalize();
                XYZ baseDir = new XYZ(0, 0, 1);

                // The tangent follows travel along the arc: radius × Z for clockwise arcs and Z ×
                // radius for counterclockwise ones, so Left and Right mean the same as for a line
                // drawn in that direction.
                if (IsClockwise(arc))
                {
                    normal = (projectPoint - arcClone.Center).CrossProduct(baseDir);
                }
                else
                {
                    normal = baseDir.CrossProduct(projectPoint - arcClone.Center);
                }
            }

            if (normal != null)
            {
                double angle = normal.AngleOnPlaneTo(dir, XYZ.BasisZ);
                int pCom = MathCalcFunc.CompareValue(angle, Math.PI, 0.0001);
                int p2CmP = MathCalcFunc.CompareValue(angle, 2 * Math.PI, 0.0001);
                int pCom0 = MathCalcFunc.CompareValue(angle, 0, 0.0001);
                if (pCom < 0 && pCom0 > 0)
                {
                    result = PointPosition.Left;
                }
                else if (pCom > 0 && p2CmP < 0)
                {
                    result = PointPosition.Right;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the first other line in pathList that is not parallel to path, within direction
        /// tolerance 0.001, and for which Curve.Intersect reports Overlap; otherwise null. Non-line
        /// curves and path itself are skipped.
        /// </summary>
        private static Line GetEndIntersectPath(List<Curve> pathList, Line path)
        {
            XYZ dir1 = path.Direction.Normalize();
            foreach (var curve in pathList)
            {
                if (!(curve is Line) || curve == path)
                {
                    continue;
                }
                Line subPath = curve as Line;
                XYZ region2 = (subPath).Direction.Normalize();
                if (dir1.IsAlmostEqualTo(region2, 0.001) ||
                        dir1.IsAlmostEqualTo(-region2, 0.001))
                {
                    continue;
                }
                if (path.Intersect(subPath) == SetComparisonResult.Overlap)
                {
                    return subPath;
                }
            }
            return null;
        }

        /// <summary>
        /// Tests whether the two curves share an end point within 0.001 and returns curve2 oriented
        /// to join curve1 head to tail. When it touches curve1's start, newCurve ends there and
        /// firEnd is true; when it touches curve1's end, newCurve starts there and firEnd is false.
        /// The pairs are tried in the order listed below, so a curve touching both ends is matched
        /// at curve1's start.
        /// </summary>
        private static bool CheckEndIntersect(Curve curve1, Curve curve2, out Curve newCurve, out bool firEnd)
        {
            newCurve = null;
            firEnd = false;
            bool hasIntersect = false;
            XYZ curve1End0 = curve1.GetEndPoint(0);
            XYZ curve1End1 = curve1.GetEndPoint(1);
            XYZ curve2End0 = curve2.GetEndPoint(0);
            XYZ curve2End1 = curve2.GetEndPoint(1);

            // curve1End0 - curve2End1
            // curve1End0 - curve2End0
            // curve1End1 - curve2End0
            // curve1End1 - curve2End1
            if (curve1End0.IsAlmostEqualTo(curve2End1, 0.001))
            {
                newCurve = curve2.Clone();
                firEnd = true;
                hasIntersect = true;
            }
            else if (curve1End0.IsAlmostEqualTo(curve2End0, 0.001))
            {
                newCurve = curve2.CreateReversed();
                firEnd = true;
                hasIntersect = true;
            }
            else if (curve1End1.IsAlmostEqualTo(curve2End0, 0.001))
            {
                newCurve = curve2.Clone();
                hasIntersect = true;
            }
            else if (curve1End1.IsAlmostEqualTo(curve2End1, 0.001))
            {
                newCurve = curve2.CreateReversed();
                hasIntersect = true;
            }

            return hasIntersect;
        }

        /// <summary>
        /// Returns the sideways distance in millimetres for an item's path: the wall offset pushed
        /// half the thickness further from the drawn path, keeping its sign. Example: WallOffset
        /// -20 and Thickness 10 give -25; a WallOffset of 0 counts as positive and gives 5.
        /// </summary>
        private static double GetPathOffset(TechnologyItem technology)
        {
            if (MathCalcFunc.CompareValue(technology.WallOffset, 0, 0.00001) >= 0)
            {
                return technology.WallOffset + (technology.Thickness) * 0.5;
            }
            else
            {
                return technology.WallOffset - (technology.Thickness) * 0.5;
            }
        }
    }
}
