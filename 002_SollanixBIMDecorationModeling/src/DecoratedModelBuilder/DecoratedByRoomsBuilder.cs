/*
 * Builds finish layers for a set of rooms: thin walls along room boundary segments, and floor-type
 * slabs for ceilings and floors. BuildModel loads a seven-entry parameter array into fields, then
 * runs the wall pass before the floor pass. Both passes share inherited fields such as room,
 * roomBoundList, baseLevel, wallType, btmOffset and decHeight, which each loop step overwrites
 * before the helpers read them. A segment whose element is found and has a depot entry gets one
 * wall per technology item, each in its own transaction, and the hole loops gathered along the way
 * are cut in one later transaction. Each created slab is then joined to the columns whose bounding
 * boxes it touches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB;
using Sollanix.BIM.Decoration.Modeling.ViewModel.ViewModelItem;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using Sollanix.BIM.Decoration.Modeling.DataManager;

namespace Sollanix.BIM.Decoration.Modeling.DecoratedModelBuilder
{
    public class DecoratedByRoomsBuilder : DecoratedWallBuildingWallSurfaceBuilder
    {
        /// <summary>
        /// Rooms to decorate; both passes walk this list in order.
        /// </summary>
        protected List<Room> decRoomList;
        /// <summary>
        /// Decoration settings keyed by the integer id of a boundary segment's element; a segment
        /// with no entry gets no finish wall.
        /// </summary>
        protected Dictionary<int, BasedRoomDecorationItem> elemDepotDict;

        /// <summary>
        /// Element bounding the current segment, resolved in the wall loop; it must be non-null
        /// before its depot entry is used.
        /// </summary>
        protected Element curBoundary;
        /// <summary>
        /// Segment being processed; GenerateBoundarySurface reads its curve, so it must be set
        /// before that call.
        /// </summary>
        protected BoundarySegment curBoundarySegment;

        /// <summary>
        /// Technology item of the current wall iteration; GetSurfaceHorOffsetDist reads its wall
        /// offset.
        /// </summary>
        protected TechnologyItem CurTechnologyItem;
        /// <summary>
        /// Top constraint level, taken from the depot entry and applied together with TopOffset by
        /// AfterCreated(Wall).
        /// </summary>
        protected Level TopLevel;
        protected double TopOffset;

        /// <summary>
        /// Technology items that become ceiling slabs and floor slabs in every room.
        /// </summary>
        protected List<TechnologyItem> CeilingDepot;
        protected List<TechnologyItem> FloorDepot;

        /// <summary>
        /// Levels that AfterCreated(Floor, bool) assigns to created slabs, chosen by the ceiling
        /// flag.
        /// </summary>
        protected Level FloorLevel;
        protected Level CeilingLevel;

        /// <summary>
        /// Returns without building when the parameters are rejected; exceptions that escape either
        /// pass reach the caller.
        /// </summary>
        public override void BuildModel(object[] paramArray)
        {
            if (!InitParams(paramArray))
            {
                return;
            }
            try
            {
                //遍历每个墙体、天花板、楼地面表面
                DecoratedWallsModeling();
                // The floor pass places slabs on the baseLevel field, which the wall pass last set
                // from a depot entry.
                DecoratedFloorsModeling();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Expects exactly seven entries in this order: rooms, depot dictionary, document, ceiling
        /// items, floor items, ceiling level, floor level; any other length returns false. The as
        /// casts give null for a wrong type instead of throwing, so a mismatched entry leaves a
        /// null field and true is still returned.
        /// </summary>
        protected override bool InitParams(object[] paramArray)
        {
            if (paramArray == null || paramArray.Length != 7)
            {
                return false;
            }
            try
            {
                decRoomList = paramArray[0] as List<Room>;
                elemDepotDict = paramArray[1] as Dictionary<int, BasedRoomDecorationItem>;
                document = paramArray[2] as Document;

                CeilingDepot = paramArray[3] as List<TechnologyItem>;
                FloorDepot = paramArray[4] as List<TechnologyItem>;

                CeilingLevel = paramArray[5] as Level;
                FloorLevel = paramArray[6] as Level;
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// For each room, walks its boundary segments and, when the bounding element resolves and
        /// has a depot entry, creates one finish wall per technology item on that segment. Hole
        /// loops produced along the way collect in drtWallHoleDict and are cut only after every
        /// room is done.
        /// </summary>
        private void DecoratedWallsModeling()
        {
            Dictionary<Wall, List<CurveLoop>> drtWallHoleDict = new Dictionary<Wall, List<CurveLoop>>();
            foreach (var decRoom in decRoomList)
            {
                try
                {
                    room = decRoom;
                    roomBoundSegList = new List<BoundarySegment>();
                    // roomBoundSegList is handed in to be filled; the loop below walks it, while
                    // roomBoundList keeps the curves for the later inside tests.
                    roomBoundList = room.GetBoundaryCurves(roomBoundSegList);
                    foreach (var boundarySegment in roomBoundSegList)
                    {
                        curBoundarySegment = boundarySegment;
                        if (boundarySegment.ElementId.IntegerValue == -1)//无族实例墙
                        {
                            curBoundary = GetBoundElementByNeighbor(boundarySegment);
                        }
                        else
                        {
                            curBoundary = document.GetElement(boundarySegment.ElementId);
                        }
                        BasedRoomDecorationItem depDicItem;
                        // Segments with no resolved element or no depot entry are skipped without
                        // a wall.
                        if (curBoundary != null && elemDepotDict.TryGetValue(boundarySegment.ElementId.IntegerValue, out depDicItem))
                        {
                            TopLevel = depDicItem.TopLevel;
                            baseLevel = depDicItem.BaseLevel;
                            // The host solid is computed once per segment and reused by every
                            // technology item; walls go through a dedicated helper, other elements
                            // through GetOriginalSolid.
                            Solid orginalSolid;
                            if (curBoundary is Wall)
                            {
                                orginalSolid = GetWallOriginalSolid(curBoundary as Wall);
                            }
                            else
                            {
                                orginalSolid = curBoundary.GetOriginalSolid();
                            }
                            for (int i = 0; i < depDicItem.TechnologyItemList.Count; i++)
                            {
                                CurTechnologyItem = depDicItem.TechnologyItemList[i];
                                double thickness = CurTechnologyItem.Thickness.mmToRevit();
                                CurTechnologyItem = depDicItem.TechnologyItemList[i];
                                // Reuses a wall type that matches the material depot name,
                                // material id and thickness, and creates one when none is found;
                                // if both give null the item is skipped.
                                wallType = Modeling.WallModeling.GetWallTypeWithSpecialParams(document, CurTechnologyItem.MaterialDepotName,
                                     new ElementId(CurTechnologyItem.MaterialDepot.MaterialQualityId),
                                     thickness);
                                if (wallType == null)
                                {
                                    wallType = Modeling.WallModeling.CreateWallType(document, thickness,
                                           new ElementId(CurTechnologyItem.MaterialDepot.MaterialQualityId),
                                           CurTechnologyItem.MaterialDepotName);
                                }
                                if (wallType != null)
                                {
                                    btmOffset = CurTechnologyItem.BottomOffset.mmToRevit();
                                    TopOffset = CurTechnologyItem.TopOffset.mmToRevit();
                                    // The finish height runs from base level plus bottom offset to
                                    // top level plus top offset; e.g. top elevation 10.0, top
                                    // offset -0.5, base elevation 0.0 and bottom offset 0.2 give
                                    // 10.0 - 0.5 - 0.0 - 0.2 = 9.3.
                                    decHeight = TopLevel.Elevation + TopOffset - baseLevel.Elevation - btmOffset;
                                    // Each item runs in its own transaction, with the
                                    // WarningDiscard preprocessor attached before Start.
                                    Transaction transaction = new Transaction(document);
                                    FailureHandlingOptions fOption = transaction.GetFailureHandlingOptions();
                                    WarningDiscard pro = new WarningDiscard();
                                    fOption.SetFailuresPreprocessor(pro);
                                    transaction.SetFailureHandlingOptions(fOption);
                                    transaction.Start("墙、柱装修");
                                    try
                                    {
                                        GenerateBoundarySurface(orginalSolid, drtWallHoleDict);
                                        transaction.Commit();
                                    }
                                    catch (Exception)
                                    {
                                        // Rolls back only a transaction that is still open, then
                                        // rethrows; the per-room catch then drops the rest of that
                                        // room's segments, while walls committed earlier stay.
                                        if (transaction.GetStatus() == TransactionStatus.Started)
                                        {
                                            transaction.RollBack();
                                        }
                                        throw;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {

                }
            }
            // Openings are added in one transaction after all rooms, so every wall they cut
            // already exists; if any addition throws, the whole transaction is rolled back and no
            // openings are kept.
            if (drtWallHoleDict.Count > 0)
            {
                Transaction transaction = new Transaction(document);
                FailureHandlingOptions fOption = transaction.GetFailureHandlingOptions();
                WarningDiscard pro = new WarningDiscard();
                fOption.SetFailuresPreprocessor(pro);
                transaction.SetFailureHandlingOptions(fOption);
                try
                {
                    transaction.Start("添加洞口");
                    foreach (var hole in drtWallHoleDict)
                    {
                        if (hole.Value.Count > 0)
                        {
                            AddOpening2Surface(hole.Key, hole.Value);
                        }
                    }
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    transaction.RollBack();
                }
            }
        }

        /// <summary>
        /// Collects column family instances, architectural or structural, whose bounding boxes
        /// intersect the floor's box. The box corners are mapped through its transform into model
        /// coordinates before the Outline for the filter is built.
        /// </summary>
        private List<FamilyInstance> GetIntersectColumns(Floor floor)
        {
            List<FamilyInstance> list = new List<FamilyInstance>();
            BoundingBoxXYZ box = floor.get_BoundingBox(null);
            box.Min = box.Transform.OfPoint(box.Min);
            box.Max = box.Transform.OfPoint(box.Max);
            BoundingBoxIntersectsFilter bbIntersectsFilter = new BoundingBoxIntersectsFilter(new Outline(box.Min, box.Max));
            IList<Element> familyInstances = new FilteredElementCollector(floor.Document).WherePasses(bbIntersectsFilter).WhereElementIsNotElementType().ToElements();
            if (familyInstances.Count > 0)
            {
                foreach (var familyInstance in familyInstances)
                {
                    if (familyInstance is FamilyInstance)
                    {
                        // The category id is cast to BuiltInCategory to compare it against the two
                        // column categories.
                        var builtInCategory = (BuiltInCategory)(familyInstance.Category.Id.IntegerValue);
                        if (builtInCategory == BuiltInCategory.OST_Columns || builtInCategory == BuiltInCategory.OST_StructuralColumns)
                        {
                            list.Add(familyInstance as FamilyInstance);
                        }
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// For each room, builds ceiling slabs and then floor slabs over the boundary curves, each
        /// depot in its own try so a failure in one still lets the other run. It then joins every
        /// created slab with intersecting columns in a single transaction.
        /// </summary>
        private void DecoratedFloorsModeling()
        {
            foreach (var decRoom in decRoomList)
            {
                room = decRoom;
                roomBoundSegList = new List<BoundarySegment>();
                roomBoundList = room.GetBoundaryCurves(roomBoundSegList);
                // The boundary curves are copied into a CurveArray, the form NewFloor takes.
                CurveArray floorCurveArray = new CurveArray();
                foreach (var cv in roomBoundList)
                {
                    floorCurveArray.Append(cv);
                }

                List<Floor> floorList = new List<Floor>();
                try
                {
                    var temList = DecoratedFloors(floorCurveArray, CeilingDepot, true);
                    floorList.AddRange(temList);
                }
                catch (Exception ex)
                {

                }
                try
                {
                    var temList = DecoratedFloors(floorCurveArray, FloorDepot, false);
                    floorList.AddRange(temList);
                }
                catch (Exception ex)
                {

                }
                Transaction transaction = new Transaction(document);
                FailureHandlingOptions fOption = transaction.GetFailureHandlingOptions();
                WarningDiscard pro = new WarningDiscard();
                fOption.SetFailuresPreprocessor(pro);
                transaction.SetFailureHandlingOptions(fOption);
                transaction.Start("天花板、楼地面添加扣减关系");
                if (floorList.Count > 0)
                {
                    foreach (Floor fl in floorList)
                    {
                        List<FamilyInstance> cols = GetIntersectColumns(fl);
                        if (cols.Count > 0)
                        {
                            foreach (Element col in cols)
                            {
                                // A join that throws skips only that column; the remaining columns
                                // are still processed.
                                try
                                {
                                    JoinGeometryUtils.JoinGeometry(document, fl, col);
                                    // IsCuttingElementInJoin returning true means the slab cuts
                                    // the column; switching the order makes the column cut the
                                    // slab instead.
                                    if (JoinGeometryUtils.IsCuttingElementInJoin(document, fl, col))
                                    {
                                        JoinGeometryUtils.SwitchJoinOrder(document, fl, col);
                                    }
                                }
                                catch (Exception ex)
                                {
                                }
                            }
                        }
                    }
                }
                transaction.Commit();
            }
        }
        /// <summary>
        /// Creates one slab per technology item over the room outline, each in its own transaction.
        /// A null or empty depot gives an empty list. An item whose floor type lookup returns null,
        /// or whose creation throws, is skipped, and the list holds the slabs added so far.
        /// </summary>
        private List<Floor> DecoratedFloors(CurveArray floorCurveArray, List<TechnologyItem> depot, bool isCeiling)
        {
            List<Floor> floorList = new List<Floor>();
            if (depot != null && depot.Count > 0)
            {
                foreach (TechnologyItem technologyItem in depot)
                {
                    try
                    {
                        FloorType floorType = Modeling.FloorModeling.GetFloorType(document, technologyItem.MaterialDepotName,
                             new ElementId(technologyItem.MaterialDepot.MaterialQualityId),
                             technologyItem.Thickness.mmToRevit());
                        if (floorType != null)
                        {
                            Transaction transaction = new Transaction(document);
                            FailureHandlingOptions fOption = transaction.GetFailureHandlingOptions();
                            WarningDiscard pro = new WarningDiscard();
                            fOption.SetFailuresPreprocessor(pro);
                            transaction.SetFailureHandlingOptions(fOption);
                            transaction.Start("天花板、楼地面");
                            try
                            {
                                // btmOffset is set here because AfterCreated reads it as the
                                // slab's height above its level.
                                btmOffset = technologyItem.HeighOffset.mmToRevit();
                                // The slab is first placed on baseLevel; AfterCreated then moves
                                // it to the ceiling or floor level.
                                Floor floor = document.Create.NewFloor(floorCurveArray, floorType, baseLevel, false);
                                if (floor != null)
                                {
                                    AfterCreated(floor, isCeiling);
                                    floorList.Add(floor);
                                }
                                transaction.Commit();
                            }
                            catch (Exception)
                            {
                                if (transaction.GetStatus() == TransactionStatus.Started)
                                {
                                    transaction.RollBack();
                                }
                                throw;
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                    }

                }
            }
            return floorList;
        }

        /// <summary>
        /// Builds the finish wall for curBoundarySegment against the host solid. An arc gets a wall
        /// along an offset baseline. Any other curve gets a profile that is extruded opposite the
        /// interior normal by the type's width, then passed with the host solid to
        /// CalculateSurfaceLoops to get an outline and hole loops. Only the arc branch returns its
        /// wall; the profile branch records its wall in drtWallHoleDict when holes exist and
        /// returns null.
        /// </summary>
        protected Wall GenerateBoundarySurface(Solid boundarySolid, Dictionary<Wall, List<CurveLoop>> drtWallHoleDict)
        {
            var curveBoundary = curBoundarySegment.GetCurve();
            XYZ interNormal = GetInteriorNormal(curveBoundary, roomBoundList);
            if (curveBoundary is Arc)
            {
                var decBasicCurve = GetNewBasiCurve(curveBoundary, interNormal, wallType);
                return GenerateSurfaceByCurve(decBasicCurve, wallType.Id, decHeight);
            }
            else
            {
                List<Curve> profiles = new List<Curve>();
                CalculateDecoratedProfile(decHeight, btmOffset, curveBoundary, profiles);
                List<CurveLoop> curveLoopList = new List<CurveLoop>();
                CurveLoop curveLoop = new CurveLoop();
                foreach (var item in profiles)
                {
                    curveLoop.Append(item);
                }
                curveLoopList.Add(curveLoop);
                Solid solid = null;
                try
                {
                    // The extrusion goes opposite the interior normal, away from the room, to a
                    // depth of the type's width; a geometry failure returns null and no wall is
                    // made.
                    solid = GeometryCreationUtilities.CreateExtrusionGeometry(curveLoopList, -interNormal, wallType.Width);
                }
                catch (Exception ex)
                {
                    return null;
                }
                if (solid != default(Solid))
                {
                    List<CurveLoop> holeCurveLoopList = new List<CurveLoop>();
                    List<Curve> decProfiles = new List<Curve>();
                    CalculateSurfaceLoops(boundarySolid, solid, wallType, interNormal, decProfiles, holeCurveLoopList);
                    // A closed profile needs at least three curves.
                    if (decProfiles.Count > 2)
                    {
                        var decWall = GenerateSurfaceByProfiles(decProfiles, wallType.Id, interNormal);
                        if (decWall != null && holeCurveLoopList.Count > 0)
                        {
                            drtWallHoleDict.Add(decWall, holeCurveLoopList);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Places the wall on baseLevel with a base offset equal to the curve's start height above
        /// that level; e.g. a start Z of 1.2 over a level at 0.5 gives 0.7. Any exception leaves
        /// the result null.
        /// </summary>
        protected override Wall GenerateSurfaceByCurve(Curve basicCurve, ElementId typeId, double surHeight)
        {
            Wall wall = null;
            try
            {
                wall = Wall.Create(document, basicCurve, typeId, baseLevel.Id, surHeight, basicCurve.GetEndPoint(0).Z - baseLevel.Elevation, false, false);
                AfterCreated(wall);
            }
            catch (Exception ex)
            {
            }
            return wall;
        }
        /// <summary>
        /// Profile walls take -interNormal as their orientation; a creation failure returns null.
        /// </summary>
        protected override Wall GenerateSurfaceByProfiles(List<Curve> profiles, ElementId typeId, XYZ interNormal)
        {
            Wall wall = null;
            try
            {
                wall = Wall.Create(document, profiles, typeId, baseLevel.Id, false, -interNormal);
                if (wall != null)
                {
                    AfterCreated(wall);
                }

            }
            catch (Exception ex)
            {
            }
            return wall;
        }

        /// <summary>
        /// Rebinds the new wall to baseLevel and TopLevel with btmOffset and TopOffset, so its
        /// extent follows the levels and offsets and not the height given at creation. With the
        /// numbers in the height example this is the same 9.3 span. A failure silently skips the
        /// remaining settings.
        /// </summary>
        protected void AfterCreated(Wall decWall)
        {
            try
            {
                //底部约束
                decWall.SetElementParameterValue(BuiltInParameter.WALL_BASE_CONSTRAINT, baseLevel.Id);
                //顶部约束
                decWall.SetElementParameterValue(BuiltInParameter.WALL_HEIGHT_TYPE, TopLevel.Id);
                //基线偏移
                decWall.SetElementParameterValue(BuiltInParameter.WALL_BASE_OFFSET, btmOffset);
                //顶部偏移
                decWall.SetElementParameterValue(BuiltInParameter.WALL_TOP_OFFSET, TopOffset);
                //取消房间边界
                decWall.CancelRoomBounding();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Moves the slab to CeilingLevel or FloorLevel according to the flag and sets its height
        /// above that level to btmOffset; a failure silently skips the remaining settings.
        /// </summary>
        protected void AfterCreated(Floor floor, bool isCeiling)
        {
            try
            {
                //标高
                if (isCeiling)
                {
                    floor.SetElementParameterValue(BuiltInParameter.LEVEL_PARAM, CeilingLevel.Id);
                }
                else
                {
                    floor.SetElementParameterValue(BuiltInParameter.LEVEL_PARAM, FloorLevel.Id);
                }
                floor.SetElementParameterValue(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM, btmOffset);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Returns a unit horizontal vector, perpendicular to the curve, that points into the room.
        /// A probe point 0.1 off the midpoint is tested against the boundary, and the vector flips
        /// when the probe falls outside. E.g. a line along +X gives X × Z = (0,-1,0) and a probe at
        /// midpoint + (0,-0.1,0); if that is outside, the result is (0,1,0). Arcs use the chord
        /// from the last to the first tessellated point and probe at the middle point; other curve
        /// kinds return null.
        /// </summary>
        protected XYZ GetInteriorNormal(Curve basicCurve, List<Curve> boundaryList)
        {
            double offsetDist = 0.1;
            XYZ interNormal = null;
            XYZ offsetSurface = XYZ.Zero;
            if (basicCurve is Line)
            {
                Line line = basicCurve as Line;
                interNormal = (line.Direction.CrossProduct(XYZ.BasisZ)).Normalize() * offsetDist;
                offsetSurface = (line.GetEndPoint(0) + line.GetEndPoint(1)) * 0.5 + interNormal;
            }
            else if (basicCurve is Arc)
            {
                var points = (basicCurve as Arc).Tessellate();
                interNormal = (points[0] - points[points.Count - 1]).CrossProduct(XYZ.BasisZ).Normalize() * offsetDist;
                offsetSurface = points[points.Count / 2] + interNormal;
            }
            else
            {
                return null;
            }
            // CheckPointInside takes the boundary as a CurveArray.
            CurveArray curveArray = new CurveArray();
            foreach (var curve in boundaryList)
            {
                curveArray.Append(curve);
            }
            bool isOnBoundarySegment;
            if (!Modeling.WallModeling.CheckPointInside(offsetSurface, curveArray, out isOnBoundarySegment))
            {
                interNormal = -interNormal;
            }
            return interNormal.Normalize();
        }


        /// <summary>
        /// Adds the current technology item's wall offset to the base distance, so it must be
        /// called while CurTechnologyItem is set.
        /// </summary>
        protected override double GetSurfaceHorOffsetDist(WallType surfaceType)
        {
            return base.GetSurfaceHorOffsetDist(surfaceType) + CurTechnologyItem.WallOffset.mmToRevit();
        }

    }
}
