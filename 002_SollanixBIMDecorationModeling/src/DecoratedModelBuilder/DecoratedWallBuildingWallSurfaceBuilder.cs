/*
 * Builds finish walls along the inside faces of a room's bounding walls in Revit, then cuts the
 * bounding walls' openings into those finish walls. InitParams unpacks the room, finish wall type,
 * document, height and bottom offset, and converts the two lengths to feet. It also fills the
 * inherited boundary segment and curve lists, plus a flat 2D polygon of the room that is used for
 * inside/outside tests. GenerateBoundarySurface walks the boundary segments. A wall whose location
 * is not a line gets a finish wall drawn along an offset copy of the boundary curve. A straight
 * wall gets a profile wall whose outline and holes come from intersecting an extruded room-side
 * profile with the wall's solid. The hole loops are kept per new wall and handed to
 * AddOpening2Surface in a second transaction, after the walls are committed.
 */
namespace Sollanix.BIM.Decoration.Modeling.DecoratedModelBuilder
{
    using System;
    using System.Collections.Generic;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Architecture;
    using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
    using Sollanix.QUAMEVIK.ToolKit.Revit;
    
    //---------------------------------------------------------------------------------
    // 建筑墙体墙体内表面的装饰建模类
    //---------------------------------------------------------------------------------
    public class DecoratedWallBuildingWallSurfaceBuilder : DecoratedModelBuilderBaseClass
    {
        // 墙体类型
        protected WallType wallType;
        // 偏移量
        protected double btmOffset;
        // 自地板面起算的高度
        protected double decHeight;
        // 房间边界对象列表
        protected List<HyPoint2D> roomBoundPoint2DList;

        /// <summary>
        /// Runs two transactions: the first builds the finish walls and records each wall's hole
        /// loops; the second cuts openings into walls that already exist in the document. A failure
        /// in the first rolls it back and is thrown on, so the second does not run.
        /// </summary>
        public override void BuildModel(object[] paramArray)
        {
            // When the parameters cannot be read, the method returns without starting any
            // transaction and without reporting anything.
            if (!InitParams(paramArray))
            {
                return;
            }
            // Filled by GenerateBoundarySurface: each new profile wall is mapped to the hole loops
            // taken from the wall it lines.
            Dictionary<Wall, List<CurveLoop>> drtWallHoleDict = new Dictionary<Wall, List<CurveLoop>>();
            Transaction trans = new Transaction(document);
            // These failure options are also reused for the opening transaction below, so both
            // transactions share one preprocessor instance.
            FailureHandlingOptions options = trans.GetFailureHandlingOptions();
            WarningDiscard warnDiscard = new WarningDiscard();
            options.SetFailuresPreprocessor(warnDiscard);
            trans.SetFailureHandlingOptions(options);
            try
            {
                trans.Start("创建装饰模型");
                GenerateBoundarySurface(drtWallHoleDict);
                trans.Commit();
            }
            catch (Exception)
            {
                // Any exception rolls back every finish wall from this run; nothing is partly
                // committed, and the error is passed on so the opening pass below does not run.
                trans.RollBack();
                throw;
            }
            // Openings are cut only after the first commit, so every key in the dictionary is a
            // wall that exists in the document.
            if (drtWallHoleDict.Count > 0)
            {
                Transaction trans2 = new Transaction(document);
                trans2.SetFailureHandlingOptions(options);
                try
                {
                    trans2.Start("添加洞口");
                    foreach (KeyValuePair<Wall, List<CurveLoop>> item in drtWallHoleDict)
                    {
                        if (item.Value.Count > 0)
                        {
                            // Walls with an empty hole list are skipped here. Only the lists
                            // filled by GenerateStraightWallSurface can be empty, because
                            // GenerateBoundarySurface adds only non-empty ones.
                            AddOpening2Surface(item.Key, item.Value);
                        }
                    }
                    trans2.Commit();
                }
                catch (Exception)
                {
                    // Any failure while cutting rolls back every opening of this pass, but the
                    // finish walls from the first transaction stay committed. The exception is not
                    // rethrown.
                    trans2.RollBack();
                }
            }
        }

