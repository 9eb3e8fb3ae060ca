/*
 * Projects points, lines and arcs onto a plane and turns a picked Reference into a Line lying in
 * the current projection plane. That plane is the active view plane in plan views and world XY
 * otherwise. Point-like picks become a unit-length line along the plane normal. Linear geometry
 * becomes its projected segment when the pick lies within 1 mm of it, and planar faces seen
 * edge-on collapse to a segment. Failures of any kind yield null rather than an exception.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using System.Collections.Generic;
using System;
namespace Sollanix.ModBIM.MEPModel.Utils
{
    public static class PlaneExtension
    {
        public static Plane CreatePlane(XYZ normal, XYZ origin) {
            return new Plane(normal, origin);
        }

        public static Plane CreatePlane(XYZ xVec, XYZ yVec, XYZ origin) {
            return new Plane(xVec, yVec, origin);
        }

        /// <summary>
        /// Chooses the plane every projection in GetProjectOnXYOrVertical uses. When
        /// LevelTool.IsPlanView reports a plan view, it uses the active view's origin and view
        /// direction. Otherwise it falls back to world XY through the origin.
        /// </summary>
        public static Plane GetCurProjPlane(Document document) {
            Plane plane = null;
            if (LevelTool.IsPlanView(document, true, false))
            {
                plane = new Plane(document.ActiveView.ViewDirection, document.ActiveView.Origin);
            }
            else
            {
                plane = new Plane(new XYZ(0, 0, 1), new XYZ(0, 0, 0));
            }
            return plane;
        }

        /// <summary>
        /// Resolves the picked element and geometry object and dispatches on the reference type:
        /// linear, surface or none. Any exception inside is caught and turned into null.
        /// </summary>
        public static Line GetProjectOnXYOrVertical(Document document, Reference refer) {
            try {
                Plane plane = PlaneExtension.GetCurProjPlane(document);
                if (plane is null) {
                    return null;
                }

                Element elem = document.GetElement(refer);
                GeometryObject geometryObject = elem.GetGeometryObjectFromReference(refer);
                // When the reference carries no geometry object, the element's own location curve,
                // grid line or level line is used instead.
                if (geometryObject == null && elem != null)
                {
                    return PlaneExtension.MyGetLocCurve(elem, refer.GlobalPoint, plane);
                }
                else
                {
                    ElementReferenceType referenceType = refer.ElementReferenceType;
                    if (referenceType == ElementReferenceType.REFERENCE_TYPE_LINEAR)
                    { //光滑线
                        Curve curve = null;
                        if (geometryObject is Edge)
                        {
                            curve = (geometryObject as Edge).AsCurve();
                        }
                        else if (geometryObject is Curve)
                        {
                            curve = geometryObject as Curve;
                        }
                        else if (geometryObject.GetType().ToString().Contains("InstanceObject"))
                        {
                            return PlaneExtension.MyGetLocCurve(elem, refer.GlobalPoint, plane);
                        }
                        if (curve == null)
                        {
                            return null;
                        }
                        else if (curve is Line)
                        {
                            // Straight edges of MEP curves are rejected here, so picking the edge
                            // of a pipe or duct yields no line.
                            if (elem is MEPCurve) {
                                return null;
                            }
                            else {
                                XYZ start = curve.GetEndPoint(0);
                                XYZ end = curve.GetEndPoint(1);
                                XYZ projStart = PlaneExtension.Project(plane, start);
                                XYZ projEnd = PlaneExtension.Project(plane, end);
                                // An edge that shrinks below 1 mm when projected is parallel to
                                // the plane normal. It is returned as a unit-length line along the
                                // normal at the projected pick point.
                                if (projStart.DistanceTo(projEnd) < MathTool.mmToRevit(1d))
                                {
                                    XYZ result = PlaneExtension.Project(plane, refer.GlobalPoint);
                                    return Line.CreateBound(result, result + plane.Normal);
                                }
                                else
                                {
                                    return PlaneExtension.MyGetLineToLocCurveLinear(elem, start, end, refer.GlobalPoint, plane);
                                }

                            }
                        }
                    else
                    {
                            return null;
                        }
                    }
                    else if (referenceType == ElementReferenceType.REFERENCE_TYPE_SURFACE)
                    { //平面
                        // Face picks are accepted only when IsPlanView passes with both flags
                        // false, which is stricter than the test used to choose the plane.
                        if (!LevelTool.IsPlanView(document, false, false))
                        {
                            return null;
                        }
                        if (geometryObject is PlanarFace)
                        {
                            Line line = PlaneExtension.MyGetLineFromFaceAndPlane(geometryObject as PlanarFace, plane);
                            if (line == null) {
                                return null;
                            }
                            return PlaneExtension.MyGetLineToLocCurveLinear(elem, line.GetEndPoint(0),
                            line.GetEndPoint(1), refer.GlobalPoint, plane);
                        }
                        return null;
                    } //点
                    else if (referenceType == ElementReferenceType.REFERENCE_TYPE_NONE)
                    {
                        // A whole GeometryElement gives no line, while a Point pick gives the unit
                        // normal line at the projected pick.
                        if (geometryObject is GeometryElement)
                        {
                            return null;
                        }
                        else if (geometryObject != null)
                        {
                            if (geometryObject is Point)
                            {
                                XYZ proj = PlaneExtension.Project(plane, refer.GlobalPoint);
                                return Line.CreateBound(proj, proj + plane.Normal);
                            }
                            else if (geometryObject.GetType().ToString().Contains("InstanceObject"))
                            {
                                return PlaneExtension.MyGetLocCurve(elem, refer.GlobalPoint, plane);
                            }

                        }
                    }
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the point where the infinite line through the segment crosses the plane, or null
        /// when the line lies in the plane or runs parallel to it.
        /// </summary>
        public static XYZ Intersect(this Plane plane, Line line)
        {
            IntersectionResultArray intersectionResultArray = null;
            if (plane.IsContainsPoint(line.GetEndPoint(0)) && plane.IsContainsPoint(line.GetEndPoint(1)))
            {
                return null;
            }
            XYZ projStart = plane.Project(line.GetEndPoint(0));
            XYZ projEnd = plane.Project(line.GetEndPoint(1));
            // Endpoints that project to the same spot mean the line is perpendicular to the plane,
            // so that spot is the crossing.
            if (projStart.IsAlmostEqualTo(projEnd, 0.001))
            {
                return projStart;
            }
            Line unboundLine = Line.CreateUnbound(line.GetEndPoint(0), line.GetEndPoint(1) - line.GetEndPoint(0));
            // The line is intersected with its own shadow in the plane; both lie in one plane, so
            // they meet where the line pierces it. Example: plane z = 0, segment (0,0,1)–(1,0,3):
            // the shadow is the X axis and they meet at (-0.5,0,0).
            if (unboundLine.Intersect(Line.CreateUnbound(projStart, projEnd - projStart), out intersectionResultArray) != SetComparisonResult.Overlap)
            {
                return null;
            }
            if (intersectionResultArray == null || intersectionResultArray.Size <= 0)
            {
                return null;
            }
            return intersectionResultArray[0].XYZPoint;
        }

        /// <summary>
        /// A point is on the plane when its offset from the origin has a normal component under
        /// 0.001 internal units. This relies on the plane's normal being unit length.
        /// </summary>
        public static bool IsContainsPoint(this Plane plane, XYZ point)
        {
            if (point.IsAlmostEqualTo(plane.Origin))
            {
                return true;
            }
            return Math.Abs((point - plane.Origin).DotProduct(plane.Normal)) < 0.001;
        }

        /// <summary>
        /// Orthogonal projection: the point is expressed in the plane's own axes, its normal
        /// coordinate is zeroed, and it is mapped back. Example: plane z = 5, point (2,3,9) gives
        /// local (2,3,4), then (2,3,0), then (2,3,5).
        /// </summary>
        public static XYZ Project(this Plane plane, XYZ point) {
            if (plane.IsContainsPoint(point))
            {
                return point;
            }
            XYZ projected;
            //创建变换矩阵
            using (Transform transform = Transform.Identity)
            {
                transform.BasisX= plane.XVec;
                transform.BasisY=plane.YVec;
                transform.BasisZ= plane.Normal;
                transform.Origin=plane.Origin;
                XYZ local = transform.Inverse.OfPoint(point);
                projected = transform.OfPoint(new XYZ(local.X, local.Y, 0));
            }
            return projected;
        }

        /// <summary>
        /// Returns null when the projected segment is too short for Line.CreateBound, for example
        /// when the line is perpendicular to the plane.
        /// </summary>
        public static Line Project(this Plane plane, Line line) {
            try
            {
                XYZ start = plane.Project(line.GetEndPoint(0));
                XYZ end = plane.Project(line.GetEndPoint(1));
                return Line.CreateBound(start, end);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Only lines and arcs are handled; any other curve type returns null.
        /// </summary>
        public static Curve Project(this Plane plane, Curve curve) {
            if (curve is Line)
            {
                return plane.Project(curve as Line);
            }
            if (!(curve is Arc))
            {
                return null;
            }
            try
            {
                // Only the arc's centre is projected, while its radius, parameters and axis
                // directions are kept. The result therefore matches an orthogonal projection only
                // for arcs lying parallel to the plane.
                Arc arc = curve as Arc;
                return Arc.Create(plane.Project(arc.Center), arc.Radius, arc.GetEndParameter(0),
                    arc.GetEndParameter(1), arc.XDirection, arc.YDirection);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Collapses a planar face seen edge-on into the segment it appears as in the plane. Faces
        /// parallel to the plane, and faces whose projected edge endpoints do not all lie within 1
        /// mm of one line, give null.
        /// </summary>
        private static Line MyGetLineFromFaceAndPlane(PlanarFace planarFace, Plane plane)
        {
            XYZ faceNormal = planarFace.FaceNormal;
            if (HyXYZ.IsParallel(faceNormal, plane.Normal) || HyXYZ.IsParallel(faceNormal, -plane.Normal))
            {
                return null;
            }
            List<XYZ> points = new List<XYZ>();
            EdgeArrayArray edgeLoops = planarFace.EdgeLoops;
            XYZ firstPt = null;
            XYZ secondPt = null;
            foreach (EdgeArray edgeArray in edgeLoops)
            {
                foreach (Edge edge in edgeArray)
                {
                    XYZ start = edge.AsCurve().GetEndPoint(0);
                    XYZ projStart = plane.Project(start);
                    XYZ end = edge.AsCurve().GetEndPoint(1);
                    XYZ projEnd = plane.Project(end);
                    points.Add(projStart);
                    points.Add(projEnd);
                    if (firstPt == null)
                    {
                        firstPt = projStart;
                    }
                    // The second reference point is the first projected end more than 1 mm from
                    // the first start, which guarantees a usable axis direction.
                    if (secondPt == null && firstPt.DistanceTo(projEnd) > MathTool.mmToRevit(1))
                    {
                        secondPt = projEnd;
                    }
                }
            }
            if (firstPt == null || secondPt == null || points.Count < 2)
            {
                return null;
            }
            XYZ direction = (secondPt - firstPt).Normalize();
            Line axis = Line.CreateUnbound(firstPt, direction);
            foreach (XYZ point in points)
            {
                if (axis.Distance(point) > MathTool.mmToRevit(1))
                {
                    return null;
                }
            }
            // Sorting by distance from a point far behind the first point along the axis orders
            // the points along the axis direction. The first and last points are then the
            // segment's outer ends.
            XYZ farPt = firstPt - direction * 100000;
            points.Sort((XYZ point1, XYZ point2) => point1.DistanceTo(farPt).CompareTo(point2.DistanceTo(farPt)));
            return Line.CreateBound(points[0], points[points.Count - 1]);
        }

        /// <summary>
        /// Projects a segment and accepts it only if the projected pick lies within 1 mm of it. For
        /// instances, a second attempt uses the endpoints mapped through the instance's total
        /// transform.
        /// </summary>
        private static Line MyGetLineToLocCurveLinear(Element element, XYZ start, XYZ end, XYZ pickPoint, Plane plane)
        {
            XYZ projStart = plane.Project(start);
            XYZ projEnd = plane.Project(end);
            if (projStart.DistanceTo(projEnd) < MathTool.mmToRevit(1))
            {
                return null;
            }
            Line line = Line.CreateBound(projStart, projEnd);
            XYZ projPick = plane.Project(pickPoint);
            if (line.Distance(projPick) < MathTool.mmToRevit(1))
            {
                return line;
            }
            // The endpoints may be in the instance's own coordinates, so a miss on the first
            // attempt is retried in world coordinates.
            if (element is Instance)
            {
                Transform totalTransform = (element as Instance).GetTotalTransform();
                start = totalTransform.OfPoint(start);
                end = totalTransform.OfPoint(end);
                projStart = plane.Project(start);
                projEnd = plane.Project(end);
                if (projStart.DistanceTo(projEnd) < MathTool.mmToRevit(1))
                {
                    return null;
                }
                line = Line.CreateBound(projStart, projEnd);
                if (line.Distance(projPick) < MathTool.mmToRevit(1))
                {
                    return line;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the reference line from the element itself: a grid's curve, a level's line or any
        /// LocationCurve. Only straight results are used, and a result is returned only if the
        /// projected pick lies within 1 mm of it.
        /// </summary>
        private static Line MyGetLocCurve(Element element, XYZ pickPoint, Plane plane)
        {
            Curve locationCurve = null;
            if (element is Grid)
            {
                locationCurve = (element as Grid).Curve;
            }
            else if (element is Level)
            {
                // Levels have no curve of their own, so a 10,000 mm line is built along the
                // plane's X direction, centred on the pick.
                XYZ unitX = plane.XVec;
                locationCurve = Line.CreateBound(pickPoint - unitX * MathTool.mmToRevit(5000),
                    pickPoint + unitX * MathTool.mmToRevit(5000));
            }
            else
            {
                if (element.Location != null)
                {
                    LocationCurve location = element.Location as LocationCurve;
                    if (location != null)
                    {
                        locationCurve = location.Curve;
                    }
                }
            }
            if (locationCurve != null && locationCurve is Line)
            {
                XYZ start = locationCurve.GetEndPoint(0);
                XYZ end = locationCurve.GetEndPoint(1);
                XYZ projStart = plane.Project(start);
                XYZ projEnd = plane.Project(end);
                XYZ result = plane.Project(pickPoint);
                // A location line that projects to a point is returned as the unit normal line,
                // but only if the pick projects onto that same point within 1 mm.
                if (projStart.DistanceTo(projEnd) < MathTool.mmToRevit(1))
                {
                    if (projStart.DistanceTo(result) < MathTool.mmToRevit(1))
                    {
                        XYZ directionVec = plane.Normal;
                        return Line.CreateBound(result, result + directionVec);
                    }
                }
                else
                {
                    Line projLine = Line.CreateBound(projStart, projEnd);
                    if (projLine.Distance(result) < MathTool.mmToRevit(1))
                    {
                        return projLine;
                    }
                }
            }
            return null;
        }
    }
}
