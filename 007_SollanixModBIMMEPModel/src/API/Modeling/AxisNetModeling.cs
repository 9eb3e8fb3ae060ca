/*
 * Builds Revit grids from parsed grid parameters and then dimensions them in every plan view.
 * CreateGrids has GroupAllGridLines separate straight inputs from curved ones and group the
 * straight ones, first by parallel direction and then into bands of lines that overlap the span of
 * the longest line. It then creates straight grids in a first transaction and multi-segment grids
 * in a second, moving and rotating each one by the shared transform InstanceBuilder._DwgTrans. A
 * third transaction runs a start pass and an end pass of dimensions over each band. Those passes
 * regroup the grids by direction, pick extreme and outer grids, find perpendicular feet with
 * GetPerpendicularPoint and hand the segment to CreateDimensionInPlanViews. Parallel tests
 * throughout use the 2D cross product of directions against small tolerances.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.MEPModel.API.ModelParam;
using Sollanix.ModBIM.MEPModel.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.MEPModel.API.Modeling
{
    /// <summary>
    /// Holds no fields; every method works on the document and the lists passed in, and the
    /// creation pass also reads the shared transform InstanceBuilder._DwgTrans.
    /// </summary>
    public class AxisNetModeling
    {
        /// <summary>
        /// Returns 0 without creating anything when no grid type has the requested name or when the
        /// document has no levels. The returned count grows only in the curved-grid pass, so it
        /// counts the multi-segment grids created, not the straight ones. A failure on one grid is
        /// swallowed and the loop moves on, so bad input loses only that grid.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int CreateGrids(
          UIApplication uiapp,
          GridsParam gridsParam,
          int lineTotalCount)
        {
            Document document = uiapp.ActiveUIDocument.Document;
            // The type is looked up by exact name; null skips all three transactions and the
            // method returns 0.
            GridType gridType = this.GetGridType(document, gridsParam._TypeName);
            int createdCount = 0;
            if (gridType != null)
            {
                GridParam[] lineParams;
                GridParam[] arcParams;
                // referenceGridParamList holds the bands built from the straight lines. lineParams
                // is those bands joined in band order and arcParams holds the non-straight inputs.
                // Later steps find the band of a created grid by searching the bands for its
                // parameter instance.
                List<List<GridParam>> referenceGridParamList = this.GroupAllGridLines(gridsParam._gridparam, out lineParams, out arcParams);
                List<Grid> lineGridList = new List<Grid>();
                List<Grid> otherGridList = new List<Grid>();
                int count = referenceGridParamList.Count;
                // groupedGridLists[i] collects the created grids of band i. It stays index-aligned
                // with referenceGridParamList, and the dimension pass walks it band by band.
                List<Grid>[] groupedGridLists = new List<Grid>[count];
                for (int index = 0; index < count; ++index)
                    groupedGridLists[index] = new List<Grid>();
                // The loop bound is taken from the grouped straight lines and replaces the value
                // passed in.
                lineTotalCount = lineParams.Length;
                // Levels set the vertical span that every straight grid gets. With no levels there
                // is nothing to bound the grids, so the method returns before any transaction
                // opens.
                List<Element> levelElements = new FilteredElementCollector(uiapp.ActiveUIDocument.Document).OfClass(typeof(Level)).ToList<Element>();
                if (levelElements == null || levelElements.Count == 0)
                    return 0;
                List<Level> levels = new List<Level>();
                foreach (Element element in levelElements)
                    levels.Add(element as Level);
                // Sorting by ascending elevation puts the lowest level at index 0 and the highest
                // at the end.
                levels.Sort((level1, level2) => level1.Elevation.CompareTo(level2.Elevation));
                // Extents reach 200 mm below the lowest level and 200 mm above the highest. For
                // example, levels at 0 and 3000 mm give a span from -200 to 3200 mm, converted to
                // internal units by MathTool.mmToRevit.
                double levelOffset = MathTool.mmToRevit(200.0);
                double bottomElevation = levels[0].Elevation - levelOffset;
                double topElevation = levels[levels.Count - 1].Elevation + levelOffset;
                // Each of the three transactions gets its own MyFailuresPreprocessor and is set to
                // clear failures after a rollback.
                Transaction transaction1 = new Transaction(uiapp.ActiveUIDocument.Document, "创建轴网");
                FailureHandlingOptions failureHandlingOptions1 = transaction1.GetFailureHandlingOptions();
                failureHandlingOptions1.SetFailuresPreprocessor((IFailuresPreprocessor)new MyFailuresPreprocessor());
                failureHandlingOptions1.SetClearAfterRollback(true);
                transaction1.SetFailureHandlingOptions(failureHandlingOptions1);
                transaction1.Start();
                try
                {
                    // One straight grid is created per entry of lineParams, in band order.
                    for (int index = 0; index < lineTotalCount; ++index)
                    {
                        string paperName = lineParams[index]._Name;
                        string gridName;
                        // GenGridName returns false when the drawing name is already taken and
                        // supplies a numbered variant. For example, A becomes A1 when a grid named
                        // A already exists.
                        if (!this.GenGridName(document, paperName, out gridName))
                            paperName = gridName;
                        Grid grid = (Grid)null;
                        try
                        {
                            // The runtime type name of the first curve selects the branch.
                            // GroupAllGridLines puts only curves whose type name is Line into
                            // lineParams.
                            string name = lineParams[index]._Curve[0].GetType().Name;
                            bool isLineGrid = false;
                            if (name.Equals("Line"))
                            {
                                Line curve = lineParams[index]._Curve[0] as Line;
                                XYZ endPoint1 = curve.GetEndPoint(0);
                                XYZ xyz = curve.GetEndPoint(1);
                                // Endpoints are reordered before creation so that grids of one
                                // direction share an orientation. Near-vertical lines (|X| < 0.01)
                                // run from the higher Y to the lower, so (0,0)-(0,10) becomes
                                // (0,10)-(0,0).
                                if (Math.Abs(curve.Direction.X) < 0.01)
                                {
                                    if (endPoint1.Y < xyz.Y)
                                    {
                                        XYZ endPoint3 = endPoint1;
                                        XYZ endPoint4 = xyz;
                                        XYZ xyz1 = endPoint3;
                                        endPoint1 = endPoint4;
                                        xyz = xyz1;
                                    }
                                }
                                else if (Math.Abs(curve.Direction.Y) >= 0.01)
                                {
                                    if (endPoint1.X > xyz.X)
                                    {
                                        XYZ endPoint3 = endPoint1;
                                        XYZ endPoint4 = xyz;
                                        XYZ xyz2 = endPoint3;
                                        endPoint1 = endPoint4;
                                        xyz = xyz2;
                                    }
                                    if (endPoint1.Y < xyz.Y)
                                    {
                                        XYZ endPoint3 = endPoint1;
                                        XYZ endPoint4 = xyz;
                                        XYZ xyz3 = endPoint3;
                                        endPoint1 = endPoint4;
                                        xyz = xyz3;
                                    }
                                }
                                else if (endPoint1.X > xyz.X)
                                {
                                    XYZ endPoint3 = endPoint1;
                                    XYZ endPoint4 = xyz;
                                    XYZ xyz4 = endPoint3;
                                    endPoint1 = endPoint4;
                                    xyz = xyz4;
                                }
                                Line bound = Line.CreateBound(endPoint1, xyz);
                                grid = Grid.Create(document, bound);
                                // The vertical span from the sorted levels is applied to each new
                                // straight grid.
                                grid.SetVerticalExtents(bottomElevation, topElevation);
                                isLineGrid = true;
                            }
                            else if (!name.Equals("Arc"))
                            {
                                transaction1.Commit();
                            }
                            if (grid == null)
                            {
                                transaction1.Commit();
                            }
                            else
                            {
                                // The requested type is applied after Grid.Create, which creates
                                // the grid with a type of its own.
                                ElementId id = gridType.Id;
                                grid.ChangeTypeId(id);
                                // If Revit rejects the name, the exception is ignored and the grid
                                // keeps the name it was created with.
                                try
                                {
                                    grid.Name = paperName;
                                }
                                catch (Exception)
                                {
                                }
                                // The transform origin is applied with Z dropped, so straight
                                // grids move only in plan and keep their vertical extents.
                                XYZ origin = InstanceBuilder._DwgTrans.Origin;
                                XYZ flatOrigin = new XYZ(origin.X, origin.Y, 0.0);
                                grid.Location.Move(flatOrigin);
                                double angle = 0.0;
                                // A rotation is added only when the transform is not a pure
                                // translation. The angle runs from the X axis to the transform's X
                                // basis, measured about its Z basis; a basis X of (0,1,0) with Z
                                // up gives π/2.
                                if (!InstanceBuilder._DwgTrans.IsTranslation)
                                    angle += XYZ.BasisX.AngleOnPlaneTo(InstanceBuilder._DwgTrans.BasisX, InstanceBuilder._DwgTrans.BasisZ);
                                // Angles within 0.001 radians are skipped. The rotation axis is
                                // vertical and passes through the point the grid was moved by.
                                if (Math.Abs(angle) > 0.001)
                                {
                                    Line line = Line.CreateUnbound(flatOrigin, XYZ.BasisZ);
                                    grid.Location.Rotate(line, angle);
                                }
                                if (!isLineGrid)
                                {
                                    otherGridList.Add(grid);
                                }
                                else
                                {
                                    lineGridList.Add(grid);
                                    // The grid is filed into the first band whose parameter list
                                    // contains its own parameter instance, so groupedGridLists
                                    // stays aligned with the bands.
                                    for (int index1 = 0; index1 < count; ++index1)
                                    {
                                        List<GridParam> gridParamList = referenceGridParamList[index1];
                                        bool filed = false;
                                        foreach (GridParam gridParam in gridParamList)
                                        {
                                            if (gridParam.Equals((object)lineParams[index]))
                                            {
                                                groupedGridLists[index1].Add(grid);
                                                filed = true;
                                                break;
                                            }
                                        }
                                        if (filed)
                                            break;
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    // The straight grids are committed together before the curved pass opens its
                    // own transaction.
                    transaction1.Commit();
                }
                catch (Exception)
                {
                    transaction1.Commit();
                }
                // The second pass turns each curved input into one multi-segment grid.
                int arcCount = arcParams.Length;
                Transaction transaction2 = new Transaction(uiapp.ActiveUIDocument.Document, "创建轴网");
                FailureHandlingOptions failureHandlingOptions2 = transaction2.GetFailureHandlingOptions();
                failureHandlingOptions2.SetFailuresPreprocessor((IFailuresPreprocessor)new MyFailuresPreprocessor());
                failureHandlingOptions2.SetClearAfterRollback(true);
                transaction2.SetFailureHandlingOptions(failureHandlingOptions2);
                transaction2.Start();
                try
                {
                    for (int index = 0; index < arcCount; ++index)
                    {
                        string paperName = arcParams[index]._Name;
                        string gridName;
                        if (!this.GenGridName(document, paperName, out gridName))
                            paperName = gridName;
                        MultiSegmentGrid multiSegmentGrid = (MultiSegmentGrid)null;
                        try
                        {
                            string name = arcParams[index]._Curve[0].GetType().Name;
                            // Every curve of the parameter, not just the first, is appended in
                            // list order to form the multi-segment path.
                            CurveLoop curveLoop = new CurveLoop();
                            foreach (Curve curve in arcParams[index]._Curve)
                                curveLoop.Append(curve);
                            // A new sketch plane on the XY plane through the origin is made for
                            // each curved grid, because MultiSegmentGrid.Create takes a sketch
                            // plane id.
                            Plane geometryPlane = uiapp.Application.Create.NewPlane(new XYZ(1.0, 0.0, 0.0), new XYZ(0.0, 1.0, 0.0), new XYZ(0.0, 0.0, 0.0));
                            SketchPlane sketchPlane = SketchPlane.Create(document, geometryPlane);
                            ElementId id = MultiSegmentGrid.Create(document, gridType.Id, curveLoop, sketchPlane.Id);
                            // Create returns only an id, so the element is fetched back to be
                            // renamed and placed. The cast yields null when the element is not a
                            // MultiSegmentGrid.
                            multiSegmentGrid = document.GetElement(id) as MultiSegmentGrid;
                            if (multiSegmentGrid is MultiSegmentGrid)
                            {
                                try
                                {
                                    multiSegmentGrid.Name = paperName;
                                }
                                catch (Exception)
                                {
                                }
                                // Unlike the straight grids, the full origin including Z is used
                                // both for the move and for the rotation axis.
                                XYZ xyz = InstanceBuilder._DwgTrans.Origin;
                                multiSegmentGrid.Location.Move(xyz);
                                double angle = 0.0;
                                if (!InstanceBuilder._DwgTrans.IsTranslation)
                                    angle += XYZ.BasisX.AngleOnPlaneTo(InstanceBuilder._DwgTrans.BasisX, InstanceBuilder._DwgTrans.BasisZ);
                                if (Math.Abs(angle) > 0.001)
                                {
                                    Line line = Line.CreateUnbound(xyz, XYZ.BasisZ);
                                    multiSegmentGrid.Location.Rotate(line, angle);
                                }
                                // Only curved grids add to the returned count.
                                ++createdCount;
                            }
                            else
                            {
                                transaction2.Commit();
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    transaction2.Commit();
                }
                catch (Exception)
                {
                    transaction2.Commit();
                }
                // Dimensions run in a third transaction, after both grid transactions have
                // committed, so every referenced grid is already moved and rotated.
                Transaction transaction3 = new Transaction(uiapp.ActiveUIDocument.Document, "创建轴网");
                try
                {
                    FailureHandlingOptions failureHandlingOptions3 = transaction3.GetFailureHandlingOptions();
                    failureHandlingOptions3.SetFailuresPreprocessor((IFailuresPreprocessor)new MyFailuresPreprocessor());
                    failureHandlingOptions3.SetClearAfterRollback(true);
                    transaction3.SetFailureHandlingOptions(failureHandlingOptions3);
                    transaction3.Start();
                    // Each band is dimensioned on its own, first with a start pass and then with
                    // an end pass. An exception in one band does not stop the others.
                    for (int index = 0; index < groupedGridLists.Length; ++index)
                    {
                        List<Grid> gridList = groupedGridLists[index];
                        try
                        {
                            this.CreateStartDimensions(document, gridList, otherGridList);
                            this.CreateEndDimensions(document, gridList, otherGridList);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    transaction3.Commit();
                }
                catch (Exception)
                {
                    // Commit only if Start was reached; an exception raised before Start leaves
                    // nothing to commit.
                    if (transaction3.HasStarted())
                        transaction3.Commit();
                }
            }
            return createdCount;
        }

        /// <summary>
        /// Finds the first free grid name: paperName itself, otherwise paperName followed by 1, 2
        /// and so on. Each candidate rescans every grid in the document. The method returns true
        /// only when paperName itself was free, and gridName always holds the chosen name. Example:
        /// with grids A and A1 present, the first scan hits A, the second hits A1, the third finds
        /// A2 free, and the method returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool GenGridName(Document document, string paperName, out string gridName)
        {
            int suffixNumber = 0;
            bool exists;
            do
            {
                // Suffix 0 stands for the bare name; any other suffix is appended as digits.
                string name = suffixNumber == 0 ? paperName : paperName + suffixNumber;
                gridName = name;
                exists = false;
                FilteredElementIterator iterator = new FilteredElementCollector(document).OfClass(typeof(Grid)).GetElementIterator();
                iterator.Reset();
                while (iterator.MoveNext())
                {
                    // A match raises the suffix and breaks out of the scan, so the outer loop
                    // retries with the next candidate.
                    if (iterator.Current is Grid grid && grid.Name.Equals(name))
                    {
                        ++suffixNumber;
                        exists = true;
                        break;
                    }
                }
            }
            while (exists);
            return suffixNumber == 0;
        }

        /// <summary>
        /// Returns the first grid type whose name equals typeName by ordinal, case-sensitive
        /// comparison, or null when no type matches.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private GridType GetGridType(Document document, string typeName)
        {
            FilteredElementCollector elementCollector = new FilteredElementCollector(document);
            elementCollector.OfClass(typeof(GridType));
            using (IEnumerator<Element> enumerator = elementCollector.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    if (enumerator.Current is GridType current && current.Name.Equals(typeName))
                        return current;
                }
                return (GridType)null;
            }
        }

        /// <summary>
        /// Returns the foot of the perpendicular from point onto the infinite line through line1.
        /// The projection is done on an unbound copy, so the result is not clamped to line1's
        /// endpoints.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private XYZ GetPedalPoint(Line line1, Line line2, XYZ point)
        {
            Line curve = Line.CreateUnbound(line1.Origin, line1.Direction);
            return curve.Project(point).XYZPoint;
        }

        /// <summary>
        /// Splits one direction group into the lines that sit alongside the longest line and the
        /// lines that do not. The longest line's endpoints define an X range and a Y range. A line
        /// is valid when an endpoint falls inside either range. Both out lists are new on each
        /// call, the return value is the valid list itself, and null or empty input yields two
        /// empty lists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<GridParam> GetValidLineParams(
          List<GridParam> lineParams,
          out List<GridParam> validLineParam,
          out List<GridParam> invalidLineParam)
        {
            validLineParam = new List<GridParam>();
            invalidLineParam = new List<GridParam>();
            if (lineParams == null)
                return validLineParam;
            if (lineParams.Count == 0)
                return validLineParam;
            double maxLength = 0.0;
            // Ties for the longest length keep the earlier entry; if every length is zero, index 0
            // is used.
            int longestIndex = 0;
            int index = 0;
            foreach (GridParam lineParam in lineParams)
            {
                double length = lineParam._Curve[0].Length;
                if (length > maxLength)
                {
                    maxLength = length;
                    longestIndex = index;
                }
                ++index;
            }
            GridParam lineParam1 = lineParams[longestIndex];
            XYZ endPoint1 = lineParam1._Curve[0].GetEndPoint(0);
            XYZ endPoint2 = lineParam1._Curve[0].GetEndPoint(1);
            // The longest line's own endpoints are the bounds, so the longest line always passes
            // its own test.
            double maxY = Math.Max(endPoint1.Y, endPoint2.Y);
            double minY = Math.Min(endPoint1.Y, endPoint2.Y);
            double maxX = Math.Max(endPoint1.X, endPoint2.X);
            double minX = Math.Min(endPoint1.X, endPoint2.X);
            foreach (GridParam lineParam2 in lineParams)
            {
                XYZ startPoint = lineParam2._Curve[0].GetEndPoint(0);
                XYZ endPoint = lineParam2._Curve[0].GetEndPoint(1);
                // A start inside [minX, maxX] is enough; otherwise the end must be inside. Only
                // endpoints are tested, so a line with one end left of minX and the other right of
                // maxX fails the X test. The Y test works the same way.
                bool overlapX = startPoint.X > maxX || startPoint.X < minX ? !(endPoint.X > maxX) && endPoint.X >= minX : true;
                bool overlapY = startPoint.Y > maxY || startPoint.Y < minY ? !(endPoint.Y > maxY) && endPoint.Y >= minY : true;
                // Example: a longest line from (0,0) to (0,10) gives an X range of [0,0] and a Y
                // range of [0,10]. A parallel line from (5,2) to (5,8) is valid through Y, while
                // one from (5,20) to (5,30) misses both ranges and is invalid.
                if (overlapX | overlapY)
                    validLineParam.Add(lineParam2);
                else
                    invalidLineParam.Add(lineParam2);
            }
            return validLineParam;
        }

        /// <summary>
        /// Splits the input by the runtime type name of each first curve and groups the straight
        /// lines by parallel direction. Each direction group is then peeled into bands with
        /// GetValidLineParams. lineParams receives every straight parameter in band order,
        /// arcParams the rest in input order, and the return value lists the bands. A band can be
        /// empty, because each direction's final remainder is appended even when it has no entries.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<List<GridParam>> GroupAllGridLines(
          GridParam[] referenceGridParam,
          out GridParam[] lineParams,
          out GridParam[] arcParams)
        {
            List<GridParam> gridParamList1 = new List<GridParam>();
            List<GridParam> gridParamList2 = new List<GridParam>();
            for (int index = 0; index < referenceGridParam.Length; ++index)
            {
                GridParam reference_gridParam = referenceGridParam[index];
                // Only the first curve decides whether a parameter counts as straight.
                if (!reference_gridParam._Curve[0].GetType().Name.Equals("Line"))
                    gridParamList2.Add(reference_gridParam);
                else
                    gridParamList1.Add(reference_gridParam);
            }
            // Each parallel family is kept once. A direction is skipped when it is already present
            // exactly or when its 2D cross product with a kept direction is under 0.01, so
            // opposite directions such as (1,0,0) and (-1,0,0) share a family.
            List<XYZ> xyzList = new List<XYZ>();
            foreach (GridParam gridParam in gridParamList1)
            {
                XYZ direction = (gridParam._Curve[0] as Line).Direction;
                if (!xyzList.Contains(direction))
                {
                    bool parallelFound = false;
                    foreach (XYZ xyz in xyzList)
                    {
                        if (Math.Abs(direction.X * xyz.Y - direction.Y * xyz.X) < 0.01)
                        {
                            parallelFound = true;
                            break;
                        }
                    }
                    if (!parallelFound)
                        xyzList.Add(direction);
                }
            }
            int count = xyzList.Count;
            List<GridParam>[] gridParamListArray = new List<GridParam>[count];
            for (int index = 0; index < count; ++index)
                gridParamListArray[index] = new List<GridParam>();
            // Each straight line joins every kept direction it equals or is parallel to under the
            // same 0.01 test.
            foreach (GridParam gridParam in gridParamList1)
            {
                XYZ direction = (gridParam._Curve[0] as Line).Direction;
                for (int index = 0; index < count; ++index)
                {
                    if (xyzList[index].Equals((object)direction))
                        gridParamListArray[index].Add(gridParam);
                    else if (Math.Abs(direction.X * xyzList[index].Y - direction.Y * xyzList[index].X) < 0.01)
                        gridParamListArray[index].Add(gridParam);
                }
            }
            List<List<GridParam>> gridParamListList = new List<List<GridParam>>();
            // The first call takes the lines beside the longest one. While two or more lines
            // remain outside, the remainder is peeled again around its own longest line. Each pass
            // removes at least that longest line, so the loop ends. Example: five lines with three
            // valid give a band of three; the remaining two are then peeled, after which a
            // remainder of one or zero entries is appended as the last band.
            foreach (List<GridParam> source in gridParamListArray)
            {
                List<GridParam> validLineParam = new List<GridParam>();
                bool keepPeeling = true;
                List<GridParam> invalidLineParam;
                this.GetValidLineParams(source, out validLineParam, out invalidLineParam);
                gridParamListList.Add(validLineParam);
                if (invalidLineParam.Count <= 1)
                {
                    keepPeeling = false;
                    gridParamListList.Add(invalidLineParam);
                }
                List<GridParam> lineParams1 = invalidLineParam;
                while (keepPeeling)
                {
                    List<GridParam> validLineParam1 = new List<GridParam>();
                    List<GridParam> invalidLineParam1;
                    this.GetValidLineParams(lineParams1, out validLineParam1, out invalidLineParam1);
                    gridParamListList.Add(validLineParam1);
                    if (invalidLineParam1.Count <= 1)
                    {
                        keepPeeling = false;
                        gridParamListList.Add(invalidLineParam1);
                    }
                    lineParams1 = invalidLineParam1;
                }
            }
            // The arrays are sized from the band contents, so the sizes match exactly what is
            // copied in below.
            int lineCount = 0;
            foreach (List<GridParam> gridParamList3 in gridParamListList)
                lineCount += gridParamList3.Count;
            int arcCount = gridParamList2.Count;
            GridParam[] gridParamArray1 = new GridParam[lineCount + arcCount];
            GridParam[] gridParamArray2 = new GridParam[lineCount];
            GridParam[] gridParamArray3 = new GridParam[arcCount];
            int position = 0;
            foreach (List<GridParam> gridParamList3 in gridParamListList)
            {
                foreach (GridParam gridParam in gridParamList3)
                {
                    gridParamArray1[position] = gridParam;
                    gridParamArray2[position] = gridParam;
                    ++position;
                }
            }
            // lineParams follows band order, which is the order CreateGrids creates the straight
            // grids in.
            lineParams = ((IEnumerable<GridParam>)gridParamArray2).ToArray<GridParam>();
            int index1 = 0;
            foreach (GridParam gridParam in gridParamList2)
            {
                gridParamArray1[position] = gridParam;
                gridParamArray3[index1] = gridParam;
                ++index1;
                ++position;
            }
            // arcParams keeps the original input order of the non-straight parameters.
            arcParams = ((IEnumerable<GridParam>)gridParamArray3).ToArray<GridParam>();
            return gridParamListList;
        }

        /// <summary>
        /// Rewrites the first curve of each parameter in place so that parallel lines span the same
        /// stretch as the longest one. The direction is read from the first entry and decides the
        /// case for the whole list. Lists with fewer than two entries are left unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AlignLineParams(List<GridParam> lineParams)
        {
            if (lineParams.Count < 2)
                return;
            XYZ direction = (lineParams[0]._Curve[0] as Line).Direction;
            double maxLength = 0.0;
            int longestIndex = 0;
            int index = 0;
            foreach (GridParam gridParam in lineParams)
            {
                double length = gridParam._Curve[0].Length;
                if (length > maxLength)
                {
                    maxLength = length;
                    longestIndex = index;
                }
                ++index;
            }
            XYZ endPoint1 = lineParams[longestIndex]._Curve[0].GetEndPoint(0);
            XYZ endPoint2 = lineParams[longestIndex]._Curve[0].GetEndPoint(1);
            // Near-vertical case: each line keeps its own X and Z but takes its Y values from the
            // longest line's start and end. With a longest line from (0,0) to (0,10), a line from
            // (5,3) to (5,7) becomes (5,0) to (5,10).
            if (Math.Abs(direction.X) < 0.01)
            {
                foreach (GridParam gridParam in lineParams)
                {
                    XYZ endPoint3 = gridParam._Curve[0].GetEndPoint(0);
                    XYZ endPoint4 = gridParam._Curve[0].GetEndPoint(1);
                    XYZ start = new XYZ(endPoint3.X, endPoint1.Y, endPoint3.Z);
                    XYZ end = new XYZ(endPoint4.X, endPoint2.Y, endPoint4.Z);
                    gridParam._Curve[0] = (Curve)Line.CreateBound(start, end);
                }
            }
            else if (Math.Abs(direction.Y) >= 0.01)
            {
                Line curve1 = lineParams[longestIndex]._Curve[0] as Line;
                foreach (GridParam gridParam in lineParams)
                {
                    if (!gridParam.Equals((object)lineParams[longestIndex]))
                    {
                        Line curve2 = gridParam._Curve[0] as Line;
                        XYZ start = this.GetPerpendicularPoint(curve2, curve1, endPoint1);
                        XYZ end = this.GetPerpendicularPoint(curve2, curve1, endPoint2, 1);
                        gridParam._Curve[0] = (Curve)Line.CreateBound(start, end);
                    }
                }
            }
            else
            {
                foreach (GridParam gridParam in lineParams)
                {
                    XYZ endPoint3 = gridParam._Curve[0].GetEndPoint(0);
                    XYZ endPoint4 = gridParam._Curve[0].GetEndPoint(1);
                    XYZ start = new XYZ(endPoint1.X, endPoint3.Y, endPoint3.Z);
                    XYZ end = new XYZ(endPoint2.X, endPoint4.Y, endPoint4.Z);
                    gridParam._Curve[0] = (Curve)Line.CreateBound(start, end);
                }
            }
        }

        /// <summary>
        /// Adjusts two numbered built-in parameters on the dimension's type element rather than on
        /// the dimension, so the change reaches every dimension of that type. When the first
        /// parameter already reads 2, both are left alone. A missing type or a missing first
        /// parameter ends the method without any change.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetDimensionStyle(Document document, Dimension dimension)
        {
            Element element = document.GetElement(dimension.GetTypeId());
            if (element == null)
                return;
            Parameter parameter = element.get_Parameter((BuiltInParameter)(-1006432));
            if (parameter == null)
                return;
            if (parameter.AsInteger() != 2)
            {
                parameter.Set(2);
                element.get_Parameter((BuiltInParameter)(-1006433)).Set(0.0393700787401575);
            }
        }

        /// <summary>
        /// Dimensions one band near endpoint 1 of its grids. The grids are regrouped by parallel
        /// family in the same way as GroupAllGridLines. A family is dimensioned only when it has
        /// two or more grids and fewer than half of the band's grids have their End0 bubble hidden
        /// in the active view. Two grids get a single dimension. Three or more get a chained
        /// dimension across the non-collinear grids plus an overall dimension between the two outer
        /// grids. Each dimension is repeated in every plan view.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateEndDimensions(Document document, List<Grid> gridList, List<Grid> otherGridList)
        {
            List<XYZ> xyzList = new List<XYZ>();
            foreach (Grid grid in gridList)
            {
                XYZ direction = (grid.Curve as Line).Direction;
                if (!xyzList.Contains(direction))
                {
                    bool parallelFound = false;
                    foreach (XYZ xyz in xyzList)
                    {
                        if (Math.Abs(direction.X * xyz.Y - direction.Y * xyz.X) < 0.01)
                        {
                            parallelFound = true;
                            break;
                        }
                    }
                    if (!parallelFound)
                        xyzList.Add(direction);
                }
            }
            int count = xyzList.Count;
            List<Grid>[] gridListArray = new List<Grid>[count];
            for (int index = 0; index < count; ++index)
                gridListArray[index] = new List<Grid>();
            foreach (Grid grid in gridList)
            {
                XYZ direction = (grid.Curve as Line).Direction;
                for (int index = 0; index < count; ++index)
                {
                    if (xyzList[index].Equals((object)direction))
                        gridListArray[index].Add(grid);
                    else if (Math.Abs(direction.X * xyzList[index].Y - direction.Y * xyzList[index].X) < 0.01)
                        gridListArray[index].Add(grid);
                }
            }
            for (int index = 0; index < count; ++index)
            {
                int hiddenCount = 0;
                foreach (DatumPlane datumPlane in gridListArray[index])
                {
                    // Counting stops once the hidden count reaches half of gridList.Count, which
                    // is the whole band rather than the family. With 6 grids the threshold is 3.0,
                    // so three hidden bubbles skip the family.
                    if (!datumPlane.IsBubbleVisibleInView(DatumEnds.End0, document.ActiveView) && ++hiddenCount >= (double)gridList.Count / 2.0)
                        break;
                }
                if ((double)hiddenCount < (double)gridList.Count / 2.0 && gridListArray[index].Count >= 2)
                {
                    if (gridListArray[index].Count == 2)
                    {
                        ReferenceArray referenceArray = new ReferenceArray();
                        foreach (Grid grid in gridListArray[index])
                            referenceArray.Append(new Reference((Element)grid));
                        Line curve1 = gridListArray[index][0].Curve as Line;
                        Line curve2 = gridListArray[index][1].Curve as Line;
                        // The dimension line starts 1000 mm back from the first grid's endpoint 1,
                        // along its unit direction; ConvertToInternalUnits returns feet. It runs
                        // to the matching foot on the second grid.
                        XYZ inset = new XYZ(curve1.Direction.X * UnitUtils.ConvertToInternalUnits(1000.0, DisplayUnitType.DUT_MILLIMETERS), curve1.Direction.Y * UnitUtils.ConvertToInternalUnits(1000.0, DisplayUnitType.DUT_MILLIMETERS), 0.0);
                        XYZ point1 = new XYZ(curve1.GetEndPoint(1).X - inset.X, curve1.GetEndPoint(1).Y - inset.Y, curve1.GetEndPoint(1).Z);
                        XYZ pedalPoint1 = this.GetPerpendicularPoint(curve2, curve1, point1, 1);
                        this.CreateDimensionInPlanViews(document, point1, pedalPoint1, referenceArray);
                    }
                    else
                    {
                        ReferenceArray referenceArray1 = new ReferenceArray();
                        ReferenceArray referenceArray2 = new ReferenceArray();
                        // A grid lying on the same line as one already taken is left out of the
                        // chain, so each line gets one reference; the first grid of each collinear
                        // set is kept.
                        List<Grid> distinctGrids = new List<Grid>();
                        foreach (Grid grid in gridListArray[index])
                        {
                            if (!this.ContainsCollinearGrid(distinctGrids, grid))
                            {
                                distinctGrids.Add(grid);
                                referenceArray1.Append(new Reference((Element)grid));
                            }
                        }
                        Line curve1 = gridListArray[index][0].Curve as Line;
                        Line curve2 = gridListArray[index][1].Curve as Line;
                        // Both offsets are taken along the first grid's direction from the extreme
                        // grid's endpoint 1. The chain therefore lies 800 mm further in than the
                        // overall dimension.
                        XYZ chainedInset = new XYZ(curve1.Direction.X * UnitUtils.ConvertToInternalUnits(1800.0, DisplayUnitType.DUT_MILLIMETERS), curve1.Direction.Y * UnitUtils.ConvertToInternalUnits(1800.0, DisplayUnitType.DUT_MILLIMETERS), 0.0);
                        XYZ overallInset = new XYZ(curve1.Direction.X * UnitUtils.ConvertToInternalUnits(1000.0, DisplayUnitType.DUT_MILLIMETERS), curve1.Direction.Y * UnitUtils.ConvertToInternalUnits(1000.0, DisplayUnitType.DUT_MILLIMETERS), 0.0);
                        Grid grid1;
                        Grid grid2;
                        // With endIndex 1, grid1 is the grid whose endpoint 1 lies furthest out,
                        // and grid2 is a different grid used for the foot of the chain line.
                        XYZ point1 = this.GetExtremeEndPoint(gridListArray[index], out grid1, out grid2, 1);
                        XYZ point2 = new XYZ(point1.X - chainedInset.X, point1.Y - chainedInset.Y, point1.Z);
                        XYZ pedalPoint1 = this.GetPerpendicularPoint(grid2.Curve as Line, grid1.Curve as Line, point2, 1);
                        this.CreateDimensionInPlanViews(document, point2, pedalPoint1, referenceArray1);
                        Grid grid3;
                        Grid grid4;
                        this.GetOuterGrids(gridListArray[index], out grid3, out grid4, 1);
                        referenceArray2.Append(new Reference((Element)grid3));
                        referenceArray2.Append(new Reference((Element)grid4));
                        Line curve3;
                        Line curve4;
                        // curve3 always ends up as grid1. When grid1 is one of the outer grids,
                        // the other outer grid becomes curve4. Otherwise curve4 is the max outer
                        // grid, swapped for the min one when grid1 lies on the same line and
                        // direction as the max grid, which would leave no distance to span.
                        if (!grid1.Equals((object)grid3) && !grid1.Equals((object)grid4))
                        {
                            curve3 = grid1.Curve as Line;
                            curve4 = grid4.Curve as Line;
                            if (this.IsSameDirectionCollinear(curve3, curve4))
                                curve4 = grid3.Curve as Line;
                        }
                        else if (!grid1.Equals((object)grid3))
                        {
                            curve3 = grid4.Curve as Line;
                            curve4 = grid3.Curve as Line;
                        }
                        else
                        {
                            curve3 = grid3.Curve as Line;
                            curve4 = grid4.Curve as Line;
                        }
                        // An exception here loses only the overall dimension; the chain placed
                        // above stays.
                        try
                        {
                            XYZ point4 = new XYZ(curve3.GetEndPoint(1).X - overallInset.X, curve3.GetEndPoint(1).Y - overallInset.Y, curve3.GetEndPoint(1).Z);
                            XYZ pedalPoint2 = this.GetPerpendicularPoint(curve4, curve3, point4, 1);
                            this.CreateDimensionInPlanViews(document, point4, pedalPoint2, referenceArray2);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Places one dimension per plan view over the given references, along the segment from
        /// startPoint to endPoint. For each view that LevelTool.IsPlanView accepts, both points are
        /// projected onto the plane through the view origin normal to the view direction, so the
        /// dimension line lies in that view's plane. An exception for one view is swallowed and the
        /// next view is tried. SetDimensionStyle runs on every new dimension.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateDimensionInPlanViews(
          Document document,
          XYZ startPoint,
          XYZ endPoint,
          ReferenceArray references)
        {
            try
            {
                foreach (Element element in new FilteredElementCollector(document).OfClass(typeof(View)).ToList<Element>())
                {
                    if (element is View view1 && LevelTool.IsPlanView(document, view1, false, false))
                    {
                        try
                        {
                            View view2 = view1;
                            Plane geometryPlane = document.Application.Create.NewPlane(view2.ViewDirection, view2.Origin);
                            XYZ end0 = PlaneExtension.Project(geometryPlane, startPoint);
                            XYZ end1 = PlaneExtension.Project(geometryPlane, endPoint);
                            Line line = Line.CreateBound(end0, end1);
                            Dimension dimension = document.Create.NewDimension(view2, line, references);
                            this.SetDimensionStyle(document, dimension);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Mirrors CreateEndDimensions for endpoint 0. The visibility test counts hidden End1
        /// bubbles, and the insets are added to endpoint 0 instead of subtracted from endpoint 1.
        /// GetExtremeEndPoint, GetOuterGrids and GetPerpendicularPoint all run with their default
        /// end index 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateStartDimensions(
          Document document,
          List<Grid> lineGridList,
          List<Grid> otherGridList)
        {
            List<XYZ> xyzList = new List<XYZ>();
            foreach (Grid grid in lineGridList)
            {
                XYZ direction = (grid.Curve as Line).Direction;
                if (!xyzList.Contains(direction))
                {
                    bool parallelFound = false;
                    foreach (XYZ xyz in xyzList)
                    {
                        if (Math.Abs(direction.X * xyz.Y - direction.Y * xyz.X) < 0.01)
                        {
                            parallelFound = true;
                            break;
                        }
                    }
                    if (!parallelFound)
                        xyzList.Add(direction);
                }
            }
            int count = xyzList.Count;
            List<Grid>[] gridListArray = new List<Grid>[count];
            for (int index = 0; index < count; ++index)
                gridListArray[index] = new List<Grid>();
            foreach (Grid grid in lineGridList)
            {
                XYZ direction = (grid.Curve as Line).Direction;
                for (int index = 0; index < count; ++index)
                {
                    if (xyzList[index].Equals((object)direction))
                        gridListArray[index].Add(grid);
                    else if (Math.Abs(direction.X * xyzList[index].Y - direction.Y * xyzList[index].X) < 0.01)
                        gridListArray[index].Add(grid);
                }
            }
            int indx = 0;
            while(indx < count)
            {
                int grid_vis_num = 0;
                foreach (DatumPlane datumPlane in gridListArray[indx])
                {
                    if (!datumPlane.IsBubbleVisibleInView(DatumEnds.End1, document.ActiveView))
                    {
                        ++grid_vis_num;
                        if (grid_vis_num >= lineGridList.Count / 2.0)
                            break;
                    }
                }
                // The half threshold comes from lineGridList.Count, the whole band. A family with
                // one grid, or one where half or more of the band's bubbles are hidden, is
                // skipped.
                if (grid_vis_num < lineGridList.Count / 2.0 && gridListArray[indx].Count >= 2)
                {
                    if (gridListArray[indx].Count == 2)
                    {
                        ReferenceArray referenceArray = new ReferenceArray();
                        foreach (Grid grid in gridListArray[indx])
                            referenceArray.Append(new Reference((Element)grid));
                        Line curve1 = gridListArray[indx][0].Curve as Line;
                        Line curve2 = gridListArray[indx][1].Curve as Line;
                        XYZ inset = new XYZ(curve1.Direction.X * UnitUtils.ConvertToInternalUnits(1000.0, DisplayUnitType.DUT_MILLIMETERS), curve1.Direction.Y * UnitUtils.ConvertToInternalUnits(1000.0, DisplayUnitType.DUT_MILLIMETERS), 0.0);
                        // Example in feet: a grid from (0,10) to (0,0) has direction (0,-1), so
                        // adding the 1000 mm inset gives a point near (0, 6.72), about 3.28 ft in
                        // from its start.
                        XYZ point1 = new XYZ(curve1.GetEndPoint(0).X + inset.X, curve1.GetEndPoint(0).Y + inset.Y, curve1.GetEndPoint(0).Z);
                        XYZ pedalPoint = this.GetPerpendicularPoint(curve2, curve1, point1);
                        this.CreateDimensionInPlanViews(document, point1, pedalPoint, referenceArray);
                    }
                    else
                    {
                        ReferenceArray referenceArray1 = new ReferenceArray();
                        ReferenceArray referenceArray2 = new ReferenceArray();
                        List<Grid> distinctGrids = new List<Grid>();
                        foreach (Grid grid in gridListArray[indx])
                        {
                            if (!this.ContainsCollinearGrid(distinctGrids, grid))
                            {
                                distinctGrids.Add(grid);
                                referenceArray1.Append(new Reference((Element)grid));
                            }
                        }
                        Line curve1 = gridListArray[indx][0].Curve as Line;
                        Line curve2 = gridListArray[indx][1].Curve as Line;
                        XYZ chainedInset = new XYZ(curve1.Direction.X * UnitUtils.ConvertToInternalUnits(1800.0, DisplayUnitType.DUT_MILLIMETERS), curve1.Direction.Y * UnitUtils.ConvertToInternalUnits(1800.0, DisplayUnitType.DUT_MILLIMETERS), 0.0);
                        XYZ overallInset = new XYZ(curve1.Direction.X * UnitUtils.ConvertToInternalUnits(1000.0, DisplayUnitType.DUT_MILLIMETERS), curve1.Direction.Y * UnitUtils.ConvertToInternalUnits(1000.0, DisplayUnitType.DUT_MILLIMETERS), 0.0);
                        Grid grid1;
                        Grid grid2;
                        XYZ point1 = this.GetExtremeEndPoint(gridListArray[indx], out grid1, out grid2);
                        // The chain point sits 1800 mm inside the extreme grid's endpoint 0,
                        // measured along the first grid's direction.
                        XYZ point2 = new XYZ(point1.X + chainedInset.X, point1.Y + chainedInset.Y, point1.Z);
                        XYZ pedalPoint1 = this.GetPerpendicularPoint(grid2.Curve as Line, grid1.Curve as Line, point2);
                        this.CreateDimensionInPlanViews(document, point2, pedalPoint1, referenceArray1);
                        Grid grid3;
                        Grid grid4;
                        this.GetOuterGrids(gridListArray[indx], out grid3, out grid4);
                        referenceArray2.Append(new Reference((Element)grid3));
                        referenceArray2.Append(new Reference((Element)grid4));
                        Line curve3;
                        Line curve4;
                        // The selection rules match the end pass, so curve3 is always grid1. Only
                        // the order of the branches differs.
                        if (!grid1.Equals((object)grid3) && !grid1.Equals((object)grid4))
                        {
                            curve3 = grid1.Curve as Line;
                            curve4 = grid4.Curve as Line;
                            if (this.IsSameDirectionCollinear(curve3, curve4))
                                curve4 = grid3.Curve as Line;
                        }
                        else if (grid1.Equals((object)grid3))
                        {
                            curve3 = grid3.Curve as Line;
                            curve4 = grid4.Curve as Line;
                        }
                        else
                        {
                            curve3 = grid4.Curve as Line;
                            curve4 = grid3.Curve as Line;
                        }
                        try
                        {
                            // The overall dimension sits 1000 mm inside curve3's endpoint 0, so it
                            // lies nearer the grid ends than the chain.
                            XYZ point3 = new XYZ(curve3.GetEndPoint(0).X + overallInset.X, curve3.GetEndPoint(0).Y + overallInset.Y, curve3.GetEndPoint(0).Z);
                            XYZ pedalPoint2 = this.GetPerpendicularPoint(curve4, curve3, point3);
                            this.CreateDimensionInPlanViews(document, point3, pedalPoint2, referenceArray2);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                ++indx;
            }
        }

        /// <summary>
        /// Returns true when any grid in the list lies on the same infinite line as targetGrid, as
        /// judged by IsCollinear. An empty list gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ContainsCollinearGrid(List<Grid> gridList, Grid targetGrid)
        {
            Line curve = targetGrid.Curve as Line;
            foreach (Grid grid in gridList)
            {
                if (this.IsCollinear(grid.Curve as Line, curve))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Parallel test with a 0.0001 tolerance on the 2D cross product, so opposite directions
        /// also pass. line2's start is then checked against line1's line within 0.01: by X for a
        /// near-vertical line1, by Y for a near-horizontal one, and otherwise by the residual of y
        /// = slope·x + intercept. Example: line1 from (0,0) to (10,10) and line2 starting at
        /// (5,5.005) give slope 1, intercept 0 and residual 0.005, so the lines are collinear. Z is
        /// not compared.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsCollinear(Line line1, Line line2)
        {
            XYZ direction1 = line1.Direction;
            XYZ direction2 = line2.Direction;
            if (Math.Abs(direction1.X * direction2.Y - direction1.Y * direction2.X) > 0.0001)
                return false;
            XYZ start1 = line1.GetEndPoint(0);
            XYZ end1 = line1.GetEndPoint(1);
            XYZ start2 = line2.GetEndPoint(0);
            if (Math.Abs(start1.X - end1.X) < 0.01)
                return Math.Abs(start1.X - start2.X) < 0.01;
            if (Math.Abs(start1.Y - end1.Y) < 0.01)
                return Math.Abs(start1.Y - start2.Y) < 0.01;
            double slope = line2.Direction.Y / line2.Direction.X;
            double intercept = start1.Y - slope * start1.X;
            return Math.Abs(start2.Y - slope * start2.X - intercept) < 0.01;
        }

        /// <summary>
        /// Works like IsCollinear, except that each direction component must match within 0.01.
        /// Opposite lines lying on the same line therefore return false, and the slope is read from
        /// line1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsSameDirectionCollinear(Line line1, Line line2)
        {
            XYZ direction1 = line1.Direction;
            XYZ direction2 = line2.Direction;
            bool sameX = Math.Abs(direction1.X - direction2.X) < 0.01;
            bool sameY = Math.Abs(direction1.Y - direction2.Y) < 0.01;
            bool sameZ = Math.Abs(direction1.Z - direction2.Z) < 0.01;
            if (!sameX || !sameY || !sameZ)
                return false;
            XYZ start1 = line1.GetEndPoint(0);
            XYZ end1 = line1.GetEndPoint(1);
            XYZ start2 = line2.GetEndPoint(0);
            if (Math.Abs(start1.X - end1.X) < 0.01)
                return Math.Abs(start1.X - start2.X) < 0.01;
            if (Math.Abs(start1.Y - end1.Y) < 0.01)
                return Math.Abs(start1.Y - start2.Y) < 0.01;
            double slope = line1.Direction.Y / line1.Direction.X;
            double intercept = start1.Y - slope * start1.X;
            return Math.Abs(start2.Y - slope * start2.X - intercept) < 0.01;
        }

        /// <summary>
        /// Picks the two outermost grids of a parallel family, measured across the family at the
        /// chosen endpoint. Near-vertical grids are compared by X, near-horizontal ones by Y, and
        /// others by the intercept y − (dy/dx)·x, using the first grid's direction; that value is
        /// the same at every point of one line and differs between parallel lines. Max uses &gt;=
        /// so the last of equal grids wins, and min uses &lt; so the first wins. The ±99999 seeds
        /// mean that values outside that range leave the defaults, the first and last list entries.
        /// Example: vertical grids at X = 0, 5 and 10 give minGrid at 0 and maxGrid at 10.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetOuterGrids(
          List<Grid> gridList,
          out Grid minGrid,
          out Grid maxGrid,
          int endIndex = 0)
        {
            minGrid = gridList[0];
            maxGrid = gridList[gridList.Count - 1];
            XYZ endPoint1 = (gridList[0].Curve as Line).GetEndPoint(endIndex);
            XYZ direction = (gridList[0].Curve as Line).Direction;
            double minValue = 99999.0;
            double maxValue = -99999.0;
            if (Math.Abs(direction.X) < 0.01)
            {
                foreach (Grid grid in gridList)
                {
                    double x = (grid.Curve as Line).GetEndPoint(endIndex).X;
                    if (x >= maxValue)
                    {
                        maxValue = x;
                        maxGrid = grid;
                    }
                    if (x < minValue)
                    {
                        minValue = x;
                        minGrid = grid;
                    }
                }
            }
            else if (Math.Abs(direction.Y) >= 0.01)
            {
                foreach (Grid grid in gridList)
                {
                    XYZ endPoint2 = (grid.Curve as Line).GetEndPoint(endIndex);
                    double intercept = endPoint2.Y - direction.Y / direction.X * endPoint2.X;
                    if (intercept >= maxValue)
                    {
                        maxValue = intercept;
                        maxGrid = grid;
                    }
                    if (intercept < minValue)
                    {
                        minValue = intercept;
                        minGrid = grid;
                    }
                }
            }
            else
            {
                foreach (Grid grid in gridList)
                {
                    double y = (grid.Curve as Line).GetEndPoint(endIndex).Y;
                    if (y >= maxValue)
                    {
                        maxValue = y;
                        maxGrid = grid;
                    }
                    if (y < minValue)
                    {
                        minValue = y;
                        minGrid = grid;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the endIndex endpoint that lies furthest out along the family and reports its
        /// grid. For near-vertical grids, endIndex 0 picks the highest Y and 1 the lowest. For
        /// near-horizontal grids, 0 picks the smallest X and 1 the largest. Strict comparisons keep
        /// the earliest grid on ties.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private XYZ GetExtremeEndPoint(
          List<Grid> gridList,
          out Grid extremeGrid,
          out Grid otherGrid,
          int endIndex = 0)
        {
            XYZ xyz = (gridList[0].Curve as Line).GetEndPoint(endIndex);
            extremeGrid = gridList[0];
            XYZ direction = (gridList[0].Curve as Line).Direction;
            int changeCount = 0;
            if (Math.Abs(direction.X) < 0.01)
            {
                foreach (Grid grid in gridList)
                {
                    XYZ endPoint = (grid.Curve as Line).GetEndPoint(endIndex);
                    if (endIndex != 1)
                    {
                        if (xyz.Y < endPoint.Y)
                        {
                            xyz = endPoint;
                            extremeGrid = grid;
                            ++changeCount;
                        }
                    }
                    else if (xyz.Y > endPoint.Y)
                    {
                        xyz = endPoint;
                        extremeGrid = grid;
                        ++changeCount;
                    }
                }
            }
            else if (Math.Abs(direction.Y) >= 0.01)
            {
                // slope is the slope of the perpendicular to the grids, and intercept makes that
                // perpendicular pass through the first grid's endpoint. value is the X at which
                // the perpendicular reaches an endpoint's Y, so the first grid starts at its own
                // X. Direction (0.6, 0.8) gives slope −0.75, and endIndex 0 then keeps the
                // smallest value. When |slope| ≤ 0.01, no grid replaces the first.
                double slope = -direction.X / direction.Y;
                double intercept = xyz.Y + direction.X / direction.Y * xyz.X;
                double current = (xyz.Y - intercept) * (-direction.Y / direction.X);
                foreach (Grid grid in gridList)
                {
                    XYZ endPoint = (grid.Curve as Line).GetEndPoint(endIndex);
                    double value = (endPoint.Y - intercept) * (-direction.Y / direction.X);
                    if (slope > 0.01)
                    {
                        if (endIndex != 1)
                        {
                            if (current < value)
                            {
                                current = value;
                                xyz = endPoint;
                                extremeGrid = grid;
                                ++changeCount;
                            }
                        }
                        else if (current > value)
                        {
                            current = value;
                            xyz = endPoint;
                            extremeGrid = grid;
                            ++changeCount;
                        }
                    }
                    else if (slope < -0.01)
                    {
                        if (endIndex != 1)
                        {
                            if (current > value)
                            {
                                current = value;
                                xyz = endPoint;
                                extremeGrid = grid;
                                ++changeCount;
                            }
                        }
                        else if (current < value)
                        {
                            current = value;
                            xyz = endPoint;
                            extremeGrid = grid;
                            ++changeCount;
                        }
                    }
                }
            }
            else
            {
                foreach (Grid grid in gridList)
                {
                    XYZ endPoint = (grid.Curve as Line).GetEndPoint(endIndex);
                    if (endIndex != 1)
                    {
                        if (xyz.X > endPoint.X)
                        {
                            xyz = endPoint;
                            extremeGrid = grid;
                            ++changeCount;
                        }
                    }
                    else if (xyz.X < endPoint.X)
                    {
                        xyz = endPoint;
                        extremeGrid = grid;
                        ++changeCount;
                    }
                }
            }
            // otherGrid is the first entry when any grid beat it and the second entry otherwise.
            // The two outputs are therefore different entries, and the list needs at least two
            // entries when the first entry wins.
            otherGrid = changeCount != 0 ? gridList[0] : gridList[1];
            return xyz;
        }

        /// <summary>
        /// Returns a point on line1 as the foot of the perpendicular from point, or null when line1
        /// and line2 are not parallel (2D cross product above 0.01). line2 takes part only in that
        /// test and in the early-out check. The endIndex endpoint of line1 anchors the line and is
        /// returned as it is when the early-out expression falls under 0.01.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private XYZ GetPerpendicularPoint(Line line1, Line line2, XYZ point, int endIndex = 0)
        {
            if (Math.Abs(line1.Direction.X * line2.Direction.Y - line1.Direction.Y * line2.Direction.X) > 0.01)
                return (XYZ)null;
            XYZ pedalPoint = line1.GetEndPoint(endIndex);
            XYZ xyz = new XYZ(pedalPoint.X, pedalPoint.Y, pedalPoint.Z);
            if (Math.Abs((xyz.X - point.X) * line2.Direction.Y + (xyz.Y - point.Y) * line2.Direction.X) < 0.01)
                return xyz;
            // The first test, |dx| < 0.01, catches a near-vertical line1 and gives (its X,
            // point.Y, 0). The next test catches a near-horizontal one and gives (point.X, its Y,
            // 0). Both set Z to 0.
            if (Math.Abs(line1.Direction.X * 1.0 - line1.Direction.Y * 0.0) < 0.01)
                return new XYZ(xyz.X, point.Y, 0.0);
            if (Math.Abs(line1.Direction.X * 0.0 - line1.Direction.Y * 1.0) < 0.01)
                return new XYZ(point.X, xyz.Y, 0.0);
            // The general case intersects y = k1·x + b through line1 with the perpendicular of
            // slope −1/k1 through point. Example: line1 through (0,0) with direction (0.707,0.707)
            // and point (0,2,0) give k1 = 1, k2 = −1 and b = 0, so x = (2 − 0 − 0)/2 = 1 and y =
            // 1, returning (1,1,0).
            double k1 = line1.Direction.Y / line1.Direction.X;
            double k2 = -1.0 / k1;
            double intercept = xyz.Y - k1 * xyz.X;
            double x = (point.Y - k2 * point.X - intercept) / (k1 - k2);
            double y = k1 * x + intercept;
            return new XYZ(x, y, point.Z);
        }
    }
}
