/*
 * Creates lintel family instances above the openings hosted in a list of walls, all inside one
 * transaction started by Process. For each wall, Process collects the inserts and finds each one's
 * top elevation and distance along the wall curve. For each opening the settings can size,
 * CreateLintelLoction builds a location curve; it may be stretched by the cantilever length,
 * trimmed against neighbouring openings by ProcessInsterHoles, and clipped to the wall ends. A
 * curve is skipped when IsHave finds a matching instance nearby. When merging is enabled,
 * CheckLintelData, CheckEqual and CheckCurve fold close curves into one before placement, and
 * DeleteInterELement then removes other structural framing that clashes with the new lintels.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

using DevExpress.Xpf.Core;

using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.CivilModel.StructureAPI.DataType;
using Sollanix.ModBIM.CivilModel.Utils;

using System;
using System.Collections.Generic;
using System.Windows;

using Document = Autodesk.Revit.DB.Document;

namespace Sollanix.ModBIM.CivilModel.AutoCreation
{
    /// <summary>
    /// Keeps the document, settings and element list given at construction. Process is the entry
    /// point; it opens its own Transaction, so it should be called while no other transaction is
    /// open on the document.
    /// </summary>
    public class LintelCreator
    {
        /// <summary>
        /// Taken from the active UI document, so the elements passed in must belong to that
        /// document.
        /// </summary>
        private Document document;
        /// <summary>
        /// Supplies the cantilever and merge options and the opening-width-to-size lookup used by
        /// Process.
        /// </summary>
        private LintelSettingData lintelSettingData;
        /// <summary>
        /// Used after commit to join the new lintels to neighbouring walls.
        /// </summary>
        private UIApplication uiapplication;
        /// <summary>
        /// Elements to process; entries that are not walls are skipped in Process.
        /// </summary>
        private List<Element> wallList;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="uiapp"></param>
        /// <param name="userDefineUI">用户对话框</param>
        public LintelCreator(UIApplication uiapp, LintelSettingData userDefineUI, List<Element> selEles)
        {
            wallList = new List<Element>();
            this.uiapplication = uiapp;
            this.lintelSettingData = userDefineUI;
            this.document = uiapplication.ActiveUIDocument.Document;
            // Process iterates the caller's list instance stored here.
            wallList = selEles;
        }

        /// <summary>
        /// 求出墙的外边线延伸线，作为生成过梁的边线。
        /// </summary>
        /// <param name="wallcurve"></param>
        /// <param name="startPt"></param>
        /// <param name="endPt"></param>
        /// <param name="left1"></param>
        /// <param name="right2"></param>
        /// <param name="outsidelen"></param>
        /// <param name="curveLoc"></param>
        /// <param name="minPt"></param>
        /// <returns></returns>
        public bool CreateLintelLoction(Curve wallcurve, XYZ startPt, XYZ endPt, XYZ left1, XYZ right2, double outsidelen
            , ref Curve curveLoc, ref XYZ minPt, double lintelHeight, List<Element> listWindoors)
        {
            // Only straight and arc wall curves are handled; any other curve type returns false,
            // and Process makes no lintel for that opening.
            if (wallcurve is Autodesk.Revit.DB.Line)
            {
                // left1 and right2 come from Process already raised to the opening top plus the
                // lintel height, so the curve lies at that elevation.
                Autodesk.Revit.DB.Line _line = Autodesk.Revit.DB.Line.CreateBound(left1, right2);
                // A cantilever at or below 0.001 leaves the curve spanning only the opening.
                if (outsidelen > 0.001)
                {
                    XYZ direction = _line.Direction.Normalize();
                    // Example: opening edges at 0 and 3 along x with outsidelen 0.8 give outLeft
                    // at -0.8 and outRight at 3.8.
                    XYZ outLeft = left1 - outsidelen * direction;
                    XYZ outRight = right2 + outsidelen * direction;
                    // The lintel height in millimetres is converted here, because
                    // ProcessInsterHoles needs it to lower its search box to the opening tops.
                    ProcessInsterHoles(MathTool.mmToRevit(lintelHeight), ref outLeft, ref outRight, outsidelen, listWindoors);
                    // Projection onto the bound wall curve lands on the nearest point of that
                    // curve. An end past the wall start therefore projects onto startPt, and the
                    // direction from startPt no longer matches the wall direction.
                    XYZ outLeft1 = wallcurve.Project(outLeft).XYZPoint;
                    XYZ outRight1 = wallcurve.Project(outRight).XYZPoint;
                    XYZ wallDir = (wallcurve as Autodesk.Revit.DB.Line).Direction.Normalize();
                    if (wallDir.DistanceTo((outLeft1 - startPt).Normalize()) > 0.001)
                    {
                        // The end falls outside the wall, so it is pulled back to the wall start
                        // in plan while keeping the lintel elevation.
                        outLeft = new XYZ(startPt.X, startPt.Y, outLeft.Z);
                    }
                    // Same test at the other end, with the direction measured from the projected
                    // end towards endPt.
                    if (wallDir.DistanceTo((endPt - outRight1).Normalize()) > 0.001)
                    {
                        outRight = new XYZ(endPt.X, endPt.Y, outRight.Z);
                    }
                    _line = Autodesk.Revit.DB.Line.CreateBound(outLeft, outRight);
                }
                curveLoc = _line;
                // minPt is the midpoint of the two ends; IsHave uses it as the upper corner of its
                // search box.
                minPt = (curveLoc.GetEndPoint(0) + curveLoc.GetEndPoint(1)) / 2;
            }
            else if (wallcurve is Arc)
            {
                // Arc segment of the wall arc between the two opening edges, built by
                // ParamsHelper.SafeCreateArcAtArc.
                Arc _arc = ParamsHelper.SafeCreateArcAtArc(wallcurve as Arc, left1, right2);
                if (outsidelen > 0.001)
                {
                    XYZ center = (wallcurve as Arc).Center;
                    // Extends the arc by outsidelen at both ends.
                    _arc = ElementGeometryTool.GetExtensionCurve(_arc, outsidelen, outsidelen) as Arc;
                    // 计算外弧边线与墙外边线的交点，如果交点与墙起始点足够接近或者与终止点较为接近，说明求错了。
                    XYZ outRL = _arc.GetEndPoint(0);
                    XYZ outRR = _arc.GetEndPoint(1);
                    XYZ outRL1 = new XYZ(outRL.X, outRL.Y, center.Z);
                    XYZ outRR1 = new XYZ(outRR.X, outRR.Y, center.Z);
                    // Each extended end is tested in plan against the wall arc to see whether it
                    // still lies on the wall.
                    bool isOnLeft = IsPtOnArc(wallcurve as Arc, outRL1);
                    bool isOnRight = IsPtOnArc(wallcurve as Arc, outRR1);
                    // Both ends are still on the wall, so the extended arc is kept unchanged.
                    if (isOnLeft && isOnRight)
                    {
                    }
                    else
                    {
                        bool isOnOuter = IsPtOnArc(_arc, startPt);
                        bool isOnOuter2 = IsPtOnArc(_arc, endPt);
                        // Neither end is on the wall, so both ends are replaced by the wall's
                        // start and end in plan.
                        if (!isOnLeft && !isOnRight)
                        {
                            outRL = new XYZ(startPt.X, startPt.Y, outRL.Z);
                            outRR = new XYZ(endPt.X, endPt.Y, outRL.Z);
                        }
                        else if (isOnRight)
                        {
                            // Only the right end is on the wall. The left end moves to the wall
                            // end that lies on the extended arc: the start if isOnOuter holds,
                            // otherwise the end.
                            outRL = isOnOuter ? new XYZ(startPt.X, startPt.Y, outRL.Z) : new XYZ(endPt.X, endPt.Y, outRL.Z);
                        }
                        else
                        {
                            // Mirror case: only the left end is on the wall, so the right end is
                            // replaced the same way.
                            outRR = isOnOuter ? new XYZ(startPt.X, startPt.Y, outRL.Z) : new XYZ(endPt.X, endPt.Y, outRL.Z);
                        }
                        // Rebuilds the arc between the adjusted ends.
                        _arc = ParamsHelper.SafeCreateArcAtArc(_arc, outRL, outRR);
                    }
                }
                curveLoc = _arc;
                double start = curveLoc.GetEndParameter(0);
                double end = curveLoc.GetEndParameter(1);
                // Halfway between the end parameters, so minPt is the arc's midpoint along its
                // length rather than a chord midpoint.
                minPt = curveLoc.Evaluate((start + end) / 2, false);
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 判断过梁是否已经存在
        /// </summary>
        /// <returns></returns>
        public bool IsHave(Document document, Curve curveLoc, XYZ minPt, double holeMaxZ, double lintelHeigh)
        {
            FilteredElementCollector collFamilyInstance = new FilteredElementCollector(document);
            collFamilyInstance.OfClass(typeof(FamilyInstance));
            // The box runs from minPt down by lintelHeigh on every axis, in whatever units the
            // caller passes, up to minPt itself; only family instances whose bounding boxes touch
            // it are examined.
            Outline outLook = new Outline(new XYZ(minPt.X - lintelHeigh, minPt.Y - lintelHeigh, minPt.Z - lintelHeigh), minPt);
            BoundingBoxIntersectsFilter solidFigureFilter = new BoundingBoxIntersectsFilter(outLook);
            collFamilyInstance.WherePasses(solidFigureFilter);
            foreach (FamilyInstance familyintance in collFamilyInstance)
            {
                // Skips instances whose type name contains "_洞口", instances outside the "常规模型"
                // category, and instances without a curve location.
                if (familyintance.Symbol.Name.Contains("_洞口") || !familyintance.Category.Name.Equals("常规模型")
                    || !(familyintance.Location is LocationCurve))
                {
                    continue;
                }
                // For a "_过梁" instance, its start elevation minus holeMaxZ must equal its type's
                // "height" parameter within 0.01. Example: holeMaxZ 7.0, start Z 7.5 and height
                // 0.5 match, so the instance can count as present; one at 8.0 is skipped.
                if (familyintance.Symbol.Name.Contains("_过梁") && familyintance.Category.Name.Equals("常规模型"))
                {
                    double endPointZ = (familyintance.Location as LocationCurve).Curve.GetEndPoint(0).Z;
                    double high = RevitParameterOperator.GetParameterByNameAsDouble(familyintance.Symbol, "height");
                    if (Sollanix.QUAMEVIK.ToolKit.Utils.Geometry.MathCalcFunc.CompareValue(endPointZ - holeMaxZ, high, 0.01) != 0)
                    {
                        continue;
                    }
                }
                LocationCurve lc = familyintance.Location as LocationCurve;
                Curve curvePre = lc?.Curve;
                if (curvePre != null)
                {
                    // Any other curve-located generic model of the same curve type counts too.
                    // Lines must be parallel in either direction and arcs must share a centre;
                    // overlap along the curve is not checked, because the box filter already
                    // limits the search to nearby instances.
                    if (curveLoc.GetType().Equals(curvePre.GetType()))
                    {
                        if (curveLoc is Autodesk.Revit.DB.Line)
                        {
                            XYZ direction = (curveLoc as Autodesk.Revit.DB.Line).Direction.Normalize();
                            // The curve types were just found equal, so this cast yields a line.
                            XYZ preLinelDir = (curvePre as Autodesk.Revit.DB.Line)?.Direction.Normalize();
                            if (direction.DistanceTo(preLinelDir) > 0.001 && direction.DistanceTo(-preLinelDir) > 0.001)
                            {
                                continue;
                            }
                        }
                        if (curveLoc is Arc)
                        {
                            if ((curveLoc as Arc).Center.DistanceTo((curvePre as Arc)?.Center) > 0.001)
                            {
                                continue;
                            }
                        }
                        return true;
                    }
                }
            }
            // Nothing nearby matched, so Process may create the lintel.
            return false;
        }

        /// <summary>
        /// 判断点是否在圆弧上
        /// </summary>
        /// <param name="arc"></param>
        /// <param name="xyz"></param>
        /// <returns></returns>
        public bool IsPtOnArc(Arc arc, XYZ xyz)
        {
            try
            {
                XYZ arccenter = arc.Center;
                // Works in plan. Both the centre and the point are flattened to Z = 0, and the arc
                // goes through AutoCreateFloor.Get2DCurve.
                arccenter = new XYZ(arccenter.X, arccenter.Y, 0);
                XYZ ptProject = new XYZ(xyz.X, xyz.Y, 0);
                XYZ temp = ptProject - arccenter;
                // Ray from the centre to twice the point's distance. It crosses the arc only when
                // the point's direction falls within the arc's sweep. A point at the centre makes
                // CreateBound throw, which returns false.
                Autodesk.Revit.DB.Line lineProject = Autodesk.Revit.DB.Line.CreateBound(arccenter, ptProject + temp);
                if (lineProject == null)
                {
                    return false;
                }
                IntersectionResultArray intersectionResultArray;
                SetComparisonResult setComparisonResult = lineProject.Intersect(AutoCreateFloor.Get2DCurve(arc), out intersectionResultArray);
                if (setComparisonResult != SetComparisonResult.Overlap || intersectionResultArray == null || intersectionResultArray.Size <= 0)
                {
                    return false;
                }
                // Only the first intersection is used. Example: arc of radius 5 about the origin,
                // point (3,4): the ray to (6,8) meets the arc at (3,4), distance 0, so true. For
                // point (6,8) it meets the arc at (3,4), distance 5, so false.
                XYZ pt = intersectionResultArray.get_Item(0).XYZPoint;
                // The intersection takes the point's own Z, so only the plan distance decides the
                // result.
                pt = new XYZ(pt.X, pt.Y, xyz.Z);
                if (xyz.DistanceTo(pt) > 0.001)
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 执行
        /// </summary>
        /// <returns>生成过梁数量</returns>
        public int Process()
        {
            int num = 0;
            List<Element> listLintel = new List<Element>();
            // The progress window is opened before the transaction and closed only after the
            // result message.
            ThreadingProgressHelper.ShowProgressWindow();
            using (Transaction _trans = new Transaction(document, "自动生成过梁"))
            {
                FailureHandlingOptions options = _trans.GetFailureHandlingOptions();
                // Failures raised while committing are passed to MyFailuresPreprocessor; the
                // options apply to this transaction only.
                options.SetFailuresPreprocessor(new MyFailuresPreprocessor());
                options.SetClearAfterRollback(true);
                _trans.SetFailureHandlingOptions(options);
                try
                {
                    _trans.Start();
                    // The lintel family is loaded first, because FindFamilySymbol below looks up
                    // types within that same family.
                    FamilyTool.LoadTemplateFamily(document, "常规模型", CABExpress.Constant.FamilyName);
                    bool isMergeLintelBetweenHole = lintelSettingData.IsMergeLintelBetweenHole;
                    bool isCantilever = lintelSettingData.IsSelectCantilever;
                    // Stays 0 when the cantilever option is off, so CreateLintelLoction keeps the
                    // bare opening span.
                    double cantileverLen = 0;
                    if (isCantilever)
                    {
                        cantileverLen = MathTool.mmToRevit(lintelSettingData.CantileverLength);
                    }
                    // Sized to the whole list. Report runs once per element, including those
                    // skipped as non-walls.
                    var progress = ThreadingProgressHelper.CreateProgressBar("生成洞口原型链接失败数量", wallList.Count);
                    foreach (Element walls in wallList)
                    {
                        progress.Report(1);
                        ThreadingProgressHelper.ProcessMessages();
                        // A failure abandons the rest of this wall, including lintels collected
                        // but not yet placed, and continues with the next wall.
                        try
                        {
                            Wall wall = walls as Wall;
                            if (wall == null)
                            {
                                continue;
                            }
                            // A wall without a curve location throws here and is caught by the
                            // per-wall catch.
                            Curve wallcurve = (wall.Location as LocationCurve).Curve;
                            if (wallcurve == null)
                            {
                                continue;
                            }
                            // Every lintel placed on this wall uses the wall's own level.
                            Level wallLevel = document.GetElement(wall.LevelId) as Level;
                            XYZ startPt = wallcurve.GetEndPoint(0);
                            XYZ endPt = wallcurve.GetEndPoint(1);
                            // 原始过梁信息：左，右，对应族类型
                            List<CreateLintelData> oriLintelDatas = new List<CreateLintelData>();
                            // 洞口信息：洞口图元，洞口顶标高，洞口到墙线起点的距离。
                            List<Tuple<Element, double, double>> holeTupleList = new List<Tuple<Element, double, double>>();
                            List<Element> holeList = ElementGeometryTool.GetWallInserts(wall);
                            // A wall with no inserts produces nothing.
                            if (holeList.Count == 0)
                            {
                                continue;
                            }
                            // 将墙上洞口信息计算出来。
                            foreach (Element hole in holeList)
                            {
                                double holeMaxZ;
                                XYZ holePt;
                                if (hole is FamilyInstance)
                                {
                                    // Family-instance inserts first use WallTool.GetHoleMaxZ. If
                                    // it fails, they fall back to the bounding box in the active
                                    // view; if that also throws, the insert is dropped.
                                    if (!WallTool.GetHoleMaxZ(document, hole as FamilyInstance, out holeMaxZ))
                                    {
                                        try
                                        {
                                            holeMaxZ = hole.get_BoundingBox(document.ActiveView).Max.Z;
                                        }
                                        catch (Exception)
                                        {
                                            continue;
                                        }
                                    }
                                    // The insert's position is its location point; only its
                                    // distance along the wall is used later, for sorting.
                                    holePt = (hole.Location as LocationPoint).Point;
                                }
                                else
                                {
                                    // Other inserts get their top from GetHoleHeight and their
                                    // position from the centre of their geometry bounding box.
                                    WallTool.GetHoleHeight(hole, out double holeMinZ, out holeMaxZ);
                                    BoundingBoxXYZ bounBoxXyz = HMRevitAlgorithm.GetBoundingBox_ByGeometry(hole);
                                    holePt = (bounBoxXyz.Max + bounBoxXyz.Min) / 2;
                                }
                                // The position is projected onto the wall curve so the distance is
                                // measured along the wall from its start point.
                                holePt = wallcurve.Project(holePt).XYZPoint;
                                double distanceFromStart = ElementGeometryTool.GetDistCurveSpt(wallcurve, holePt);
                                holeTupleList.Add(new Tuple<Element, double, double>(hole, holeMaxZ, distanceFromStart));
                            }
                            // 按照距离远近排序，可以让过梁从左至右生成
                            holeTupleList.Sort((first, second) => first.Item3.CompareTo(second.Item3));
                            // 按照由左及右的顺序，将每个洞口信息汇入x过梁集合中，计算出洞口与左右的交界点和过梁信息
                            foreach (var holeTuple in holeTupleList)
                            {
                                var hole = holeTuple.Item1;

                                // Openings whose edge points on the wall location cannot be found
                                // are skipped.
                                if (!WallTool.GetHoleLeftAndRightPtOnWallLoc(wallcurve, hole, out XYZ holeLeft, out XYZ holeRight))
                                {
                                    continue;
                                }
                                double width = holeRight.DistanceTo(holeLeft);
                                // The opening width selects the lintel width (outLen) and height
                                // from the settings; a width with no matching rule gets no lintel.
                                if (!lintelSettingData.GetLintelHeightByHoleWidth(width, out int outLen, out int height))
                                {
                                    continue;
                                }
                                // -1 means the lintel takes the wall type's thickness, rounded to
                                // the nearest whole value. Example: 199.7 becomes (int)200.2 =
                                // 200.
                                if (outLen == -1)
                                {
                                    object parameter = RevitParameterOperator.GetElementParamterValue(wall.WallType, BuiltInParameter.WALL_ATTR_WIDTH_PARAM);
                                    if (parameter == null)
                                    {
                                        continue;
                                    }
                                    outLen = (int)(MathTool.RevitTomm((double)parameter) + 0.5);
                                }
                                // Both edge points are set to the opening top plus the lintel
                                // height, which sets the elevation of the location curve.
                                holeLeft = new XYZ(holeLeft.X, holeLeft.Y, holeTuple.Item2 + MathTool.mmToRevit(height));
                                holeRight = new XYZ(holeRight.X, holeRight.Y, holeLeft.Z);
                                Curve curveLoc = null;
                                XYZ minPt = null;
                                // The existence check runs only after a location was built; the
                                // unconverted integer height is passed as IsHave's box size.
                                if (
                                    CreateLintelLoction(wallcurve, startPt, endPt, holeLeft, holeRight, cantileverLen
                                        , ref curveLoc, ref minPt, height, holeList)
                                    && !IsHave(document, curveLoc, minPt, holeTuple.Item2, height))
                                {
                                    // The type name carries both sizes. Example: width 240 and
                                    // height 200 give "宽度240高200".
                                    string name = "宽度"+outLen.ToString()+"高"+height.ToString();
                                    FamilySymbol symbol = FamilyTool.FindFamilySymbol(document, "常规模型"
                                         , CABExpress.Constant.FamilyName
                                         , name
                                         , true);
                                    if (symbol != null)
                                    {
                                        // The type's width and height are then set to the same
                                        // sizes.
                                        RevitParameterOperator.SetElementParameterValue(symbol, "width", MathTool.mmToRevit(outLen));
                                        RevitParameterOperator.SetElementParameterValue(symbol, "height", MathTool.mmToRevit(height));
                                        // Collected only; placement waits until the optional merge
                                        // has run.
                                        oriLintelDatas.Add(new CreateLintelData(curveLoc, symbol, outLen, height));
                                    }
                                }
                            }
                            // One flag per collected lintel, all false at first. A true flag marks
                            // a lintel absorbed into another during merging.
                            List<bool> boollist = new List<bool>();
                            for (int i = oriLintelDatas.Count - 1; i >= 0; i--)
                            {
                                boollist.Add(false);
                            }
                            // 洞口间合并
                            if (isMergeLintelBetweenHole)
                            {
                                // The gap allowed between neighbouring lintels is converted once
                                // per wall.
                                double betweenHoleDistanceRevit = MathTool.mmToRevit(lintelSettingData.BetweenHoleDistance);
                                for (int i = 0; i < oriLintelDatas.Count; i++)
                                {
                                    // Lintels already absorbed do not absorb others.
                                    if (boollist[i])
                                    {
                                        continue;
                                    }
                                    CheckLintelData(i, betweenHoleDistanceRevit, ref oriLintelDatas, ref boollist);
                                }
                            }
                            // Surviving lintels are placed from the highest index down as beams on
                            // the wall level; num counts only these.
                            for (int i = oriLintelDatas.Count - 1; i >= 0; i--)
                            {
                                if (boollist[i])
                                {
                                    continue;
                                }
                                FamilyInstance familyInstance = document.Create.NewFamilyInstance(oriLintelDatas[i]._curve, oriLintelDatas[i]._symbol, wallLevel, StructuralType.Beam);
                                listLintel.Add(familyInstance);
                                num++;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    // One commit covers all walls.
                    _trans.Commit();
                }
                catch (Exception)
                {
                    // An exception outside the per-wall catch, such as during family loading,
                    // still commits whatever was done before it.
                    if (_trans.HasStarted())
                    {
                        _trans.Commit();
                    }
                }
            }
            // 某些场合的墙体会算错，在生成后删除相交部分的结构梁和结构墙
            DeleteInterELement(listLintel);
            // 将生成的过梁空心显示
            new BusiElementFilter(uiapplication, null, false).JoinToNeighbours(listLintel, EleType.Ele_Beam, EleType.Ele_Wall, false);

            // Reports num. Clash removal afterwards deletes only non-lintel framing, so the count
            // still matches the lintels created.
            DXMessageBox.Show("生成过梁" + num + "道。", "完成", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            ThreadingProgressHelper.CloseProgressWindow();
            return num;
        }

        /// <summary>
        /// 删除传入的相交图元中，与传入的构件存在相交的图元
        /// </summary>
        /// <param name="elements"></param>
        private void DeleteInterELement(List<Element> elements)
        {
            // Runs after Process's transaction has closed and uses its own transaction. For each
            // new lintel it collects structural framing family instances whose boxes meet the
            // lintel's geometry box.
            List<ElementId> list = new List<ElementId>();
            foreach (var ele in elements)
            {
                FilteredElementCollector collect = new FilteredElementCollector(document);
                collect.OfClass(typeof(FamilyInstance));
                BoundingBoxXYZ boundingBoxXYZ = HMRevitAlgorithm.GetBoundingBox_ByGeometry(ele);
                Outline outline = new Outline(boundingBoxXYZ.Min, boundingBoxXYZ.Max);
                collect.WherePasses(new BoundingBoxIntersectsFilter(outline));
                LogicalAndFilter logicalAndFilter = new LogicalAndFilter(new ElementCategoryFilter(BuiltInCategory.OST_StructuralFraming), new ElementClassFilter(typeof(FamilyInstance)));
                collect.WherePasses(logicalAndFilter);
                foreach (var element in collect)
                {
                    // Skips the lintel itself and any other lintel from the same run.
                    if (element.Id.Equals(ele.Id))
                    {
                        continue;
                    }
                    if (elements.FindIndex(item => item.Id.Equals(element.Id)) != -1)
                    {
                        continue;
                    }
                    BoundingBoxXYZ boundingBoxXYZ1 = HMRevitAlgorithm.GetBoundingBox_ByGeometry(element);
                    Outline outline1 = new Outline(boundingBoxXYZ1.Min, boundingBoxXYZ1.Max);
                    // A clash means either box contains the other within 0.1, or the two solids
                    // intersect.
                    if (outline1.ContainsOtherOutline(outline, 0.1) 
                        || outline.ContainsOtherOutline(outline1, 0.1)
                        || HMRevitAlgorithm.IsTwoElementSolidIntersect(document, ele, element))
                    {
                        // Framing whose type name contains "_过梁" is kept, so lintels that already
                        // existed are never deleted here.
                        if (!(element as FamilyInstance).Symbol.Name.Contains("_过梁"))
                        {
                            list.Add(element.Id);
                        }
                    }
                }
            }
            // No transaction is opened when nothing clashes.
            if (list.Count <= 0)
            {
                return;
            }
            using (Transaction _trans = new Transaction(document, "自动生成过梁"))
            {
                FailureHandlingOptions options = _trans.GetFailureHandlingOptions();
                options.SetFailuresPreprocessor(new MyFailuresPreprocessor());
                options.SetClearAfterRollback(true);
                _trans.SetFailureHandlingOptions(options);
                try
                {
                    _trans.Start();
                    // A framing element clashing with several new lintels appears in the list more
                    // than once, because the list is not deduplicated.
                    document.Delete(list);
                    _trans.Commit();
                }
                catch (Exception)
                {
                    // Committed even when deletion throws.
                    if (_trans.HasStarted())
                    {
                        _trans.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// 处理洞口相连的情况，可适当延长洞口
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="outsidelen"></param>
        /// <param name="listWindoors"></param>
        public void ProcessInsterHoles(double height, ref XYZ left, ref XYZ right, double outsidelen, List<Element> listWindoors)
        {
            try
            {
                FilteredElementCollector collect = new FilteredElementCollector(document);
                // A 1-unit tolerance after conversion pads the box and the half-width test below.
                double tol = MathTool.mmToRevit(1);
                XYZ direction = (right - left).Normalize();
                // The outline reaches down by the lintel height to the openings' tops. It needs
                // its min below its max on every axis. When left is not below right, construction
                // throws, and the corners are swapped to rebuild it.
                Outline outline = new Outline(new XYZ(left.X - tol, left.Y - tol, left.Z - height - tol), right);
                // Undoing the extension recovers the opening's own edges, so length is the opening
                // width. Points within half of it from the middle belong to the opening itself.
                XYZ temp1 = left + direction * outsidelen, temp2 = right - direction * outsidelen;
                double length = temp1.DistanceTo(temp2);
                BoundingBoxIntersectsFilter filter = null;
                try
                {
                    filter = new BoundingBoxIntersectsFilter(outline);
                }
                catch(Exception)
                {
                    // Same box with the corners swapped, for when left lies above right on some
                    // axis.
                    filter = new BoundingBoxIntersectsFilter(new Outline(new XYZ(right.X - tol, right.Y - tol, right.Z - height - tol), left));
                }
                List<ElementFilter> elementFilterList = new List<ElementFilter>();
                elementFilterList.Add(new ElementClassFilter(typeof(Autodesk.Revit.DB.Opening)));
                elementFilterList.Add(new ElementCategoryFilter(BuiltInCategory.OST_Doors));
                elementFilterList.Add(new ElementCategoryFilter(BuiltInCategory.OST_Windows));
                // Openings, doors and windows whose boxes meet the search box.
                collect.WherePasses(new LogicalOrFilter(elementFilterList));
                collect.WherePasses(filter);
                List<Element> selectList = new List<Element>();
                foreach (var element in collect)
                {
                    // Keeps only inserts of the current wall, since Process passes that wall's
                    // insert list.
                    if (listWindoors.FindIndex(windoor => windoor.Id.Equals(element.Id)) != -1)
                    {
                        selectList.Add(element);
                    }
                }
                if (selectList.Count != 0)
                {
                    // A line through both ends, lengthened far beyond them, so every geometry
                    // point of a neighbour projects onto it.
                    Line tempLine = Autodesk.Revit.DB.Line.CreateBound(left - direction * 1000, right + 1000 * direction);
                    XYZ middlePt = (left + right) / 2;
                    double dist = left.DistanceTo(right);
                    XYZ resultLeft = null;
                    double resultDistLeft = 1000000000;
                    XYZ resultRight = null;
                    double resultDistRight = 1000000000;
                    foreach (Element element in selectList)
                    {
                        List<XYZ> ptList = HMRevitAlgorithm.GetGeometryAsPts(element, false);
                        if (ptList.Count == 0)
                        {
                            continue;
                        }
                        foreach (XYZ xyz in ptList)
                        {
                            XYZ resultTemp = tempLine.Project(xyz).XYZPoint;
                            // Points whose offset from the middle does not point along direction
                            // are treated as the left side, others as the right.
                            if (!(resultTemp - middlePt).Normalize().IsAlmostEqualTo(direction, 0.01))
                            {
                                double temp = middlePt.DistanceTo(resultTemp);
                                // Keeps, per side, the nearest point beyond half the opening width
                                // plus tol. Example: opening 0 to 3 extended to -0.8 and 3.8 has
                                // middle 1.5 and half width 1.5. A neighbour point projecting to
                                // 3.5 lies 2.0 away, so right becomes 3.5.
                                if (temp <= length / 2 + tol || temp >= resultDistLeft)
                                {
                                    continue;
                                }
                                resultDistLeft = temp;
                                resultLeft = resultTemp;
                            }
                            else
                            {
                                double temp = middlePt.DistanceTo(resultTemp);
                                if (temp <= length / 2 + tol || temp >= resultDistRight)
                                {
                                    continue;
                                }
                                resultDistRight = temp;
                                resultRight = resultTemp;
                            }
                        }
                    }
                    // An end changes only if a point was found on its side; otherwise the extended
                    // end stays. Any exception leaves both ends as passed, because they are
                    // assigned only at the end.
                    if (resultLeft != null)
                    {
                        left = resultLeft;
                    }
                    if (resultRight != null)
                    {
                        right = resultRight;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 相交的时候判断并获取老的曲线
        /// </summary>
        /// <param name="curve0"></param>
        /// <param name="curve1"></param>
        /// <param name="betweenHoleDistanceRevit"></param>
        /// <returns>0 表示不能连接，1 可以合并，-1说明错误</returns>
        private int CheckCurve(Curve curve0, Curve curve1, double betweenHoleDistanceRevit, out Curve curve)
        {
            // Returns 1 with the merged curve in curve, 0 when the gap is too large, and -1 when
            // building the merged curve throws.
            curve = null;
            XYZ start0 = curve0.GetEndPoint(0);
            XYZ end0 = curve0.GetEndPoint(1);
            XYZ start1 = curve1.GetEndPoint(0);
            XYZ end1 = curve1.GetEndPoint(1);
            // kind stays -1 unless the curves touch. It becomes 1 when curve1 lies on curve0, and
            // 2 when curve0 lies on curve1.
            int kind = -1;
            if (curve0.Distance(start1) < 0.001 && curve0.Distance(end1) < 0.001)
            {
                kind = 1;
            }
            if (curve1.Distance(start0) < 0.001 && curve1.Distance(end0) < 0.001)
            {
                kind = 2;
            }
            // Overrides the containment results; this test also holds when either end of curve0
            // lies on curve1, such as in partial overlap. Only kind != -1 matters below, and it
            // lets touching curves merge regardless of gap.
            if (curve1.Distance(start0) < 0.001 || curve1.Distance(end0) < 0.001)     //两个线有共用端点，则代表要扩大范围
            {
                kind = 0;
            }
            // Anything that is not a line is treated as an arc; CreateLintelLoction produces only
            // these two kinds.
            if (!(curve0 is Autodesk.Revit.DB.Line))
            {
                Arc arc0 = curve0 as Arc;
                Arc arc1 = curve1 as Arc;
                XYZ center = arc0.Center;
                double radius = arc0.Radius;
                try
                {
                    List<double> list = new List<double>
                    {
                        arc0.GetEndParameter(0),
                        arc1.GetEndParameter(0),
                        arc0.GetEndParameter(1),
                        arc1.GetEndParameter(1)
                    };
                    // Sorted, the middle two parameters bound the gap between the arcs. Example:
                    // radius 10 with parameter ranges [0.2,0.5] and [0.6,0.9] gives a gap arc of
                    // length 1.0, and merging yields 0.2 to 0.9.
                    list.Sort((first, second) => first.CompareTo(second));
                    Arc res = Arc.Create(center, radius, list[1], list[2], XYZ.BasisX, XYZ.BasisY);
                    if (kind != -1 || res.Length <= betweenHoleDistanceRevit)
                    {
                        // When curve0 holds the lowest or highest parameter, the merged arc runs
                        // low to high; otherwise the bounds are passed in reverse order. Any
                        // exception from arc creation returns -1.
                        if (Math.Abs(list[0] - arc0.GetEndParameter(0)) < 0.001 || Math.Abs(list[3] - arc0.GetEndParameter(1)) < 0.001)
                        {
                            curve = Arc.Create(center, radius, list[0], list[3], XYZ.BasisX, XYZ.BasisY);
                        }
                        else
                        {
                            curve = Arc.Create(center, radius, list[3], list[0], XYZ.BasisX, XYZ.BasisY);
                        }
                        return 1;
                    }
                    return 0;
                }
                catch(Exception)
                {
                    return -1;
                }
            }
            var line = curve0 as Autodesk.Revit.DB.Line;
            // direction is a point far behind start0 along curve0. Sorting the four ends by
            // distance from it orders them along the line.
            XYZ direction = start0 - line.Direction * 1000000;
            List<XYZ> xyzList = new List<XYZ> { start0, start1, end0, end1 };
            xyzList.Sort((first, second) => first.DistanceTo(direction).CompareTo(second.DistanceTo(direction)));
            // Example: curve0 from (0,0) to (3,0) and curve1 from (3.5,0) to (6,0) sort to 0, 3,
            // 3.5, 6, giving a gap of 0.5. They merge only if kind != -1 or the gap is within the
            // allowed distance.
            if (kind == -1 && xyzList[2].DistanceTo(xyzList[1]) > betweenHoleDistanceRevit)
            {
                return 0;
            }
            try
            {
                // The merged line keeps curve0's direction when curve0 supplies the first or last
                // point. Otherwise it runs from last to first; the example above gives (0,0) to
                // (6,0).
                if (xyzList[0].DistanceTo(start0) < 0.001 || xyzList[3].DistanceTo(end0) < 0.001)
                {
                    curve = Autodesk.Revit.DB.Line.CreateBound(xyzList[0], xyzList[3]);
                }
                else
                {
                    curve = Autodesk.Revit.DB.Line.CreateBound(xyzList[3], xyzList[0]);
                }
                return 1;
            }
            catch (Exception)
            {
                return -1;
            }
        }




        /// <summary>
        /// 检查两个是否过梁是否相等
        /// </summary>
        /// <param name="curve0"></param>
        /// <param name="curve1"></param>
        /// <returns></returns>
        private bool CheckEqual(CreateLintelData createLintelDataFirst, CreateLintelData createLintelDataSec, double betweenHoleDistanceRevit, out Curve curve)
        {
            curve = null;
            Curve curve0 = createLintelDataFirst._curve;
            Curve curve1 = createLintelDataSec._curve;
            // Lintels with different curve types never merge.
            if (!curve0.GetType().Equals(curve1.GetType()))  //两个线位置和类型不同，肯定不能有相交,false
            {
                return false;
            }
            XYZ start0 = curve0.GetEndPoint(0);
            // Start elevations, widths and heights must all agree within 0.001 before the geometry
            // is compared.
            if (Math.Abs(curve1.GetEndPoint(0).Z - start0.Z) > 0.001 ||
                Math.Abs(createLintelDataFirst._width - createLintelDataSec._width) > 0.001 ||
                Math.Abs(createLintelDataFirst._height - createLintelDataSec._height) > 0.001)    //标高不同，宽度不同，短，长都不同是就没有相交了
            {
                return false;
            }
            // A CheckCurve result of 0 or -1 both mean no merge.
            return (CheckCurve(curve0, curve1, betweenHoleDistanceRevit, out curve) == 1);
        }

        /// <summary>
        /// 判断是否有相交牵头，有的话将箭头信息加进老箭头
        /// </summary>
        /// <param name="index"></param>
        /// <param name="betweenHoleDistanceRevit"></param>
        /// <param name="lintelDatas"></param>
        /// <param name="boollist"></param>
        private void CheckLintelData(int index, double betweenHoleDistanceRevit, ref List<CreateLintelData> lintelDatas, ref List<bool> boollist)
        {
            Curve curve = null;
            // Compares the lintel at index with every other lintel not yet absorbed.
            for (int i = 0; i < lintelDatas.Count; i++)
            {
                if (i == index)
                {
                    continue;
                }
                if (boollist[i])
                {
                    continue;
                }
                if (CheckEqual(lintelDatas[index], lintelDatas[i], betweenHoleDistanceRevit, out curve))
                {
                    // Each absorption flags one lintel, so the recursion depth is bounded by the
                    // list size. The absorbing entry keeps its own symbol, which CheckEqual has
                    // already matched in size.
                    boollist[i] = true;             //待合并的过梁中的信息合并到index位置的历史过梁中
                    lintelDatas[index]._curve = curve;  //更改记录中的位置
                    // Rescans with the grown curve so lintels that only reach the enlarged span
                    // also join. Example: A [0,3], B [3.2,5], C [5.3,7] with allowance 0.4: A
                    // absorbs B to become [0,5], then C to become [0,7], and only A is placed.
                    CheckLintelData(index, betweenHoleDistanceRevit, ref lintelDatas, ref boollist); //index位置的过梁需要继续向后遍历收集
                }
            }
        }
    }
}
