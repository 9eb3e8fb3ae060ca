/*
 * Projects points, lines and arcs onto a plane, and turns a picked Revit reference into a straight
 * line lying in that plane. GetProjectOnXYOrVertical is the entry point for picks. It takes its
 * plane from GetCurProjPlane, branches on the reference type, and hands off to
 * GetProject_OtherElement, GetProject_PlanarFace or GetProject_OtherElementNew, all of which rest
 * on Project(Plane, XYZ). A candidate line is kept only when the pick's GlobalPoint, projected
 * onto the plane, lies within 1 mm of it. The entry point catches every exception and reports any
 * failure as null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;
using Sollanix.QUAMEVIK.ToolKit.Revit;

namespace Sollanix.ModBIM.CivilModel.Utils
{
    public static class PlaneExtension
    {
        #region// 기本

        /// <summary>
        /// Thin wrappers over the Plane constructors: this one builds a plane from a normal and a
        /// point, the next from two in-plane vectors and a point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Plane CreatePlane(XYZ normal, XYZ origin)
        {
            return new Plane(normal, origin);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Plane CreatePlane(XYZ xVec, XYZ yVec, XYZ origin)
        {
            return new Plane(xVec, yVec, origin);
        }

        #endregion // 기本

        #region// 투영

        /// <summary>
        /// Never returns null. When LevelTool.IsPlanView accepts the document, the plane passes
        /// through the active view's origin with the view direction as its normal. Otherwise it is
        /// the world XY plane through (0,0,0).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Plane GetCurProjPlane(Document document)
        {
            Plane plane = null;

            if (LevelTool.IsPlanView(document,true,false))
            {
                plane = new Plane(document.ActiveView.ViewDirection, document.ActiveView.Origin);
                return plane;
            }
            else
            {
                plane = new Plane(new XYZ(0, 0, 1), new XYZ(0, 0, 0));
                return plane;
            }
        }


        /// <summary>
        /// Reduces a planar face to the segment it shows when seen along the plane normal. It
        /// returns null when the face's projection has area rather than collapsing onto one line.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Line GetProject_PlanarFace(PlanarFace planarFace, Plane plane)
        {
            var planarFaceDirection = planarFace.FaceNormal;
            // A face whose normal is parallel to the plane normal, in either sense, projects to a
            // region rather than a segment, so there is no line to return.
            if (HyXYZ.IsParallel(planarFaceDirection, plane.Normal) || HyXYZ.IsParallel(planarFaceDirection, -plane.Normal))
            {
                return null;
            }

            var edgeDirPoints = new List<XYZ>();
            var edgeArrayArrays = planarFace.EdgeLoops;
            var mainPoint = null as XYZ;
            var nextPoint = null as XYZ;
            foreach (EdgeArray edgeArray in edgeArrayArrays)
            {
                foreach (Edge edge in edgeArray)
                {
                    var curve = edge.AsCurve();
                    var originPoint = curve.GetEndPoint(0);
                    var projectorigin = Project(plane, originPoint);
                    var endPoint = curve.GetEndPoint(1);
                    var projectend = Project(plane, endPoint);

                    edgeDirPoints.Add(projectorigin);
                    edgeDirPoints.Add(projectend);

                    // mainPoint is the first projected start point. nextPoint is the first
                    // projected end point more than 1 mm away from it, and the two together fix
                    // the trial direction.
                    if (mainPoint == null) mainPoint = projectorigin;
                    if (nextPoint == null && (mainPoint.DistanceTo(projectend) > MathTool.mmToRevit(1))) nextPoint = projectend;
                }
            }

            if (mainPoint == null || nextPoint == null || edgeDirPoints.Count < 2)
            {
                return null;
            }

            var direction = (nextPoint - mainPoint).Normalize();
            var line = Line.CreateUnbound(mainPoint, direction);
            // Every projected edge point must lie within 1 mm of the trial line; a single outlier
            // means the face does not project to a line.
            foreach (var edgeDirPoint in edgeDirPoints)
            {
                if (!(line.Distance(edgeDirPoint) <= MathTool.mmToRevit(1)))
                {
                    return null;
                }
            }

            // Moving the reference 100000 units backward along the direction puts every point
            // ahead of it, so sorting by distance orders the points along the line. For example,
            // points (0,0,0), (10,0,0), (10,0,0), (0,0,0) with direction (1,0,0) are measured from
            // (-100000,0,0), so (0,0,0) sorts first and (10,0,0) last. The ordering holds only
            // while no point lies more than 100000 units behind mainPoint.
            mainPoint = mainPoint - (direction * 100000);
            edgeDirPoints.Sort((m, n) => m.DistanceTo(mainPoint).CompareTo(n.DistanceTo(mainPoint)));

            return Line.CreateBound(edgeDirPoints[0], edgeDirPoints[edgeDirPoints.Count - 1]);
        }

        /// <summary>
        /// Returns the projected segment from origin to end only if the projected
        /// geometryObjectPoint lies within 1 mm of it. A segment shorter than 1 mm gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Line GetProject_OtherElementNew(Element element, XYZ origin, XYZ end, XYZ geometryObjectPoint, Plane plane)
        {
            var projectOrigin = Project(plane, origin);
            var projectEnd = Project(plane, end);
            if (projectOrigin.DistanceTo(projectEnd) < MathTool.mmToRevit(1))
            {
                return null;
            }

            var lineCurve = Line.CreateBound(projectOrigin, projectEnd);
            var projectPoint = Project(plane, geometryObjectPoint);
            if (lineCurve.Distance(projectPoint) < MathTool.mmToRevit(1))
            {
                return lineCurve;
            }

            // If the raw endpoints miss the pick, an Instance gets a second try with its endpoints
            // mapped through GetTotalTransform. This covers curves expressed in the family's own
            // coordinates. The projected pick point is reused unchanged.
            if (!(element is Instance))
            {
                return null;
            }

            var transform = (element as Instance).GetTotalTransform();
            origin = transform.OfPoint(origin);
            end = transform.OfPoint(end);

            projectOrigin = Project(plane, origin);
            projectEnd = Project(plane, end);
            if (projectOrigin.DistanceTo(projectEnd) < MathTool.mmToRevit(1))
            {
                return null;
            }

            lineCurve = Line.CreateBound(projectOrigin, projectEnd);
            if (lineCurve.Distance(projectPoint) < MathTool.mmToRevit(1))
            {
                return lineCurve;
            }

            return null;
        }

        
        /// <summary>
        /// Used when a reference yields no usable geometry. It takes a Grid's curve, a 10000 mm
        /// line through the pick point for a Level, or an element's LocationCurve. Only straight
        /// lines go on to the projection test.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Line GetProject_OtherElement(Element element, XYZ point, Plane plane)
        {
            Curve line = null;
            if (element is Autodesk.Revit.DB.Grid)
            {
                line = (element as Autodesk.Revit.DB.Grid).Curve;
            }
            else if (element is Level)
            {
                // A Level has no curve of its own, so a line is made along the plane's XVec,
                // reaching 5000 mm to each side of the pick point.
                var normal = plane.XVec;
                line = Line.CreateBound(point - normal * MathTool.mmToRevit(5000), point + normal * MathTool.mmToRevit(5000));
            }
            else if (element.Location != null)
            {
                var curve = element.Location as LocationCurve;
                if (curve != null)
                {
                    line = curve.Curve;
                }
            }

            if (line != null && line is Line)
            {
                var origin = line.GetEndPoint(0);
                var end = line.GetEndPoint(1);
                var projectOrigin = Project(plane, origin);
                var projectEnd = Project(plane, end);

                var projectPoint = Project(plane, point);
                if (projectOrigin.DistanceTo(projectEnd) >= MathTool.mmToRevit(1))
                {
                    var lineCurve = Line.CreateBound(projectOrigin, projectEnd);
                    if (lineCurve.Distance(projectPoint) < MathTool.mmToRevit(1))
                    {
                        return lineCurve;
                    }
                }
                else
                {
                    // The line projects to a single point, meaning it runs along the plane normal.
                    // If the pick is there, a unit-length line along the normal stands in for it.
                    if(projectOrigin.DistanceTo(projectPoint) < MathTool.mmToRevit(1))
                    {
                        return Line.CreateBound(projectPoint, projectPoint + plane.Normal);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Any exception, including the NullReferenceException raised when document.GetElement
        /// finds no element, ends in the catch and returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Line GetProjectOnXYOrVertical(this Document document, Reference refer)
        {
            try
            {
                Plane plane = GetCurProjPlane(document);
                if (plane == null)
                    return null;

                var element = document.GetElement(refer);
                var geo = element.GetGeometryObjectFromReference(refer);

                // The element exists but the reference resolves to no geometry object, as with
                // grids, levels or location-curve elements, so the element's own curve is used.
                if (geo == null && element != null)
                {
                    return GetProject_OtherElement(element, refer.GlobalPoint, plane);
                }

                switch (refer.ElementReferenceType)
                {
                    case ElementReferenceType.REFERENCE_TYPE_LINEAR:
                        {
                            Curve curve = null;
                            if (geo is Edge) { curve = (geo as Edge).AsCurve(); }
                            else if (geo is Curve) { curve = geo as Curve; }
                            else if(geo.GetType().ToString().Contains("Autodesk.Revit.DB.SymbolicCurveElement"))
                            {
                                return GetProject_OtherElement(element, refer.GlobalPoint, plane);
                            }

                            if (curve == null) return null;
                            if (!(curve is Line)) return null;
                            // Only straight curves are handled, and MEPCurve elements are rejected
                            // even when their edge is a Line.
                            if (element is MEPCurve) return null;
                            XYZ origin = curve.GetEndPoint(0);
                            XYZ end = curve.GetEndPoint(1);
                            XYZ projectOrigin = Project(plane, origin);
                            XYZ projectEnd = Project(plane, end);
                            // Edges that run along the plane normal project to a point. They are
                            // returned as a unit line along the normal through the projected pick
                            // point.
                            if (projectOrigin.DistanceTo(projectEnd) < MathTool.mmToRevit(1))
                            {
                                XYZ projectPoint = Project(plane, refer.GlobalPoint);
                                Line line2 = Line.CreateBound(projectPoint, projectPoint + plane.Normal);
                                return line2;
                            }
                            else
                            {
                                Line line = GetProject_OtherElementNew(element, origin, end, refer.GlobalPoint, plane);
                                return line;
                            }

                        }
                    case ElementReferenceType.REFERENCE_TYPE_SURFACE:
                        {
                            // Face picks apply only when LevelTool.IsPlanView accepts the document
                            // with these arguments; the linear branch does not check this.
                            if (!LevelTool.IsPlanView(document, false,false)) return null;

                            if (geo is PlanarFace)
                            {
                                var line = GetProject_PlanarFace(geo as PlanarFace, plane);

                                if(line == null)
                                {
                                    return null;
                                }
                                else
                                {
                                    // The face segment is already on the plane, so Project returns
                                    // its endpoints unchanged and only the pick-point test and the
                                    // instance retry remain.
                                    return GetProject_OtherElementNew(element, line.GetEndPoint(0), line.GetEndPoint(1), refer.GlobalPoint, plane);
                                }

                            }

                            return null;
                        }
                    // A Point or a symbolic curve is still handled here. Any other non-null
                    // geometry falls through the break to the final null.
                    case ElementReferenceType.REFERENCE_TYPE_NONE:
                        {
                            if (geo is GeometryElement)
                            {
                                return null;
                            }
                            else if (geo != null)
                            {
                                if (geo is Point)
                                {
                                    XYZ projectPoint = Project(plane, refer.GlobalPoint);
                                    Line line2 = Line.CreateBound(projectPoint, projectPoint + plane.Normal);
                                    return line2;
                                }
                                else if(geo.GetType().ToString().Contains("Autodesk.Revit.DB.SymbolicCurveElement"))
                                {
                                    return GetProject_OtherElement(element, refer.GlobalPoint, plane);
                                }
                            }
                            else
                            {
                                return null;
                            }
                            break;
                        }
                    default:
                        break;
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null when the line lies in the plane. If both endpoints project to one point
        /// within 0.001, the line is perpendicular and that projection is the hit. Otherwise the
        /// unbounded line is crossed with its own unbounded projection, since both lie in one plane
        /// and meet on the target plane. For example, on z = 0 the line (0,0,1)–(1,0,2) projects to
        /// (0,0,0)–(1,0,0), and the two meet at (-1,0,0). Only an Overlap result with at least one
        /// point gives a value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XYZ Intersect(this Plane plane, Line line)
        {
            IntersectionResultArray results = null;

            if (IsContainsPoint(plane, line.GetEndPoint(0)) && IsContainsPoint(plane, line.GetEndPoint(1))) return null;

            var nOriginPoint = Project(plane, line.GetEndPoint(0));
            var nEndPoint = Project(plane, line.GetEndPoint(1));
            if (nOriginPoint.IsAlmostEqualTo(nEndPoint, 0.001)) return nOriginPoint;

            line = Autodesk.Revit.DB.Line.CreateUnbound(line.GetEndPoint(0), (line.GetEndPoint(1) - line.GetEndPoint(0)).Normalize());
            var result = line.Intersect(Autodesk.Revit.DB.Line.CreateUnbound(nOriginPoint, (nEndPoint - nOriginPoint).Normalize()), out results);
            if (result == SetComparisonResult.Overlap)
            {
                if (results.Size > 0)
                {
                    return results[0].XYZPoint;
                }
            }
            return null;

        }

        /// <summary>
        /// The test uses the absolute dot product of the offset with the normal, so the tolerance
        /// of 1E-3 is measured along the normal on either side of the plane.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsContainsPoint(this Plane plane, XYZ point)
        {
            if (point.IsAlmostEqualTo(plane.Origin))
                return true;

            var difDist = point - plane.Origin;
            return Math.Abs(difDist.DotProduct(plane.Normal)) < 1E-3;
        }

        /// <summary>
        /// Maps the point into plane-local coordinates, with X and Y along the plane axes and Z
        /// along the normal, then drops Z and maps back. On the plane z = 0 through the origin,
        /// (3,4,5) becomes (3,4,0).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XYZ Project(this Plane plane, XYZ point)
        {
            if (IsContainsPoint(plane, point))
                return point;

            XYZ nPointProject = null;
            // Transform is IDisposable, so the temporary frame is released as soon as the
            // projected point has been computed.
            using (var trans = Transform.Identity)
            {
                trans.BasisX = plane.XVec;
                trans.BasisY = plane.YVec;
                trans.BasisZ = plane.Normal;
                trans.Origin = plane.Origin;

                var nPoint2 = trans.Inverse.OfPoint(point);
                var nPoint3 = new XYZ(nPoint2.X, nPoint2.Y, 0.0);
                nPointProject = trans.OfPoint(nPoint3);
            }

            return nPointProject;
        }

        /// <summary>
        /// Projects the two endpoints and joins them. Any exception from Line.CreateBound, for
        /// example when both endpoints project to the same point, gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Line Project(this Plane plane, Line line)
        {
            Line lineProject;
            try
            {
                XYZ originpoint = line.GetEndPoint(0);

                XYZ originProject = Project(plane, originpoint);

                XYZ endpoint = line.GetEndPoint(1);

                XYZ endProject = Project(plane, endpoint);

                lineProject = Line.CreateBound(originProject, endProject);
            }
            catch (Exception)
            {

                lineProject = null;
            }

            return lineProject;
        }

        /// <summary>
        /// Lines use the endpoint projection. Arcs are rebuilt around a projected center, and any
        /// other curve type gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Curve Project(this Plane plane, Curve curve)
        {
            if (curve is Line)
            {
                return Project(plane, curve as Line);
            }
            else if(curve is Arc)
            {
                Arc arc = curve as Arc;
                Curve arc2;
                try
                {
                    XYZ r_center = Project(plane, arc.Center);

                    // The new arc keeps the source radius, its start and end parameters as angles,
                    // and its own X and Y directions; only the center is moved onto the plane.
                    arc2 = Arc.Create(r_center, arc.Radius, arc.GetEndParameter(0), arc.GetEndParameter(1), arc.XDirection, arc.YDirection);
                }
                catch (Exception)
                {

                    arc2 = null;
                }

                return arc2;
            }
            else
            {
                return null;
            }

        }


        #endregion // 투영
    }
}
