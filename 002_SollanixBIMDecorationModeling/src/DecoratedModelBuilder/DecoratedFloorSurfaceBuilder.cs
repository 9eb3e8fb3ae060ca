/*
 * Lays a finish floor over each existing floor that crosses the room. For every such floor, the
 * top and bottom faces of its cut solids are split into outer loops and holes, each outer loop is
 * clipped to the room outline with a polygon intersection, and every resulting piece becomes a new
 * floor, flat or sloped by the plane of the first planar face. Holes are kept per new floor in a
 * dictionary during the first transaction and cut as openings in a second, after all surfaces
 * exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Autodesk.Revit.DB.Architecture;
using System.Windows.Media.Media3D;

namespace Sollanix.BIM.Decoration.Modeling.DecoratedModelBuilder
{
    public class DecoratedFloorSurfaceBuilder : DecoratedModelBuilderBaseClass
    {
        /// <summary>
        /// Type given to every surface floor; sloped slabs are created without a type and switched
        /// to it afterwards.
        /// </summary>
        FloorType floorSurfaceType;
        public override void BuildModel(object[] paramArray)
        {
            if (!InitParams(paramArray))
            {
                return;
            }

            // These two lists are cleared and refilled for each floor; index i of both belongs to
            // the same surface piece.
            List<CurveArray> curveArrayList = new List<CurveArray>();
            List<List<CurveArray>> innerLoopList = new List<List<CurveArray>>();
            var floors = GetIntersectFloorList();
            // Collects each created surface floor with the holes that fall inside it, for the
            // openings pass.
            Dictionary<Floor, List<CurveArray>> floorHoleDict = new Dictionary<Floor,List<CurveArray>>();
            var transaction = new Autodesk.Revit.DB.Transaction(document);
            var handlingOptions = transaction.GetFailureHandlingOptions();
            var warningHandler =new WarningDiscard();
            handlingOptions.SetFailuresPreprocessor(warningHandler);
            transaction.SetFailureHandlingOptions(handlingOptions);
            try
            {
                // Surfaces for all floors share one transaction, so an exception in any of them
                // rolls all of them back.
                transaction.Start("创建装饰模型");
                foreach (Floor floor in floors)
                {
                    curveArrayList.Clear();
                    innerLoopList.Clear();
                    HyPlane plane;
                    // plane comes from the first planar face of this floor and is shared by every
                    // piece cut from it.
                    GetFloorSurfaceLoops(floor, curveArrayList, innerLoopList, out plane);
                    for (int i = 0; i < curveArrayList.Count; i++)
                    {
                        List<CurveArray> holeArrayList = innerLoopList[i];
                        GenerateSurface(curveArrayList[i], holeArrayList, plane, floorHoleDict);
                    }
                }
                transaction.Commit();
            }
            catch (Exception ex)
            {
                transaction.RollBack();
            }

            transaction = new Autodesk.Revit.DB.Transaction(document);
            try
            {
                transaction.SetFailureHandlingOptions(handlingOptions);

                transaction.Start("创建装饰模型");
                foreach (KeyValuePair<Floor, List<CurveArray>> pair in floorHoleDict)
                {
                    foreach (CurveArray holeArrayList in pair.Value)
                    {
                        // Each opening is tried on its own, so one bad hole loop does not stop the
                        // rest or the commit.
                        try
                        {
                            document.Create.NewOpening(pair.Key, holeArrayList, false);
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
                transaction.Commit();
            }
            catch (Exception ex)
            {
                transaction.RollBack();
            }
        }

        protected override bool InitParams(object[] paramArray)
        {
            try
            {
                // Expects room, floor type and document in that order; there is no offset item
                // here, unlike the floor builder.
                if (paramArray.Length != 3)
                {
                    return false;
                }

                room = paramArray[0] as Room;
                floorSurfaceType = paramArray[1] as FloorType;
                document = paramArray[2] as Document;

                roomBoundList = room.GetBoundaryCurves();
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Every floor the room helper returns is treated as a base for a finish surface.
        /// </summary>
        List<Floor> GetIntersectFloorList()
        {      
            return room.GetIntersectFloors();
        }

        private void GetFloorSurfaceLoops(Floor floor, List<CurveArray> outerLoopList, List<List<CurveArray>> holeLoopList, out HyPlane planarPlane)
        {
            List<Face> topBottomFaceList = new List<Face>();
            List<Solid> floorSolids = BooleanOperation.GetCutSolids(floor);
            // Both calls append to the same list, one with true and one with false, so faces from
            // both selections are processed.
            ElementCommonFunc.GetBottomOrTopFaces(floorSolids, floor, ref topBottomFaceList, true);
            ElementCommonFunc.GetBottomOrTopFaces(floorSolids, floor, ref topBottomFaceList, false);
            planarPlane = null;
            foreach(Face face in topBottomFaceList)
            {
                if(face is PlanarFace)
                {
                    List<CurveLoop> outLoops = new List<CurveLoop>();
                    List<List<CurveLoop>> holeLoops = new List<List<CurveLoop>>();
                    PlanarFace planFace = face as PlanarFace;
                    // The plane is fixed from the first planar face only; later faces reuse it for
                    // the slope test and hole projection.
                    if(planarPlane == null)
                    {
                        planarPlane = new HyPlane();
                        planarPlane.Point = new HyPoint3D(planFace.Origin.X, planFace.Origin.Y, planFace.Origin.Z);
                        planarPlane.ResetNormal(planFace.FaceNormal.X, planFace.FaceNormal.Y, planFace.FaceNormal.Z);
                    }

                    face.GetEdgesAsCurveLoops().ClassifyLoopList(outLoops, holeLoops);

                    // Skips the face when the plane is near vertical, because the hole projection
                    // below divides by Vk, the normal's Z part.
                    if (MathCalcFunc.CompareValue(planarPlane.Vk, 0, 0.01) != 0)
                    {
                        for (int i = 0; i < outLoops.Count; i++)
                        {
                            CurveLoop outLoop = outLoops[i];
                            // Holes are matched to outer loops by index, as ClassifyLoopList fills
                            // them.
                            List<CurveLoop> holeLoop = holeLoops[i];
                           
                            List<CurveArray> outArrayList = new List<CurveArray>();
                            List<CurveArray> holeArrayList = new List<CurveArray>();
                            // Clips this outer loop and its holes against the room; results come
                            // back flat at the loop's lowest Z.
                            GetFloorSurfaceLoops(outLoop, holeLoop, outArrayList, holeArrayList);

                            // Clipped holes are flat, so each point is put back on the plane with
                            // z = Point.Z − (Vi·(x−Point.X) + Vj·(y−Point.Y)) / Vk. With Point.Z
                            // 10, normal (0, 0.6, 0.8) and a point 4 units along Y from Point, z =
                            // 10 − 0.6·4/0.8 = 7.
                            if (holeArrayList.Count > 0 && planarPlane!=null)
                            {
                                List<CurveArray> modifiedHoleList = new List<CurveArray>();
                                foreach(CurveArray ca in holeArrayList)
                                {
                                    CurveArray modifiedCA = new CurveArray();
                                    for(int c=0;c<ca.Size;c++)
                                    {
                                        Curve curve = ca[c];
                                        if(curve is Arc)
                                        {
                                            // An arc is rebuilt through its projected start, end
                                            // and a middle tessellation point, which Arc.Create
                                            // takes as a point on the arc.
                                            var points = curve.Tessellate();
                                            XYZ p1 = points[0];
                                            XYZ p2 = points[points.Count-1];
                                            XYZ p3 = points[points.Count / 2];
                                            p1=new XYZ(p1.X, p1.Y, planarPlane.Point.Z - (planarPlane.Vi * (p1.X - planarPlane.Point.X) + planarPlane.Vj * (p1.Y - planarPlane.Point.Y)) / planarPlane.Vk);
                                            p2 = new XYZ(p2.X, p2.Y, planarPlane.Point.Z - (planarPlane.Vi * (p2.X - planarPlane.Point.X) + planarPlane.Vj * (p2.Y - planarPlane.Point.Y)) / planarPlane.Vk);
                                            p3 = new XYZ(p3.X, p3.Y, planarPlane.Point.Z - (planarPlane.Vi * (p3.X - planarPlane.Point.X) + planarPlane.Vj * (p3.Y - planarPlane.Point.Y)) / planarPlane.Vk);
                                            modifiedCA.Append(Arc.Create(p1, p2, p3));
                                        }
                                        else if(curve is Line)
                                        {
                                            // A line only needs its two end points projected.
                                            XYZ p1 = curve.GetEndPoint(0);
                                            XYZ p2 = curve.GetEndPoint(1);
                                            p1 = new XYZ(p1.X, p1.Y, planarPlane.Point.Z - (planarPlane.Vi * (p1.X - planarPlane.Point.X) + planarPlane.Vj * (p1.Y - planarPlane.Point.Y)) / planarPlane.Vk);
                                            p2 = new XYZ(p2.X, p2.Y, planarPlane.Point.Z - (planarPlane.Vi * (p2.X - planarPlane.Point.X) + planarPlane.Vj * (p2.Y - planarPlane.Point.Y)) / planarPlane.Vk);
                                            modifiedCA.Append(Line.CreateBound(p1, p2));
                                        }
                                    }
                                    modifiedHoleList.Add(modifiedCA);
                                }
                                holeArrayList.Clear();
                                holeArrayList.AddRange(modifiedHoleList);
                            }
                            // Each separate piece of the clipped outline is a surface of its own,
                            // with the holes that lie in it.
                            foreach (CurveArray outArray in outArrayList)
                            {
                                // The piece's outline as the 2D start points of its curves, for
                                // the point-in-loop test below.
                                List<HyPoint2D> outPoints = outArray.Cast<Curve>().Select(c => new HyPoint2D(c.GetEndPoint(0).X, c.GetEndPoint(0).Y)).ToList();
                                outerLoopList.Add(outArray);
                                // A hole goes with this piece when its first curve's start point
                                // is inside the outline or on it within 0.01.
                                holeLoopList.Add(holeArrayList.FindAll(hole => MathCalcFunc.CalcPointLoopPos(new HyPoint2D(hole[0].GetEndPoint(0).X, hole[0].GetEndPoint(0).Y), outPoints, 0.01) != PointLoopPosType.ptOutside));
                            }
                        }
                        
                    }
                }
            }
        }

        /// <summary>
        /// Clips the face loop and its holes against the room outline with a GPC intersection; each
        /// result contour becomes a closed array of lines, sorted into the outer or hole list by
        /// the contour's hole flag.
        /// </summary>
        private void GetFloorSurfaceLoops(CurveLoop contourLoop,List<CurveLoop> innerLoopList, List<CurveArray> contourArrayList, List<CurveArray> innerArrayList)
        {
            // do polygon operation to get contour and hole lists
            var roomBoundary = roomBoundList.Convert2Polygon();
            var surfaceBoundary = contourLoop.Convert2Polygon(innerLoopList);
            var regionSet = PolygonBoolOperManager.Instance.DoBoolOper(GpcOperation.GPC_INT, roomBoundary, surfaceBoundary, "");
            // A null result leaves both output lists empty, so no surface is made for this loop.
            if (regionSet == null)
            {
                return;
            }

            // get z value
            XYZ minP = new XYZ(0, 0, double.MaxValue);
            // The lowest end-point Z of the face loop is used for all clipped lines; differences
            // under 0.01 do not replace the current minimum.
            foreach(Curve curve in contourLoop)
            {
                var p1 = curve.GetEndPoint(0);
                var p2 = curve.GetEndPoint(1);
                if (MathCalcFunc.CompareValue(p1.Z, minP.Z, 0.01) < 0)
                {
                    minP = p1;
                }
                if (MathCalcFunc.CompareValue(p2.Z, minP.Z, 0.01) < 0)
                {
                    minP = p2;
                }
            }

            try {
                for (int i = 0; i < regionSet.NofContours; i++)
                {
                    VertexList vertices = regionSet.Contour[i];
                    CurveArray curveArray = new CurveArray();

                    for (int j = 0; j < vertices.NofVertices; j++)
                    {
                        Vertex point = vertices.Vertex[j];
                        Vertex endPoint;
                        // The last vertex joins back to the first so each contour is closed.
                        if (j == vertices.NofVertices - 1)
                        {
                            endPoint = vertices.Vertex[0];
                        }
                        else
                        {
                            endPoint = vertices.Vertex[j + 1];
                        }
                        XYZ p1 = new XYZ(point.X, point.Y, minP.Z);
                        XYZ p2 = new XYZ(endPoint.X, endPoint.Y, minP.Z);

                        // Edges shorter than 0.001 are skipped, since Line.CreateBound rejects
                        // near-zero lengths.
                        if (!MathCalcFunc.SameValue(p1.DistanceTo(p2), 0, 0.001))
                        {
                            Line line = Line.CreateBound(p1, p2);
                            curveArray.Append(line);
                        }
                    }

                    if (regionSet.ContourIsHole[i])
                    {
                        innerArrayList.Add(curveArray);
                    }
                    else
                    {
                        contourArrayList.Add(curveArray);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Creates one surface floor for an outline: a plain floor when there is no plane or the
        /// normal's Z is within 0.0001 of ±1, otherwise a sloped slab through the outline's lowest
        /// point.
        /// </summary>
        private void GenerateSurface(CurveArray outerArray, List<CurveArray> holeLoopList, HyPlane planarPlane, Dictionary<Floor, List<CurveArray>> floorlHoleDict)
        {
            Floor floor = null;
            try
            {
                if (planarPlane == null || MathCalcFunc.CompareValue(Math.Abs(planarPlane.GetNormalVector().Z), 1, 0.0001) == 0)
                {
                    floor = document.Create.NewFloor(outerArray, floorSurfaceType, baseLevel, false);
                }
                else
                {
                    // The slope arrow starts at the lowest outline point and runs along the
                    // horizontal part of the slope vector; the angle is the one between the slope
                    // vector and that horizontal part, turned from degrees to radians. For slope
                    // (1, 0, 1) the arrow points along X and the angle is 45°, about 0.785.
                    var slope = planarPlane.CalculatePlaneSlopeVector(0.00001);
                    XYZ minP = GetLowestPointOnPlane(planarPlane, outerArray);
                    Line angleLine = Line.CreateBound(minP, new XYZ(minP.X + slope.X, minP.Y + slope.Y, minP.Z));
                    double angleVal = Vector3D.AngleBetween(new Vector3D(slope.X, slope.Y, 0), slope) / 180 * Math.PI;
                    floor = document.Create.NewSlab(outerArray, baseLevel, angleLine, angleVal, false);
                    if (floor != null)
                    {
                        // NewSlab takes no floor type, so the type is applied after creation.
                        floor.ChangeTypeId(floorSurfaceType.Id);
                    }

                }

                if (floor != null)
                { floor.CancelRoomBounding(); }
            }
            catch
            {

            }
            // A floor is recorded whenever it was created, even if cancelling room bounding threw
            // afterwards.
            if (floor != null)
            {
                floorlHoleDict.Add(floor, holeLoopList);
            }
        }

        /// <summary>
        /// Tessellates every curve and keeps the point whose plane Z, computed from its X and Y, is
        /// smallest; the returned point keeps its own coordinates. Returns null when the array has
        /// no curves.
        /// </summary>
        private XYZ GetLowestPointOnPlane(HyPlane plane, CurveArray curveArray)
        {
            XYZ lowestP = null;
            double minZ = double.MaxValue;
            for (int c = 0; c < curveArray.Size; c++)
            {
                Curve curve = curveArray[c];
                var points = curve.Tessellate();
                foreach (XYZ p in points)
                {
                    double currentZ = plane.CalculateZ(p.X, p.Y);
                    if (MathCalcFunc.CompareValue(currentZ, minZ, 0.0001) < 0)
                    {
                        lowestP = p;
                        minZ = currentZ;
                    }
                }
            }
            return lowestP;
        }

    }
}
