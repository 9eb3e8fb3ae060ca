/*
 * For each door or window returned by GetValidInstances for the room, collects the faces around
 * its opening in the host wall and lines them: floors go on the top and bottom faces and thin
 * walls on the side faces. InitParams fills the shared fields from six ordered arguments. It also
 * turns the room boundary into a 2D point list, which is later used to tell the room's inner side
 * from its outer side. GetAroundFace picks faces through CheckAdd2FaceList by their distance from
 * the instance centre. The two Generate methods then consume the resulting face lists and the
 * face-to-point map. All instances are built in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;

namespace Sollanix.BIM.Decoration.Modeling.DecoratedModelBuilder
{
    /// <summary>
    /// 依照房间边界与门窗，生成窗户周边的相关面
    /// </summary>
    public class DecoratedWindowSurfaceBuilder : DecoratedModelBuilderBaseClass
    {
        #region fields and properites
        /// <summary>
        /// 底部地板族类型
        /// </summary>
        private FloorType btmSurfaceType;

        /// <summary>
        /// Read from the bottom floor type's "默认的厚度" parameter in InitParams. It lifts planar
        /// bottom floors along the face normal and sets the chord height of curved top faces.
        /// </summary>
        private double btmThickness;


        ///<summary>
        ///窗内墙装饰层族类型
        ///</summary>
        protected WallType interSurfaceType;

        /// <summary>
        /// 窗外墙装饰层族类型
        /// </summary>
        protected WallType exterSurfaceType;

        /// <summary>
        /// 顶部地板族类型
        /// </summary>
        protected FloorType topSurfaceType;

        /// <summary>
        ///房间边界2D点集合
        /// </summary>
        protected List<HyPoint2D> roomBoundPoint2DList;
        #endregion

        #region methods
        /// <summary>
        /// 构建装饰模型
        /// </summary>
        public override void BuildModel(params object[] paramArray)
        {
            if (!InitParams(paramArray)) return;
            // The method is virtual so derived builders can choose a different set of instances.
            // Here the room's related doors and windows are requested with the flag set to false.
            List<FamilyInstance> validInstanceList = GetValidInstances();
            List<Face> topBtmFaceList = new List<Face>();
            List<Face> sideFaceList = new List<Face>();
            XYZ faceCenter;

            Dictionary<Face, XYZ> faceProjDict = new Dictionary<Face, XYZ>();

            Transaction tran = new Transaction(document);
            FailureHandlingOptions failureHandlingOptions = tran.GetFailureHandlingOptions();
            WarningDiscard warnDiscard = new WarningDiscard();
            failureHandlingOptions.SetFailuresPreprocessor(warnDiscard);
            tran.SetFailureHandlingOptions(failureHandlingOptions);
            try
            {
                tran.Start("创建装饰模型");
                foreach (FamilyInstance familyInstance in validInstanceList)
                {
                    // The three collections are shared across instances and refilled by
                    // GetAroundFace. They must be cleared first, or faces from the previous
                    // opening would be built again.
                    topBtmFaceList.Clear();
                    sideFaceList.Clear();
                    faceProjDict.Clear();
                    GetAroundFace(familyInstance, out faceCenter, topBtmFaceList, sideFaceList, faceProjDict);
                    GenerateTopBottomSurface(topBtmFaceList, faceCenter, faceProjDict);
                    GenerateSideSurface(sideFaceList, faceProjDict);
                }
                tran.Commit();
            }
            catch (Exception)
            {
                // Any exception rolls back every surface made for every instance in this call. The
                // exception is not rethrown, so the caller gets no error.
                tran.RollBack();
            }
        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        protected override bool InitParams(object[] paramArray)
        {
            // Exactly six entries are expected, in this order: Room, interior WallType, exterior
            // WallType, top FloorType, bottom FloorType, Document. The as casts yield null instead
            // of throwing when an entry has a different type.
            if (paramArray == null || paramArray.Length != 6)
            {
                return false;
            }
            try
            {
                room = paramArray[0] as Room;
                interSurfaceType = paramArray[1] as WallType;
                exterSurfaceType = paramArray[2] as WallType;
                topSurfaceType = paramArray[3] as FloorType;
                btmSurfaceType = paramArray[4] as FloorType;
                document = paramArray[5] as Document;
                roomBoundList = HyRoomUtils.GetBoundaryCurves(room);
                baseLevel = HyElementEssential.GetLevel(room);
                roomBoundPoint2DList = new List<HyPoint2D>();

                // Each boundary curve is tessellated and its first point is skipped. In a
                // connected boundary, this keeps the point shared with the previous curve's end
                // from being added twice. The resulting point list feeds the point-in-loop test
                // for side surfaces.
                for(int i = 0; i < roomBoundList.Count;i++)
                {
                    IList<XYZ> xyzList = roomBoundList[i].Tessellate();
                    for(int j = 1; j < xyzList.Count;j++)
                    {
                        roomBoundPoint2DList.Add(new HyPoint2D(xyzList[j].X,xyzList[j].Y));
                    }
                }
                // A null bottom type gives a thickness of 0 here (GetParameterValue returns 0 for
                // a null element); later code checks the bottom type for null.
                btmThickness = HyElementEssential.GetParameterValue(btmSurfaceType, "默认的厚度");
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取有效的实例对象
        /// </summary>
        protected virtual List<FamilyInstance> GetValidInstances()
        {
            return HyRoomUtils.GetRelatedDoorWindow(this.room, false);
        }

        /// <summary>
        /// 获取门窗族周边的面
        /// </summary>
        protected void GetAroundFace(FamilyInstance familyInstance, out XYZ familyCenter, List<Face> topBtmFaceList, List<Face> sideFaceList, Dictionary<Face, XYZ> faceProjectDict)
        {
            // The box corners are mapped through the box's transform into model coordinates before
            // the centre and sizes are taken from them.
            BoundingBoxXYZ boundingBox = familyInstance.get_BoundingBox(null);
            boundingBox.Max = boundingBox.Transform.OfPoint(boundingBox.Max);
            boundingBox.Min = boundingBox.Transform.OfPoint(boundingBox.Min);
            Curve curve = null;
            LocationPoint locPoint = ElementCommonFunc.GetLocation(familyInstance, ref curve) as LocationPoint;

            // With a location point, the centre takes that point's XY and the box's mid-height.
            // Otherwise the centre of the box is used.
            if (locPoint != null)
            {
                familyCenter = new XYZ(locPoint.Point.X, locPoint.Point.Y, (boundingBox.Min.Z + boundingBox.Max.Z) * 0.5);
            }
            else
            {
                familyCenter = (boundingBox.Max + boundingBox.Min) * 0.5;
            }

            Wall wall = familyInstance.Host as Wall;
            // Instances without a host wall leave all lists empty, so nothing is built for them.
            if (wall != null)
            {
                double height = boundingBox.Max.Z - boundingBox.Min.Z;
                // The radius is half the diagonal of a box whose sides are the horizontal
                // diagonal, the height and the wall width. Example: with XY extents 0.6 and 0.8,
                // height 1.2 and width 0.2, the radius is sqrt(0.5² + 0.6² + 0.1²) ≈ 0.787. Edges
                // farther from the centre than this are ignored.
                double extendLength = Math.Sqrt(Math.Pow(Math.Sqrt(Math.Pow(Math.Sqrt(Math.Pow((boundingBox.Max.X - boundingBox.Min.X), 2) + Math.Pow((boundingBox.Max.Y - boundingBox.Min.Y), 2)) * 0.5, 2) 
                                                + Math.Pow(height * 0.5, 2)),2) + Math.Pow(wall.Width * 0.5,2) ); //半径
               
                //拿到宿主墙外侧的几何面
                var holeFace = HyWallUtils.GetSideFaces(wall, ShellLayerType.Exterior)[0];
                // The edge loops of the exterior side face include the hole cut by the opening.
                // Each edge is tested separately, and any edge whose test throws is skipped.
                foreach (EdgeArray edgeArray in holeFace.EdgeLoops)
                {
                    foreach (Edge edge in edgeArray)
                    {
                        try
                        {
                            CheckAdd2FaceList(edge, holeFace, familyCenter, extendLength, topBtmFaceList, sideFaceList, faceProjectDict);
                        }
                        catch (Exception)
                        {

                        }
                    }
                }     
            }
        }

        /// <summary>
        /// 生成顶部与底部装饰层
        /// </summary>
        private void GenerateTopBottomSurface(List<Face> topBtmFaceList, XYZ centerXyz, Dictionary<Face, XYZ> faceProDict)
        {
            foreach (Face face in topBtmFaceList)
            {
                // Only the first edge loop of each face is used as the profile.
                CurveArray profiles = new CurveArray();
                CurveLoop curveLoop = face.GetEdgesAsCurveLoops()[0];
                if (face is PlanarFace)//平面
                {
                    foreach (Curve curveTemp in curveLoop)
                    {
                        profiles.Append(curveTemp);
                    }
                    PlanarFace plannarFace = face as PlanarFace;
                    // A planar face whose normal points downward, which is the head of the
                    // opening, gets the top type on its own outline. Other planar faces get the
                    // bottom type, but only when a bottom type was supplied.
                    if (MathCalcFunc.CompareValue(plannarFace.FaceNormal.Z, 0, 0.01) < 0)//朝上
                    {
                        GenerateFloor(profiles, topSurfaceType);
                    }
                    else if(btmSurfaceType != null)
                    {

                        // The bottom profile moves along the face normal by btmThickness. Example:
                        // an upward-facing sill at Z 3.0 with a thickness of 0.1 gives a profile
                        // at Z 3.1.
                        var dist = plannarFace.FaceNormal.Normalize() * btmThickness;
                        CurveArray curves2ndFloor = new CurveArray();
                        foreach (Curve curveTemp in profiles)
                        {
                            curves2ndFloor.Append(HyLine.Clone(curveTemp, dist, false));
                        }
                        GenerateFloor(curves2ndFloor, btmSurfaceType);
                    }
                }
                else//非平面
                {
                    XYZ faceProjection;
                    // Curved faces with no recorded edge point are skipped.
                    if (faceProDict.TryGetValue(face, out faceProjection))
                    {
                        // The Z range is gathered from the curve end points, and then each curve
                        // is replaced by a horizontal chord between its end points at a single
                        // height.
                        double maxZ = Double.MinValue;
                        double minZ = Double.MaxValue;
                        foreach (Curve curve in curveLoop)
                        {
                            maxZ = Math.Max(maxZ, curve.GetEndPoint(0).Z);
                            maxZ = Math.Max(maxZ, curve.GetEndPoint(1).Z);
                            minZ = Math.Min(minZ, curve.GetEndPoint(0).Z);
                            minZ = Math.Min(minZ, curve.GetEndPoint(1).Z);
                        }
                        // A curved face counts as top when its recorded edge point lies above the
                        // instance centre. Top chords sit at the lowest Z plus btmThickness, and
                        // bottom chords sit at the highest Z.
                        if (MathCalcFunc.CompareValue(faceProjection.Z, centerXyz.Z,0.01) > 0)//朝上
                        {
                            foreach (Curve curveTemp in curveLoop)
                            {
                                var p1 = curveTemp.GetEndPoint(0);
                                var p2 = curveTemp.GetEndPoint(1);
                                Line cutLine = Line.CreateBound(new XYZ(p1.X,p1.Y, minZ + btmThickness), new XYZ(p2.X,p2.Y, minZ + btmThickness));
                                profiles.Append(cutLine);
                            }
                            GenerateFloor(profiles, topSurfaceType);
                        }
                        else if (btmSurfaceType != null)
                        {
                            foreach (Curve curveTemp in curveLoop)
                            {
                                var p1 = curveTemp.GetEndPoint(0);
                                var p2 = curveTemp.GetEndPoint(1);
                                Line cutLine = Line.CreateBound(new XYZ(p1.X, p1.Y, maxZ), new XYZ(p2.X, p2.Y, maxZ));
                                profiles.Append(cutLine);
                            }
                            GenerateFloor(profiles, btmSurfaceType);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 生成地板
        /// </summary>
        private void GenerateFloor(CurveArray profiles, FloorType floorType)
        {
            try
            {
                // Any failure while creating a floor is swallowed so the remaining faces and
                // instances are still built. A non-null floor is passed to CancelRoomBounding.
                Floor floor = document.Create.NewFloor(profiles, floorType, baseLevel, false);
                if (floor != null) HyRoomUtils.CancelRoomBounding(floor);
            }
            catch
            {

            }
        }

        /// <summary>
        /// 生成侧面装饰层
        /// </summary>
        private void GenerateSideSurface(List<Face> sideFaceList, Dictionary<Face, XYZ> faceProDict)
        {
            foreach (Face face in sideFaceList)
            {
                // Non-planar side faces are not handled here and get no surface.
                PlanarFace planarFace = face as PlanarFace;
                if (planarFace != null)
                {
                    try
                    {
                        Line bottomLine = null;//底边

                        CurveLoop curveLoop = planarFace.GetEdgesAsCurveLoops()[0];
                        double maxZ = Double.MinValue;
                        double minZ = Double.MaxValue;
                        // The scan tracks the loop's Z range, which becomes the wall height. It
                        // keeps the lowest horizontal line, using a 0.01 tolerance on direction
                        // and height, as the bottom edge.
                        foreach (Curve curve in curveLoop)
                        {
                            XYZ sp = curve.GetEndPoint(0);
                            XYZ ep = curve.GetEndPoint(1);
                            maxZ = Math.Max(maxZ, Math.Max(sp.Z, ep.Z));
                            minZ = Math.Min(minZ, Math.Min(sp.Z, ep.Z));
                            if (curve is Line)
                            {
                                Line line = curve as Line;
                                if (MathCalcFunc.CompareValue(line.Direction.Z, 0, 0.01) == 0)
                                {
                                    if (bottomLine == null || MathCalcFunc.CompareValue(sp.Z, bottomLine.GetEndPoint(0).Z, 0.01) < 0)
                                    {
                                        bottomLine = line;
                                    }
                                }
                            }
                        }
                        // A face without a horizontal line gets no side walls.
                        if (bottomLine != null)
                        {
                            XYZ endPint1 = bottomLine.GetEndPoint(0);
                            XYZ endPoint2 = bottomLine.GetEndPoint(1);
                            XYZ bottomPoint = (endPint1 + endPoint2) * 0.5;
                            // overloadPoint lies beyond endPint1 by half the bottom edge. Example:
                            // with ends (0,0) and (2,0), the midpoint is (1,0) and the test point
                            // is (-1,0).
                            XYZ overloadPoint = endPint1 + (endPint1 - bottomPoint);

                            HyPoint2D pointTobeTest = new HyPoint2D(overloadPoint.X, overloadPoint.Y);
                            XYZ rayDir = planarFace.FaceNormal.Normalize();
                            Line line;
                            Line line2;
                            // If the test point is strictly inside the room, the endPint1 half is
                            // lined with the interior type and the endPoint2 half with the
                            // exterior type. Otherwise the two halves swap types.
                            var posType = MathCalcFunc.CalcPointLoopPos(pointTobeTest, roomBoundPoint2DList, 0.01);
                            if (!(posType == PointLoopPosType.Outer || posType == PointLoopPosType.Boundary))
                            {
                                // Each half-line is pushed along the face normal by half of its
                                // type's width, so a wall centred on the line has one side on the
                                // face.
                                line = Line.CreateBound(endPint1 + rayDir * (this.interSurfaceType.Width * 0.5), bottomPoint + rayDir * (this.interSurfaceType.Width * 0.5));
                                line2 = Line.CreateBound(endPoint2 + rayDir * (this.exterSurfaceType.Width * 0.5), bottomPoint + rayDir * (this.exterSurfaceType.Width * 0.5));
                            }
                            else
                            {
                                line = Line.CreateBound(endPoint2 + rayDir * (this.interSurfaceType.Width * 0.5), bottomPoint + rayDir * (this.interSurfaceType.Width * 0.5));
                                line2 = Line.CreateBound(endPint1 + rayDir * (this.exterSurfaceType.Width * 0.5), bottomPoint + rayDir * (this.exterSurfaceType.Width * 0.5));
                            }
                            // Both walls use the face's full Z range as their height and
                            // endPint1's height above the base level as their base offset. Each
                            // wall is created in its own try, so one failure doesn't block the
                            // other.
                            try
                            {
                                HyRoomUtils.CancelRoomBounding(Wall.Create(document, line, this.interSurfaceType.Id, this.baseLevel.Id, maxZ - minZ, endPint1.Z - this.baseLevel.Elevation, false, false));
                            }
                            catch (Exception)
                            {

                            }

                            try
                            {
                                HyRoomUtils.CancelRoomBounding(Wall.Create(document, line2, this.exterSurfaceType.Id, this.baseLevel.Id, maxZ - minZ, endPint1.Z - this.baseLevel.Elevation, false, false));
                            }
                            catch (Exception)
                            {

                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }

            }
        }

        /// <summary>
        /// 检测并添加，过滤不合法的edge
        /// </summary>
        private void CheckAdd2FaceList(Edge edge, Face sideFace, XYZ familyCenter, double validDist, List<Face> topBtmFaceList, List<Face> sideFaceList, Dictionary<Face, XYZ> faceProjectDict)
        {
            Curve curve = edge.AsCurve();
            // Five degrees in radians: the tolerance for treating a planar face as horizontal.
            double val = 5.0 * Math.PI / 180.0;
            XYZ p1 = curve.GetEndPoint(0);
            XYZ p2 = curve.GetEndPoint(1);
            XYZ p3;
            // The middle test point is the midpoint for a line and the middle tessellation point
            // for any other curve. This point is also the value recorded in faceProjectDict.
            if (curve is Line)
            {
                p3 = (p1 + p2) * 0.5;
            }
            else
            {
                IList<XYZ> xyzLst = curve.Tessellate();
                p3 = xyzLst[xyzLst.Count / 2];
            }

            double dist1 = familyCenter.DistanceTo(p1);
            double dist2 = familyCenter.DistanceTo(p2);
            double dist3 = familyCenter.DistanceTo(p3);
            // All three points must lie within validDist of the instance centre, with a tolerance
            // of 0.1, for the edge to count as part of the opening.
            if (MathCalcFunc.CompareValue(dist1, validDist, 0.1) <= 0 && MathCalcFunc.CompareValue(dist2, validDist, 0.1) <= 0 && MathCalcFunc.CompareValue(dist3, validDist, 0.1) <= 0)
            {
                //Face的相关面
                Face relatedFace = edge.GetFace(0);
                // Of the two faces that share the edge, the one that isn't the wall's side face is
                // the opening face being classified.
                if (relatedFace == sideFace)
                {
                    relatedFace = edge.GetFace(1);
                }
                if (relatedFace is PlanarFace)
                {
                    PlanarFace planarFace = relatedFace as PlanarFace;
                    // Faces whose normal is within five degrees of straight up or straight down
                    // are top or bottom faces. All other planar faces are side faces.
                    if (MathCalcFunc.CompareValue(planarFace.FaceNormal.AngleTo(XYZ.BasisZ), val, 0.01) <= 0 || MathCalcFunc.CompareValue(planarFace.FaceNormal.AngleTo(-XYZ.BasisZ), val, 0.01) <= 0)
                    {
                        topBtmFaceList.Add(relatedFace);
                    }
                    else
                    {
                        sideFaceList.Add(relatedFace);
                    }
                }
                else//如果非平面，一定是上下面
                {
                    topBtmFaceList.Add(relatedFace);
                }
                // The recorded point later decides whether a curved face is treated as top or
                // bottom.
                faceProjectDict.Add(relatedFace, p3);
            }
        }
        #endregion

    }
}
