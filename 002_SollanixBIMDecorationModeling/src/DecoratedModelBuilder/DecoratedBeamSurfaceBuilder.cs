/*
 * Builds decorative walls that clad the beams passing through a Revit room. BuildModel reads a
 * room, a wall type and a document through InitParams, collects the columns, beams and floors that
 * meet the room, and extrudes the room boundary into a solid that all later clipping uses.
 * Straight beams go through GetStraightBeamSurfaceLoops, CalcSurfaceData and
 * CalcPlanarFaceLoopData, which turn each beam face into a wall profile plus opening loops. Arc
 * beams are set aside and later clad wall by wall through GenerateBeamSurface. Profile walls and
 * arc-beam walls are created in one transaction, and openings are cut into the profile walls in a
 * second one.
 */
using Sollanix.QUAMEVIK.Model.Base;
using Sollanix.QUAMEVIK.Model.BusiModel;
using Sollanix.QUAMEVIK.ToolKit;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using Room = Autodesk.Revit.DB.Architecture.Room;
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB.Structure;
using System.Windows;

namespace Sollanix.BIM.Decoration.Modeling.DecoratedModelBuilder
{
    /// <summary>
    /// Reuses the room, document, base level and boundary fields of the base builder; BuildModel
    /// must run InitParams before any helper below, because every helper reads those fields and the
    /// ones set here.
    /// </summary>
    public class DecoratedBeamSurfaceBuilder : DecoratedWallBuildingWallSurfaceBuilder
    {

        #region "◇◆◇ 私有变量 ◇◆◇"

        /// <summary>
        /// Distance in Revit internal units (feet) that a beam face is extruded along its normal to
        /// probe the room; CalcSurfaceData and CalcPlanarFaceLoopData both depend on this same
        /// value.
        /// </summary>
        private double surfaceSolidDist = 0.4;/*围护体积相对于面的左右偏移*/
        private WallType sideSurfaceType;/*墙面类型*/
        private List<Element> beamList;/*房间内梁集合*/
        private List<Element> columnList;/*房间内柱集合*/
        private List<Element> floorList;/*房间内楼板集合*/
        private Solid roomSolid;/*房间实体*/
        /// <summary>
        /// Keyed by ElementId.IntegerValue so the boolean steps can look up a column, beam or floor
        /// solid by id; an element whose GetOriginalSolid returns null has no entry and is skipped
        /// there.
        /// </summary>
        private Dictionary<int, Solid> elemSolidDict;/*房间内构件根据Id索引的字典*/

        #endregion