        protected override bool InitParams(object[] paramArray)
        {
            try
            {
                // Expected order: room, wall type, document, height, bottom offset. Any other
                // length is rejected before anything is read.
                if (paramArray.Length != 5)
                {
                    return false;
                }

                // The "as" casts yield null rather than throwing. A null room fails at GetLevel
                // below and lands in the catch, which returns false.
                room = paramArray[0] as Room;
                wallType = paramArray[1] as WallType;
                document = paramArray[2] as Document;
                // The unboxing casts throw unless the entries are boxed doubles, so a boxed int
                // also ends in the catch and returns false.
                btmOffset = (double)paramArray[4];
                decHeight = (double)paramArray[3];

                baseLevel = room.GetLevel();
                // 换算成英制单位
                btmOffset /= 304.8;
                decHeight /= 0.3048;

                // roomBoundSegList is filled by GetBoundaryCurves alongside the curve list it
                // returns. GenerateBoundarySurface and GetBoundElementByNeighbor index into it
                // later.
                roomBoundSegList = new List<BoundarySegment>();
                // 获取房间边界及边界上的图元
                roomBoundList = HyRoomUtils.GetBoundaryCurves(room, roomBoundSegList);

                roomBoundPoint2DList = new List<HyPoint2D>();
                for (int i = 0; i < roomBoundList.Count; i++)
                {
                    var tmpList = roomBoundList[i].Tessellate();
                    // Starts at index 1 of each tessellation. Where a curve starts at the previous
                    // curve's end, the shared point enters the polygon only once.
                    for (int j = 1; j < tmpList.Count; j++)
                    {
                        roomBoundPoint2DList.Add(new HyPoint2D(tmpList[j].X, tmpList[j].Y));
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        protected virtual void GenerateBoundarySurface(Dictionary<Wall, List<CurveLoop>> drtWallHoleDict)
        {
            // By default topOffset is btmOffset and surHeight is decHeight. The profile then runs
            // from btmOffset up to decHeight above the boundary curve: for example, 0.33 ft to
            // 9.84 ft.
            double topOffset = GetSurfaceVerOffsetDist(null);
            double surHeight = GetSurfaceHeight2RoomGround();
            if (roomBoundSegList != null)
            {
                for (int i = 0; i < roomBoundSegList.Count; i++)
                {
                    BoundarySegment bound = roomBoundSegList[i];
                    Element boundEle = null;
                    // An element id of -1 means the segment has no element of its own, so the wall
                    // is inferred from the neighbouring segments.
                    if (bound.ElementId.IntegerValue == -1)
                    {
                        boundEle = GetBoundElementByNeighbor(bound);
                    }
                    else
                    {
                        boundEle = document.GetElement(bound.ElementId);
                    }
                    if (boundEle != null)
                    {
                        // A null type means no finish for this element. In this class that covers
                        // non-walls and structural walls.
                        WallType surfaceType = GetSurfaceType(boundEle);
                        if (surfaceType != null)
                        {
                            Curve locationCurve = bound.GetCurve();
                            // The normal is computed against the room polygon, so it points from
                            // the boundary into the room whichever way the segment runs.
                            XYZ interNormal = GetInteriorNormal(locationCurve, roomBoundPoint2DList);
                            // In this class the curve path is reached only by walls whose location
                            // is not a Line, such as arc walls. Straight walls take the profile
                            // path below.
                            if (CheckGenerateByCurve(boundEle))
                            {
                                Curve newPlasterCurve = GetNewBasiCurve(locationCurve, interNormal, surfaceType);
                                // The height passed is surHeight minus the bottom offset, because
                                // the new wall's base already sits at the offset raised by
                                // GetNewBasiCurve.
                                GenerateSurfaceByCurve(newPlasterCurve, surfaceType.Id, surHeight - topOffset);
                            }
                            else
                            {
                                Wall wall = boundEle as Wall;
                                if (wall != null)
                                {
                                    Solid wallSolid = GetWallOriginalSolid(wall);
                                    if (wallSolid != null)
                                    {
                                        List<Curve> outerCurveList = new List<Curve>();
                                        // Height surHeight - topOffset plus bottom offset
                                        // topOffset places the profile's top exactly at surHeight
                                        // above the boundary curve.
                                        CalculateDecoratedProfile(surHeight - topOffset, topOffset, locationCurve, outerCurveList);

                                        List<CurveLoop> holesInWall = new List<CurveLoop>();
                                        CurveLoop holeInLoop = new CurveLoop();
                                        foreach (Curve curve in outerCurveList)
                                        {
                                            holeInLoop.Append(curve);
                                        }
                                        holesInWall.Add(holeInLoop);
                                        Solid modifyWallSolid = null;
                                        try
                                        {
                                            // Extruding the room-side profile away from the room
                                            // by the full wall width gives a slab through the
                                            // wall's thickness. A failed extrusion skips only this
                                            // segment.
                                            modifyWallSolid = GeometryCreationUtilities.CreateExtrusionGeometry(holesInWall, -interNormal, wall.Width);
                                        }
                                        catch (Exception)
                                        {
                                            continue;
                                        }
                                        if (modifyWallSolid != null)
                                        {
                                            List<CurveLoop> outLoopList = new List<CurveLoop>();
                                            List<Curve> updateOuterCurves = new List<Curve>();
                                            CalculateSurfaceLoops(wallSolid, modifyWallSolid, surfaceType, interNormal, updateOuterCurves, outLoopList);
                                            // At least three curves are needed to form a closed
                                            // outline for a profile wall. An empty or failed
                                            // intersection leaves the list empty.
                                            if (updateOuterCurves.Count > 2)
                                            {
                                                Wall plaster = GenerateSurfaceByProfiles(updateOuterCurves, surfaceType.Id, interNormal);
                                                if (plaster != null && outLoopList.Count > 0)
                                                {
                                                    // Holes are recorded only when the new wall exists
                                                    // and the intersection produced inner loops.
                                                    drtWallHoleDict.Add(plaster, outLoopList);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        protected virtual bool CheckGenerateByCurve(Element element)
        {
            if (element is Wall)
            {
                Curve locationCurve = null;
                // When the GetLocation extension leaves the curve null, the LocationCurve's own
                // curve is used instead.
                LocationCurve lc = element.GetLocation(ref locationCurve) as LocationCurve;
                if (locationCurve == null)
                {
                    locationCurve = lc.Curve;
                }
                // Only a straight wall returns false. Curved walls and non-wall elements are built
                // from the curve.
                if (locationCurve is Line)
                {
                    return false;
                }
            }
            return true;
        }
        
        protected virtual Wall GenerateSurfaceByCurve(Curve basicCurve, ElementId typeId, double surHeight)
        {
            Wall drtWall = null;
            try
            {
                // The base offset is the curve's height above the level, so a curve already raised
                // by btmOffset yields a wall starting at that offset. The final two flags request
                // no flip and a non-structural wall.
                drtWall = Wall.Create(document, basicCurve, typeId, baseLevel.Id, surHeight, basicCurve.GetEndPoint(0).Z - baseLevel.Elevation, false, false);
                // A null limit clears the top constraint, so the wall keeps the unconnected height
                // passed to Create.
                SetTopLimit(drtWall, null);

                HyRoomUtils.CancelRoomBounding(drtWall);
            }
            catch (Exception)
            {
            }
            return drtWall;
        }

        protected virtual Wall GenerateSurfaceByProfiles(List<Curve> profiles, ElementId typeId, XYZ interNormal)
        {
            Wall drtWall = null;
            try
            {
                // The profile-based overload takes the outline directly. Its normal, -interNormal,
                // points away from the room, toward the wall being lined.
                drtWall = Wall.Create(document, profiles, typeId, baseLevel.Id, false, -interNormal);
                if (drtWall != null)
                {
                    // The base offset is reapplied after creation, before the unconnected height
                    // is derived from the profile's vertical extent.
                    SetBottomOffset(drtWall, GetSurfaceVerOffsetDist(null));
                    SetTopLimit(drtWall, null);
                    SetConnectionlessHeight(drtWall, profiles);
                    HyRoomUtils.CancelRoomBounding(drtWall);
                }
            }
            catch (Exception)
            {
            }
            return drtWall;
        }

        /// <summary>
        /// Same profile method as the straight branch of GenerateBoundarySurface, but driven by a
        /// wall list instead of boundary segments. Arc walls are only collected into arcWallList
        /// for the caller to handle.
        /// </summary>
        protected virtual void GenerateStraightWallSurface(List<Wall> wallList, Dictionary<Wall, List<CurveLoop>> drtWallHoleDict, List<Wall> arcWallList)
        {
            foreach (var wall in wallList)
            {
                Curve locationCurve = null;
                LocationCurve lc = wall.GetLocation(ref locationCurve) as LocationCurve;
                if (locationCurve == null)
                {
                    locationCurve = lc.Curve;
                }
                if (locationCurve is Arc)
                {
                    arcWallList.Add(wall);
                    continue;
                }

                // Unlike GenerateBoundarySurface, this uses the wall's own solid without unioning
                // the elements that cut it.
                Solid wallSolid = wall.GetOriginalSolid();
                if (wallSolid == null)
                {
                    continue;
                }
                List<Curve> basicCurveList = new List<Curve>();
                // Finds the room boundary curves that lie on this wall's face, and removes them
                // from roomBoundList as a side effect.
                ParseWallBasicCurves(wall, basicCurveList, locationCurve);
                for (int ii = 0; ii < basicCurveList.Count; ii++)
                {
                    Curve basicCurve = basicCurveList[ii];
                    List<Curve> profile = new List<Curve>();
                    // Here decHeight is the profile height above btmOffset, so the top sits at
                    // btmOffset + decHeight. For example, 0.33 + 9.84 = 10.17 ft above the
                    // boundary curve.
                    CalculateDecoratedProfile(decHeight, btmOffset, basicCurve, profile);
                    List<CurveLoop> holesInWall = new List<CurveLoop>();
                    CurveLoop holeInLoop = new CurveLoop();
                    foreach (Curve curve in profile)
                    {
                        holeInLoop.Append(curve);
                    }
                    holesInWall.Add(holeInLoop);

                    XYZ interNormal = GetInteriorNormal(basicCurve);
                    Solid modifyWallSolid = null;
                    try
                    {
                        modifyWallSolid = GeometryCreationUtilities.CreateExtrusionGeometry(holesInWall, -interNormal, wall.Width);
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    if (modifyWallSolid != null)
                    {
                        List<CurveLoop> outLoopList = new List<CurveLoop>();
                        List<Curve> updateOuterCurves = new List<Curve>();
                        WallType surfaceType = GetSurfaceType(wall);
                        CalculateSurfaceLoops(wallSolid, modifyWallSolid, surfaceType, interNormal, updateOuterCurves, outLoopList);
                        if (updateOuterCurves.Count > 2)
                        {
                            Wall plaster = null;
                            try
                            {
                                // The finish type is read from the wall without a null check; a
                                // null type throws into the empty catch, and no wall is made for
                                // this curve.
                                plaster = Wall.Create(document, updateOuterCurves, surfaceType.Id, baseLevel.Id, false, -interNormal);
                                if (plaster != null)
                                {
                                    // Added even when outLoopList is empty; BuildModel skips such
                                    // entries when cutting openings.
                                    drtWallHoleDict.Add(plaster, outLoopList);
                                    SetBottomOffset(plaster, btmOffset);
                                    SetTopLimit(plaster, null);
                                    SetConnectionlessHeight(plaster, updateOuterCurves);
                                    HyRoomUtils.CancelRoomBounding(plaster);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
        }

        protected virtual Curve GetNewBasiCurve(Curve baseCurve, XYZ faceNormal, WallType surfaceType)
        {
            Curve out_curve;
            // Half the finish wall's thickness: moving the centre line by this much puts one face
            // of the new wall on the boundary curve.
            double horOffset = GetSurfaceHorOffsetDist(surfaceType);
            double verOffset = GetSurfaceVerOffsetDist(surfaceType);
            if (baseCurve is Line)
            {
                // The line is shifted into the room by half the finish thickness and raised by the
                // vertical offset. For example, with a width of 0.1 ft the centre line moves 0.05
                // ft inward.
                XYZ transVec = faceNormal.Normalize() * horOffset + XYZ.BasisZ * verOffset;
                out_curve = Line.CreateBound(baseCurve.GetEndPoint(0) + transVec, baseCurve.GetEndPoint(1) + transVec);
            }
            else
            {
                Arc arc = baseCurve as Arc;
                IList<XYZ> TArc = baseCurve.Tessellate();
                // Checks whether the interior normal points away from the arc centre at the arc's
                // middle point. The sign of the indent is chosen from that, so the offset always
                // moves toward the room.
                if ((TArc[TArc.Count / 2] - arc.Center).Normalize().IsAlmostEqualTo(faceNormal.Normalize(), 0.0001))
                {
                    out_curve = arc.ArcExt_Indent(-horOffset);
                }
                else
                {
                    out_curve = arc.ArcExt_Indent(horOffset);
                }
                // The vertical offset is applied after the radial offset, because the indent only
                // changes the radius.
                out_curve = out_curve.Clone(XYZ.BasisZ * verOffset, false);
            }
            return out_curve;
        }

        protected void ParseWallBasicCurves(Wall wall, List<Curve> basicCurveList, Curve locationCurve = null)
        {
            if (locationCurve == null)
            {
                // Only reached when the caller passes no curve. A wall without a LocationCurve
                // leaves locationCurve null, and nothing is added.
                LocationCurve lc = wall.GetLocation(ref locationCurve) as LocationCurve;
                if (lc != null)
                {
                    locationCurve = lc.Curve;
                }
            }
            // 处理圆弧墙的底面墙
            if (locationCurve is Arc)
            {
                Arc arcWall = locationCurve as Arc;
                var arcWallList = GetArcWallBasicCurves(GetBasicCurveMaxParalleDist(wall), arcWall);
                basicCurveList.AddRange(arcWallList);
                // Matched curves are removed from the shared roomBoundList by reference, so a
                // later wall cannot claim the same boundary curve.
                arcWallList.ForEach(item => roomBoundList.Remove(item));
            }
            else if (locationCurve is Line)   //直线墙的底面墙
            {
                Line lineWall = locationCurve as Line;
                var straightWallList = GetStraightWallBasicCurves(GetBasicCurveMaxParalleDist(wall), lineWall);
                basicCurveList.AddRange(straightWallList);
                straightWallList.ForEach(item => roomBoundList.Remove(item));
            }
        }

        /// <summary>
        /// Builds one closed four-curve profile per basic curve. All of them use the stored
        /// btmOffset as their bottom.
        /// </summary>
        protected void CalculateDecoratedProfile(double height, List<Curve> basicCurveList, List<List<Curve>> outerLoopList)
        {
            foreach (Curve curve in basicCurveList)
            {
                List<Curve> outerList = new List<Curve>();
                CalculateDecoratedProfile(height, btmOffset, curve, outerList);
                outerLoopList.Add(outerList);
            }
        }

        protected virtual double GetSurfaceHorOffsetDist(WallType surfaceType)
        {
            if (surfaceType != null)
            {
                // Half the finish type's width, or 0 when no type is given. Subclasses can
                // override both offsets.
                return surfaceType.Width * 0.5;
            }
            return 0;
        }

        protected virtual double GetSurfaceVerOffsetDist(WallType surfaceType)
        {
            // The type argument is ignored here, so every caller gets btmOffset.
            return btmOffset;
        }

        protected virtual double GetSurfaceHeight2RoomGround()
        {
            return decHeight;
        }

        protected void CalculateDecoratedProfile(double height, double basicBtmOffset, Curve basicCurve, List<Curve> profiles)
        {
            // Shifts the bottom up by the offset and the top by offset plus height. For example, a
            // basic line at z 0 with height 8 and offset 0.5 gives a bottom at 0.5 and a top at
            // 8.5.
            XYZ moveVector2Basic = new XYZ(0, 0, basicBtmOffset);
            XYZ moveVector = new XYZ(0, 0, height + basicBtmOffset);
            Curve bottomCurve = basicCurve.Clone(moveVector2Basic, false);
            var pnts2Bottom = bottomCurve.Tessellate();
            Curve topCurve = basicCurve.Clone(moveVector, true);
            var pnts2Top = topCurve.Tessellate();
            // Callers append these curves into a CurveLoop in the order added, and the loop needs
            // each curve to start where the previous one ends. The order is bottom, the edge from
            // the bottom's end to the top's start, top, then the edge from the top's end back to
            // the bottom's start.
            Line adjustLine = Line.CreateBound(pnts2Top[pnts2Top.Count - 1], pnts2Bottom[0]);
            Line adjustLine2 = Line.CreateBound(pnts2Bottom[pnts2Bottom.Count - 1], pnts2Top[0]);
            profiles.Add(bottomCurve);
            profiles.Add(adjustLine2);
            profiles.Add(topCurve);
            profiles.Add(adjustLine);
        }

        protected void AddOpening2DecoratedWall(Wall wall, Wall drtWall, List<Curve> profile)
        {
            Curve locationCurve = null;
            LocationCurve lc = drtWall.GetLocation(ref locationCurve) as LocationCurve;
            if (locationCurve == null && lc != null)
            {
                locationCurve = lc.Curve;
            }
            // 处理圆弧墙的底面墙
            if (locationCurve is Arc)
            {
                // Arc finish walls get no openings from this method.
                return;
            }

            // Holes are read from the planar exterior side faces of the lined wall. Each inner
            // loop of such a face is treated as one opening.
            List<Face> exteriorFaces = wall.GetSideFaces(ShellLayerType.Exterior);
            Line lineWall = locationCurve as Line;
            foreach (Face face in exteriorFaces)
            {
                var planarFace = face as PlanarFace;
                if (planarFace != null)
                {
                    var edgeLoops = planarFace.GetEdgesAsCurveLoops();
                    List<CurveLoop> innerLoops = new List<CurveLoop>();
                    List<List<CurveLoop>> innerLoopGroups = new List<List<CurveLoop>>();
                    List<CurveLoop> outerLoops = new List<CurveLoop>();
                    ElementCommonFunc.ClassifyLoopList(edgeLoops, outerLoops, innerLoopGroups);
                    foreach (var innerLoopGroup in innerLoopGroups)
                    {
                        innerLoops.AddRange(innerLoopGroup);
                    }
                    foreach (CurveLoop loop in innerLoops)
                    {
                        XYZ middlePoint = ElementCommonFunc.CalculateCenter(loop);
                        try
                        {
                            XYZ pntStart;
                            XYZ pntEnd;
                            // The hole's centre must project onto the finish wall's line before an
                            // opening is cut. Each failed hole is skipped alone.
                            var pntProj = lineWall.Project(middlePoint);
                            if (pntProj != null && CalcOpeningCorners(lineWall, loop, out pntStart, out pntEnd))
                            {
                                document.Create.NewOpening(drtWall, pntStart, pntEnd);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        protected void AddOpening2Surface(Wall drtWall, List<CurveLoop> holeList)
        {
            Curve locationCurve = null;
            LocationCurve lc = drtWall.GetLocation(ref locationCurve) as LocationCurve;
            if (locationCurve == null && lc != null)
            {
                locationCurve = lc.Curve;
            }
            // 处理圆弧墙的底面墙
            if (locationCurve is Arc)
            {
                // Arc finish walls are returned without any openings.
                return;
            }
            
            Line lineWall = locationCurve as Line;
            foreach (CurveLoop loop in holeList)
            {
                XYZ pntStart;
                XYZ pntEnd;
                // Each hole becomes a rectangular opening given by two diagonal corners on the
                // wall's line. A loop whose corners cannot be computed is skipped.
                if (CalcOpeningCorners(lineWall, loop, out pntStart, out pntEnd))
                {
                    document.Create.NewOpening(drtWall, pntStart, pntEnd);
                }
            }
        }

        protected virtual double GetBasicCurveMaxParalleDist(Element element)
        {
            Wall wall = element as Wall;
            if (wall != null)
            {
                // Distance from a wall's location line to either face. The basic-curve searches
                // use it to find boundary curves lying on that face.
                return wall.Width * 0.5;
            }
            return 0;
        }

        protected virtual WallType GetSurfaceType(Element plasterElement)
        {
            Wall wall = plasterElement as Wall;
            // Structural walls get no finish, and neither does any element that is not a wall.
            if (wall != null && !CheckIsStructualWall(wall))
            {
                return wallType;
            }
            return null;
        }

        protected bool CheckIsStructualWall(Wall wall)
        {
            // A WALL_STRUCTURAL_SIGNIFICANT value of 1 marks the wall as structural. A missing
            // parameter counts as non-structural.
            Parameter para = wall.GetParameterFromElementBuiltInParameter(BuiltInParameter.WALL_STRUCTURAL_SIGNIFICANT);
            if (para != null && para.AsInteger() == 1)
            {
                return true;
            }
            return false;
        }

        protected bool CalcOpeningCorners(Curve locationCurve, CurveLoop loop, out XYZ pntStart, out XYZ pntEnd)
        {
            pntEnd = XYZ.Zero;
            pntStart = XYZ.Zero;
            try
            {
                // The Z extremes of the loop's tessellated points give the opening's bottom and
                // top.
                double maxHeight = double.MinValue;
                double minHeight = double.MaxValue;
                List<HyPoint2D> pnt2DList = new List<HyPoint2D>();
                foreach (Curve curve in loop)
                {
                    IList<XYZ> vertexes = curve.Tessellate();
                    foreach (XYZ vertex in vertexes)
                    {
                        maxHeight = Math.Max(maxHeight, vertex.Z);
                        minHeight = Math.Min(minHeight, vertex.Z);

                        IntersectionResult pntProj = null;
                        try
                        {
                            // Each vertex is projected onto the finish wall's location curve to
                            // get its position along the wall. Vertices that fail to project are
                            // skipped.
                            pntProj = locationCurve.Project(vertex);
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                        if (pntProj != null && pntProj.XYZPoint != null)
                        {
                            pnt2DList.Add(new HyPoint2D(pntProj.XYZPoint.X, pntProj.XYZPoint.Y));
                        }
                    }
                }
                // After sorting in HyPoint2D's own order, the first and last points are taken as
                // the two ends of the hole along the wall. For example, a hole spanning x 2 to 4
                // and z 1 to 3 gives corners (2, y, 1) and (4, y, 3).
                pnt2DList.Sort();
                if (pnt2DList.Count > 1)
                {
                    pntStart = new XYZ(pnt2DList[0].X, pnt2DList[0].Y, minHeight);
                    pntEnd = new XYZ(pnt2DList[pnt2DList.Count - 1].X, pnt2DList[pnt2DList.Count - 1].Y, maxHeight);
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        protected XYZ GetInteriorNormal(Curve basicCurve, List<HyPoint2D> boundPointList = null)
        {
            if (boundPointList == null)
            {
                boundPointList = roomBoundPoint2DList;
            }
            // The test point is placed 0.1 ft off the curve, at the midpoint for a line and at the
            // middle tessellated point for an arc. Only the direction of the vector is returned.
            double offsetlen = 0.1;
            XYZ interiorNormal = null;
            XYZ testPoint = XYZ.Zero;
            if (basicCurve is Line)
            {
                Line sLine = basicCurve as Line;
                // The direction crossed with +Z gives a horizontal perpendicular. For a line along
                // +X this is (0, -1, 0), and the test point is moved 0.1 ft toward -Y.
                interiorNormal = sLine.Direction.CrossProduct(XYZ.BasisZ).Normalize() * offsetlen;
                testPoint = (basicCurve.GetEndPoint(0) + basicCurve.GetEndPoint(1)) * 0.5 + interiorNormal;
            }
            else if (basicCurve is Arc)
            {
                Arc arc = basicCurve as Arc;
                var vertexes = arc.Tessellate();
                // For an arc, the chord from the last tessellated point to the first gives the
                // direction that is crossed with Z.
                interiorNormal = (vertexes[0] - vertexes[vertexes.Count - 1]).CrossProduct(XYZ.BasisZ).Normalize() * offsetlen;
                testPoint = vertexes[vertexes.Count / 2] + interiorNormal;
            }
            else
            {
                // Curves that are neither lines nor arcs have no normal, and null is returned.
                return null;
            }
            PointLoopPosType pType = MathCalcFunc.CalcPointLoopPos(new HyPoint2D(testPoint.X, testPoint.Y), boundPointList, 0.01);
            // If the test point lies outside the room polygon, the perpendicular is flipped. A
            // point counted as inside or on the boundary (within 0.01) keeps its side.
            if (pType == PointLoopPosType.Outside)
            {
                interiorNormal = -interiorNormal;
            }
            return interiorNormal.Normalize();
        }

        protected List<Curve> GetStraightWallBasicCurves(double pareDist, Line locationLine)
        {
            List<Curve> straightWallList = new List<Curve>();
            // The location line is moved to the Z of the first room boundary curve, so the
            // distance test below compares points at the same height.
            XYZ veticalMove = new XYZ(0, 0, roomBoundList[0].GetEndPoint(0).Z - locationLine.GetEndPoint(0).Z);
            Line translocate = Line.CreateBound(locationLine.GetEndPoint(0) + veticalMove, locationLine.GetEndPoint(1) + veticalMove);
            foreach (Curve curve in roomBoundList)
            {
                if (curve is Line)
                {
                    Line line = curve as Line;
                    try
                    {
                        double angle2Wall = locationLine.Direction.AngleTo(line.Direction);
                        // A boundary line is kept when it is parallel or antiparallel to the wall
                        // within 0.02 rad, and its start lies about pareDist from the moved
                        // location line, within 0.1 ft. For example, a wall 0.6 ft thick matches
                        // boundary lines about 0.3 ft from its centre line.
                        if (0 == MathCalcFunc.CompareValue(angle2Wall, 0, 0.02) || 0 == MathCalcFunc.CompareValue(angle2Wall, Math.PI, 0.02))
                        {
                            if (0 == MathCalcFunc.CompareValue(translocate.Distance(line.GetEndPoint(0)), pareDist, 0.1))
                            {
                                straightWallList.Add(line);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return straightWallList;
        }

        protected List<Curve> GetArcWallBasicCurves(double pareDist, Arc locationArc)
        {
            List<Curve> arcWallList = new List<Curve>();
            XYZ veticalMove = new XYZ(0, 0, roomBoundList[0].GetEndPoint(0).Z - locationArc.Center.Z);
            var tessArc = locationArc.Tessellate();
            // The arc is rebuilt through three tessellated points moved to the boundary Z, because
            // moving an Arc directly is not done here.
            Arc translocate = Arc.Create(tessArc[0] + veticalMove, tessArc[tessArc.Count - 1] + veticalMove, tessArc[tessArc.Count / 2] + veticalMove);

            XYZ middlePnt = tessArc[tessArc.Count / 2];
            Line middleLine = Line.CreateBound(translocate.Center, middlePnt);
            foreach(var curve in roomBoundList)
            {
                Arc arc = curve as Arc;
                // Only boundary arcs sharing the wall's centre (within 0.1 ft) are checked.
                if (arc != null && arc.Center.IsAlmostEqualTo(translocate.Center, 0.1))
                {
                    try
                    {
                        var ret = arc.Intersect(middleLine);
                        // 当有交点或包含关系时，表示底面墙对应该圆弧
                        if (ret == SetComparisonResult.Overlap || ret == SetComparisonResult.Subset)
                        {
                            arcWallList.Add(arc);
                            continue;
                        }
                        var tess = arc.Tessellate();
                        var ptMid = tess[tess.Count / 2];
                        // Fallback test: a radial line through the boundary arc's midpoint,
                        // extended outward by radius plus pareDist, must cross the wall's arc.
                        // This catches boundary arcs that miss the wall arc's midpoint.
                        Line middleLine1 = Line.CreateBound(arc.Center, ptMid + (ptMid - arc.Center).Normalize() * (arc.Radius + pareDist));
                        ret = translocate.Intersect(middleLine1);
                        if (ret == SetComparisonResult.Overlap || ret == SetComparisonResult.Subset)
                        {
                            arcWallList.Add(arc);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return arcWallList;
        }

        protected void SetBottomOffset(Element element, double offsetValue)
        {
            // The parameter is looked up by its localized name. If the wall type has no such
            // parameter, nothing is set.
            Parameter offsetParam = element.GetParameter("底部偏移");

            if (offsetParam != null)
            {
                offsetParam.Set(offsetValue);
            }
        }

        protected void SetDoubleParamValue(Element element, string paramName, double value)
        {
            if (element != null && !String.IsNullOrEmpty(paramName))
            {
                Parameter param = element.GetParameter(paramName);
                // Values are written only to Double parameters, and other storage types are
                // ignored without error.
                if (param != null && param.StorageType == StorageType.Double)
                {
                    param.Set(value);
                }
            }
        }

        protected void SetTopLimit(Element element, ElementId limitLevel)
        {
            Parameter toLimitParam = element.GetParameter("顶部约束");
            if (toLimitParam != null)
            {
                if (limitLevel == null)
                {
                    // ElementId -1 clears the top constraint, so the wall's height comes from its
                    // unconnected height alone.
                    toLimitParam.Set(new ElementId(-1));
                    return;
                }
                toLimitParam.Set(limitLevel);
            }
        }

        protected void SetConnectionlessHeight(Element element, List<Curve> profiles)
        {
            Parameter connLessHeightParam = element.GetParameter("无连接高度");
            if (connLessHeightParam != null)
            {
                double maxVLen, minVlen;
                ElementCommonFunc.GetZAxisRagne(profiles, out maxVLen, out minVlen);
                double offsetV = GetSurfaceVerOffsetDist(null);
                // A negative vertical offset is subtracted, which adds its size to the height. For
                // example, a profile spanning z 0.5 to 9.0 with offset -0.3 gives 8.8 instead of
                // 8.5.
                if (MathCalcFunc.CompareValue(offsetV, 0, 0.0001) < 0)
                {
                    connLessHeightParam.Set(maxVLen - minVlen - offsetV);
                    return;
                }
                connLessHeightParam.Set(maxVLen - minVlen);
            }
        }

        protected Solid GetWallOriginalSolid(Wall wall)
        {
            Solid originalSolid = wall.GetOriginalSolid();
            try
            {
                // Each element that cuts this wall in a join has its solid unioned into the wall's
                // solid. The face intersected later then also covers those elements.
                ICollection<ElementId> ids = JoinGeometryUtils.GetJoinedElements(document, wall);
                if (ids != null && ids.Count > 0)
                {
                    foreach (var id in ids)
                    {
                        var ele = document.GetElement(id);
                        if (JoinGeometryUtils.IsCuttingElementInJoin(document, ele, wall))
                        {
                            Solid joinSolid = ele.GetOriginalSolid();
                            if (joinSolid != null)
                            {
                                // This modifies originalSolid in place, so the returned solid
                                // already includes every union that succeeded.
                                BooleanOperationsUtils.ExecuteBooleanOperationModifyingOriginalSolid(originalSolid, joinSolid, BooleanOperationsType.Union);
                            }
                        }
                        
                    }
                }
            }
            catch (Exception)
            {
            }
            return originalSolid;
        }

        protected void CalculateSurfaceLoops(Solid wallSolid, Solid surfaceSolid, WallType surfaceType, XYZ interNormal, List<Curve> outerCurves, List<CurveLoop> holeList)
        {
            try
            {
                // The extruded profile is cut out of the wall volume; what remains is the wall
                // behind the profile, its openings left as holes. A failure leaves both outputs empty.
                BooleanOperation.ExecuteModify(ref surfaceSolid, wallSolid, BoolOper.Intersect);
            }
            catch (Exception)
            {
                return;
            }
            foreach (Face ff in surfaceSolid.Faces)
            {
                PlanarFace pf = ff as PlanarFace;
                // Only the first planar face facing into the room is used, because it is the
                // room-side face of the intersected slab.
                if (pf != null && pf.FaceNormal.Normalize().IsAlmostEqualTo(interNormal, 0.001))
                {
                    try
                    {
                        var edgeLoops = pf.GetEdgesAsCurveLoops();
                        List<CurveLoop> outerLoops = new List<CurveLoop>();
                        List<List<CurveLoop>> innerLoops = new List<List<CurveLoop>>();
                        ElementCommonFunc.ClassifyLoopList(edgeLoops, outerLoops, innerLoops);
                        // The first outer loop becomes the finish wall's outline. If there is
                        // none, the index throws, and the next face is tried.
                        var normalCurveLoop = outerLoops[0];
                        // The outline is moved into the room by half the finish thickness, so the
                        // profile wall's face lies on the lined wall's face.
                        XYZ move2Inter = interNormal * GetSurfaceHorOffsetDist(surfaceType);
                        foreach (Curve curve in normalCurveLoop)
                        {
                            Curve newCurve = curve.Clone(move2Inter, false);
                            outerCurves.Add(newCurve);
                        }
                        // Only the first group of inner loops is kept as holes.
                        if (innerLoops.Count > 0 && innerLoops[0].Count > 0)
                        {
                            holeList.AddRange(innerLoops[0]);
                        }
                        return;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        protected Element GetBoundElementByNeighbor(BoundarySegment bound)
        {
            // A segment without an element borrows its neighbours' element when both share the
            // same valid id. For example, in segments [A, -1, A], index 1 resolves to A.
            if (bound.ElementId.IntegerValue == -1)
            {
                int index = roomBoundSegList.IndexOf(bound);
                BoundarySegment next;
                // Neighbours wrap around the loop: the last segment's next is the first, and the
                // first segment's previous is the last.
                if (index == roomBoundSegList.Count - 1)
                {
                    next = roomBoundSegList[0];
                }
                else
                {
                    next = roomBoundSegList[index + 1];
                }
                BoundarySegment pre;
                if (index == 0)
                {
                    pre = roomBoundSegList[roomBoundSegList.Count - 1];
                }
                else
                {
                    pre = roomBoundSegList[index - 1];
                }
                if (next.ElementId.IntegerValue > -1 && pre.ElementId.IntegerValue > -1 && next.ElementId.IntegerValue == pre.ElementId.IntegerValue)
                {
                    return document.GetElement(next.ElementId);
                }
                // Neighbours that differ, or that lack an element, leave the segment unresolved,
                // and no finish wall is made for it.
                return null;

            }
            return document.GetElement(bound.ElementId);
        }
    }
}
