/*
 * Runs GPC Boolean operations on planar 3D loops by rotating them into a plane parallel to XY,
 * clipping them as 2D polygons and rotating the result back. The single shared instance holds the
 * rotation axis, angle, z level and rounding argument as state. HyLoopRotateToPolygon sets this
 * state for the subject loops, reuses it for the clip loops, and PolygonRerotateToHyLoop reads it
 * to undo the rotation. ResetInfo then clears the axis and angle for the next call. Because the
 * state sits on one instance, list-based calls must not overlap.
 */
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using System;
using System.Collections.Generic;
using System.Windows.Media.Media3D;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.Common
{
    public class PolygonBoolOperManager
    {
        /// <summary>
        /// Created on first access of Instance; the constructor is private, so Instance is the only
        /// way to get one.
        /// </summary>
        private static PolygonBoolOperManager _instance = null;
        /// <summary>
        /// Axis that turns the loops' plane normal onto +Z. A zero length means either that no
        /// rotation is needed or that the current call has not computed it yet.
        /// </summary>
        private Vector3D _axisVector;
        /// <summary>
        /// Rounding argument handed to MathCalcFunc.RoundTo for every vertex coordinate; it is set
        /// from dec on each list-based call.
        /// </summary>
        private int _dec;
        /// <summary>
        /// Rotation angle in radians between the upward-facing plane normal and +Z.
        /// </summary>
        private double _theta;
        /// <summary>
        /// Z level of the rotated loops, taken from the first converted loop. Every output vertex
        /// is placed at this height before being rotated back.
        /// </summary>
        private double _zAxis;

        private PolygonBoolOperManager()
        {
            _axisVector = new Vector3D(0, 0, 0);
            _zAxis = 0;
            _theta = 0;
        }

        public static PolygonBoolOperManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PolygonBoolOperManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Returns new loops on success and the fallback copies when CheckContinue rejects the
        /// input. It returns null if any step throws. altDiff is how far each clip plane may lie
        /// from the subject plane.
        /// </summary>
        public List<HyLoop> DoBoolOper(GpcOperation operation, List<HyLoop> subLoops, List<HyLoop> clipLoops
            , string gpcPath = "", double altDiff = 0, int dec = -6, double ep_zero = 1e-6)
        {
            List<HyLoop> result = null;
            try
            {
                // The fallback returns copies of subLoops for Difference, copies of subLoops and
                // clipLoops for Union and XOr, and an empty list for any other operation.
                if (!CheckContinue(subLoops, clipLoops, altDiff, ep_zero))
                {
                    result = GetResultFromOperType(operation, subLoops, clipLoops);
                    return result;
                }

                _dec = dec;

                // NaN marks the z level as unset, so the first closed loop converted in this call
                // supplies it.
                _zAxis = double.NaN;

                // Order matters: the subject loops fix the axis and angle, and the clip loops
                // reuse them, which puts both polygons in the same frame.
                Polygon subPolygon = HyLoopRotateToPolygon(subLoops, ep_zero);
                Polygon clipPolygon = HyLoopRotateToPolygon(clipLoops, ep_zero);

                string gpc = string.Empty;
                if (string.IsNullOrEmpty(gpcPath))
                {
                    gpc = GetCurrentPath();
                }
                else
                {
                    gpc = gpcPath;
                }
                // Assigned before Clip so the wrapper uses this folder; an empty gpcPath falls
                // back to the application folder.
                GpcWrapper.GpcPath = gpc;

                Polygon finalPolygon = subPolygon.Clip(operation, clipPolygon);

                result = PolygonRerotateToHyLoop(finalPolygon, ep_zero);

                // ResetInfo runs on both success and failure, so a stale axis never skips the axis
                // computation on the next call.
                ResetInfo();
            }
            catch (Exception)
            {
                // result is still null here, because it is only assigned by the last statement
                // before ResetInfo.
                ResetInfo();
            }
            return result;
        }

        /// <summary>
        /// Clips polygons that are already 2D, with no rotation, rounding or shared state besides
        /// GpcPath; any exception gives null.
        /// </summary>
        public Polygon DoBoolOper(GpcOperation operation, Polygon subPolygon, Polygon clipPolygon,
            string gpcPath = "")
        {
            string gpc = string.Empty;
            if (string.IsNullOrEmpty(gpcPath))
            {
                gpc = GetCurrentPath();
            }
            else
            {
                gpc = gpcPath;
            }
            GpcWrapper.GpcPath = gpc;

            try
            {
                return subPolygon.Clip(operation, clipPolygon);
            }
            catch (Exception)
            {
                return null;
            }

        }

        /// <summary>
        /// Rejects null or empty lists. Open loops and loops without a plane are ignored. The
        /// remaining subject loops must be coplanar and must yield at least one plane. Each
        /// remaining clip plane must be parallel to that plane and no farther than altDiff from it.
        /// Example: subject at z=0 and clip at z=0.5 pass with altDiff 1 and fail with altDiff 0.
        /// </summary>
        private bool CheckContinue(List<HyLoop> subLoops, List<HyLoop> clipLoops, double altDiff=0, double ep_zero = 1e-6)
        {
            if (subLoops == null || clipLoops == null || subLoops.Count == 0 || clipLoops.Count == 0)
            {
                return false;
            }

            HyPlane subPlane = null;
            foreach (HyLoop loop in subLoops)
            {
                if (loop.Closed(ep_zero))
                {
                    HyPlane tempPlane = loop.GetPlane(ep_zero);
                    if (tempPlane != null)
                    {
                        if (subPlane == null)
                        {
                            subPlane = tempPlane;
                        }
                        else if (!subPlane.Coplanarity(tempPlane, ep_zero))
                        {
                            return false;
                        }
                    }
                }
            }
            if (subPlane == null)
            {
                return false;
            }

            foreach (HyLoop loop in clipLoops)
            {
                if (loop.Closed(ep_zero))
                {
                    HyPlane tempPlane = loop.GetPlane(ep_zero);
                    if (tempPlane != null)
                    {
                        // The normals are parallel when their cross product has length zero within
                        // ep_zero, so opposite normals also pass.
                        if (MathCalcFunc.CompareValue(Vector3D.CrossProduct(subPlane.GetNormalVector(), tempPlane.GetNormalVector()).Length, 0, ep_zero) != 0)
                        {
                            return false;
                        }
                        // Measures from a point on the clip plane to the subject plane.
                        if (MathCalcFunc.CompareValue(MathCalcFunc.Distance(tempPlane.Point, subPlane, ep_zero), altDiff, ep_zero) > 0)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        private string GetCurrentPath()
        {
            string path = FolderVisitor.AppFolder;

            return path;
        }

        /// <summary>
        /// Each input loop is put into a new HyLoop through Assign rather than added as is.
        /// </summary>
        private List<HyLoop> GetResultFromOperType(GpcOperation operation, List<HyLoop> subLoops,List<HyLoop> clipLoops)
        {
            List<HyLoop> result = new List<HyLoop>();
            if (operation == GpcOperation.Difference)
            {
                foreach (HyLoop loop in subLoops)
                {
                    HyLoop temp = new HyLoop();
                    temp.Assign(loop);
                    result.Add(temp);
                }
            }
            else if (operation == GpcOperation.Union||operation==GpcOperation.XOr)
            {
                if (subLoops != null)
                {
                    foreach (HyLoop loop in subLoops)
                    {
                        HyLoop temp = new HyLoop();
                        temp.Assign(loop);
                        result.Add(temp);
                    }
                }
                foreach (HyLoop loop in clipLoops)
                {
                    HyLoop temp = new HyLoop();
                    temp.Assign(loop);
                    result.Add(temp);
                }
            }
            return result;
        }

        /// <summary>
        /// Uses the first endpoint of each edge as a vertex, dropping Z and rounding X and Y with
        /// _dec. A closed loop with n edges therefore gives n vertices, with no repeated closing
        /// point.
        /// </summary>
        private VertexList GetVertexListFromLoop(HyLoop loop)
        {
            VertexList vertexList = new VertexList();
            List<Vertex> vertex = new List<Vertex>();
            var edges = loop.GetEdgeList();
            for (int i = 0; i < edges.Count; i++)
            {
                double tempParam_X = MathCalcFunc.RoundTo(edges[i].EndPoint1.X, _dec);
                double tempParam_Y = MathCalcFunc.RoundTo(edges[i].EndPoint1.Y, _dec);
                vertex.Add(new Vertex(tempParam_X, tempParam_Y));
            }

            vertexList.NofVertices = vertex.Count;
            vertexList.Vertex = vertex.ToArray();

            return vertexList;
        }

        /// <summary>
        /// Converts the closed loops into one polygon, skipping open loops. InnerLoop marks each
        /// contour as a hole or an outer contour.
        /// </summary>
        private Polygon HyLoopRotateToPolygon(List<HyLoop> loops, double ep_zero)
        {
            Polygon polygon = new Polygon();

            bool b_needToRotate = false;
            // Computes the axis only when it is still zero, so the clip loops reuse the axis set
            // by the subject loops. Example: the normal (0,1,1) gives the axis (1,0,0) and 45
            // degrees, which is about 0.785 rad.
            if (MathCalcFunc.CompareValue(_axisVector.Length, 0, ep_zero) == 0)
            {
                foreach (HyLoop loop in loops)
                {
                    HyPlane plane = loop.GetPlane(ep_zero);
                    if (plane != null)
                    {
                        Vector3D axis_z = new Vector3D(0, 0, 1);
                        Vector3D vector = plane.GetNormalVector();
                        // Flipping a downward normal keeps the angle to +Z within 0 to 90 degrees.
                        // A normal of exactly plus or minus Z gives a zero cross product and
                        // therefore no rotation.
                        if (vector.Z < 0)
                        {
                            vector = -vector;
                        }
                        _axisVector = Vector3D.CrossProduct(vector, axis_z);
                        // AngleBetween returns degrees, so the value is converted to radians.
                        _theta = Vector3D.AngleBetween(vector, axis_z) / 180 * Math.PI;
                        break;
                    }
                }
            }

            // Evaluated separately because the computation above is skipped when the axis already
            // exists.
            b_needToRotate = MathCalcFunc.CompareValue(_axisVector.Length, 0, ep_zero) > 0;

            foreach (HyLoop loop in loops)
            {
                if (loop.Closed(ep_zero))
                {
                    HyLoop rotated = new HyLoop();
                    if (b_needToRotate)
                    {
                        RotateHyLoop(loop, ref rotated, _axisVector, _theta, ep_zero);
                    }
                    else
                    {
                        rotated.Assign(loop);
                    }
                    if (double.IsNaN(_zAxis))
                    {
                        // After rotation all points of coplanar loops share one Z, so the first
                        // point of the first closed loop sets the level.
                        _zAxis = rotated[0].EndPoint1.Z;
                    }
                    VertexList vertexList = GetVertexListFromLoop(rotated);
                    polygon.AddContour(vertexList, loop.InnerLoop);
                }
            }
            return polygon;
        }

        /// <summary>
        /// Rebuilds each contour as a closed loop at height _zAxis, joining the last vertex back to
        /// the first, and carries the hole flag over as InnerLoop. It then rotates the loop by the
        /// same angle about -_axisVector, which undoes the forward rotation. It must run before
        /// ResetInfo clears the axis.
        /// </summary>
        private List<HyLoop> PolygonRerotateToHyLoop(Polygon polygon, double ep_zero)
        {
            List<HyLoop> tempList = new List<HyLoop>();
            bool b_needToRotate = MathCalcFunc.CompareValue(_axisVector.Length, 0, ep_zero) > 0;
            for (int contourIndex = 0; contourIndex < polygon.NofContours; contourIndex++)
            {
                VertexList vertexList = polygon.Contour[contourIndex];

                HyLoop loop = new HyLoop();
                loop.InnerLoop = polygon.ContourIsHole[contourIndex];
                for (int vertexIndex = 0; vertexIndex < vertexList.NofVertices; vertexIndex++)
                {
                    if (vertexIndex == vertexList.NofVertices - 1)
                    {
                        loop.Add(
                            new HyLineSeg3D(
                                new HyPoint3D(vertexList.Vertex[vertexIndex].X, vertexList.Vertex[vertexIndex].Y, _zAxis),
                                new HyPoint3D(vertexList.Vertex[0].X, vertexList.Vertex[0].Y, _zAxis))
                            , ep_zero);
                    }
                    else
                    {
                        loop.Add(
                            new HyLineSeg3D(
                                new HyPoint3D(vertexList.Vertex[vertexIndex].X, vertexList.Vertex[vertexIndex].Y, _zAxis),
                                new HyPoint3D(vertexList.Vertex[vertexIndex + 1].X, vertexList.Vertex[vertexIndex + 1].Y, _zAxis))
                            , ep_zero);
                    }
                }

                HyLoop rotated = new HyLoop();
                if (b_needToRotate)
                {
                    RotateHyLoop(loop, ref rotated, -_axisVector, _theta, ep_zero);
                }
                else
                {
                    rotated.Assign(loop);
                }
                tempList.Add(rotated);
            }
            return tempList;
        }

        /// <summary>
        /// _zAxis and _dec are left alone because each list-based call overwrites them at its
        /// start.
        /// </summary>
        private void ResetInfo()
        {
            _axisVector = new Vector3D(0, 0, 0);
            _theta = 0;
        }

        /// <summary>
        /// Rotates the first endpoint of each edge about an axis through the origin and relinks the
        /// points into a closed loop, adding each segment with a fixed 1e-6 tolerance. If
        /// RotateByAxisCommon reports failure, newLoop receives the original loop without rotation.
        /// </summary>
        private void RotateHyLoop(HyLoop oriLoop, ref HyLoop newLoop, Vector3D axisVector, double theta, double ep_zero = 1e-5)
        {
            List<HyPoint3D> oriPoint3Ds = new List<HyPoint3D>();
            List<HyPoint3D> rotatedPoint3Ds = new List<HyPoint3D>();
            for (int i = 0; i < oriLoop.Count; i++)
            {
                oriPoint3Ds.Add(oriLoop[i].EndPoint1);
            }
            HyPoint3D axisOrigin = new HyPoint3D(0, 0, 0);
            HyPoint3D axis = new HyPoint3D(axisVector.X, axisVector.Y, axisVector.Z);

            if (MathCalcFunc.RotateByAxisCommon(oriPoint3Ds, axisOrigin, axis, theta, rotatedPoint3Ds, ep_zero))
            {
                newLoop.InnerLoop = oriLoop.InnerLoop;
                for (int i = 0; i < rotatedPoint3Ds.Count; i++)
                {
                    if (i == rotatedPoint3Ds.Count - 1)
                    {
                        newLoop.Add(new HyLineSeg3D(rotatedPoint3Ds[i], rotatedPoint3Ds[0]), 1e-6);
                    }
                    else
                    {
                        newLoop.Add(new HyLineSeg3D(rotatedPoint3Ds[i], rotatedPoint3Ds[i + 1]), 1e-6);
                    }
                }
            }
            else
            {
                newLoop.Clear();
                newLoop.Assign(oriLoop);
            }
        }
    }
}