        public override void BuildModel(object[] paramArray)
        {
            // A false result means the parameter array was not room, wall type and document in
            // that order, or reading the room failed; nothing is created in that case.
            if (!InitParams(paramArray))
            {
                return;
            }
            beamList = new List<Element>();
            columnList = new List<Element>();
            floorList = new List<Element>();
            // Fills the three lists in place with the columns, beams and floors that meet the
            // room; every later step reads these lists.
            HyRoomUtils.GetIntersectColumnBeamFloor(room, columnList, beamList, floorList);
            /*获取房间实体*/
            BoundingBoxXYZ bbox = room.get_BoundingBox(null);
            // The bounding box corners are in its own transform's space, so they are mapped to
            // model coordinates before its height is used.
            bbox.Min = bbox.Transform.OfPoint(bbox.Min);
            bbox.Max = bbox.Transform.OfPoint(bbox.Max);
            List<CurveLoop> roomBoundLoopList = new List<CurveLoop>();
            CurveLoop roomBoundLoop = new CurveLoop();
            // CurveLoop.Append needs each curve to start where the previous one ended, so the
            // boundary curves must come in order; if they do not, Append throws here, before
            // either transaction has started.
            foreach (var curve in roomBoundList)
            {
                roomBoundLoop.Append(curve);
            }
            roomBoundLoopList.Add(roomBoundLoop);
            // The room solid is the boundary loop extruded upward from its own Z by the bounding
            // box height, for example a box from Z 0 to Z 9.8 gives a 9.8 ft tall prism.
            roomSolid = GeometryCreationUtilities.CreateExtrusionGeometry(roomBoundLoopList, XYZ.BasisZ, bbox.Max.Z - bbox.Min.Z);
            List<Element> arcBeamList = new List<Element>();
            // Each key is one wall profile (an outer loop as a curve list) and its value holds the
            // loops to cut as openings; keys are separate list objects, so two identical profiles
            // still get two entries.
            Dictionary<List<Curve>, List<CurveLoop>> wallCurveDict = new Dictionary<List<Curve>, List<CurveLoop>>();/*墙线对应分布开口*/
            // Fills wallCurveDict for straight beams and arcBeamList for beams whose location
            // curve is an Arc.
            GetStraightBeamSurfaceLoops(wallCurveDict, arcBeamList);
            Dictionary<Wall, List<CurveLoop>> wallLoopListDict = new Dictionary<Wall, List<CurveLoop>>();/*通过墙获取开口*/
            /*创建墙*/
            Transaction trans = new Transaction(document);
            // The same failure options, with WarningDiscard as the preprocessor, are reused for
            // the opening transaction below.
            FailureHandlingOptions options1 = trans.GetFailureHandlingOptions();
            WarningDiscard warning1 = new WarningDiscard();
            options1.SetFailuresPreprocessor(warning1);
            trans.SetFailureHandlingOptions(options1);
            try
            {
                trans.Start("创建装饰模型");
                foreach (var kvp in wallCurveDict)
                {
                    Wall wall = null;
                    try
                    {
                        // Creates a profile wall from the curve list; each failure is swallowed so
                        // one bad profile does not stop the others.
                        wall = Wall.Create(document, kvp.Key, sideSurfaceType.Id, baseLevel.Id, false);
                        if (wall != null)
                        {
                            double upHeight;
                            double lowHeight;
                            kvp.Key.GetZAxisRagne(out upHeight, out lowHeight);
                            // Turns the wall into an unconnected wall that matches the profile's Z
                            // range, for example level elevation 10, profile from Z 18 to 20 gives
                            // base offset 8 and height 2.
                            AfterCreate(wall, lowHeight - baseLevel.Elevation, upHeight - lowHeight);
                            // Only walls that were created are remembered, so openings are cut
                            // only into walls that exist.
                            wallLoopListDict.Add(wall, kvp.Value);
                            wall.CancelRoomBounding();
                            SetTopLimit(wall, null);
                        }
                    }
                    catch
                    {

                    }
                }
                foreach (var arcBeam in arcBeamList)
                {
                    try
                    {
                        // Arc-beam walls are built inside the same transaction as the profile
                        // walls; a failure on one beam is swallowed.
                        GenerateBeamSurface(arcBeam as FamilyInstance);
                    }
                    catch (Exception e)
                    {

                    }
                }
                trans.Commit();
            }
            catch (Exception ex)
            {
                trans.RollBack();
                // Any failure outside the per-item handlers rolls back every wall from this step
                // and is passed on to the caller.
                throw;
            }
            /*创建开口*/
            Transaction trans2 = new Transaction(document);
            // Openings are cut in their own transaction, after the walls have been committed; a
            // failure here is rolled back and not passed on.
            trans2.SetFailureHandlingOptions(options1);
            try
            {
                trans2.Start("创建装饰模型");
                foreach (KeyValuePair<Wall, List<CurveLoop>> kvp in wallLoopListDict)
                {
                    try
                    {
                        // Uses the opening loops that CalcPlanarFaceLoopData moved by the same
                        // offset as the wall profile.
                        AddOpening2Surface(kvp.Key, kvp.Value);
                    }
                    catch (Exception ex)
                    {

                    }
                }
                trans2.Commit();
            }
            catch (Exception ex)
            {
                trans2.RollBack();
            }
        }

