/*
 * Answers geometric and neighbour questions about Revit rooms: their boundary curves and segments,
 * bounding walls, and the doors, windows, beams, columns, floors and finish walls related to them.
 * GetBoundaryCurves and GetRoomLoops turn a room outline into flat HyLoop polygons. WallInsertRoom
 * and BoardInsertRoom take those polygons and test walls and slab-like hosts against them.
 * GetBoxIntersectElements is the shared coarse filter: it returns every element whose bounding box
 * overlaps the room's box. The beam, floor, column and finish-wall queries then narrow that set by
 * category, height, point-in-polygon or solid overlap. CheckIsDecorated and CheckisRoomBoundary
 * act as filters inside several of these queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

namespace Sollanix.QUAMEVIK.ToolKit.Revit
{
    public static class HyRoomUtils
    {
        /// <summary>
        /// Reads boundaries at the finish face, so curves follow wall finishes rather than wall
        /// centres. A null room or a room without boundaries yields an empty list. When
        /// boundarySegList is given, it is filled with the segments that match the returned curves,
        /// so callers can map each curve back to its bounding element.
        /// </summary>
        public static List<Curve> GetBoundaryCurves(this Room room, List<BoundarySegment> boundarySegList = null)
        {
            var curveList = new List<Curve>();
            var boundOptions = new SpatialElementBoundaryOptions
            {
                SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.Finish
            };
            var boundaries = room?.GetBoundarySegments(boundOptions);
            if (boundaries == null || boundaries.Count <= 0)
            {
                return curveList;
            }
            // With a single loop every segment is returned in Revit's order, and no loop
            // classification is needed.
            if (boundaries.Count == 1)
            {
                foreach (var boundarySeg in boundaries[0])
                {
                    curveList.Add(boundarySeg.GetCurve());
                    boundarySegList?.Add(boundarySeg);
                }
            }
            else
            {
                var curveLoopList = new List<CurveLoop>();
                var olderLoopList = new List<CurveLoop>();
                var resultLoop = new List<List<CurveLoop>>();
                // Maps each CurveLoop built below back to its original segments, so that the
                // segments of the loop chosen after classification can still be reported.
                var curveLoopBoundsDic = new Dictionary<CurveLoop, IList<BoundarySegment>>();
                foreach (var seg in boundaries)
                {
                    var curveList1 = new List<Curve>();
                    foreach (var curve in seg)
                    {
                        curveList1.Add(curve.GetCurve());
                    }
                    var curveLoop = CurveLoop.Create(curveList1);
                    curveLoopList.Add(curveLoop);
                    curveLoopBoundsDic.Add(curveLoop,seg);
                }

                // ClassifyLoopList may reorder or remove entries of curveLoopList. The result is
                // whatever loop it leaves at index 0, and the other loops of a multi-loop room are
                // dropped.
                ElementCommonFunc.ClassifyLoopList(curveLoopList, olderLoopList, resultLoop);
                if (curveLoopList.Count > 0)
                {
                    var theloop = curveLoopList[0];
                    foreach (var curve in theloop)
                    {
                        curveList.Add(curve);
                    }
                    if (boundarySegList != null)
                    {
                        IList<BoundarySegment> boundList = null;
                        // If the chosen loop is not found among the loops built here, the curves
                        // are still returned but no segments are added.
                        if (curveLoopBoundsDic.TryGetValue(theloop, out boundList))
                        {
                            boundarySegList.AddRange(boundList);
                        }
                    }
                }
            }
            return curveList;
        }

        /// <summary>
        /// Only the first boundary loop is inspected, and default boundary options are used rather
        /// than finish faces. Curtain walls and walls whose name marks them as decorative are
        /// skipped. A wall that contributes several segments is listed once, because curveIdList
        /// tracks the ids already added.
        /// </summary>
        public static List<Wall> GetBoundaryWalls(Room room, InterWallType wallType = InterWallType.Architecture)
        {
            var wallList = new List<Wall>();
            var elementList = new List<Element>();
            var boundOptions = new SpatialElementBoundaryOptions();
            var boundaries = room?.GetBoundarySegments(boundOptions);
            if (boundaries != null && boundaries.Count > 0)
            {
                foreach (var boundarySeg in boundaries[0])
                {
                    // Segments not backed by an element give a null here, and the "is Wall" test
                    // further down drops them.
                    elementList.Add(room.Document.GetElement(boundarySeg.ElementId));
                }
            }
            var curveIdList = new List<int>();
            foreach (var per in elementList)
            {
                if (per is Wall curtainWall && curtainWall.WallType.Kind != WallKind.Curtain && !CheckIsDecorated(per))
                {
                    if (curveIdList.Count <= 0 || curveIdList.IndexOf(curtainWall.Id.IntegerValue) < 0)
                    {
                        // Both keeps every qualifying wall. Architecture keeps walls with no
                        // analytical surface model. Structural keeps walls that have one.
                        if (wallType == InterWallType.Both)
                        {
                            wallList.Add(curtainWall);
                            curveIdList.Add(curtainWall.Id.IntegerValue);
                        }
                        else
                        {
                            var analyModel = curtainWall.GetAnalyticalModel() as Autodesk.Revit.DB.Structure.AnalyticalModelSurface;
                            if (wallType == InterWallType.Architecture && analyModel == null)
                            {
                                wallList.Add(curtainWall);
                                curveIdList.Add(curtainWall.Id.IntegerValue);
                            }
                            else if(wallType == InterWallType.Structural && analyModel != null)
                            {
                                wallList.Add(curtainWall);
                                curveIdList.Add(curtainWall.Id.IntegerValue);
                            }
                        }
                    }
                }
            }
            return wallList;
        }

        /// <summary>
        /// Each curve is tessellated into a polyline, Z is dropped, and the points become
        /// consecutive 2D segments. For example, a straight line tessellates to 2 points and gives
        /// 1 segment, while an arc that tessellates to 9 points gives 8 segments.
        /// MathCalcFunc.GetLoops then reassembles these segments into closed loops using the two
        /// tolerances given.
        /// </summary>
        public static List<HyLoop> GetRoomLoops(List<Autodesk.Revit.DB.Curve> roomCurves)
        {
            var lineSegList = new List<HyLineSeg2D>();
            foreach (var curve in roomCurves)
            {
                for (var i = 0; i < curve.Tessellate().Count - 1; i++)
                {
                    var startPt_A = curve.Tessellate()[i];
                    var endPt_A = curve.Tessellate()[i+1];
                    var StartPt = new HyPoint2D(startPt_A.X, startPt_A.Y);
                    var EndPt = new HyPoint2D(endPt_A.X, endPt_A.Y);
                    var lineSeg = new HyLineSeg2D(StartPt, EndPt);
                    lineSegList.Add(lineSeg);
                }
            }
            return MathCalcFunc.GetLoops(lineSegList, 0.0001, 0.01);
        }

        

        /// <summary>
        /// Returns true when both ends of the wall's location line lie inside or on the room loops.
        /// If they do not, and a room is supplied, an end also counts when it touches an element on
        /// the room's first boundary loop. The wall's line must first intersect the loops at all,
        /// otherwise the result is false.
        /// </summary>
        public static bool WallInsertRoom(Wall wallEle, List<HyLoop> roomLoop, Room room = null)
        {
            HyLineSeg3D wallLine = ElementCommonFunc.GetLocationToHyLine(wallEle);
            var wallLine1 = wallEle.Location as LocationCurve;
            TGLine3D tGLine3D = new TGLine3D();
            // The test line passes through the first endpoint and runs along the direction from
            // endpoint2 to endpoint1, flattened to Z = 0 so that it matches the 2D room loops.
            tGLine3D.SetFixedPoint(wallLine.EndPoint1.X, wallLine.EndPoint1.Y, 0);
            tGLine3D.SetVector(wallLine.EndPoint1.X - wallLine.EndPoint2.X, wallLine.EndPoint1.Y - wallLine.EndPoint2.Y, 0);
            List<HyPoint3D> PointIn = new List<HyPoint3D>();
            if (MathCalcFunc.Intersect(tGLine3D, roomLoop, ref PointIn, 1e-06))
            {
                bool p1In = false;
                bool p2In = false;
                foreach (var loop in roomLoop)
                {
                    // An end counts as in when any loop reports it as inside or on the boundary,
                    // within a tolerance of 0.1. The flags only ever switch on, so one loop can
                    // satisfy endpoint1 and another can satisfy endpoint2.
                    var n1 = MathCalcFunc.CalcPointLoopPos(wallLine.EndPoint1, loop, 0.1);
                    if (n1 != PointLoopPosType.ptOutside)
                    {
                        p1In = true;
                    }
                    var n2 = MathCalcFunc.CalcPointLoopPos(wallLine.EndPoint2, loop, 0.1);
                    if (n2 != PointLoopPosType.ptOutside)
                    {
                        p2In = true;
                    }
                }
                if (p1In && p2In)
                {
                    return true;
                }
                // The fallback starts from the earlier flags and adds ends that lie on a
                // curve-based boundary element or inside the box of a point-based one. For
                // example, endpoint1 can already be inside the loop and endpoint2 can sit on the
                // axis of a bounding wall, which together return true.
                if (room != null)
                {
                    var elementList = new List<Element>();
                    var boundOptions = new SpatialElementBoundaryOptions();
                    var boundaries = room?.GetBoundarySegments(boundOptions);
                    if (boundaries != null && boundaries.Count > 0)
                    {
                        foreach (var boundarySeg in boundaries[0])
                        {
                            elementList.Add(room.Document.GetElement(boundarySeg.ElementId));
                        }
                    }
                    foreach (var ele in elementList)
                    {
                        if (ele.Location is LocationCurve locationCurve)
                        {
                            // The projection distance is the gap from the wall's 3D endpoint to
                            // the boundary element's location curve. A gap within 0.01 counts as
                            // touching.
                            var result1 = locationCurve.Curve.Project(wallLine1?.Curve.GetEndPoint(0));
                            var result2 = locationCurve.Curve.Project(wallLine1?.Curve.GetEndPoint(1));
                            if (MathCalcFunc.CompareValue(result1.Distance, 0, 0.01) == 0)
                            {
                                p1In = true;
                            }
                            if (MathCalcFunc.CompareValue(result2.Distance, 0, 0.01) == 0)
                            {
                                p2In = true;
                            }
                        }
                        else if (ele.Location is LocationPoint locationPoint)
                        {
                            // For point-located boundary elements, the box comes from the active
                            // view, and only X and Y are compared, each with a tolerance of 0.01.
                            var box1 = ele.get_BoundingBox(ele.Document.ActiveView);
                            var pt1 = wallLine1?.Curve.GetEndPoint(0);
                            var pt2 = wallLine1?.Curve.GetEndPoint(1);
                            if (MathCalcFunc.CompareValue(pt1.X, box1.Min.X, 0.01) >= 0 && MathCalcFunc.CompareValue(pt1.Y, box1.Min.Y, 0.01) >= 0 &&
                                MathCalcFunc.CompareValue(pt1.X, box1.Max.X, 0.01) <= 0 && MathCalcFunc.CompareValue(pt1.Y, box1.Max.Y, 0.01) <= 0)
                            {
                                p1In = true;
                            }
                            if (MathCalcFunc.CompareValue(pt2.X, box1.Min.X, 0.01) >= 0 && MathCalcFunc.CompareValue(pt2.Y, box1.Min.Y, 0.01) >= 0 &&
                                MathCalcFunc.CompareValue(pt2.X, box1.Max.X, 0.01) <= 0 && MathCalcFunc.CompareValue(pt2.Y, box1.Max.Y, 0.01) <= 0)
                            {
                                p2In = true;
                            }
                        }
                    }
                    if (p1In && p2In)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Collects the outline of every bottom face of the host, tessellated and flattened to XY
        /// the same way as GetRoomLoops. The polygon intersection of that outline with the room
        /// loops decides the result: any non-empty overlap returns true.
        /// </summary>
        public static bool BoardInsertRoom(Element board, List < HyLoop > roomLoop)
        {
            var hosetBoard = board as HostObject;
            var faceRefList = HostObjectUtils.GetBottomFaces(hosetBoard);
            var lineSegList = new List<HyLineSeg2D>();
            foreach (Reference refer in faceRefList)
            {
                var face = hosetBoard.GetGeometryObjectFromReference(refer) as PlanarFace;
                foreach (EdgeArray edges in face.EdgeLoops)
                {
                    foreach (Edge edge in edges)
                    { 
                        var curve = edge.AsCurve();
                        for (var i = 0; i < curve.Tessellate().Count - 1; i++)
                        {
                            var startPt_A = curve.Tessellate()[i];
                            var endPt_A = curve.Tessellate()[i + 1];
                            var StartPt = new HyPoint2D(startPt_A.X, startPt_A.Y);
                            var EndPt = new HyPoint2D(endPt_A.X, endPt_A.Y);
                            var lineSeg = new HyLineSeg2D(StartPt, EndPt);
                            lineSegList.Add(lineSeg);
                        }
                    }
                }
            }
            // Edges from several faces and several edge loops are pooled into one segment list,
            // and GetLoops rebuilds the closed loops from it.
            var resultLoop = MathCalcFunc.GetLoops(lineSegList, 0.0001, 0.01);

            var res = PolygonBoolOperManager.Instance.DoBoolOper(GpcOperation.Intersection,
                                                    resultLoop,
                                                    roomLoop,
                                                    FolderVisitor.AppFolder,
                                                    0, -2, 0.01);

            if (res != null && res.Count != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Intersects the element's solid with the room's solid and returns the flag that
        /// ExecuteModify reports. boardSolid is passed by reference, so it may be replaced by the
        /// modified result.
        /// </summary>
        public static bool BaseBoardInsertRoom(Element baseBoard, Room room)
        {
            var boardSolid = BooleanOperation.GetOriginalSolid(baseBoard);
            var roomSolid = BooleanOperation.GetOriginalSolid(room);
            var result = BooleanOperation.ExecuteModify(ref boardSolid , roomSolid, BoolOper.Intersect);
            return result;
        }

        /// <summary>
        /// 获取房间相关的门或窗
        /// </summary>
        public static List<FamilyInstance> GetRelatedDoorWindow(this Room room, bool isDoor)
        {
            // Scans every door or window instance in the document, not only those near the room.
            // For each instance only the first non-null property among Room, ToRoom and FromRoom
            // is compared with the room. For example, a door whose Room is another room is not
            // added even when its ToRoom is this room.
            var doorList = new List<FamilyInstance>();
            if (room != null)
            {
                var DoorWindowList = new List<Element>();
                var FilterCollector = new FilteredElementCollector(room.Document);
                if (isDoor)
                {
                    DoorWindowList.AddRange(FilterCollector.OfClass(typeof(FamilyInstance)).OfCategory(BuiltInCategory.OST_Doors).ToElements());
                }
                else
                {
                    DoorWindowList.AddRange(FilterCollector.OfClass(typeof(FamilyInstance)).OfCategory(BuiltInCategory.OST_Windows).ToElements());
                }
                foreach (var ele in DoorWindowList)
                {
                    var door = ele as FamilyInstance;
                    if (door != null)
                    {
                        if (door.Room != null)
                        {
                            if (door.Room.Id.IntegerValue == room.Id.IntegerValue)
                            {
                                doorList.Add(door);
                            }
                        }
                        else if (door.ToRoom != null)
                        {
                            if (door.ToRoom.Id.IntegerValue == room.Id.IntegerValue)
                            {
                                doorList.Add(door);
                            }
                        }
                        else if (door.FromRoom != null)
                        {
                            if (door.FromRoom.Id.IntegerValue == room.Id.IntegerValue)
                            {
                                doorList.Add(door);
                            }
                        }
                    }
                }
            }
            return doorList;
        }


        /// <summary>
        /// 获取房间内相关的梁
        /// </summary>
        public static List<FamilyInstance> GetIntersectBeams(Room room)
        {
            // Candidates come from the bounding-box overlap test, so any structural framing whose
            // box touches the room's box is included, even if it lies outside an irregular room
            // outline.
            var beamList = new List<FamilyInstance>();
            var elementList = HyRoomUtils.GetBoxIntersectElements(room, typeof(FamilyInstance)); 
            foreach (var ele in elementList)
            {
                if (ele.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFraming)
                {
                    beamList.Add(ele as FamilyInstance);
                }
            }
            return beamList;
        }

        /// <summary>
        /// 获取相交地板
        /// </summary>
        public static List<Floor> GetIntersectFloors(this Room room)
        {
            // Keeps floors that overlap the room's box, are room-bounding, are not decorative, and
            // whose bottom lies more than 0.01 above the room's bottom. For example, with the room
            // bottom at 0, a slab with its bottom at 10 is kept, while the slab under the room at
            // -0.5 is not.
            var floorList = new List<Floor>();
            var roomBoundingBox = room.get_BoundingBox(null);
            if (roomBoundingBox == null)
            {
                return floorList;
            }
            // The box corners are mapped through the box transform so that Z comparisons happen in
            // model coordinates.
            roomBoundingBox.Min = roomBoundingBox.Transform.OfPoint(roomBoundingBox.Min);
            roomBoundingBox.Max = roomBoundingBox.Transform.OfPoint(roomBoundingBox.Max);
            var elementList = HyRoomUtils.GetBoxIntersectElements(room, typeof(Floor));
            foreach (var ele in elementList)
            {
                var floor = ele as Floor;
                if (!CheckIsDecorated(ele) && CheckisRoomBoundary(ele))
                {
                    var floorBoundingBox = floor.get_BoundingBox(null);
                    floorBoundingBox.Min = floorBoundingBox.Transform.OfPoint(floorBoundingBox.Min);
                    floorBoundingBox.Max = floorBoundingBox.Transform.OfPoint(floorBoundingBox.Max);
                    if (MathCalcFunc.CompareValue(floorBoundingBox.Min.Z , roomBoundingBox.Min.Z, 0.01) > 0)
                    {
                        floorList.Add(floor);
                    }
                }
            }
            return floorList;
        }

        /// <summary>
        /// 获取房间内相交梁和柱
        /// </summary>
        public static void GetIntersectColumnBeamFloor(Room room, List<Element> columnList, List<Element> beamList, List<Element> floorList)
        {
            // Appends to the three caller-owned lists without clearing them. Columns, structural
            // or architectural, are taken with no height check. Beams and non-decorative floors
            // must have their bottom more than 0.1 above the room's bottom, a looser tolerance
            // than GetIntersectFloors uses. Floors here are not required to be room-bounding.
            if (room != null)
            {
                var roomBoundingBox = room.get_BoundingBox(null);
                if (roomBoundingBox == null)
                {
                    return;
                }
                roomBoundingBox.Min = roomBoundingBox.Transform.OfPoint(roomBoundingBox.Min);
                roomBoundingBox.Max = roomBoundingBox.Transform.OfPoint(roomBoundingBox.Max);
                var elementList = HyRoomUtils.GetBoxIntersectElements(room, null);
                foreach (var ele in elementList)
                {
                    // Elements without a category cannot be cast to a BuiltInCategory, so they are
                    // skipped.
                    if (ele.Category != null)
                    {
                        BuiltInCategory curBuiltInCategory = (BuiltInCategory)ele.Category.Id.IntegerValue;
                        if (curBuiltInCategory == BuiltInCategory.OST_StructuralColumns || curBuiltInCategory == BuiltInCategory.OST_Columns)
                        {
                            columnList.Add(ele);
                        }
                        else if (curBuiltInCategory == BuiltInCategory.OST_StructuralFraming)
                        {
                            var beamBoundingBox = ele.get_BoundingBox(null);
                            beamBoundingBox.Min = beamBoundingBox.Transform.OfPoint(beamBoundingBox.Min);
                            beamBoundingBox.Max = beamBoundingBox.Transform.OfPoint(beamBoundingBox.Max);
                            if (MathCalcFunc.CompareValue(beamBoundingBox.Min.Z, roomBoundingBox.Min.Z, 0.1) > 0)
                            {
                                beamList.Add(ele);
                            }
                        }
                        else if (curBuiltInCategory == BuiltInCategory.OST_Floors)
                        {
                            if (!CheckIsDecorated(ele))
                            {
                                var floorBoundingBox = ele.get_BoundingBox(null);
                                floorBoundingBox.Min = floorBoundingBox.Transform.OfPoint(floorBoundingBox.Min);
                                floorBoundingBox.Max = floorBoundingBox.Transform.OfPoint(floorBoundingBox.Max);
                                if (MathCalcFunc.CompareValue(floorBoundingBox.Min.Z, roomBoundingBox.Min.Z, 0.1) > 0)
                                {
                                    floorList.Add(ele);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects walls that do not bound rooms but sit mostly within the room. They must overlap
        /// the room's height band, fit inside the room's XY box, and have at least 70% of their
        /// volume inside the room solid. The method returns early when the room has no boundary
        /// curves or no solid. Any wall that throws during the solid work is silently skipped.
        /// </summary>
        public static void GetWallDecoratedSurface(Room room, List<Wall> drtSurfaceList)
        {
            var elementList = HyRoomUtils.GetBoxIntersectElements(room, typeof(Wall));
            var roomBoundCurves = HyRoomUtils.GetBoundaryCurves(room, null);
            if (roomBoundCurves.Count == 0)
            {
                return;
            }
            var roomSolid = BooleanOperation.GetOriginalSolid(room);
            if (roomSolid == null)
            {
                return;
            }
            var roomBoundingBox = roomSolid.GetBoundingBox();
            roomBoundingBox.Min = roomBoundingBox.Transform.OfPoint(roomBoundingBox.Min);
            roomBoundingBox.Max = roomBoundingBox.Transform.OfPoint(roomBoundingBox.Max);
            // The Z of the first boundary curve's start serves as the room base height for the
            // band test below.
            var baseHeight = roomBoundCurves[0].GetEndPoint(0).Z;
            foreach (var element in elementList)
            {
                if (!CheckisRoomBoundary(element))
                {
                    try
                    {
                        var solid = BooleanOperation.GetCutSolid(element);
                        var surfaceBoundingBox = solid.GetBoundingBox();
                        surfaceBoundingBox.Min = surfaceBoundingBox.Transform.OfPoint(surfaceBoundingBox.Min);
                        surfaceBoundingBox.Max = surfaceBoundingBox.Transform.OfPoint(surfaceBoundingBox.Max);
                        // Skips walls whose top is at or below the base height, and walls whose
                        // bottom starts 4.92 or more above it.
                        if (MathCalcFunc.CompareValue (baseHeight , surfaceBoundingBox.Max.Z, 0.001) >= 0 ||
                            MathCalcFunc.CompareValue(surfaceBoundingBox.Min.Z - baseHeight, 4.92, 0.001) >= 0)
                        {
                            continue;
                        }
                        // Every XY extent of the wall solid must lie within the room solid's box,
                        // with a tolerance of 0.001.
                        if (MathCalcFunc.CompareValue(roomBoundingBox.Min.X , surfaceBoundingBox.Min.X, 0.001) <= 0 &&
                            MathCalcFunc.CompareValue(roomBoundingBox.Max.X , surfaceBoundingBox.Max.X, 0.001) >= 0 &&
                            MathCalcFunc.CompareValue(roomBoundingBox.Max.Y , surfaceBoundingBox.Max.Y, 0.001) >= 0 && 
                            MathCalcFunc.CompareValue(roomBoundingBox.Min.Y , surfaceBoundingBox.Min.Y, 0.001) <= 0)
                        {
                            bool kk = false; 
                            var intersectSolid = BooleanOperation.Execute(roomSolid, solid, BoolOper.Intersect, ref kk);
                            // kk reports whether the intersection succeeded. For example, with a
                            // wall solid volume of 10, an overlap of 7.5 passes the 7 threshold,
                            // and an overlap of 6 does not.
                            if (kk && MathCalcFunc.CompareValue(intersectSolid.Volume , solid.Volume * 0.7, 0.1) >= 0)
                            {
                                drtSurfaceList.Add(element as Wall);
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// 获取框内物体
        /// </summary>
        public static IList<Element> GetBoxIntersectElements(Room room, Type filterType)
        {
            // Returns an empty list when the room has no bounding box. Otherwise it returns every
            // non-type element, optionally restricted to one class, whose box overlaps the room's
            // model-space box. This is only a box test, so callers must refine the result
            // themselves.
            IList<Element> resultEleList = null;

            var box = room.get_BoundingBox(null);
            if (box == null)
            {
                return new List<Element>();
            }
            box.Min = box.Transform.OfPoint(box.Min);
            box.Max = box.Transform.OfPoint(box.Max);
            var bbxIntersectsFilter = new Autodesk.Revit.DB.BoundingBoxIntersectsFilter(new Outline(box.Min, box.Max));
            var collFilter = new Autodesk.Revit.DB.FilteredElementCollector(room.Document);
            if (filterType != null)
            {
                resultEleList = collFilter.WherePasses(bbxIntersectsFilter).OfClass(filterType).WhereElementIsNotElementType().ToElements();
            }
            else
            {
                resultEleList = collFilter.WherePasses(bbxIntersectsFilter).WhereElementIsNotElementType().ToElements();
            }
            return resultEleList;
        }

        /// <summary>
        /// Adds point-located columns whose location point lies strictly inside the given polygon,
        /// within a tolerance of 0.01. Columns exactly on the outline are excluded. Line-based
        /// columns are ignored because they have no LocationPoint. Ids are tracked so that each
        /// column is added once.
        /// </summary>
        public static void GetColumnsInsideRoom(Room room, List<HyPoint2D> roomBoundPoint2DList, List<Element> columnList)
        {
            var allIntersectElements = HyRoomUtils.GetBoxIntersectElements(room, null);
            var elementIdList = new List<int>();
            foreach (var ele in allIntersectElements)
            {
                if (ele.Category != null)
                {
                    BuiltInCategory curBuiltInCategory = (BuiltInCategory)ele.Category.Id.IntegerValue;
                    if (curBuiltInCategory == BuiltInCategory.OST_StructuralColumns || curBuiltInCategory == BuiltInCategory.OST_Columns)
                    {
                        if (elementIdList.Count <= 0 || elementIdList.IndexOf(ele.Id.IntegerValue) < 0)
                        {
                            if (ele.Location is LocationPoint point)
                            {
                                //在房间里
                                if (MathCalcFunc.CalcPointLoopPos(new HyPoint2D(point.Point.X, point.Point.Y), roomBoundPoint2DList, 0.01) == PointLoopPosType.ptInside)
                                {
                                    columnList.Add(ele);
                                    elementIdList.Add(ele.Id.IntegerValue);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns off the Room Bounding parameter when the element has one, and leaves the element
        /// unchanged otherwise. Setting a parameter requires an open transaction in Revit.
        /// </summary>
        public static void CancelRoomBounding(this Element boundElement)
        {
            var roomBoundEle = boundElement?.get_Parameter(BuiltInParameter.WALL_ATTR_ROOM_BOUNDING);
            if (roomBoundEle != null)
            {
                roomBoundEle.Set(0);
            }
        }

        /// <summary>
        /// Returns true only when the Room Bounding parameter exists and equals 1. Elements without
        /// the parameter return false.
        /// </summary>
        public static bool CheckisRoomBoundary(Element element)
        {
            var roomBoundEle = element?.get_Parameter(BuiltInParameter.WALL_ATTR_ROOM_BOUNDING);
            if (roomBoundEle != null)
            {
                if (roomBoundEle.AsInteger() == 1)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true when the element's name contains the fixed marker text.
        /// </summary>
        public static bool CheckIsDecorated(Element element)
        {
            if (element.Name.IndexOf("装饰") >= 0 || element.Name.IndexOf("装饰") >= 0 || element.Name.IndexOf("装饰") >= 0)
            {
                return true;
            }
            return false;
        }
    }
}
