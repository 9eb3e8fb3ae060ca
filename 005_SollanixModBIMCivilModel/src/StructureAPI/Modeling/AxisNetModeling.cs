/*
 * Turns a set of grid parameters into Revit grids and then dimensions them in plan views.
 * CreateGrids finds the grid type by name. GroupAllGridLines splits the parameters into straight
 * lines and other curves, then sorts the straight ones into parallel families and overlap groups.
 * In a first transaction each straight parameter becomes a Grid with reordered endpoints and
 * vertical extents covering every level, moved and rotated by the shared
 * InstanceBuilder._DwgTrans; a second transaction builds a MultiSegmentGrid from each other
 * parameter. A third transaction passes each group's created grids to SetDimectionLine and
 * SetDimections, which pick outer grids, derive dimension ends with CalcThirdPoint and place
 * dimensions through CreateDimension in every plan view.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam;
using Sollanix.ModBIM.CivilModel.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.StructureAPI.Modeling
{
    /// <summary>
    /// Holds no fields, so calls share no state beyond the document and the static
    /// InstanceBuilder._DwgTrans transform. Every method is marked NoInlining, which stops the JIT
    /// from inlining it into its caller.
    /// </summary>
    public class AxisNetModeling
    {
        #region 创建轴网

        /// <summary>
        /// 创建轴网
        /// <para>返回值 0 :未找到轴网类型、文档中没有标高或没有创建成功的多段轴网</para>
        /// <para>返回值 大于 0 :创建成功的多段轴网数量</para>
        /// </summary>
        /// <param name="uiapp"></param>
        /// <param name="gridsParam">要创建的轴网参数列表</param>
        /// <param name="lineTotalCount">要创建的直线轴网数</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int CreateGrids(UIApplication uiapp, GridsParam gridsParam, int lineTotalCount) {
            // Work runs in three separate transactions (straight grids, multi-segment grids,
            // dimensions), each committed even after caught errors, so grids made before a failure
            // stay in the model. The returned count covers only multi-segment grids that were
            // created. It is 0 when the type name matches nothing or the document has no levels.
            Document document = uiapp.ActiveUIDocument.Document;
            // GetGridType needs an exact name match; on null the whole body is skipped and 0 is
            // returned without opening a transaction.
            GridType gridType = GetGridType(document, gridsParam._TypeName);
            int failedCount = 0;
            if (gridType != null) {
                GridParam[] gridParams;
                GridParam[] arcGridParams;
                // gridParams comes back ordered group by group as AllLines lists them, and
                // arcGridParams holds every parameter whose first curve is not a Line.
                List<List<GridParam>> AllLines = GroupAllGridLines(gridsParam._gridparam, out gridParams, out arcGridParams);
                List<Grid> SucceedLines = new List<Grid>();
                List<Grid> SucceedArcs = new List<Grid>();
                int lineGroupCount = AllLines.Count;
                // Slot i collects the Grid elements created from the parameters of AllLines[i], so
                // each group is later dimensioned from the grids it produced; a slot stays empty
                // when all creations in its group fail.
                List<Grid>[] _mergeLines = new List<Grid>[lineGroupCount];
                for (int i = 0; i < lineGroupCount; i++) {
                    _mergeLines[i] = new List<Grid>();
                }

                // The caller's lineTotalCount is replaced here, so the loop below runs over every
                // straight parameter whatever value was passed in.
                lineTotalCount = gridParams.Length;

                #region 获取标高信息
                //创建并获取标高信息
                FilteredElementCollector _collectorLevel = new FilteredElementCollector(uiapp.ActiveUIDocument.Document);
                //收集所有和标高有关的信息
                List<Element> _LevelCollection = _collectorLevel.OfClass(typeof(Level)).ToList();
                // This check runs before any transaction starts, so a document without levels gets
                // no grids at all.
                if (_LevelCollection == null || _LevelCollection.Count == 0) {
                    //没有接受数据
                    return 0;
                }

                //查找标高进行排序
                List<Level> levelList = new List<Level>();
                // The collector was filtered to Level, so each cast yields a Level.
                foreach (Element e in _LevelCollection) {
                    levelList.Add(e as Level);
                }

                // Ascending elevation, so levelList[0] is the lowest level and the last entry the
                // highest.
                levelList.Sort((Level level1, Level level2) => { return level1.Elevation.CompareTo(level2.Elevation); });

                // MathTool.mmToRevit converts the 200 mm margin before it is combined with the
                // elevations below.
                double expandZ = MathTool.mmToRevit(200d);
                // maxZ is the lowest elevation minus the margin and minZ the highest plus it; with
                // levels at 0 mm and 3000 mm the extents run from -200 mm to 3200 mm, so each grid
                // reaches past every level. They are passed to SetVerticalExtents in bottom, top
                // order.
                double maxZ = levelList[0].Elevation - expandZ;
                double minZ = levelList[levelList.Count - 1].Elevation + expandZ;
                #endregion

                #region 给轴线设置位置
                // MyFailuresPreprocessor is attached to handle failures raised while committing,
                // and failure messages are cleared if the transaction rolls back.
                Transaction transaction = new Transaction(uiapp.ActiveUIDocument.Document,"修改多段轴网");
                FailureHandlingOptions failOpt = transaction.GetFailureHandlingOptions();
                failOpt.SetFailuresPreprocessor(new MyFailuresPreprocessor());
                failOpt.SetClearAfterRollback(true);
                transaction.SetFailureHandlingOptions(failOpt);
                transaction.Start();
                try {
                    //创建轴网
                    for (int gridNo = 0; gridNo < lineTotalCount; gridNo++) {
                        string _Name = gridParams[gridNo]._Name;
                        string gridName;
                        // GenGridName returns false when the name is already taken and hands back
                        // a numbered variant, e.g. "A" becomes "A1" when a grid named "A" exists.
                        if (!GenGridName(document, _Name, out gridName)) {
                            _Name = gridName;
                        }

                        Grid _addGrid = null;
                        // Each parameter has its own try, so one failing creation leaves the rest
                        // of the loop running inside the same transaction.
                        try {
                            // Only the runtime class name of the first curve is checked;
                            // GroupAllGridLines puts into gridParams only parameters whose first
                            // curve is named "Line", so the Line case is the one expected here.
                            string curveType = gridParams[gridNo]._Curve[0].GetType().Name;
                            bool isLineCreate = false;
                            switch (curveType) {
                                case "Line":
                                    Line line = gridParams[gridNo]._Curve[0] as Line;
                                    XYZ endp0 = line.GetEndPoint(0);
                                    XYZ endp1 = line.GetEndPoint(1);

                                    // Endpoints are reordered by direction. Near-vertical lines
                                    // (|X| of the direction below 0.01) start at the higher-Y end
                                    // and near-horizontal lines at the smaller-X end. Oblique
                                    // lines are first put in increasing X and swapped again if the
                                    // start is lower, so they start at the higher-Y end:
                                    // (0,0)-(10,10) becomes (10,10)-(0,0), while (0,10)-(10,0) is
                                    // kept.
                                    if (Math.Abs(line.Direction.X) < 0.01) {
                                        //只能是垂直线
                                        if (endp0.Y < endp1.Y) {
                                            XYZ temp = endp0;
                                            endp0 = endp1;
                                            endp1 = temp;
                                        }
                                    }
                                    else {
                                        if (Math.Abs(line.Direction.Y) < 0.01) {
                                            //只能是水平线
                                            if (endp0.X > endp1.X) {
                                                XYZ temp = endp0;
                                                endp0 = endp1;
                                                endp1 = temp;
                                            }
                                        }
                                        else {
                                            //为斜线，以左上为起点，右下为终点
                                            if (endp0.X > endp1.X) {
                                                XYZ temp = endp0;
                                                endp0 = endp1;
                                                endp1 = temp;
                                            }
                                            if (endp0.Y < endp1.Y) {
                                                XYZ temp = endp0;
                                                endp0 = endp1;
                                                endp1 = temp;
                                            }
                                        }
                                    }
                                    // The grid is built from a new bound line so it follows the
                                    // reordered start and end, which the dimension helpers later
                                    // read as endpoints 0 and 1.
                                    Line createLine = Line.CreateBound(endp0, endp1);

                                    _addGrid = Grid.Create(document, createLine);
                                    _addGrid.SetVerticalExtents(maxZ, minZ);// 解决了轴网显示不全的问题

                                    isLineCreate = true;
                                    break;

                                case "Arc":
                                    break;

                                default:
                                    transaction.Commit();
                                    break;
                            }
                            // A null _addGrid means no grid exists for this parameter; the
                            // transaction is committed and typing, naming, moving and grouping are
                            // skipped for it.
                            if (_addGrid == null) {
                                transaction.Commit();
                                continue;
                            }

                            ElementId id = gridType.Id;
                            // The type is applied after creation because Grid.Create takes only
                            // the document and the line.
                            _addGrid.ChangeTypeId(id);
                            // A name Revit refuses raises an exception that is swallowed here,
                            // leaving the grid with the name it was created with.
                            try {
                                _addGrid.Name = _Name;
                            }
                            catch (Exception) {
                            }
                            // 位置转换
                            XYZ originTo = InstanceBuilder._DwgTrans.Origin;
                            // Z is dropped so the grid shifts only horizontally and the vertical
                            // extents set above are kept.
                            originTo = new XYZ(originTo.X, originTo.Y, 0);
                            // Moving happens before rotating, so the rotation axis below passes
                            // through the grid's new position.
                            _addGrid.Location.Move(originTo);

                            //旋转角度
                            double angle_G = 0;
                            // A pure translation needs no rotation; otherwise the angle runs from
                            // the global X axis to the transform's BasisX, measured around its
                            // BasisZ. Example: BasisX = (0,1,0) with BasisZ pointing up gives π/2.
                            if (!InstanceBuilder._DwgTrans.IsTranslation) {
                                angle_G += XYZ.BasisX.AngleOnPlaneTo(InstanceBuilder._DwgTrans.BasisX, InstanceBuilder._DwgTrans.BasisZ);
                            }
                            // Angles of 0.001 radian or less are treated as no rotation.
                            if (Math.Abs(angle_G) > 0.001) {
                                // The axis is an unbounded vertical line through originTo, the
                                // same point the grid was moved by.
                                Line line = Line.CreateUnbound(originTo, XYZ.BasisZ);
                                _addGrid.Location.Rotate(line, angle_G);
                            }
                            if (!isLineCreate) {
                                SucceedArcs.Add(_addGrid);
                            }
                            else {
                                SucceedLines.Add(_addGrid);
                                // The parameter's group is found with GridParam.Equals; the first
                                // AllLines list that contains it gets the grid in the matching
                                // _mergeLines slot, and the search stops there.
                                for (int i = 0; i < lineGroupCount; i++) {
                                    List<GridParam> lineGridList = AllLines[i];
                                    bool hasGridParam = false;
                                    foreach (GridParam item in lineGridList) {
                                        if (item.Equals(gridParams[gridNo])) {
                                            _mergeLines[i].Add(_addGrid);
                                            hasGridParam = true;
                                            break;
                                        }
                                    }
                                    if (hasGridParam) {
                                        break;
                                    }
                                }
                            }
                        }
                        catch (Exception) {
                        }
                    }

                    transaction.Commit();
                }
                catch (Exception) {

                    // Errors outside the per-parameter try still commit, so grids already made are
                    // kept.
                    transaction.Commit();
                }
                #endregion

                #region 创建弧轴网
                // Multi-segment grids are built in their own transaction after the straight grids
                // have been committed.
                int arcGridParamCount = arcGridParams.Length;
                transaction = new Transaction(uiapp.ActiveUIDocument.Document, "修改多段轴网");
                failOpt = transaction.GetFailureHandlingOptions();
                failOpt.SetFailuresPreprocessor(new MyFailuresPreprocessor());
                failOpt.SetClearAfterRollback(true);
                transaction.SetFailureHandlingOptions(failOpt);
                transaction.Start();
                try {
                    //创建轴网
                    for (int gridNo = 0; gridNo < arcGridParamCount; gridNo++) {
                        string _Name = arcGridParams[gridNo]._Name;
                        string gridName;
                        if (!GenGridName(document, _Name, out gridName)) {
                            _Name = gridName;
                        }

                        MultiSegmentGrid addGrid = null;
                        try {
                            string curveType = arcGridParams[gridNo]._Curve[0].GetType().Name;

                            // The curves are appended in their stored order; CurveLoop.Append
                            // throws when a curve is not contiguous with the previous one, and the
                            // catch below then skips this parameter.
                            CurveLoop curveLoop = new CurveLoop();
                            foreach (Curve curve in arcGridParams[gridNo]._Curve) {
                                curveLoop.Append(curve);
                            }
                            // The three vectors are the plane's X axis, Y axis and origin, giving
                            // the horizontal plane at Z = 0; a new SketchPlane element is created
                            // for each multi-segment grid.
                            Plane plane = uiapp.Application.Create.NewPlane(new XYZ(1, 0, 0), new XYZ(0, 1, 0), new XYZ(0, 0, 0));
                            SketchPlane sketchPlane = SketchPlane.Create(document, plane);
                            // MultiSegmentGrid.Create returns an element id, so the element is
                            // fetched to set its name and position.
                            ElementId Id = MultiSegmentGrid.Create(document, gridType.Id, curveLoop, sketchPlane.Id);
                            addGrid = document.GetElement(Id) as MultiSegmentGrid;
                            if (addGrid != null) {
                                try {
                                    addGrid.Name = _Name;
                                }
                                catch (Exception) {
                                }

                                // 位置转换
                                XYZ originTo = InstanceBuilder._DwgTrans.Origin;
                                // Here the full origin, Z included, is used for the move, unlike
                                // the straight grids.
                                addGrid.Location.Move(originTo);

                                //旋转角度
                                double angle_G = 0;
                                if (!InstanceBuilder._DwgTrans.IsTranslation) {
                                    angle_G += XYZ.BasisX.AngleOnPlaneTo(InstanceBuilder._DwgTrans.BasisX, InstanceBuilder._DwgTrans.BasisZ);
                                }
                                if (Math.Abs(angle_G) > 0.001) {
                                    Line line = Line.CreateUnbound(originTo, XYZ.BasisZ);
                                    addGrid.Location.Rotate(line, angle_G);
                                }

                                // This counter grows once per created multi-segment grid and
                                // changes nowhere else, so it becomes the method's result.
                                failedCount++;
                            }
                            else {
                                // When the id does not resolve to a MultiSegmentGrid, the
                                // transaction is committed and nothing else is done for this
                                // parameter.
                                transaction.Commit();
                            }
                        }
                        catch (Exception) {
                        }
                    }

                    transaction.Commit();
                }
                catch (Exception) {

                    transaction.Commit();
                }
                #endregion

                #region 显示轴线
                // Dimensions are added in a third transaction once both creation transactions have
                // been committed.
                Transaction updateGrids = new Transaction(uiapp.ActiveUIDocument.Document, "修改多段轴网");
                try {
                    FailureHandlingOptions fa = updateGrids.GetFailureHandlingOptions();
                    fa.SetFailuresPreprocessor(new MyFailuresPreprocessor());
                    fa.SetClearAfterRollback(true);
                    updateGrids.SetFailureHandlingOptions(fa);
                    updateGrids.Start();
                    // Each group gets two passes: SetDimectionLine dimensions near endpoint 0 of
                    // the grid lines and SetDimections near endpoint 1. A group that throws is
                    // skipped without stopping the others.
                    for (int curveGroupIndex = 0; curveGroupIndex < _mergeLines.Length; curveGroupIndex++) {
                        List<Grid> lineGridList = _mergeLines[curveGroupIndex];
                        try {
                            SetDimectionLine(document, lineGridList, SucceedArcs);
                            SetDimections(document, lineGridList, SucceedArcs);
                        }
                        catch (Exception) {
                        }
                    }

                    updateGrids.Commit();
                }
                catch (Exception) {
                    // Commit is attempted only when the transaction actually started.
                    if (updateGrids.HasStarted()) {
                        updateGrids.Commit();
                    }


                }
                #endregion
            }
            return failedCount;
        }

        /// <summary>
        /// 确保文档中无重复名称,如果出现重复名称自动给名称添加编号
        /// </summary>
        /// <param name="paperName">原本的名称</param>
        /// <param name="gridName">新的名称</param>
        /// <returns>原本的名称不重复则返回true,否则false</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool GenGridName(Document document, string paperName, out string gridName) {
            // Tries paperName, then paperName + 1, + 2 and so on, comparing each candidate exactly
            // and case-sensitively with every Grid name in the document. Example: with "A" and
            // "A1" present, the third try succeeds, false is returned and gridName is "A2". When
            // the first candidate is free, gridName equals paperName and true comes back.
            int flag = 0;
            while (true) {
                string name = (flag == 0) ? paperName : paperName + flag;
                gridName = name;
                bool exists = false;
                // A new collector is built for every candidate, so the cost grows with the number
                // of grids times the number of attempts.
                FilteredElementIterator iterator = new FilteredElementCollector(document).OfClass(typeof(Grid)).GetElementIterator();
                iterator.Reset();
                while (iterator.MoveNext()) {
                    if (iterator.Current is Grid existGrid && existGrid.Name.Equals(name)) {
                        exists = true;
                        break;
                    }
                }
                if (!exists) {
                    break;
                }
                flag++;
            }
            return flag == 0;
        }

        /// <summary>
        /// 通过轴线类型的名称获取轴线的类型
        /// </summary>
        /// <param name="document"></param>
        /// <param name="typeName">轴网类型名称</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private GridType GetGridType(Document document, string typeName) {
            // Returns the first GridType, in collector order, whose name equals typeName exactly,
            // or null when none matches.
            FilteredElementCollector levelIds = new FilteredElementCollector(document);
            levelIds.OfClass(typeof(GridType));
            using (IEnumerator<Element> iterator = levelIds.GetEnumerator()) {
                while (iterator.MoveNext()) {
                    if (iterator.Current is GridType levelType && levelType.Name.Equals(typeName)) {
                        return levelType;
                    }
                }
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private XYZ GetPedalPoint(Line line1, Line line2, XYZ point) {

            // Projects point onto the unbounded line through line1's origin along its direction
            // and returns the foot of that perpendicular.
            XYZ around = Line.CreateUnbound(line1.Origin, line1.Direction).Project(point).XYZPoint;
            return around;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<GridParam> GetValidLineParams(List<GridParam> lineParams,
                                                                                   out List<GridParam> validLineParam,
                                                                                   out List<GridParam> invalidLineParam) {
            // Both out lists are always new; null or empty input leaves both empty. The returned
            // list is the same object as validLineParam.
            validLineParam = new List<GridParam>();
            invalidLineParam = new List<GridParam>();

            if (lineParams == null) {
                return validLineParam;
            }

            if (lineParams.Count == 0) {
                return validLineParam;
            }

            //找到最长的线段
            double maxlen = 0;
            // The longest first curve is found with a strict comparison, so among equal lengths
            // the earliest one wins.
            int index = 0, currentIndex = 0;
            foreach (GridParam item in lineParams) {
                double currentValue = item._Curve[0].Length;
                if (currentValue > maxlen) {
                    maxlen = currentValue;
                    index = currentIndex;
                }
                currentIndex++;
            }

            GridParam longestGridParam = lineParams[index];
            XYZ originPoint = longestGridParam._Curve[0].GetEndPoint(0);
            XYZ endPoint = longestGridParam._Curve[0].GetEndPoint(1);
            // The longest line's plan bounding box: its X range and Y range, with Z ignored.
            double yMax = Math.Max(originPoint.Y, endPoint.Y);
            double yMin = Math.Min(originPoint.Y, endPoint.Y);
            double xMax = Math.Max(originPoint.X, endPoint.X);
            double xMin = Math.Min(originPoint.X, endPoint.X);

            bool includeX, includeY;

            // A parameter is valid when either endpoint's X lies in the X range or either
            // endpoint's Y lies in the Y range. Example: longest (0,0)-(10,0) gives X 0..10 and Y
            // 0..0; (5,3)-(5,8) is valid by X and (20,5)-(20,15) is invalid. The longest itself
            // always passes, so non-empty input always gives a non-empty valid list.
            foreach (GridParam gridParam in lineParams) {
                XYZ stPoint = gridParam._Curve[0].GetEndPoint(0);
                XYZ enPoint = gridParam._Curve[0].GetEndPoint(1);

                if (stPoint.X <= xMax && stPoint.X >= xMin) {
                    includeX = true;
                }
                else if (enPoint.X <= xMax && enPoint.X >= xMin) {
                    includeX = true;
                }
                else {
                    includeX = false;
                }

                if (stPoint.Y <= yMax && stPoint.Y >= yMin) {
                    includeY = true;
                }
                else if (enPoint.Y <= yMax && enPoint.Y >= yMin) {
                    includeY = true;
                }
                else {
                    includeY = false;
                }

                if (includeX || includeY) {
                    validLineParam.Add(gridParam);
                }
                else {
                    invalidLineParam.Add(gridParam);
                }
            }

            return validLineParam;
        }

        /// <summary>
        /// 得到水平的，垂直的，独特角度的轴网
        /// </summary>
        /// <param name="referenceGridParam"></param>
        /// <param name="lineParams"></param>
        /// <param name="arcParams"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<List<GridParam>> GroupAllGridLines(GridParam[] referenceGridParam,
                                                                                        out GridParam[] lineParams,
                                                                                        out GridParam[] arcParams) {
            // Produces the groups used for creation and dimensioning: straight parameters split by
            // parallel direction, each family sorted and then cut into overlap groups. The out
            // arrays list the straight parameters in group order and the other parameters in input
            // order.
            List<GridParam> allLines = new List<GridParam>();
            List<GridParam> allArcs = new List<GridParam>();

            int referenceGridParamCount = referenceGridParam.Length;
            for (int i = 0; i < referenceGridParamCount; i++) {
                GridParam gridParam = referenceGridParam[i];
                // Routing uses the runtime class name of the first curve; anything not named
                // "Line", arcs included, goes to allArcs.
                if (!gridParam._Curve[0].GetType().Name.Equals("Line")) {
                    allArcs.Add(gridParam);
                    continue;
                }
                allLines.Add(gridParam);
            }

            //统计方向，先进行分组
            List<XYZ> allLineDirection = new List<XYZ>();
            // Collects one representative direction per parallel family using the 2D cross product
            // |x1*y2 - y1*x2| < 0.01, so opposite directions such as (1,0) and (-1,0) share a
            // family. The first direction seen in a family represents it.
            foreach (GridParam lineParam in allLines) {
                XYZ tempDirection = ((Line)lineParam._Curve[0]).Direction;
                if (allLineDirection.Contains(tempDirection)) {
                    continue;
                }

                bool isParallel = false;
                foreach (XYZ item in allLineDirection) {
                    if (Math.Abs(tempDirection.X * item.Y - tempDirection.Y * item.X) < 0.01) {//平行
                        isParallel = true;
                        break;
                    }
                }
                if (!isParallel) {
                    allLineDirection.Add(tempDirection);
                }
            }
            int directionCategoryCount = allLineDirection.Count;
            List<GridParam>[] groupAllLines = new List<GridParam>[directionCategoryCount];
            for (int i = 0; i < directionCategoryCount; i++) {
                groupAllLines[i] = new List<GridParam>();
            }

            foreach (GridParam lineParam in allLines) {
                XYZ tempDirection = ((Line)lineParam._Curve[0]).Direction;

                // Each line is checked against every representative and added to each one it
                // matches exactly or within the cross-product tolerance; the continue statements
                // do not leave this loop.
                for (int i = 0; i < directionCategoryCount; i++) {
                    if (allLineDirection[i].Equals(tempDirection)) {
                        groupAllLines[i].Add(lineParam);
                        continue;
                    }
                    else if (Math.Abs(tempDirection.X * allLineDirection[i].Y - tempDirection.Y * allLineDirection[i].X) < 0.01) {
                        groupAllLines[i].Add(lineParam);
                        continue;
                    }
                }
            }

            //因为存在将一个轴线分割成多个轴线的需求，因此需要把轴线分组
            var allDividedLinesGroup = new List<List<GridParam>>();
            for (int i = 0; i < groupAllLines.Length; i++) {

                var lineGridParamList = groupAllLines[i];
                // Within a family, a pair where either name is "$" keeps its list positions.
                // Otherwise names compare ordinally, equal names put the longer first curve first
                // (lengths within 0.01 count as equal), and remaining ties fall back to list
                // positions.
                lineGridParamList.Sort((GridParam x, GridParam y) => {
                    if (x._Name.Equals("$") || y._Name.Equals("$")) {
                        return lineGridParamList.IndexOf(x).CompareTo(lineGridParamList.IndexOf(y));
                    }

                    int result = String.Compare(x._Name, y._Name, StringComparison.Ordinal);
                    if (result == 0) {
                        double yLength = y._Curve[0].Length;
                        double xLength = x._Curve[0].Length;
                        if (yLength == xLength || Math.Abs(yLength - xLength) < 0.01) {
                            result = 0;
                        }
                        else {
                            result = y._Curve[0].Length.CompareTo(x._Curve[0].Length);
                        }
                    }

                    if (result == 0) {
                        return lineGridParamList.IndexOf(x).CompareTo(lineGridParamList.IndexOf(y));
                    }
                    return result;
                });


                // Cuts the sorted family into overlap groups: each pass keeps the parameters
                // overlapping the longest remaining one and retries with the rest. Once fewer than
                // two are left, the remainder, empty or with one parameter, becomes its own group
                // and the loop ends. The loop always ends because each valid list holds the
                // longest parameter. Example: 5 parameters split 3 and 2, then 1 and 1, giving
                // groups of 3, 1 and 1.
                bool hasNext = true;
                List<GridParam> validParams;
                List<GridParam> invalidParams;
                List<GridParam> invalidLineParam = lineGridParamList;
                while (hasNext) {
                    GetValidLineParams(invalidLineParam, out validParams, out invalidParams);
                    allDividedLinesGroup.Add(validParams);

                    if (invalidParams.Count < 2) {
                        hasNext = false;
                        allDividedLinesGroup.Add(invalidParams);
                    }

                    invalidLineParam = invalidParams;
                }
            }

            // The total spans all groups, empty ones included, and sizes the output arrays.
            int totalLineNum = 0;
            foreach (var item in allDividedLinesGroup) {
                totalLineNum += item.Count;
            }

            int totalArcNum = allArcs.Count;
            GridParam[] allGridParam = new GridParam[totalLineNum + totalArcNum];
            GridParam[] allLineParam = new GridParam[totalLineNum];
            GridParam[] allArcParam = new GridParam[totalArcNum];

            int tempIndex = 0;
            foreach (var gridParamList in allDividedLinesGroup) {
                foreach (var gridParam in gridParamList) {
                    allGridParam[tempIndex] = gridParam;
                    allLineParam[tempIndex] = gridParam;
                    tempIndex++;
                }
            }
            // Straight grids are therefore created family by family and group by group in the
            // sorted order.
            lineParams = allLineParam.ToArray();

            int count = 0;
            foreach (GridParam gridParam in allArcs) {
                allGridParam[tempIndex] = gridParam;
                allArcParam[count] = gridParam;
                count++;
                tempIndex++;
            }
            arcParams = allArcParam.ToArray();

            // The groups may include empty lists, which leave empty _mergeLines slots in
            // CreateGrids.
            return allDividedLinesGroup;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int ComparePointXFirst(XYZ point0, XYZ point1) {
            // Orders two points by X, then by Y, treating coordinates within 0.000001 as equal and
            // returning the sign convention of CompareTo. Example: (1,5) against (1.0000001,2) has
            // equal X, so Y decides and the result is positive.
            int compareRes;
            if (point0.X == point1.X || Math.Abs(point0.X - point1.X) < 0.000001) {
                compareRes = 0;
            }
            else {
                compareRes = point0.X.CompareTo(point1.X);
            }

            if (compareRes == 0) {
                if (point0.Y == point1.Y || Math.Abs(point0.Y - point1.Y) < 0.000001) {
                    compareRes = 0;
                }
                else {
                    compareRes = point0.Y.CompareTo(point1.Y);
                }
            }

            return compareRes;
        }

        /// <summary>
        /// 按最长的轴线扩展同组轴线的长度
        /// </summary>
        /// <param name="list"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetLongestGridCurve(List<GridParam> list) {
            // Stretches every parameter to the extent of the longest one by replacing _Curve[0] on
            // each GridParam object in place. Lists with fewer than two entries are left alone,
            // and the first entry's direction picks the case for the whole list.
            if (list.Count < 2) {
                return;
            }

            //统计方向，先进行分组
            XYZ direction = ((Line)list[0]._Curve[0]).Direction;

            //找到最长的线段
            double maxlen = 0;
            int index = 0, currentIndex = 0;
            foreach (GridParam item in list) {
                double currentValue = item._Curve[0].Length;
                if (currentValue > maxlen) {
                    maxlen = currentValue;
                    index = currentIndex;
                }
                currentIndex++;
            }

            XYZ originPoint = list[index]._Curve[0].GetEndPoint(0);
            XYZ endPoint = list[index]._Curve[0].GetEndPoint(1);

            // Near-vertical: each line keeps its X values and takes its start Y from the longest
            // line's start and its end Y from that line's end. Example: longest (0,0)-(0,20) turns
            // (5,3)-(5,8) into (5,0)-(5,20).
            if (Math.Abs(direction.X) < 0.01) {
                foreach (GridParam gridParam in list) {
                    XYZ stPoint = gridParam._Curve[0].GetEndPoint(0);
                    XYZ enPoint = gridParam._Curve[0].GetEndPoint(1);

                    stPoint = new XYZ(stPoint.X, originPoint.Y, stPoint.Z);
                    enPoint = new XYZ(enPoint.X, endPoint.Y, enPoint.Z);

                    Line newline = Line.CreateBound(stPoint, enPoint);
                    gridParam._Curve[0] = newline;
                }
            }
            else {
                // Near-horizontal: X values come from the longest line's endpoints and each line
                // keeps its own Y.
                if (Math.Abs(direction.Y) < 0.01) {
                    foreach (GridParam gridParam in list) {
                        XYZ stPoint = gridParam._Curve[0].GetEndPoint(0);
                        XYZ enPoint = gridParam._Curve[0].GetEndPoint(1);

                        stPoint = new XYZ(originPoint.X, stPoint.Y, stPoint.Z);
                        enPoint = new XYZ(endPoint.X, enPoint.Y, enPoint.Z);

                        Line newline = Line.CreateBound(stPoint, enPoint);
                        gridParam._Curve[0] = newline;
                    }
                }
                else {
                    // Oblique: every other line gets new ends from CalcThirdPoint, placing the
                    // longest line's endpoints onto that line; the longest entry is skipped by
                    // GridParam.Equals.
                    Line longestLine = list[index]._Curve[0] as Line;
                    foreach (GridParam gridParam in list) {
                        if (gridParam.Equals(list[index])) {
                            continue;
                        }
                        Line currentLine = gridParam._Curve[0] as Line;
                        XYZ stPoint = CalcThirdPoint(currentLine, longestLine, originPoint, 0);
                        XYZ enPoint = CalcThirdPoint(currentLine, longestLine, endPoint, 1);

                        Line newline = Line.CreateBound(stPoint, enPoint);
                        gridParam._Curve[0] = newline;
                    }
                }
            }
        }

        /// <summary>
        /// 设置单位为毫米
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetDimectionInMillimeter(Document document, Dimension dimension) {
            // Works on the dimension's type element, so the change applies to every dimension
            // sharing that type; a missing type or parameter leaves things as they are.
            ElementId elementId = dimension.GetTypeId();
            Element element = document.GetElement(elementId);
            if (element == null) {
                return;
            }

            Parameter parameter = element.get_Parameter(BuiltInParameter.LINEAR_DIM_UNIT_DEFAULT);
            if (parameter == null) {
                return;
            }

            // The unit parameter is written only when it does not already hold 2, and the
            // tolerance parameter is set in the same step.
            if (parameter.AsInteger() != 2) {
                parameter.Set(2);
                element.get_Parameter(BuiltInParameter.LINEAR_DIM_UNIT_DEFAULT_TOLERANCE).Set(0.0393700787401575);
            }
        }

        /// <summary>
        /// Dimensions one group of grids near endpoint 1 of their lines. Grids are regrouped by
        /// parallel direction as in GroupAllGridLines. A family is skipped when it has fewer than
        /// two grids or when enough grids hide their End0 bubble in the active view.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetDimections(Document document, List<Grid> list, List<Grid> arcGrids) {
            Grid start, end, first, last;
            List<XYZ> allLineDirection = new List<XYZ>();
            foreach (Grid lineParam in list) {
                XYZ tempDirection = ((Line)lineParam.Curve).Direction;
                if (allLineDirection.Contains(tempDirection)) {
                    continue;
                }

                bool isParallel = false;
                foreach (XYZ item in allLineDirection) {
                    if (Math.Abs(tempDirection.X * item.Y - tempDirection.Y * item.X) < 0.01) {//平行
                        isParallel = true;
                        break;
                    }
                }
                if (!isParallel) {
                    allLineDirection.Add(tempDirection);
                }
            }
            int directionCategoryCount = allLineDirection.Count;
            List<Grid>[] groupAllLines = new List<Grid>[directionCategoryCount];
            for (int i = 0; i < directionCategoryCount; i++) {
                groupAllLines[i] = new List<Grid>();
            }

            foreach (Grid lineParam in list) {
                XYZ tempDirection = ((Line)lineParam.Curve).Direction;

                for (int i = 0; i < directionCategoryCount; i++) {
                    if (allLineDirection[i].Equals(tempDirection)) {
                        groupAllLines[i].Add(lineParam);
                        continue;
                    }
                    else if (Math.Abs(tempDirection.X * allLineDirection[i].Y - tempDirection.Y * allLineDirection[i].X) < 0.01) {
                        groupAllLines[i].Add(lineParam);
                        continue;
                    }
                }
            }

            // The hidden-bubble threshold is half of list.Count, the whole input, not half of the
            // family: with 5 grids in total, 3 hidden bubbles (3 ≥ 2.5) skip the family. The inner
            // break only stops counting once the threshold is reached.
            for (int i = 0; i < directionCategoryCount; i++) {
                int invisableCounter = 0;
                foreach (Grid grid in groupAllLines[i]) {
                    if (!grid.IsBubbleVisibleInView(DatumEnds.End0, document.ActiveView)) {
                        invisableCounter++;
                        if (invisableCounter >= list.Count / 2.0) {
                            break;
                        }
                    }
                }
                if (invisableCounter >= list.Count / 2.0) {
                    continue;
                }

                if (groupAllLines[i].Count < 2) {
                    continue;
                }
                // Two grids get a single dimension. Its first end lies 1000 mm back from line1's
                // endpoint 1 against line1's direction, and CalcThirdPoint carries that point over
                // to line2, so the dimension line crosses both grids.
                if (groupAllLines[i].Count == 2) {
                    ReferenceArray OnlyTwoGridRefs = new ReferenceArray();
                    foreach (Grid grid in groupAllLines[i]) {
                        OnlyTwoGridRefs.Append(new Reference(grid));
                    }
                    Line line1 = groupAllLines[i][0].Curve as Line;
                    Line line2 = groupAllLines[i][1].Curve as Line;
                    XYZ vector1 = new XYZ(line1.Direction.X * UnitUtils.ConvertToInternalUnits(1000, DisplayUnitType.DUT_MILLIMETERS), line1.Direction.Y * UnitUtils.ConvertToInternalUnits(1000, DisplayUnitType.DUT_MILLIMETERS), 0);// 移开1米
                    XYZ vectorB = new XYZ(line1.GetEndPoint(1).X - vector1.X, line1.GetEndPoint(1).Y - vector1.Y, line1.GetEndPoint(1).Z);
                    XYZ refPB = CalcThirdPoint(line2, line1, vectorB, 1);
                    CreateDimension(document, vectorB, refPB, OnlyTwoGridRefs);


                }
                else {
                    // With three or more grids, refa takes one reference per distinct axis;
                    // Contain drops segments lying on an axis already taken, so split grids count
                    // once.
                    ReferenceArray refa = new ReferenceArray();
                    ReferenceArray refb = new ReferenceArray();
                    List<Grid> refSniffer = new List<Grid>();
                    foreach (Grid grid in groupAllLines[i]) {
                        if (!Contain(refSniffer, grid)) {
                            refSniffer.Add(grid);
                            refa.Append(new Reference(grid));
                        }
                    }
                    Line line1 = groupAllLines[i][0].Curve as Line;
                    Line line2 = groupAllLines[i][1].Curve as Line;
                    XYZ vectorX = new XYZ(line1.Direction.X * UnitUtils.ConvertToInternalUnits(1800, DisplayUnitType.DUT_MILLIMETERS), line1.Direction.Y * UnitUtils.ConvertToInternalUnits(1800, DisplayUnitType.DUT_MILLIMETERS), 0);
                    XYZ vector = new XYZ(line1.Direction.X * UnitUtils.ConvertToInternalUnits(1000, DisplayUnitType.DUT_MILLIMETERS), line1.Direction.Y * UnitUtils.ConvertToInternalUnits(1000, DisplayUnitType.DUT_MILLIMETERS), 0);// 移开1米

                    // GetMinOrMaxPoint with 1 returns the outermost endpoint 1 in the family, the
                    // grid carrying it (first) and a partner grid (last). The chained dimension
                    // across all axes starts 1800 mm back from that point.
                    XYZ TestP = GetMinOrMaxPoint(groupAllLines[i], out first, out last, 1);
                    XYZ AB = new XYZ(TestP.X - vectorX.X, TestP.Y - vectorX.Y, TestP.Z);
                    XYZ refPAB = CalcThirdPoint(last.Curve as Line, first.Curve as Line, AB, 1);
                    CreateDimension(document, AB, refPAB, refa);
                    // A second dimension references only the two outermost grids from
                    // GetMinOrMaxTwoGrid and sits 1000 mm back, nearer the grid ends than the
                    // chained one.
                    GetMinOrMaxTwoGrid(groupAllLines[i], out Grid effectGrid1, out Grid effectGrid2, 1);
                    refb.Append(new Reference(effectGrid1));
                    refb.Append(new Reference(effectGrid2));
                    // In every branch line1 is first's curve. line2 is effectGrid2 unless that
                    // grid is first or lies on first's axis with the same direction
                    // (LineDirectionEquals), in which case effectGrid1 is used.
                    if (!first.Equals(effectGrid1) && !first.Equals(effectGrid2)) {
                        line1 = first.Curve as Line;
                        line2 = effectGrid2.Curve as Line;
                        if (LineDirectionEquals(line1, line2)) {
                            line2 = effectGrid1.Curve as Line;
                        }
                    }
                    else {
                        if (!first.Equals(effectGrid1)) {
                            line1 = effectGrid2.Curve as Line;
                            line2 = effectGrid1.Curve as Line;
                        }
                        else {
                            line1 = effectGrid1.Curve as Line;
                            line2 = effectGrid2.Curve as Line;
                        }
                    }
                    // A failure here drops only the outer dimension; the chained one has already
                    // been placed.
                    try {
                        XYZ vAB = new XYZ(line1.GetEndPoint(1).X - vector.X, line1.GetEndPoint(1).Y - vector.Y, line1.GetEndPoint(1).Z);
                        XYZ refVAB = CalcThirdPoint(line2, line1, vAB, 1);
                        CreateDimension(document, vAB, refVAB, refb);
                    }
                    catch (Exception) {
                    }
                }
            }
        }

        /// <summary>
        /// Places the same dimension in every view that LevelTool.IsPlanView accepts, so one call
        /// can add several dimensions. Each view has its own try, so one view rejecting the
        /// dimension leaves the others unaffected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateDimension(Document document, XYZ pointA, XYZ pointB, ReferenceArray GridReference) {
            try {
                List<Element> allViewElements = new FilteredElementCollector(document).OfClass((typeof(View)))
                                                                                                                                    .ToList();

                foreach (Element view in allViewElements) {
                    View _viewCurr = view as View;
                    if (LevelTool.IsPlanView(document, _viewCurr, false, false)) {
                        try {

                            // The plane has the view direction as its normal and passes through
                            // the view origin. The projected points replace pointA and pointB for
                            // the next view; when the normal is vertical, projecting changes only
                            // Z, so X and Y carry over unchanged.
                            Plane plane = document.Application.Create.NewPlane(_viewCurr.ViewDirection, _viewCurr.Origin);
                            pointA = plane.Project(pointA);
                            pointB = plane.Project(pointB);
                            Line line = Line.CreateBound(pointA, pointB);
                            Dimension dimension = document.Create.NewDimension(_viewCurr, line, GridReference);
                            // Each new dimension's type is then adjusted by
                            // SetDimectionInMillimeter.
                            this.SetDimectionInMillimeter(document, dimension);
                        }
                        catch (Exception) {
                        }
                    }
                }
            }
            catch (Exception) {
            }
        }

        /// <summary>
        /// Counterpart of SetDimections for the other end: it checks End1 bubbles, works from
        /// endpoint 0 of the lines and adds the 1000 mm and 1800 mm offsets along line1's direction
        /// instead of subtracting them. Family grouping, the half-of-list threshold and the
        /// two-grid and many-grid cases follow the same rules.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetDimectionLine(Document document, List<Grid> lineGridList, List<Grid> arcGrids) {
            List<XYZ> allLineDirection = new List<XYZ>();
            foreach (Grid lineParam in lineGridList) {
                XYZ tempDirection = ((Line)lineParam.Curve).Direction;
                if (allLineDirection.Contains(tempDirection)) {
                    continue;
                }

                bool isParallel = false;
                foreach (XYZ item in allLineDirection) {
                    if (Math.Abs(tempDirection.X * item.Y - tempDirection.Y * item.X) < 0.01) {//平行
                        isParallel = true;
                        break;
                    }
                }
                if (!isParallel) {
                    allLineDirection.Add(tempDirection);
                }
            }
            int directionCategoryCount = allLineDirection.Count;
            List<Grid>[] groupAllLines = new List<Grid>[directionCategoryCount];
            for (int i = 0; i < directionCategoryCount; i++) {
                groupAllLines[i] = new List<Grid>();
            }

            foreach (Grid lineParam in lineGridList) {
                XYZ tempDirection = ((Line)lineParam.Curve).Direction;

                for (int i = 0; i < directionCategoryCount; i++) {
                    if (allLineDirection[i].Equals(tempDirection)) {
                        groupAllLines[i].Add(lineParam);
                        continue;
                    }
                    else if (Math.Abs(tempDirection.X * allLineDirection[i].Y - tempDirection.Y * allLineDirection[i].X) < 0.01) {
                        groupAllLines[i].Add(lineParam);
                        continue;
                    }
                }
            }

            for (int i = 0; i < directionCategoryCount; i++) {
                int invisableCounter = 0;
                foreach (Grid grid in groupAllLines[i]) {
                    if (!grid.IsBubbleVisibleInView(DatumEnds.End1, document.ActiveView)) {
                        invisableCounter++;
                        if (invisableCounter >= lineGridList.Count / 2.0) {
                            break;
                        }
                    }
                }
                if (invisableCounter >= lineGridList.Count / 2.0) {
                    continue;
                }

                if (groupAllLines[i].Count < 2) {
                    continue;
                }
                if (groupAllLines[i].Count == 2) {
                    ReferenceArray OnlyTwoGridRefs = new ReferenceArray();
                    foreach (Grid grid in groupAllLines[i]) {
                        OnlyTwoGridRefs.Append(new Reference(grid));
                    }
                    Line line1 = groupAllLines[i][0].Curve as Line;
                    Line line2 = groupAllLines[i][1].Curve as Line;
                    XYZ vector1 = new XYZ(line1.Direction.X * UnitUtils.ConvertToInternalUnits(1000, DisplayUnitType.DUT_MILLIMETERS), line1.Direction.Y * UnitUtils.ConvertToInternalUnits(1000, DisplayUnitType.DUT_MILLIMETERS), 0);// 移开1米
                    // Example in millimetres: line1 from (0,10000) to (0,0) has direction (0,-1),
                    // so the start is (0,9000); with line2 from (5000,10000) to (5000,0),
                    // CalcThirdPoint returns (5000,9000,0) and the dimension runs across both
                    // grids at Y = 9000.
                    XYZ vector0 = new XYZ(line1.GetEndPoint(0).X + vector1.X, line1.GetEndPoint(0).Y + vector1.Y, line1.GetEndPoint(0).Z);
                    XYZ refP0 = CalcThirdPoint(line2, line1, vector0, 0);
                    CreateDimension(document, vector0, refP0, OnlyTwoGridRefs);


                }
                else {
                    ReferenceArray refa = new ReferenceArray();
                    ReferenceArray refb = new ReferenceArray();
                    List<Grid> refSniffer = new List<Grid>();
                    foreach (Grid grid in groupAllLines[i]) {
                        if (!Contain(refSniffer, grid)) {
                            refSniffer.Add(grid);
                            refa.Append(new Reference(grid));
                        }
                    }
                    Line line1 = groupAllLines[i][0].Curve as Line;
                    Line line2 = groupAllLines[i][1].Curve as Line;
                    XYZ vectorX = new XYZ(line1.Direction.X * UnitUtils.ConvertToInternalUnits(1800, DisplayUnitType.DUT_MILLIMETERS), line1.Direction.Y * UnitUtils.ConvertToInternalUnits(1800, DisplayUnitType.DUT_MILLIMETERS), 0);
                    XYZ vector = new XYZ(line1.Direction.X * UnitUtils.ConvertToInternalUnits(1000, DisplayUnitType.DUT_MILLIMETERS), line1.Direction.Y * UnitUtils.ConvertToInternalUnits(1000, DisplayUnitType.DUT_MILLIMETERS), 0);// 移开1米

                    // With 0, GetMinOrMaxPoint returns the outermost start point, and the chained
                    // dimension starts 1800 mm forward from it.
                    XYZ TestP = GetMinOrMaxPoint(groupAllLines[i], out Grid first, out Grid last, 0);
                    XYZ A0 = new XYZ(TestP.X + vectorX.X, TestP.Y + vectorX.Y, TestP.Z);
                    XYZ refPA0 = CalcThirdPoint(last.Curve as Line, first.Curve as Line, A0, 0);
                    CreateDimension(document, A0, refPA0, refa);
                    GetMinOrMaxTwoGrid(groupAllLines[i], out Grid effectGrid1, out Grid effectGrid2, 0);
                    refb.Append(new Reference(effectGrid1));
                    refb.Append(new Reference(effectGrid2));
                    if (!first.Equals(effectGrid1) && !first.Equals(effectGrid2)) {
                        line1 = first.Curve as Line;
                        line2 = effectGrid2.Curve as Line;
                        if (LineDirectionEquals(line1, line2)) {
                            line2 = effectGrid1.Curve as Line;
                        }
                    }
                    else {
                        // Same choice as in SetDimections: line1 is first's curve and line2 the
                        // other outermost grid.
                        if (first.Equals(effectGrid1)) {
                            line1 = effectGrid1.Curve as Line;
                            line2 = effectGrid2.Curve as Line;
                        }
                        else {
                            line1 = effectGrid2.Curve as Line;
                            line2 = effectGrid1.Curve as Line;
                        }
                    }
                    try {
                        XYZ v0 = new XYZ(line1.GetEndPoint(0).X + vector.X, line1.GetEndPoint(0).Y + vector.Y, line1.GetEndPoint(0).Z);
                        XYZ refV0 = CalcThirdPoint(line2, line1, v0, 0);
                        CreateDimension(document, v0, refV0, refb);
                    }
                    catch (Exception) {
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool Contain(List<Grid> refSniffer, Grid sniffingT) {
            Line line = sniffingT.Curve as Line;
            foreach (Grid item in refSniffer) {
                if (LineVectorEquals(item.Curve as Line, line)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Two lines count as the same axis when they are parallel within 0.0001 and second's start
        /// lies on first's infinite line within 0.01. Duplicate collinear segments are added to a
        /// dimension only once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool LineVectorEquals(Line first, Line second) {
            XYZ ds = first.Direction;
            XYZ ys = second.Direction;
            // The cross product ignores orientation, so lines pointing opposite ways also pass
            // this test.
            if (Math.Abs(ds.X * ys.Y - ds.Y * ys.X) > 0.0001) {
                return false;
            }

            XYZ end = first.GetEndPoint(0);
            XYZ end1 = first.GetEndPoint(1);
            XYZ end2 = second.GetEndPoint(0);
            XYZ end3 = second.GetEndPoint(1);

            // A vertical first line is matched on X alone: second's start must share its X within
            // 0.01.
            if (Math.Abs(end.X - end1.X) < 0.01) {
                if (Math.Abs(end.X - end2.X) < 0.01) {
                    return true;
                }
                return false;
            }

            // A horizontal first line is matched on Y alone in the same way.
            if (Math.Abs(end.Y - end1.Y) < 0.01) {
                if (Math.Abs(end.Y - end2.Y) < 0.01) {
                    return true;
                }
                return false;
            }
            // The slope comes from second and the intercept from first; both are parallel by this
            // point, so either slope works.
            double k = second.Direction.Y / second.Direction.X;
            // b is first's Y intercept; second's start is on that line when its own intercept for
            // slope k matches. Example: first (0,0)-(1,1) and second starting at (2,2) give k = 1,
            // b = 0 and 2 - 2 = 0, so true.
            double b = end.Y - k * end.X;
            if (Math.Abs((end2.Y - k * end2.X) - b) < 0.01) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same collinearity test as LineVectorEquals, but the directions must agree component by
        /// component within 0.01, so a collinear line pointing the other way gives false, e.g.
        /// (1,0,0) against (-1,0,0).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool LineDirectionEquals(Line Line0, Line Line1) {
            XYZ ds = Line0.Direction;
            XYZ ys = Line1.Direction;
            bool sameX = Math.Abs(ds.X - ys.X) < 0.01;
            bool sameY = Math.Abs(ds.Y - ys.Y) < 0.01;
            bool sameZ = Math.Abs(ds.Z - ys.Z) < 0.01;

            if (!sameX || !sameY || !sameZ) {
                return false;
            }

            XYZ end = Line0.GetEndPoint(0);
            XYZ end1 = Line0.GetEndPoint(1);
            XYZ end2 = Line1.GetEndPoint(0);
            XYZ end3 = Line1.GetEndPoint(1);

            if (Math.Abs(end.X - end1.X) < 0.01) {
                if (Math.Abs(end.X - end2.X) < 0.01) {
                    return true;
                }
                return false;
            }

            if (Math.Abs(end.Y - end1.Y) < 0.01) {
                if (Math.Abs(end.Y - end2.Y) < 0.01) {
                    return true;
                }
                return false;
            }
            double k = Line0.Direction.Y / Line0.Direction.X;
            double b = end.Y - k * end.X;
            if (Math.Abs((end2.Y - k * end2.X) - b) < 0.01) {
                return true;
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetMinOrMaxTwoGrid(List<Grid> LineGridList, out Grid effectGrid1, out Grid effectGrid2, int ArgsNo = 0) {
            effectGrid1 = LineGridList[0];
            effectGrid2 = LineGridList[LineGridList.Count - 1];

            XYZ P = (LineGridList[0].Curve as Line).GetEndPoint(ArgsNo);
            XYZ dir = (LineGridList[0].Curve as Line).Direction;
            double minValue = 99999;
            double maxValue = -99999;
            if (Math.Abs(dir.X) < 0.01) { // 竖线
                foreach (Grid grid in LineGridList) {
                    double temp = (grid.Curve as Line).GetEndPoint(ArgsNo).X;
                    // With >= a later grid of equal measure takes over the maximum, while < keeps
                    // the earliest minimum; ±99999 serve only as starting values.
                    if (temp >= maxValue) {
                        maxValue = temp;
                        effectGrid2 = grid;
                    }
                    if (temp < minValue) {
                        minValue = temp;
                        effectGrid1 = grid;
                    }
                }
            }
            else if (Math.Abs(dir.Y) >= 0.01) {
                foreach (Grid grid in LineGridList) {
                    XYZ temp = (grid.Curve as Line).GetEndPoint(ArgsNo);
                    double d = (temp.Y - dir.Y / dir.X * temp.X);
                    if (d >= maxValue) {
                        maxValue = d;
                        effectGrid2 = grid;
                    }
                    if (d < minValue) {
                        minValue = d;
                        effectGrid1 = grid;
                    }
                }
            }
            else {
                foreach (Grid grid in LineGridList) {
                    double temp = (grid.Curve as Line).GetEndPoint(ArgsNo).Y;
                    if (temp >= maxValue) {
                        maxValue = temp;
                        effectGrid2 = grid;
                    }
                    if (temp < minValue) {
                        minValue = temp;
                        effectGrid1 = grid;
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private XYZ GetMinOrMaxPoint(List<Grid> LineGridList, out Grid firstEffectGrid, out Grid lastEffectGrid, int ArgsNo = 0) {
            // Returns the outermost endpoint ArgsNo of the family and, in firstEffectGrid, the
            // grid carrying it. It starts from the first grid and swaps in any grid lying further
            // out. lastEffectGrid is LineGridList[1] when the first grid stayed outermost and
            // LineGridList[0] otherwise, so the list needs at least two entries.
            XYZ originP = (LineGridList[0].Curve as Line).GetEndPoint(ArgsNo);
            firstEffectGrid = LineGridList[0];
            XYZ dir = (LineGridList[0].Curve as Line).Direction;
            int passCounter = 0;
            // Near-vertical: ArgsNo 1 seeks the lowest Y and 0 the highest. Example: endpoint Y
            // values 5, 2, 8 with ArgsNo 1 pick the grid at 2 after one swap, so lastEffectGrid
            // becomes LineGridList[0].
            if (Math.Abs(dir.X) < 0.01) { // 竖线
                foreach (Grid grid in LineGridList) {
                    XYZ temp = (grid.Curve as Line).GetEndPoint(ArgsNo);
                    if (ArgsNo == 1) {
                        if (!(originP.Y <= temp.Y)) {
                            originP = temp;
                            firstEffectGrid = grid;
                            passCounter++;
                        }
                    }
                    else {
                        if (!(originP.Y >= temp.Y)) {
                            originP = temp;
                            firstEffectGrid = grid;
                            passCounter++;
                        }
                    }
                }
            }
            else {
                if (Math.Abs(dir.Y) >= 0.01) {
                    // Oblique: k is the slope of the perpendicular to the grids and b its
                    // intercept through the first grid's endpoint. Each endpoint is scored by (y -
                    // b)·(-dirY/dirX), and the sign of k together with ArgsNo decides whether the
                    // smaller or the larger score wins. When |k| is 0.01 or less, no endpoint
                    // replaces the first.
                    double k = -dir.X / dir.Y;
                    double b = originP.Y + dir.X / dir.Y * originP.X;
                    double maxValue = (originP.Y - b) * (-dir.Y / dir.X);
                    foreach (Grid grid in LineGridList) {
                        XYZ temp = (grid.Curve as Line).GetEndPoint(ArgsNo);
                        double currentValue = temp.Y + dir.X / dir.Y * temp.X;
                        currentValue = (temp.Y - b) * (-dir.Y / dir.X);
                        if (k > 0.01) {
                            if (ArgsNo == 1) {
                                if (!(maxValue <= currentValue)) {
                                    maxValue = currentValue;
                                    originP = temp;
                                    firstEffectGrid = grid;
                                    passCounter++;
                                }
                            }
                            else {
                                if (!(maxValue >= currentValue)) {
                                    maxValue = currentValue;
                                    originP = temp;
                                    firstEffectGrid = grid;
                                    passCounter++;
                                }
                            }
                        }
                        else if (k < -0.01) {
                            if (ArgsNo == 1) {
                                if (!(maxValue >= currentValue)) {
                                    maxValue = currentValue;
                                    originP = temp;
                                    firstEffectGrid = grid;
                                    passCounter++;
                                }
                            }
                            else {
                                if (!(maxValue <= currentValue)) {
                                    maxValue = currentValue;
                                    originP = temp;
                                    firstEffectGrid = grid;
                                    passCounter++;
                                }
                            }
                        }
                    }
                }
                else {
                    // Near-horizontal: ArgsNo 1 seeks the largest X and 0 the smallest.
                    foreach (Grid grid in LineGridList) {
                        XYZ temp = (grid.Curve as Line).GetEndPoint(ArgsNo);
                        if (ArgsNo == 1) {
                            if (!(originP.X >= temp.X)) {
                                originP = temp;
                                firstEffectGrid = grid;
                                passCounter++;
                            }
                        }
                        else {
                            if (!(originP.X <= temp.X)) {
                                originP = temp;
                                firstEffectGrid = grid;
                                passCounter++;
                            }
                        }
                    }
                }
            }

            if (passCounter == 0) {
                lastEffectGrid = LineGridList[1];
            }
            else {
                lastEffectGrid = LineGridList[0];
            }
            return originP;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private XYZ CalcThirdPoint(Line line1, Line line2, XYZ point, int ArgsNo = 0) {
            if (Math.Abs(line1.Direction.X * line2.Direction.Y - line1.Direction.Y * line2.Direction.X) > 0.01) {//不平行
                return null;
            }

            XYZ outPoint = new XYZ();
            XYZ temp1 = new XYZ(line1.GetEndPoint(ArgsNo).X, line1.GetEndPoint(ArgsNo).Y, line1.GetEndPoint(ArgsNo).Z);

            // The test multiplies the X offset by line2's Y direction and the Y offset by its X
            // direction; when the sum is under 0.01, temp1 comes back unchanged.
            if (Math.Abs((temp1.X - point.X) * line2.Direction.Y + (temp1.Y - point.Y) * line2.Direction.X) < 0.01) {//两点在垂线上，传入点在line1上
                return temp1;
            }
            else {
                // A direction X near zero means line1 is vertical: the result keeps temp1's X,
                // takes point's Y and sets Z to 0. Example: line1 at X = 5 and point (3,7) give
                // (5,7,0).
                if (Math.Abs(line1.Direction.X * 1 - line1.Direction.Y * 0) < 0.01) {//垂线垂直X方向
                    return new XYZ(temp1.X, point.Y, 0);
                }
                else {
                    // A direction Y near zero means line1 is horizontal: the result takes point's
                    // X and temp1's Y, with Z 0.
                    if (Math.Abs(line1.Direction.X * 0 - line1.Direction.Y * 1) < 0.01) {//垂线垂直Y方向
                        return new XYZ(point.X, temp1.Y, 0);
                    }
                    else {
                        // Intersects line1's line (slope k through temp1) with the perpendicular
                        // through point (slope -1/k), taking Z from point. Example: line1 through
                        // (0,0) along (0.707,0.707) and point (2,0) give k = 1, k2 = -1, b = 0, so
                        // x = 1 and y = 1.
                        double k = line1.Direction.Y / line1.Direction.X;
                        double k2 = -1 / k;
                        double b = temp1.Y - k * temp1.X;
                        double x = (point.Y - k2 * point.X - b) / (k - k2);
                        double y = k * x + b;
                        return new XYZ(x, y, point.Z);
                    }
                }
            }
        }
        #endregion
    }
}