        protected override bool InitParams(object[] paramArray)
        {
            try
            {
                if (paramArray.Length != 3)
                {
                    return false;
                }
                // The casts use as, so a wrong type becomes null; only a null room throws on the
                // next line and ends in false, while a null wall type or document is not checked
                // here.
                room = paramArray[0] as Room;
                sideSurfaceType = paramArray[1] as WallType;
                document = paramArray[2] as Document;
                roomBoundList = room.GetBoundaryCurves();
                baseLevel = room.Level;
                roomBoundPoint2DList = new List<HyPoint2D>();
                // Each boundary curve is turned into points, skipping index 0 because that start
                // point equals the previous curve's end point; on a closed boundary each vertex is
                // added once.
                for (int i = 0; i < roomBoundList.Count; i++)
                {
                    var curveArr = roomBoundList[i].Tessellate();/*曲线离散为点*/
                    for (int j = 1; j < curveArr.Count; j++)
                    {
                        roomBoundPoint2DList.Add(new HyPoint2D(curveArr[j].X, curveArr[j].Y));
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// 根据矩形梁实例生成相应的梁装饰墙
        /// </summary>
        /// <param name="beamInstance"></param>
        private void GenerateBeamSurface(FamilyInstance beamInstance)
        {
            // The thickness is read in millimetres from the beam's h parameter, then from 深度, and
            // stays 200 if neither parses; TryParse writes 0 on failure, so a non-numeric value
            // gives a zero height.
            double solidThickness = 200.0;/*默认200mm*/
            var solidThicknessStr = HyElementEssential.GetParameterValueString(beamInstance, "h");
            if (string.IsNullOrEmpty(solidThicknessStr))
            {
                solidThicknessStr = HyElementEssential.GetParameterValueString(beamInstance, "深度");
            }
            if (!string.IsNullOrEmpty(solidThicknessStr))
            {
                double.TryParse(solidThicknessStr, out solidThickness);
            }
            // Converts millimetres to Revit's internal feet, for example 600 mm gives about 1.97
            // ft, which becomes the wall height for planar faces.
            solidThickness /= 304.8;
            Solid originSolid = beamInstance.GetOriginalSolid();
            // The 0.05 value is passed through to GetLineElementProfiles as it stands; each
            // returned face is handled by its surface type, and faces of any other type are
            // ignored.
            foreach (var face in originSolid.GetLineElementProfiles(beamInstance, 0.05))
            {
                if (face is PlanarFace)
                {
                    PlanarFace planarFace = face as PlanarFace;
                    foreach (EdgeArray edgeArray in face.EdgeLoops)
                    {
                        var planarFaceCurveArr = GetPlanarSurfaceBaseCurve(edgeArray, planarFace);
                        foreach (var curve in planarFaceCurveArr)
                        {
                            GenerateModel(curve, solidThickness);
                        }
                    }
                }
                else if (face is CylindricalFace)
                {
                    foreach (EdgeArray edgeArray in face.EdgeLoops)
                    {
                        // height is passed by ref, so each cylindrical face overwrites
                        // solidThickness, and later faces of the same beam, planar ones included,
                        // use that new value.
                        var cylFaceCurveArr = GetCylindricalFaceBaseCurve(roomSolid, edgeArray, ref solidThickness);
                        foreach (var curve in cylFaceCurveArr)
                        {
                            GenerateModel(curve, solidThickness);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 创建平直的墙结构,方便后续根据墙生成开口（生成梁装饰墙的基础面）
        /// </summary>
        private void GetStraightBeamSurfaceLoops(Dictionary<List<Curve>, List<CurveLoop>> surfaceDict, List<Element> arcBeamList)
        {
            // Solids of all three element kinds are stored before any beam is processed, because
            // CalcSurfaceData subtracts every other element from each beam's probe solid.
            elemSolidDict = new Dictionary<int, Solid>();
            foreach (var column in columnList)
            {
                Solid solid = column.GetOriginalSolid();
                if (solid != null)
                {
                    // Dictionary.Add throws on a repeated id, so each element may appear only once
                    // across the three lists.
                    elemSolidDict.Add(column.Id.IntegerValue, solid);
                }
            }
            foreach (var beam in beamList)
            {
                Solid solid = beam.GetOriginalSolid();
                if (solid != null)
                {
                    elemSolidDict.Add(beam.Id.IntegerValue, solid);
                }
            }
            foreach (var floor in floorList)
            {
                Solid solid = floor.GetOriginalSolid();
                if (solid != null)
                {
                    elemSolidDict.Add(floor.Id.IntegerValue, solid);
                }
            }
            foreach (var beam in beamList)
            {
                // Only beams with a location curve are used; arc beams are deferred to
                // GenerateBeamSurface, and every other curve type goes through the profile path.
                if (beam.Location is LocationCurve)
                {
                    Curve curve = (beam.Location as LocationCurve).Curve;
                    if (curve != null)
                    {
                        if (curve is Arc)
                        {
                            arcBeamList.Add(beam);
                        }
                        else
                        {
                            CalcSurfaceData(beam, surfaceDict);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 突变分布
        /// </summary>
        /// <param name="beam"></param>
        private void CalcSurfaceData(Element beam, Dictionary<List<Curve>, List<CurveLoop>> surfaceDict)
        {
            Solid curSolid;
            if (elemSolidDict.TryGetValue(beam.Id.IntegerValue, out curSolid))
            {
                foreach (var face in curSolid.GetLineElementProfiles(beam, 0.05))
                {
                    PlanarFace planarFace = face as PlanarFace;
                    if (planarFace != null && CheckIntersect(planarFace))/*与房间是否有相交面*/
                    {
                        Solid surfaceSolid = null;/*依据面相对房间的左右偏差所分布的面域*/
                        try
                        {
                            // Extrudes the beam face outward by surfaceSolidDist along its normal;
                            // a face whose loops cannot be extruded is skipped.
                            surfaceSolid = GeometryCreationUtilities.CreateExtrusionGeometry(planarFace.GetEdgesAsCurveLoops(), planarFace.FaceNormal, surfaceSolidDist);
                        }
                        catch (Exception e)
                        {
                            continue;
                        }
                        if (surfaceSolid != null)
                        {
                            // Clipping to the room solid keeps only the slab that lies inside the
                            // room, so faces outside the room produce nothing.
                            BooleanOperation.ExecuteModify(ref surfaceSolid, roomSolid, BoolOper.kIntersect);/*与房间相交得到拉伸后的实体*/
                            // Removes columns, other beams and floors from the slab, which leaves
                            // holes where they cut through it.
                            ExecuteSurfaceSolid(ref surfaceSolid, beam);
                            foreach (var surSolidFace in surfaceSolid.Faces)
                            {
                                PlanarFace surSolidPlanarFace = surSolidFace as PlanarFace;
                                // Among the clipped slab's faces, only those facing the same way
                                // as the beam face are kept, to within 0.0001.
                                if (surSolidPlanarFace != null && surSolidPlanarFace.FaceNormal.IsAlmostEqualTo(planarFace.FaceNormal, 0.0001))
                                {
                                    IntersectionResult iResult = null;
                                    try
                                    {
                                        iResult = planarFace.Project(surSolidPlanarFace.Origin);
                                    }
                                    catch (Exception ex)
                                    {

                                    }
                                    // Of those faces, only the far cap lying surfaceSolidDist from
                                    // the beam face (within 0.01) is kept, so the near cap
                                    // touching the beam and the side faces are dropped.
                                    if (iResult != null && MathCalcFunc.CompareValue(iResult.Distance, surfaceSolidDist, 0.01) == 0)
                                    {
                                        CalcPlanarFaceLoopData(surSolidPlanarFace, surfaceDict);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 计算surface的loop信息
        /// </summary>
        /// <param name="planarFace"></param>
        /// <param name="surfaceDict"></param>
        private void CalcPlanarFaceLoopData(PlanarFace planarFace, Dictionary<List<Curve>, List<CurveLoop>> surfaceDict)
        {
            var loopArr = planarFace.GetEdgesAsCurveLoops();
            List<CurveLoop> outLoopList = new List<CurveLoop>();
            List<List<CurveLoop>> innerLoopListArr = new List<List<CurveLoop>>();
            // The far cap lies surfaceSolidDist out from the beam face, so moving it by half the
            // wall width minus that distance puts it half a wall width from the beam; with width
            // 0.1, the move is 0.05 - 0.4 = -0.35, leaving the curves 0.05 from the beam.
            XYZ normal = planarFace.FaceNormal.Normalize() * (sideSurfaceType.Width * 0.5 - surfaceSolidDist);
            // innerLoopListArr[i] is read as the holes of outLoopList[i], so ClassifyLoopList must
            // return one inner list for each outer loop.
            loopArr.ClassifyLoopList(outLoopList, innerLoopListArr);
            for (int i = 0; i < outLoopList.Count; i++)
            {
                CurveLoop outLoop = outLoopList[i];
                List<Curve> curveList = new List<Curve>();
                foreach (var curve in outLoop)
                {
                    Curve curveInner = curve.Clone(normal, false);
                    curveList.Add(curveInner);
                }
                List<CurveLoop> innerLoopList = new List<CurveLoop>();
                foreach (var innerLoops in innerLoopListArr[i])
                {
                    CurveLoop innerLoop = new CurveLoop();
                    foreach (var curve in innerLoops)
                    {
                        Curve curveOuter = curve.Clone(normal, false);
                        innerLoop.Append(curveOuter);
                    }
                    innerLoopList.Add(innerLoop);
                }
                // One dictionary entry per outer loop: the moved outer curves become a wall
                // profile and the moved inner loops become its openings.
                surfaceDict.Add(curveList, innerLoopList);
            }
        }

        /// <summary>
        /// 执行surface的布尔运算
        /// </summary>
        /// <param name="surfaceSolid"></param>
        private void ExecuteSurfaceSolid(ref Solid surfaceSolid, Element beam)
        {
            // Each subtraction is tried on its own and a failed one is skipped, so the slab keeps
            // whatever the earlier subtractions produced.
            foreach (var column in columnList)
            {
                Solid cloSolid;
                if (elemSolidDict.TryGetValue(column.Id.IntegerValue, out cloSolid))
                {
                    try
                    {
                        BooleanOperation.ExecuteModify(ref surfaceSolid, cloSolid, BoolOper.kDifference);
                    }
                    catch (Exception e)
                    {

                    }

                }
            }
            foreach (var refBeam in beamList)
            {
                // The beam being clad is skipped; subtracting its own solid would cut away the
                // slab where it touches the beam face.
                if (refBeam.Id.IntegerValue == beam.Id.IntegerValue)
                {
                    continue;
                }
                Solid beamSolid;
                if (elemSolidDict.TryGetValue(refBeam.Id.IntegerValue, out beamSolid))
                {
                    try
                    {
                        BooleanOperation.ExecuteModify(ref surfaceSolid, beamSolid, BoolOper.kDifference);
                    }
                    catch (Exception e)
                    {

                    }
                }
            }
            foreach (var floor in floorList)
            {
                Solid floorSolid;
                if (elemSolidDict.TryGetValue(floor.Id.IntegerValue, out floorSolid))
                {
                    try
                    {
                        BooleanOperation.ExecuteModify(ref surfaceSolid, floorSolid, BoolOper.kDifference);
                    }
                    catch (Exception e)
                    {

                    }
                }
            }
        }

        /// <summary>
        /// 检测平面是否与房间有相交面
        /// </summary>
        /// <param name="planarFace"></param>
        /// <returns></returns>
        private bool CheckIntersect(PlanarFace planarFace)
        {
            // Returns true as soon as any edge of the face has a segment inside the room solid; a
            // null face or a missing room solid gives false.
            if (planarFace != null && roomSolid != null)
            {
                SolidCurveIntersectionOptions resOption = new SolidCurveIntersectionOptions();
                resOption.ResultType = SolidCurveIntersectionMode.CurveSegmentsInside;
                foreach (EdgeArray edgeArray in planarFace.EdgeLoops)
                {
                    foreach (Edge edge in edgeArray)
                    {
                        var curve = edge.AsCurve();/*获取面在solid偏移处的边线集合*/
                        if (roomSolid.IntersectWithCurve(curve, resOption).SegmentCount > 0)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// 获取平直面的面域边线
        /// </summary>
        /// <param name="edgeArray"></param>
        /// <param name="planarFace"></param>
        /// <returns></returns>
        private List<Curve> GetPlanarSurfaceBaseCurve(EdgeArray edgeArray, PlanarFace planarFace)
        {
            List<Curve> curveList = new List<Curve>();
            Line basicLine = null;/*拉伸方向靠近基准面的边*/
            double basicAngle = 0.0;
            // Each line edge's angle to the Z axis is folded into 0 to π/2, and the edge with the
            // larger folded angle wins, which is the flatter one; for a vertical beam side, the
            // horizontal top and bottom edges beat the vertical end edges.
            foreach (Edge edge in edgeArray)/*选取最合适的基准边*/
            {
                Curve curve = edge.AsCurve();
                if (curve is Line)
                {
                    if (basicLine == null)
                    {
                        basicLine = curve as Line;
                        basicAngle = basicLine.Direction.AngleTo(XYZ.BasisZ);
                        if (MathCalcFunc.CompareValue(basicAngle, Math.PI * 0.5, 0.01) > 0)
                        {
                            basicAngle = Math.PI - basicAngle;/*与z轴可能为钝角*/
                        }
                    }
                    else
                    {
                        Line basLine2 = curve as Line;
                        double basAngle2 = basLine2.Direction.AngleTo(XYZ.BasisZ);
                        if (MathCalcFunc.CompareValue(basAngle2, Math.PI * 0.5, 0.01) > 0)
                        {
                            basAngle2 = Math.PI - basAngle2;/*与z轴可能为钝角*/
                        }
                        // Angles equal within 0.01 count as a tie; a larger angle replaces the
                        // current edge.
                        int value = MathCalcFunc.CompareValue(basAngle2, basicAngle, 0.01);
                        if (value > 0)
                        {
                            basicLine = basLine2;/*选择更接近z轴的*/
                            basicAngle = basAngle2;
                        }
                        else if (value == 0)
                        {
                            XYZ center1 = (basicLine.GetEndPoint(0) + basicLine.GetEndPoint(1)) * 0.5;
                            XYZ center2 = (basLine2.GetEndPoint(0) + basLine2.GetEndPoint(1)) * 0.5;
                            // On a tie the edge with the lower midpoint wins, so from the top and
                            // bottom edges of a beam side the bottom one becomes the base line.
                            if (MathCalcFunc.CompareValue(center2.Z, center1.Z, 0.001) < 0)/*如果存在水平面则选择底部,不可能存在梁下表面和侧面都是水平*/
                            {
                                basicLine = basLine2;
                                basicAngle = basAngle2;
                            }
                        }
                    }
                }
            }
            if (basicLine != null)
            {
                // The offset is half the wall width along the face normal, so the wall centre line
                // sits that far out and its inner face meets the beam face.
                XYZ normal = planarFace.FaceNormal.Normalize() * sideSurfaceType.Width * 0.5;
                SolidCurveIntersectionOptions resOption = new SolidCurveIntersectionOptions();
                resOption.ResultType = SolidCurveIntersectionMode.CurveSegmentsInside;
                // Only the parts of the base edge that lie inside the room are kept, and each part
                // becomes its own wall; an edge entirely outside the room returns an empty list.
                var res = roomSolid.IntersectWithCurve(basicLine, resOption);
                for (int i = 0; i < res.SegmentCount; i++)
                {
                    var line = res.GetCurveSegment(i) as Line;
                    if (line != null)
                    {
                        var clonLine = line.Clone(normal, false) as Line;/*内平移*/
                        if (clonLine != null)
                        {
                            curveList.Add(clonLine);
                        }
                    }
                }
            }
            return curveList;
        }

        /// <summary>
        /// 计算柱面的相关数据
        /// </summary>
        /// <param name="roomSolid"></param>
        /// <param name="edgeArray"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        private List<Curve> GetCylindricalFaceBaseCurve(Solid roomSolid, EdgeArray edgeArray, ref double height)
        {
            List<Curve> curveList = new List<Curve>();
            Arc basicArc = null;
            double upHeight, lowHeight;
            // The Z range of the whole edge loop gives the wall its bottom and its height,
            // whichever arc is chosen below.
            edgeArray.GetZAxisRagne(out upHeight, out lowHeight);/*获取面域的z范围*/
            foreach (Edge edge in edgeArray)/*选取最合适的基准边*/
            {
                Curve curve = edge.AsCurve();
                if (curve is Arc)
                {
                    if (basicArc == null)
                    {
                        basicArc = curve as Arc;
                    }
                    else
                    {
                        double bz = Math.Min(basicArc.GetEndPoint(0).Z, basicArc.GetEndPoint(1).Z);
                        // An arc replaces the current choice only if both its lowest end point and
                        // its centre are more than 0.01 lower, so the chosen arc is the bottom
                        // edge of the curved face.
                        if (MathCalcFunc.CompareValue(Math.Min(curve.GetEndPoint(0).Z, curve.GetEndPoint(1).Z), bz, 0.01) < 0)
                        {
                            Arc basArc2 = curve as Arc;
                            if (MathCalcFunc.CompareValue(basArc2.Center.Z, basicArc.Center.Z, 0.01) < 0)
                            {
                                basicArc = basArc2;
                            }
                        }
                    }
                }
            }
            if (basicArc != null)
            {
                // The arc is moved so that its first end point sits at the loop's lowest Z, for
                // example an end point at Z 12.3 with a range of 11.8 to 12.5 moves it down by
                // 0.5.
                XYZ verticalOffsetVec = new XYZ(0, 0, lowHeight - basicArc.GetEndPoint(0).Z);
                basicArc = basicArc.Clone(verticalOffsetVec, false) as Arc;
                // This is the value handed back through ref, 12.5 - 11.8 = 0.7 in that example.
                height = upHeight - lowHeight;
                double dist = sideSurfaceType.Width * 0.5;
                SolidCurveIntersectionOptions resOption = new SolidCurveIntersectionOptions();
                resOption.ResultType = SolidCurveIntersectionMode.CurveSegmentsInside;
                var res = roomSolid.IntersectWithCurve(basicArc, resOption);
                for (int i = 0; i < res.SegmentCount; i++)/*获取交部分圆弧*/
                {
                    var arc = res.GetCurveSegment(i) as Arc;
                    if (arc != null)
                    {
                        // Each arc part inside the room is passed to ArcExt_Indent with half the
                        // wall width; only non-null results become wall curves.
                        var clonArc = arc.ArcExt_Indent(dist);/*内平移*/
                        if (clonArc != null)
                        {
                            curveList.Add(clonArc);
                        }
                    }
                }
            }
            return curveList;
        }

        /// <summary>
        /// 根据相关数据生成装饰面
        /// </summary>
        /// <param name="basicCurve"></param>
        /// <param name="height"></param>
        private void GenerateModel(Curve basicCurve, double height)
        {
            try
            {
                // The wall base is set as an offset from the level at the curve's first end point,
                // for example Z 9.0 on a level at 0 with a 200 mm thickness gives a wall from 9.0
                // to about 9.66.
                double offsetVal = basicCurve.GetEndPoint(0).Z - baseLevel.Elevation;
                // The last two arguments are flip false and structural true; any failure is
                // swallowed, so a curve that Revit rejects produces no wall and no error.
                Wall curWall = Wall.Create(document, basicCurve, sideSurfaceType.Id, baseLevel.Id, height, offsetVal, false, true);
                if (curWall != null)
                {
                    curWall.CancelRoomBounding();
                    // Called the same way as for the profile walls in BuildModel, so both kinds of
                    // wall receive the same top-limit handling.
                    SetTopLimit(curWall, null);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// 设置偏移量
        /// </summary>
        /// <param name="drtWall"></param>
        /// <param name="offset"></param>
        /// <param name="height"></param>
        private void AfterCreate(Wall drtWall, double offset, double height)
        {
            // An invalid element id as the top constraint makes the wall unconnected, so the user
            // height set next decides its top.
            drtWall.SetElementParameterValue(BuiltInParameter.WALL_HEIGHT_TYPE, new ElementId(-1));
            // The base offset is set before the height, so the wall's bottom is placed first and
            // its top is then measured from that bottom.
            drtWall.SetElementParameterValue(BuiltInParameter.WALL_BASE_OFFSET, offset);
            drtWall.SetElementParameterValue(BuiltInParameter.WALL_USER_HEIGHT_PARAM, height);
        }
    }
}
