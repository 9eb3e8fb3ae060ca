/*
 * Adds Revit wall sweeps as skirting along the room's decorated walls, instead of building thin
 * walls. InitParams reads five parameters and converts the millimetre distances to feet. It also
 * finds or creates a sweep type whose profile matches the chosen profile symbol, committing that
 * in its own transaction before anything else runs. BuildModel then collects the decorated walls
 * and the columns inside the room, and stores an oriented unit normal for every room-boundary
 * curve and every column bottom edge in boundNormalDict. Inside one transaction it creates one
 * sweep per wall. CheckWallSweepSide reads those stored normals to choose which side of each wall
 * receives the sweep.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollanix.BIM.Decoration.Modeling.DecoratedModelBuilder
{
    /// <summary>
    /// 生成踢脚线洞口(通过添加踢脚线){注：使用该类需要检查方向}
    /// </summary>
    public class DecoratedSkirtingFamilyInstanceBuilder : DecoratedSkirtingWallModelBuilder
    {
        /// <summary>
        /// Sweep type passed to WallSweep.Create, set by FindWallSweepType to either a matching
        /// existing type or a renamed duplicate.
        /// </summary>
        private ElementType wallSweepType = null;
        /// <summary>
        /// Profile family and symbol taken from paramArray[1]; a null profileFamily means a type
        /// with no profile (id -1) is searched for or created.
        /// </summary>
        private Family profileFamily = null;
        private FamilySymbol profileSymbol = null;
        private Solid roomSolid = null;
        /// <summary>
        /// Column solids keyed by element, filled in GetColumnsInsideRoom and read in
        /// InitBoundNormalInfo, so those two steps must run in that order or columns get no edge
        /// normals.
        /// </summary>
        private Dictionary<Element, Solid> elemSolidDict = null;
        /// <summary>
        /// Room and column edge curves mapped to unit normals; room edges keep the normal
        /// GetInteriorNormal returns, column edges store it negated.
        /// </summary>
        private Dictionary<Curve, XYZ> boundNormalDict = null;

        public override void BuildModel(Object[] paramArray)
        {
            // Nothing is built when the array is malformed or no sweep type could be found or
            // created.
            if (!InitParams(paramArray)) return;
            List<Wall> drtSurfaceList = new List<Wall>();
            //1.获取室内需开洞墙面的列表
            this.GetWallDecoratedSurface(drtSurfaceList);
            //2.获取室内已知构造墙列表和柱子列表
            List<Element> columnList = new List<Element>();
            this.GetColumnsInsideRoom(columnList);
            //3.初始化轮廓的法向量信息
            boundNormalDict = new Dictionary<Curve, XYZ>();
            // Must follow GetColumnsInsideRoom, which fills elemSolidDict with the column solids
            // read here.
            InitBoundNormalInfo(columnList);
            //4.开启事务--开始创建装饰模型
            Transaction transaction = new Transaction(document);
            FailureHandlingOptions opts = transaction.GetFailureHandlingOptions();
            // Warnings raised while creating sweeps are discarded so they do not stop the commit.
            opts.SetFailuresPreprocessor(new WarningDiscard());
            transaction.SetFailureHandlingOptions(opts);
            try
            {
                transaction.Start("创建装饰模型");
                //5.按照墙洞的种类生成基础/装饰墙
                foreach (Wall item in drtSurfaceList)
                {

                    this.GenerateWallSweep(item);
                }
                transaction.Commit();
            }
            catch (Exception ex)
            {
                // Any exception undoes every sweep created in this run; failures of a single sweep
                // are caught inside GenerateWallSweep and never reach here.
                transaction.RollBack();
            }
        }

        /// <summary>
        /// 初始化生成模型参数信息
        /// </summary>
        /// <param name="paramArray">传入参数列表
        ///    [0]：Room--房间
        ///    [1]：踢脚线轮廓族类型 
        ///    [2]：Document--模型文档
        ///    [3]：踢脚线底部偏移量
        ///    [4]：踢脚线距边界距离
        /// </param>
        /// <returns></returns>
        protected override bool InitParams(Object[] paramArray)
        {
            try
            {
                // Exactly five entries are needed; a non-double in the numeric slots throws on the
                // cast below and returns false through the catch.
                if (paramArray.Length != 5) return false;

                this.room = paramArray[0] as Room;

                if (paramArray[1] != null && paramArray[1] is FamilySymbol)
                {
                    var symbol = paramArray[1] as FamilySymbol;
                    profileSymbol = symbol;
                    profileFamily = symbol.Family;
                }
                else
                {
                    profileFamily = null;
                }

                this.document = paramArray[2] as Document;
                // Entries 4 and 3 are millimetres; dividing by 304.8 gives Revit's internal feet,
                // e.g. 100 mm becomes about 0.328 ft.
                this.skirDist2Bound = (double)paramArray[4] / 304.8;
                this.skirBtmOffset = (double)paramArray[3] / 304.8;
                this.baseLevel = room.GetLevel();

                // Runs its own committed transaction when a new type is needed, so InitParams has
                // to be called while no other transaction is open.
                if (!FindWallSweepType())
                {
                    return false;
                }

                // Null is passed because only the curves are needed, not the boundary segments.
                this.roomBoundList = room.GetBoundaryCurves(null);
                this.roomBoundPoint2DList = new List<HyPoint2D>();
                for (int i = 0; i < this.roomBoundList.Count; i++)
                {
                    IList<XYZ> points = roomBoundList[i].Tessellate();
                    // Starting at index 1 skips each curve's first tessellation point, which
                    // repeats the previous curve's end in a closed loop, so the 2D outline has no
                    // duplicate vertices.
                    for (int j = 1; j < points.Count; j++)
                    {
                        this.roomBoundPoint2DList.Add(new HyPoint2D(points[j].X, points[j].Y));
                    }
                }
                this.roomSolid = BooleanOperation.GetOriginalSolid(room);
                // Starts empty; GetColumnsInsideRoom fills it.
                this.elemSolidDict = new Dictionary<Element, Solid>();
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 查找踢脚线
        /// </summary>
        /// <returns>成功：true，反之：false</returns>
        private bool FindWallSweepType()
        {
            // Candidate sweep types are element types in the cornices category; the "轮廓" parameter
            // holds each type's profile element id.
            IList<Element> eTypeList = new FilteredElementCollector(document).OfCategory(BuiltInCategory.OST_Cornices).WhereElementIsElementType().ToElements();
            if (eTypeList != null && eTypeList.Count > 0)
            {
                foreach (Element item in eTypeList)
                {
                    Parameter param = item.GetParameter("轮廓");
                    if (param != null)
                    {
                        ElementId profileId = param.AsElementId();
                        // Without a profile symbol, the first type whose profile id is -1 is
                        // taken; with one, the first type whose profile id equals the symbol's id.
                        if (profileFamily == null)
                        {
                            if (profileId.IntegerValue != -1)
                                continue;
                            else
                            {
                                wallSweepType = item as ElementType;
                                break;
                            }
                        }
                        else
                        {
                            if (profileId.IntegerValue == profileSymbol.Id.IntegerValue)
                            {
                                wallSweepType = item as ElementType;
                                break;
                            }
                        }
                    }
                }

                // No match: the first collected type is duplicated and its profile set, in a
                // transaction of its own.
                if (wallSweepType == null)
                {
                    ElementType existWSType = eTypeList[0] as ElementType;
                    Transaction transaction = new Transaction(document);
                    FailureHandlingOptions opt = transaction.GetFailureHandlingOptions();
                    opt.SetFailuresPreprocessor(new WarningDiscard());
                    transaction.SetFailureHandlingOptions(opt);
                    try
                    {
                        transaction.Start("新建踢脚类型");
                        Random r = new Random();
                        // A random number from 99999 to 999998 is added to the new type name, so
                        // repeated runs normally produce differently named duplicates.
                        int rNum = r.Next(99999, 999999);
                        if (profileFamily != null)
                            wallSweepType = existWSType.Duplicate("踢脚线 " + profileFamily.Name + "-" + rNum);
                        else
                            wallSweepType = existWSType.Duplicate("踢脚线 默认-" + rNum);
                        Parameter param = wallSweepType.GetParameter("轮廓");
                        if (param != null)
                        {
                            if (profileFamily != null)
                                param.Set(profileSymbol.Id);
                            else
                                param.Set(new ElementId(-1));
                        }
                        transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        transaction.RollBack();
                        // A failed duplicate leaves wallSweepType null and reports failure, so
                        // BuildModel stops.
                        return false;
                    }
                }
            }
            else
            {
                // No sweep type exists in the document to match or duplicate.
                return false;
            }

            return true;
        }

        /// <summary>
        /// 生成踢脚线
        /// </summary>
        /// <param name="wall">指定墙面</param>
        private void GenerateWallSweep(Wall wall)
        {
            // Horizontal (non-vertical) sweep whose Distance is measured up from the wall base.
            WallSweepInfo info = new WallSweepInfo(WallSweepType.Sweep, false);
            info.DistanceMeasuredFrom = DistanceMeasuredFrom.Base;
            // Room boundary height above the level plus the skirting offset, sampled at the first
            // boundary curve's start; e.g. boundary Z 0.5 ft, level elevation 0 and offset 0.1 ft
            // give 0.6, and with a wall base offset of 0.2 the final Distance is 0.6 - 0.2 = 0.4
            // ft.
            double maxBottomOffsetZ = this.roomBoundList[0].GetEndPoint(0).Z - this.baseLevel.Elevation + this.skirBtmOffset;
            info.Distance = this.GetBottomOffset(wall);
            // The larger of the wall's own base offset and the room-based height is used, so the
            // sweep never sits below the room floor plus the offset. Both are measured from the
            // base level, so the wall's base offset is then subtracted to measure from the wall base.
            if (MathCalcFunc.CompareValue(maxBottomOffsetZ, info.Distance, 0.001) > 0)
            {
                info.Distance = maxBottomOffsetZ;
            }
            info.Distance -= this.GetBottomOffset(wall);
            // Horizontal gap between the sweep and the wall face, already in feet.
            info.WallOffset = this.skirDist2Bound;
            info.WallSide = CheckWallSweepSide(wall);
            try
            {
                // A wall that cannot host the sweep throws; the exception is swallowed so the
                // remaining walls still get sweeps.
                WallSweep.Create(wall, wallSweepType.Id, info);
            }
            catch { }
        }

        /// <summary>
        /// 检查墙体一侧是否需要添加踢脚线
        /// </summary>
        /// <param name="drtWall"></param>
        /// <returns></returns>
        private WallSide CheckWallSweepSide(Wall drtWall)
        {
            WallSide side;
            Curve location = null;
            // GetLocation may fill location directly; if it does not, the curve comes from the
            // returned LocationCurve.
            LocationCurve lCurve = ElementCommonFunc.GetLocation(drtWall, ref location) as LocationCurve;
            if (location == null)
            {
                location = lCurve.Curve;
            }
            // Only the first interior-layer side face is tested, and every comparison below uses
            // it.
            IList<Face> faceList = HyWallUtils.GetSideFaces(drtWall, ShellLayerType.Interior);
            Face lFace = faceList[0];
            bool hasNbWall = false;
            // Arc wall: each stored arc sharing the wall's centre within 0.01 ft is tested by
            // casting an unbound radial line at the face's mid height from the centre through the
            // arc's middle tessellation point. The distance from that point to where the line hits
            // the face is then compared with the wall width.
            if (location is Arc)
            {
                Arc arc = location as Arc;
                foreach (var item in this.boundNormalDict)
                {
                    var k = item.Key;
                    if (k is Arc)
                    {
                        Arc arcItem = k as Arc;
                        try
                        {
                            if (arcItem.Center.IsAlmostEqualTo(arc.Center, 0.01))
                            {
                                IList<XYZ> points = arcItem.Tessellate();
                                XYZ xYZ = points[points.Count / 2];
                                // The Z range of the face's first edge loop gives a mid height at
                                // which the radial line crosses the face.
                                ElementCommonFunc.GetZAxisRagne(lFace.EdgeLoops.get_Item(0), out double maxZ, out double minZ);
                                Line line = Line.CreateUnbound(new XYZ(arcItem.Center.X, arcItem.Center.Y, (minZ + maxZ) * 0.5), new XYZ(xYZ.X, xYZ.Y, (minZ + maxZ) * 0.5));
                                lFace.Intersect(line, out IntersectionResultArray irArray);
                                if (irArray != null && irArray.Size > 0)
                                {
                                    IntersectionResult iResult = irArray.get_Item(0);
                                    // The hit point takes the arc point's Z, so only the
                                    // horizontal distance is compared.
                                    XYZ intersetP = new XYZ(iResult.XYZPoint.X, iResult.XYZPoint.Y, xYZ.Z);
                                    if (MathCalcFunc.CompareValue(xYZ.DistanceTo(intersetP), drtWall.Width, 0.001) == 0)
                                    {
                                        hasNbWall = true;
                                        break;
                                    }
                                }
                            }
                        }
                        catch { }
                    }
                }
            }
            else if (location is Line)
            {
                // Straight wall: only a planar interior face is handled; any other face leaves
                // hasNbWall false and yields Exterior.
                if (lFace is PlanarFace pFace)
                {

                    foreach (var item in this.boundNormalDict)
                    {
                        var k = item.Key;
                        try
                        {
                            // A curve qualifies when its stored normal matches the face normal
                            // within 0.01; the distance from its midpoint to the face plane is
                            // then compared with the wall width within 0.001 ft.
                            if (item.Value.IsAlmostEqualTo(pFace.FaceNormal.Normalize(), 0.01))
                            {
                                XYZ point = (k.GetEndPoint(0) + k.GetEndPoint(1)) * 0.5;
                                HyPoint3D p = new HyPoint3D(point.X, point.Y, point.Z);
                                HyPlane plane = new HyPlane();
                                plane.Point.SetCoordinate(pFace.Origin.X, pFace.Origin.Y, pFace.Origin.Z);
                                plane.ResetNormal(pFace.FaceNormal.X, pFace.FaceNormal.Y, pFace.FaceNormal.Z);
                                if (MathCalcFunc.CompareValue(MathCalcFunc.Distance(p, plane, 0.0001), drtWall.Width, 0.001) == 0)
                                {
                                    hasNbWall = true;
                                    break;
                                }
                            }
                        }
                        catch { }
                    }
                }
            }
            // A match on any curve puts the sweep on the interior side; no match, or a wall
            // located by neither a line nor an arc, puts it on the exterior side.
            if (hasNbWall)
                side = WallSide.Interior;
            else
                side = WallSide.Exterior;
            return side;
        }

        /// <summary>
        /// 判断指定元素是否为室内装饰墙面
        /// </summary>
        /// <param name="drtSurfaceList">目标墙面列表</param>
        private void GetWallDecoratedSurface(List<Wall> drtSurfaceList)
        {
            // Fills drtSurfaceList in place from the room; BuildModel creates one sweep per entry.
            HyRoomUtils.GetWallDecoratedSurface(room, drtSurfaceList);
        }

        /// <summary>
        /// 获取室内已知结构柱列表
        /// </summary>
        /// <param name="columnList">结构柱列表</param>
        private void GetColumnsInsideRoom(List<Element> columnList)
        {
            // Uses the outline points built in InitParams; only columns whose solid is not null
            // get an entry in elemSolidDict, so a column without a solid gets no edge normals
            // later.
            HyRoomUtils.GetColumnsInsideRoom(room, this.roomBoundPoint2DList, columnList);
            foreach (var item in columnList)
            {
                var colSolid = BooleanOperation.GetOriginalSolid(item);
                if (colSolid != null)
                    this.elemSolidDict.Add(item, colSolid);
            }
        }

        /// <summary>
        /// 初始化房间轮廓边及核心筒边的法向量信息
        /// </summary>
        private void InitBoundNormalInfo(List<Element> columnList)
        {
            foreach (var item in this.roomBoundList)
            {
                // Room edges pass null as the outline; column edges below pass the column's own
                // outline points.
                XYZ normal = GetInteriorNormal(item, null);
                this.boundNormalDict.Add(item, normal.Normalize());
            }
            
            foreach (var item in columnList)
            {
                // 求横截面轮廓
                Solid elemSolid = null;
                if (this.elemSolidDict.TryGetValue(item, out elemSolid))
                {
                    List<PlanarFace> planarFaceList = new List<PlanarFace>();
                    // The downward-facing planar face is the column's bottom, and its first edge
                    // loop serves as the cross-section; columns without such a face or loop are
                    // skipped.
                    ElementCommonFunc.GetPlanarFacesByNormal(elemSolid, new XYZ(0, 0, -1), planarFaceList);
                    if (planarFaceList.Count == 0)
                        continue;
                    IList<CurveLoop> edgesLoopsList = planarFaceList[0].GetEdgesAsCurveLoops();
                    if (edgesLoopsList.Count == 0)
                        continue;
                    CurveLoop edgeLoop = edgesLoopsList[0];
                    List<HyPoint2D> hyBoundPoints = new List<HyPoint2D>();
                    foreach (var curve in edgeLoop)
                    {
                        IList<XYZ> points = curve.Tessellate();
                        // Starting at 1 again skips points shared with the previous edge.
                        for (int i = 1; i < points.Count; i++)
                        {
                            hyBoundPoints.Add(new HyPoint2D(points[i].X, points[i].Y));
                        }
                    }

                    foreach (var curve in edgeLoop)
                    {
                        XYZ normal = GetInteriorNormal(curve, hyBoundPoints);
                        // Negated, so column edges store the opposite of the normal
                        // GetInteriorNormal gives for the column's own outline.
                        this.boundNormalDict.Add(curve, -normal.Normalize());
                    }
                }
            }
        }

        /// <summary>
        /// 找到踢脚线底部偏移距离
        /// </summary>
        /// <param name="wall"></param>
        /// <returns></returns>
        private double GetBottomOffset(Wall wall)
        {
            // Wall base offset in internal units; 0 when the wall has no such parameter.
            Parameter param = wall.GetParameter("底部偏移");
            if (param != null)
            {
                return param.AsDouble();
            }
            return 0;
        }
    }
}
