/*
 * Builds one elevation view per wall face around a room boundary and gives such views unique
 * names. CreateBoundElevViewSection flattens the boundary into a closed 2D point loop and a curve
 * list. For each wall segment it pushes the wall's base line into the room, shortens that push
 * with CheckBoundOffsetValid, and stretches the line to the boundary with GetSectionCropBaseLine.
 * It then either creates a marker and view through CreateElevationViewSection or, when
 * CheckIdenticalCropExist finds a matching view, moves that view's marker with
 * AdjustMarkerPosition. SectionStruct keeps each created view, its marker and the marker's current
 * position for those later checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;

namespace Sollanix.QUAMEVIK.ToolKit.Revit
{
    public class HyViewSectionUtils
    {
        /// <summary>
        /// 创建立面图
        /// </summary>
        /// <param name="boundarySegments"></param>
        /// <param name="document"></param>
        /// <param name="viewFamilyType"></param>
        /// <param name="sec2BoundDist"></param>
        /// <param name="farOffset"></param>
        /// <param name="secBtmElevation"></param>
        /// <param name="sectionHeight"></param>
        /// <param name="precision"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ViewSection> CreateBoundElevViewSection(List<BoundarySegment> boundarySegments, Document document,
            ViewFamilyType viewFamilyType, double sec2BoundDist, double farOffset, double secBtmElevation, double sectionHeight, double precision = 0.001)
        {
            // Segments that are not walls, are 0.3 feet or shorter, throw, or fail to produce a
            // view add nothing, so the list can be shorter than the boundary or empty. Fewer than
            // two segments or a null document returns it empty.
            List<ViewSection> viewSections = new List<ViewSection>();
            if (boundarySegments != null && boundarySegments.Count >= 2 && document != null)
            {
                // Point 0 of each curve's tessellation is skipped because it repeats the previous
                // curve's last point, so the segments join into one closed polygon without
                // duplicates. CheckBoundOffsetValid treats the last point as joined back to the
                // first.
                List<HyPoint2D> boundPointList = new List<HyPoint2D>();
                List<Curve> boundCurves = new List<Curve>();
                for (int i = 0; i < boundarySegments.Count; i++)
                {
                    Curve curve = boundarySegments[i].GetCurve();
                    IList<XYZ> points = curve.Tessellate();
                    boundCurves.Add(curve);
                    for (int j = 1; j < points.Count; j++)
                    {
                        boundPointList.Add(new HyPoint2D(points[j].X, points[j].Y));
                    }
                }
                // Views made so far in this call, checked so that collinear wall segments facing
                // the same way share one elevation.
                List<SectionStruct> cropSectionList = new List<SectionStruct>();
                foreach (var segment in boundarySegments)
                {
                    // An exception skips only the current segment; views already created stay in
                    // the result.
                    try
                    {
                        Element ele = document.GetElement(segment.ElementId);
                        if (ele != null && ele is Wall)
                        {
                            Wall wall = ele as Wall;
                            Curve curve = segment.GetCurve();
                            if (curve.Length.CompareValue(0.3, 0.01) <= 0) // 0.3英尺（约10cm）暂时作为墙体百叶窗的判断长度
                            {
                                continue;
                            }
                            // Normal pointing into the room, judged against the flattened loop;
                            // when none is found the segment is skipped.
                            XYZ interiorNormal = curve.GetInteriorNormal(boundPointList, 0.001);
                            if (interiorNormal != null)
                            {
                                XYZ spt = curve.GetEndPoint(0);
                                XYZ ept = curve.GetEndPoint(1);
                                interiorNormal = interiorNormal.Normalize();
                                // View depth measured from the crop base. For a straight wall it
                                // spans the inward push, the wall width and farOffset, e.g. 1 +
                                // 0.5 + 2 = 3.5. Any other curve type that is not an arc keeps
                                // just sec2BoundDist with no push.
                                double sec2BoundOnNormal = sec2BoundDist;
                                IList<XYZ> tesXyzList = curve.Tessellate();
                                XYZ offsetXyz = XYZ.Zero;
                                if (curve is Line)
                                {
                                    sec2BoundOnNormal += wall.Width + farOffset;
                                    // The base line is pushed sec2BoundDist into the room. If its
                                    // midpoint would land outside the loop, the push is cut to 85%
                                    // of the way to the nearest crossed edge and the depth is
                                    // rebuilt from it, e.g. width 0.5, farOffset 2 and a cut push
                                    // of 0.85 give 3.35.
                                    offsetXyz = interiorNormal * sec2BoundDist;
                                    XYZ endPoint;
                                    if (!CheckBoundOffsetValid(boundPointList, curve as Line, offsetXyz, out endPoint))
                                    {
                                        offsetXyz = new XYZ(endPoint.X, endPoint.Y, endPoint.Z);
                                        sec2BoundOnNormal = wall.Width + farOffset + offsetXyz.GetLength();
                                    }
                                }
                                else if (curve is Arc)
                                {
                                    // An arc's chord is used as the base without a push. The depth
                                    // adds the sagitta, measured from the chord midpoint to the
                                    // middle tessellated point, so the view reaches back past the
                                    // arc's bulge.
                                    sec2BoundOnNormal = ((spt + ept) * 0.5).DistanceTo(tesXyzList[tesXyzList.Count / 2]) + wall.Width + farOffset;
                                }
                                Line unboundLine = Line.CreateBound(spt + offsetXyz, ept + offsetXyz);
                                // Copy taken while unboundLine is still bound.
                                // GetSectionCropBaseLine makes unboundLine unbound in place, and
                                // AdjustMarkerPosition needs this segment's real endpoints.
                                Line unitUnboundLine = Line.CreateBound(unboundLine.GetEndPoint(0), unboundLine.GetEndPoint(1));
                                // Midpoint of the pushed segment, used as the marker location and
                                // as the pivot for choosing boundary hits on either side.
                                XYZ watchOrign = (unboundLine.GetEndPoint(0) + unboundLine.GetEndPoint(1)) * 0.5;
                                Line cropBase;
                                // Extends the base to the boundary crossings nearest each side of
                                // the midpoint; if that fails, the pushed segment itself becomes
                                // the crop base.
                                if (!GetSectionCropBaseLine(unboundLine, watchOrign, boundCurves, out cropBase))
                                {
                                    cropBase = Line.CreateBound(spt + offsetXyz, ept + offsetXyz);
                                }
                                SectionStruct existSection;
                                // Another segment on the same line yields an equal crop base, so
                                // instead of a second view the existing marker is moved between
                                // both segments.
                                if (!CheckIdenticalCropExist(cropSectionList, cropBase, interiorNormal, out existSection))
                                {
                                    ElevationMarker marker;
                                    ViewSection viewSection = CreateElevationViewSection(document, viewFamilyType, cropBase, interiorNormal, watchOrign, secBtmElevation, sectionHeight, sec2BoundOnNormal,
                                        out marker);
                                    if (viewSection != null)
                                    {
                                        // Only views that were actually created are recorded, so a
                                        // failed creation is tried again by a later segment with
                                        // the same crop base.
                                        viewSections.Add(viewSection);
                                        SectionStruct newSection = new SectionStruct(cropBase, viewSection, marker, watchOrign);
                                        cropSectionList.Add(newSection);
                                    }
                                }
                                else
                                {
                                    AdjustMarkerPosition(existSection, unitUnboundLine);
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return viewSections;
        }

        /// <summary>
        /// 检查偏移边界基线的偏移距离是否有效
        /// </summary>
        /// <param name="boundPointList"></param>
        /// <param name="boundLine"></param>
        /// <param name="offsetXyz"></param>
        /// <param name="newOffset"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool CheckBoundOffsetValid(List<HyPoint2D> boundPointList, Line boundLine, XYZ offsetXyz, out XYZ newOffset)
        {
            // Returns true, with newOffset a copy of offsetXyz, when the shifted midpoint lies
            // inside the loop (tolerance 0.1). Otherwise it returns false, with newOffset set to
            // 85% of the vector to the nearest crossed edge, or left as offsetXyz when nothing is
            // crossed. Example: midpoint (0,0), offset (0,2) and an edge at y = 1 give (0,0.85).
            newOffset = new XYZ(offsetXyz.X, offsetXyz.Y, offsetXyz.Z);
            XYZ center = (boundLine.GetEndPoint(0) + boundLine.GetEndPoint(1)) * 0.5;
            HyPoint2D pos = new HyPoint2D(center.X + offsetXyz.X, center.Y + offsetXyz.Y);
            if (MathCalcFunc.CalcPointLoopPos(pos, boundPointList, 0.1) != PointLoopPosType.ptInside)
            {
                HyLineSeg2D lineSeg2D = new HyLineSeg2D();
                lineSeg2D.EndPoint1.SetCoordinate(center.X, center.Y);
                lineSeg2D.EndPoint2.AssignCoor(pos);
                double minDist = Double.MaxValue;
                HyPoint2D insectionPoint = null;
                // Each consecutive pair of loop points is an edge, and the last point closes back
                // to the first.
                for (int i = 0; i < boundPointList.Count; i++)
                {
                    HyLineSeg2D baseLine2D = new HyLineSeg2D();
                    baseLine2D.EndPoint1.SetCoordinate(boundPointList[i].X, boundPointList[i].Y);
                    if (i == boundPointList.Count - 1)
                    {
                        baseLine2D.EndPoint2.SetCoordinate(boundPointList[0].X, boundPointList[0].Y);
                    }
                    else
                    {
                        baseLine2D.EndPoint2.SetCoordinate(boundPointList[i + 1].X, boundPointList[i + 1].Y);
                    }
                    HyPoint2D insectPoint = new HyPoint2D();
                    if (MathCalcFunc.Intersect(baseLine2D, lineSeg2D, ref insectPoint, 1e-05, 0.001))
                    {
                        double dist = MathCalcFunc.Distance(insectPoint.X, insectPoint.Y, center.X, center.Y);
                        // Hits within 0.1 of the midpoint lie on the base line's own edge and are
                        // ignored; otherwise the wall itself would always be the nearest hit.
                        if (dist.CompareValue(0, 0.1) != 0)
                        {
                            if (insectionPoint == null)
                            {
                                insectionPoint = insectPoint;
                                minDist = dist;
                            }
                            else
                            {
                                // A hit replaces the current nearest only when it is closer by
                                // more than 0.01, so near-ties keep the earlier edge.
                                if (dist.CompareValue(minDist, 0.01) < 0)
                                {
                                    insectionPoint = insectPoint;
                                    minDist = dist;
                                }
                            }
                        }
                    }
                }
                if (insectionPoint != null)
                {
                    // The 0.85 factor keeps the shifted line short of the crossed edge instead of
                    // on it.
                    newOffset = (new XYZ(insectionPoint.X - center.X, insectionPoint.Y - center.Y, offsetXyz.Z)) * 0.85;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// 创建立面图
        /// </summary>
        /// <param name="document"></param>
        /// <param name="viewFamilyType"></param>
        /// <param name="cropLine"></param>
        /// <param name="viewDirect"></param>
        /// <param name="origin"></param>
        /// <param name="cropElev"></param>
        /// <param name="cropHeight"></param>
        /// <param name="cropFarOffset"></param>
        /// <param name="marker"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ViewSection CreateElevationViewSection(Document document, ViewFamilyType viewFamilyType, Line cropLine, XYZ viewDirect, XYZ origin,
            double cropElev, double cropHeight, double cropFarOffset, out ElevationMarker marker)
        {
            marker = null;
            // Returns null when document, viewFamilyType, cropLine or viewDirect is null, or when
            // creation throws. A null origin defaults to the midpoint of cropLine.
            if (document != null && viewFamilyType != null && cropLine != null && viewDirect != null)
            {
                try
                {
                    XYZ a = cropLine.GetEndPoint(0);
                    XYZ b = cropLine.GetEndPoint(1);
                    if (origin == null)
                    {
                        origin = (a + b) * 0.5;
                    }
                    ViewSection viewSection = null;
                    // The marker takes the active view's scale, and CreateElevation below hosts
                    // the new view in that active view, which the API requires to be a plan view.
                    ElevationMarker m = ElevationMarker.CreateElevationMarker(document, viewFamilyType.Id, origin, document.ActiveView.Scale);
                    marker = m;
                    if (m != null)
                    {
                        int markerIndex;
                        double angle;
                        // Chooses the marker slot whose reference axis needs the smallest
                        // counterclockwise turn to reach -viewDirect, and gives that turn.
                        GetMarkeIndexAngle(viewDirect, out markerIndex, out angle);
                        // Vertical axis through the marker origin; the marker is turned about it
                        // after the elevation is created in the chosen slot.
                        Line line = Line.CreateBound(origin, new XYZ(origin.X, origin.Y, origin.Z + 1));
                        line.MakeUnbound();
                        viewSection = m.CreateElevation(document, document.ActiveView.Id, markerIndex);
                        m.Location.Rotate(line, angle);
                        if (viewSection != null)
                        {
                            BoundingBoxXYZ boundBox = viewSection.CropBox;
                            // Horizontal crop extent: each end of cropLine is projected in plan
                            // onto the view's X basis, relative to the view origin. The smaller
                            // value becomes Min.X whatever the end order, e.g. projections 4 and
                            // -6 give X from -6 to 4.
                            double max = (a - viewSection.Origin).X * viewSection.CropBox.Transform.BasisX.X + (a - viewSection.Origin).Y * viewSection.CropBox.Transform.BasisX.Y;
                            double min = (b - viewSection.Origin).X * viewSection.CropBox.Transform.BasisX.X + (b - viewSection.Origin).Y * viewSection.CropBox.Transform.BasisX.Y;
                            // Y runs from cropElev to cropElev + cropHeight and Z from 0 to
                            // cropFarOffset, all in the crop box's own coordinates.
                            boundBox.Min = new XYZ(Math.Min(max, min), cropElev, 0);
                            boundBox.Max = new XYZ(Math.Max(max, min), cropElev + cropHeight, cropFarOffset);
                            viewSection.CropBox = boundBox;
                        }
                    }
                    return viewSection;
                }
                catch
                {
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取视图方向、符号以及角度信息
        /// </summary>
        /// <param name="viewDirect"></param>
        /// <param name="markerIndex"></param>
        /// <param name="angle"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void GetMarkeIndexAngle(XYZ viewDirect, out int markerIndex, out double angle)
        {
            // The reference axes are -X for slot 0, +Y for slot 1, +X for slot 2 and -Y for slot
            // 3. AngleOnPlaneTo gives the counterclockwise angle about Z, in [0, 2π), from each
            // axis to -viewDirect, and the smallest wins; ties within 0.001 keep the earlier slot.
            // Example: viewDirect (0,-1,0) gives 3π/2, 0, π/2 and π, so slot 1 with angle 0.
            markerIndex = 0;
            angle = (-XYZ.BasisX).AngleOnPlaneTo(-viewDirect, XYZ.BasisZ);
            double ly = XYZ.BasisY.AngleOnPlaneTo(-viewDirect, XYZ.BasisZ);
            if (ly.CompareValue(angle, 0.001) < 0)
            {
                angle = ly;
                markerIndex = 1;
            }
            double ry = XYZ.BasisX.AngleOnPlaneTo(-viewDirect, XYZ.BasisZ);
            if (ry.CompareValue(angle, 0.001) < 0)
            {
                angle = ry;
                markerIndex = 2;
            }
            double by = (-XYZ.BasisY).AngleOnPlaneTo(-viewDirect, XYZ.BasisZ);
            if (by.CompareValue(angle, 0.001) < 0)
            {
                angle = by;
                markerIndex = 3;
            }
        }

        /// <summary>
        /// 获取视图裁剪范围的基础线
        /// </summary>
        /// <param name="unboundLine"></param>
        /// <param name="centerXyz"></param>
        /// <param name="boundCurves"></param>
        /// <param name="cropLine"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool GetSectionCropBaseLine(Line unboundLine, XYZ centerXyz, List<Curve> boundCurves, out Line cropLine)
        {
            // Fails with a null cropLine when any input is null, fewer than three boundary curves
            // are given, or the line meets the boundary fewer than twice.
            cropLine = null;
            if (unboundLine == null || centerXyz == null || boundCurves == null || boundCurves.Count < 3)
            {
                return false;
            }
            // Makes the caller's line unbound in place so that it is intersected as an infinite
            // line.
            if (unboundLine.IsBound)
            {
                unboundLine.MakeUnbound();
            }
            List<XYZ> intersectList = ElementCommonFunc.CalcIntersect(unboundLine, boundCurves);
            // Exactly two hits form the crop line directly, without checking which side of them
            // the centre lies on.
            if (intersectList.Count == 2)
            {
                cropLine = Line.CreateBound(intersectList[0], intersectList[1]);
            }
            else if (intersectList.Count > 2)
            {
                // With more hits, the centre is inserted and sorted with them. Its neighbours in
                // CompareXyz order become the ends, and the method fails if the centre sorts first
                // or last.
                intersectList.Add(centerXyz);
                intersectList.Sort(HyXYZ.CompareXyz);
                int index = intersectList.IndexOf(centerXyz);
                if (index > 0 && index < intersectList.Count - 1)
                {
                    cropLine = Line.CreateBound(intersectList[index - 1], intersectList[index + 1]);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 检查是否存在相同的立面
        /// </summary>
        /// <param name="cropSectionList"></param>
        /// <param name="newCropLine"></param>
        /// <param name="viewDirect"></param>
        /// <param name="existSection"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool CheckIdenticalCropExist(List<SectionStruct> cropSectionList, Line newCropLine, XYZ viewDirect, out SectionStruct existSection)
        {
            // A match needs a base line equal to newCropLine and a crop box Z axis within 0.001 of
            // viewDirect after both are normalised; the first match is returned.
            existSection = null;
            if (cropSectionList == null || cropSectionList.Count == 0)
            {
                return false;
            }
            foreach (SectionStruct crop in cropSectionList)
            {
                if (crop.BoundLine.Intersect(newCropLine) == SetComparisonResult.Equal
                    && crop.CropView.CropBox.Transform.BasisZ.Normalize().IsAlmostEqualTo(viewDirect.Normalize(), 0.001))
                {
                    existSection = crop;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 调整视图标记
        /// </summary>
        /// <param name="section"></param>
        /// <param name="otherBoundLine"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AdjustMarkerPosition(SectionStruct section, Line otherBoundLine)
        {
            // The marker moves to the midpoint of the first and last of the four endpoints in
            // CompareXyz order.
            List<XYZ> pointList = new List<XYZ>();
            pointList.Add(section.BoundLine.GetEndPoint(0));
            pointList.Add(section.BoundLine.GetEndPoint(1));
            pointList.Add(otherBoundLine.GetEndPoint(0));
            pointList.Add(otherBoundLine.GetEndPoint(1));
            pointList.Sort(HyXYZ.CompareXyz);
            XYZ newPosition = (pointList[0] + pointList[3]) * 0.5;
            // Move takes a displacement, so the stored position turns the target into a delta. It
            // is updated afterwards so the next adjustment starts from the marker's real place.
            section.Marker.Location.Move(newPosition - section.MarkerPosition);
            section.MarkerPosition = new XYZ(newPosition.X, newPosition.Y, newPosition.Z);
        }

        /// <summary>
        /// 获取视图唯一名称
        /// </summary>
        /// <param name="room"></param>
        /// <param name="viewElements"></param>
        /// <param name="curSection"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetViewSectionUniqueName(Room room, IList<Element> viewElements, ViewSection curSection)
        {
            // With no view there is no name to fall back on, so an empty string is returned.
            if (curSection == null)
            {
                return String.Empty;
            }
            // The view's current name is kept when room is null or when any step throws.
            string viewName = curSection.Name;
            int index = 1;
            try
            {
                if (room != null)
                {
                    viewName = room.Name + ToolConstant.FLOOR_VIEW_NAME_PREFIX;
                    // Names that start with the room prefix and end in an integer mark that number
                    // as used. The smallest unused number from 1 is appended, e.g. existing
                    // suffixes 1, 2 and 4 give 3; no matching names give 1.
                    if (viewElements != null && viewElements.Any())
                    {
                        List<int> curIndexList = new List<int>();
                        foreach (Element element in viewElements)
                        {
                            int currentIndex;
                            if (element.Name.IndexOf(viewName, StringComparison.Ordinal) == 0 && int.TryParse(element.Name.Substring(viewName.Length), out currentIndex))
                            {
                                curIndexList.Add(currentIndex);
                            }
                        }
                        if (curIndexList.Count > 0)
                        {
                            while (curIndexList.IndexOf(index) >= 0)
                            {
                                index++;
                            }
                        }
                    }
                    viewName = viewName + index;
                }
            }
            catch (Exception)
            {
                viewName = curSection.Name;
            }
            return viewName;
        }
    }

    #region 结构体

    /// <summary>
    /// Mutable record of one created elevation. Because it is a class, AdjustMarkerPosition updates
    /// the same instance that the list holds, which keeps MarkerPosition in step with the marker.
    /// </summary>
    internal class SectionStruct
    {
        public Line BoundLine;
        /// <summary>
        /// Starts as the point the marker was created at and is updated after every move.
        /// </summary>
        public XYZ MarkerPosition;
        public ViewSection CropView;
        public ElevationMarker Marker;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SectionStruct(Line cropBase, ViewSection viewSection, ElevationMarker marker, XYZ markerPos)
        {
            BoundLine = cropBase;
            CropView = viewSection;
            Marker = marker;
            MarkerPosition = markerPos;
        }
    }

    #endregion
}
