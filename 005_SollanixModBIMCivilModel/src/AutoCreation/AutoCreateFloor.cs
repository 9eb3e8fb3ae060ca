/*
 * Finds closed floor outlines from selected Revit beams and walls and creates floors from them.
 * CreateFloorsByRectangleSelect drops columns from the selection and passes the other elements to
 * GetValidCloseLoop. There, each beam or wall becomes a flat centre curve, which is extended to
 * reach the neighbours near its ends, and short patch lines bridge nearly parallel neighbours. The
 * curves are then tessellated into millimetre NetTopologySuite edges, split where they cross and
 * polygonized, and large enough polygons go back to Revit CurveArrays for
 * InstanceBuilder.CreateFloors. SetCreateParam must run first, because the floor type, offset,
 * thickness, structural flag and wall option are read from fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Sollanix.ModBIM.CivilModel.Utils;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.UI;
using NetTopologySuite.IO;
using NetTopologySuite.GeometriesGraph;
using NetTopologySuite.GeometriesGraph.Index;
using NetTopologySuite.Algorithm;
using NetTopologySuite.Operation.Polygonize;
using NetTopologySuite.Geometries;
using Edge = NetTopologySuite.GeometriesGraph.Edge;
using Location = NetTopologySuite.Geometries.Location;
using FuzzyString;
using System.Text;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;

namespace Sollanix.ModBIM.CivilModel.AutoCreation
{
    public partial class AutoCreateFloor
    {
        /// <summary>
        /// 1毫米
        /// </summary>
        public double _1mm;
        /// <summary>
        /// 创建方式
        /// </summary>
        public int _nCreateType = 0;
        /// <summary>
        /// 创建楼板核心层厚度
        /// </summary>
        private long coreWidth;
        /// <summary>
        /// 是否创建在墙体线上
        /// </summary>
        private bool includeWall;
        /// <summary>
        /// 是否为结构层
        /// </summary>
        private bool isStructure;
        /// <summary>
        /// 标高偏移
        /// </summary>
        private double offset;
        /// <summary>
        /// 活动文档
        /// </summary>
        private Document rvtDocument;
        /// <summary>
        /// 楼板类型名称
        /// </summary>
        private string symbolName;
        /// <summary>
        /// uiapp
        /// </summary>
        private UIApplication uiApplication;
        /// <summary>
        /// WKT读取器
        /// </summary>
        private readonly WKTReader reader;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="uiapp">uiapplication</param>
        public AutoCreateFloor(UIApplication uiapp)
        {
            // 初始化
            this._1mm = MathTool.mmToRevit(1);
            // The WKT reader is kept for Edge2Geometry, which parses every split edge through it.
            this.reader = new WKTReader();
            this.uiApplication = uiapp;
            // The document is fixed at construction; later element ids are looked up in this
            // document, not the one active at call time.
            this.rvtDocument = this.uiApplication.ActiveUIDocument.Document;
        }

        /// <summary>
        /// 处理高度问题
        /// </summary>
        /// <param name="curve">曲线</param>
        /// <returns></returns>
        public static Curve Get2DCurve(Curve curve)
        {
            // Any failure, or a curve that is neither a Line nor an Arc, gives null rather than an
            // exception.
            try
            {
                // A line keeps its X and Y and gets Z = 0 at both ends; a vertical line collapses
                // to one point, CreateBound throws and the result is null.
                if (curve is Line)
                {
                    Line line = curve as Line;
                    XYZ xyz = line.GetEndPoint(0);
                    xyz = new XYZ(xyz.X, xyz.Y, 0);
                    XYZ endPoint = line.GetEndPoint(1);
                    endPoint = new XYZ(endPoint.X, endPoint.Y, 0);
                    try
                    {
                        return Line.CreateBound(xyz, endPoint);
                    }
                    catch
                    {
                        return null;
                    }
                }
                if (curve is Arc)
                {
                    Arc arc = (Arc)curve;
                    // An arc whose centre lies within 0.001 of Z = 0 is returned unchanged; only
                    // raised or lowered arcs are rebuilt.
                    if (arc.Center.Z > 0.001 || arc.Center.Z < -0.001)
                    {
                        // A bound arc is rebuilt through three flattened points: start, end, and
                        // the point at the average of its two end parameters, which lies on the
                        // arc between them.
                        if (((Curve)arc).IsBound)
                        {
                            XYZ xyz2 = ((Curve)arc).GetEndPoint(0);
                            xyz2 = new XYZ(xyz2.X, xyz2.Y, 0);
                            double endParameter = ((Curve)arc).GetEndParameter(0);
                            double endParameter2 = ((Curve)arc).GetEndParameter(1);
                            XYZ xyz3 = ((Curve)arc).Evaluate((endParameter + endParameter2) / 2.0, false);
                            xyz3 = new XYZ(xyz3.X, xyz3.Y, 0);
                            XYZ endPoint2 = ((Curve)arc).GetEndPoint(1);
                            endPoint2 = new XYZ(endPoint2.X, endPoint2.Y, 0);
                            try
                            {
                                return Arc.Create(xyz2, endPoint2, xyz3);
                            }
                            catch
                            {
                                return null;
                            }
                        }
                        // An unbound arc becomes a full circle from 0 to 2π with the same radius,
                        // oriented by the X and Y axes and centred on the original centre, Z
                        // included.
                        return Arc.Create(arc.Center, arc.Radius, 0.0, 6.28318530717959, new XYZ(1.0, 0.0, 0.0), new XYZ(0.0, 1.0, 0.0));
                    }
                    else
                    {
                        return arc;
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 处理高度问题
        /// </summary>
        /// <param name="Ptiont3D">点</param>
        /// <returns></returns>
        public static XYZ Get2DPoint(XYZ Ptiont3D)
        {
            // Null in gives null out; otherwise Z is set to 0.
            if (Ptiont3D == null)
            {
                return null;
            }
            return new XYZ(Ptiont3D.X, Ptiont3D.Y, 0);
        }

        /// <summary>
        /// 框选创建楼板
        /// </summary>
        ///<param name="selectElements">选择的元素</param>
        ///<param name="newCreateSymbolName">创建的楼板类型</param>
        /// <returns></returns>
        public int CreateFloorsByRectangleSelect(ref List<Element> selectElements, out string newCreateSymbolName)
        {
            // The out value stays empty unless CreateFloors assigns it.
            newCreateSymbolName = string.Empty;
            int result;
            try
            {
                List<Element> list = new List<Element>();
                List<Element> list2 = new List<Element>();
                for (int i = 0; i < selectElements.Count; i++)
                {
                    // The category is mapped through its integer id; an element with no category
                    // throws here, which the catch turns into 0.
                    BuiltInCategory builtInCategory = (BuiltInCategory)selectElements[i].Category.Id.IntegerValue;
                    if (builtInCategory == BuiltInCategory.OST_Columns || builtInCategory == BuiltInCategory.OST_StructuralColumns)
                    {
                        list2.Add(selectElements[i]);
                    }
                    else
                    {
                        list.Add(selectElements[i]);
                    }
                }
                // Only non-column elements go to the loop search. Polygon areas are computed from
                // millimetre coordinates, so 400000.0 is in square millimetres, which is 0.4 m².
                List<CurveArray> validCloseLoop = this.GetValidCloseLoop(list, 400000.0);
                if (validCloseLoop.Count != 0)
                {
                    // The result is the number of floors created. Type name, offset, thickness and
                    // structural flag come from the last SetCreateParam call.
                    result = InstanceBuilder.CreateFloors(this.uiApplication, validCloseLoop, "楼板", this.symbolName, this.offset, this.coreWidth, this.isStructure, out newCreateSymbolName).Count;
                }
                else
                {
                    result = 0;
                }
            }
            catch (Exception exception)
            {
                // Any exception during grouping, loop search or creation is reported as 0 floors.
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// 设置创建参数
        /// </summary>
        /// <param name="symbolName">类型名称</param>
        /// <param name="offset">标高偏移</param>
        /// <param name="thick">厚度</param>
        /// <param name="bIsStructure">是否为结构层</param>
        /// <param name="onlyBeam">只考虑梁</param>
        /// <param name="nCreateType">创建方法</param>
        public void SetCreateParam(string symbolName, double offset, long thick, bool bIsStructure, bool onlyBeam, int nCreateType = 0)
        {
            this.symbolName = symbolName;
            this.offset = offset;
            this.coreWidth = thick;
            this.isStructure = bIsStructure;
            // onlyBeam is stored inverted, so with onlyBeam true GetBeamWallCurves leaves every
            // Wall out.
            this.includeWall = !onlyBeam;
            this._nCreateType = nCreateType;
        }

        /// <summary>
        /// 获取闭合多段线并调整线的位置
        /// </summary>
        /// <param name="beamwallList">梁墙列表</param>
        /// <param name="curves">闭合多段线</param>
        private void AdjustCurvesByBeamWallAndColumn(List<Element> beamwallList, out List<Curve> curves)
        {
            // For each beam or wall curve the output holds the curve, extended at each end to
            // reach crossing neighbours, followed by any patch lines to parallel neighbours.
            curves = new List<Curve>();
            Dictionary<int, Curve> beamWallCurves = this.GetBeamWallCurves(beamwallList);
            for (int i = 0; i < beamWallCurves.Count; i++)
            {
                // Keys are element ids as integers, set by GetBeamWallCurves.
                int key = beamWallCurves.Keys.ElementAt(i);
                Element ele = this.rvtDocument.GetElement(new ElementId(key));
                Curve curve = beamWallCurves[key];
                XYZ endPoint = curve.GetEndPoint(0);
                XYZ endPoint2 = curve.GetEndPoint(1);
                List<Element> oLeftList;
                List<Element> oRightList;
                List<Element> oUpList;
                List<Element> oDownList;
                // Of each call's two output lists, only the second is used below: oLeftList for
                // the start point and oRightList for the end point.
                this.GetContainsPointElements(ele, endPoint, out oUpList, out oLeftList);
                this.GetContainsPointElements(ele, endPoint2, out oDownList, out oRightList);
                List<Curve> list = null;
                double num = 0.0;
                // Both extensions stay 0 when an end has no neighbours, so that end of the curve
                // is not moved.
                double num2 = 0.0;
                if (oLeftList.Count > 0)
                {
                    List<XYZ> ptList;
                    // The neighbours at each end are handled separately. The patches from both
                    // ends are kept.
                    this.GetSectionPTsBetweenElements(beamWallCurves, curve, oLeftList, out ptList, out list);
                    // The start extension is the largest horizontal distance from the start point
                    // to any intersection with a non-parallel neighbour, plus 1.
                    this.GetMaxLengthBetweenPts(endPoint, ptList, out num);
                }
                if (oRightList.Count > 0)
                {
                    List<XYZ> ptList2;
                    List<Curve> list2;
                    this.GetSectionPTsBetweenElements(beamWallCurves, curve, oRightList, out ptList2, out list2);
                    list = list == null ? list2 : list.Concat(list2).ToList();
                    this.GetMaxLengthBetweenPts(endPoint2, ptList2, out num2);
                }
                // num is passed as the extension for the start point and num2 for the end point,
                // matching how each was measured.
                curve = ElementGeometryTool.GetExtensionCurve(curve, num, num2);
                curves.Add(curve);
                if (list != null)
                {
                    curves.AddRange(list);
                }
            }
        }

        /// <summary>
        /// 检查线的端点是否靠近实体表面
        /// </summary>
        /// <param name="lineLocationCurve">定位线</param>
        /// <param name="colSolid">柱实体</param>
        /// <returns></returns>
        private bool CheckTerminalIntersect(Curve lineLocationCurve, Solid colSolid)
        {
            // Fresh copies of both endpoints are made before projecting.
            XYZ xyz = new XYZ(lineLocationCurve.GetEndPoint(0).X, lineLocationCurve.GetEndPoint(0).Y, lineLocationCurve.GetEndPoint(0).Z);
            XYZ xyz2 = new XYZ(lineLocationCurve.GetEndPoint(1).X, lineLocationCurve.GetEndPoint(1).Y, lineLocationCurve.GetEndPoint(1).Z);
            foreach (Face face in colSolid.Faces)
            {
                IntersectionResult intersectionResult = face.Project(xyz);
                // Face.Project returns null when the point does not project onto the face.
                // Otherwise its distance is checked with CompareValue against 0.3 internal units,
                // tolerance 0.01, and a result of at most 0 means the endpoint is close enough.
                if (intersectionResult != null && MathCalcFunc.CompareValue(intersectionResult.Distance, 0.3, 0.01) <= 0)
                {
                    return true;
                }
                intersectionResult = face.Project(xyz2);
                if (intersectionResult != null && MathCalcFunc.CompareValue(intersectionResult.Distance, 0.3, 0.01) <= 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 转化成边
        /// </summary>
        /// <param name="commonCurveList">线列表</param>
        /// <returns></returns>
        private List<Edge> ConvertAndBreak2Edges(List<Curve> commonCurveList)
        {
            // Each curve is tessellated into points converted to millimetres and rounded with
            // RoundTo(..., 0), Z dropped. Endpoints of neighbouring curves that differ by a
            // fraction of a millimetre then fall on the same coordinate and join.
            List<Edge> list = new List<Edge>();
            IList<Edge> list2 = new List<Edge>();

            for (int i = 0; i < commonCurveList.Count; i++)
            {
                IList<XYZ> list3 = commonCurveList[i].Tessellate();
                Coordinate[] array = new Coordinate[list3.Count];
                for (int j = 0; j < list3.Count; j++)
                {
                    array[j] = new CoordinateZ(MathCalcFunc.RoundTo(MathTool.RevitTomm(list3[j].X),0), MathCalcFunc.RoundTo(MathTool.RevitTomm(list3[j].Y),0), 0.0);
                }
                // Every edge gets a Boundary label; the edges are only used for noding, so the
                // label carries no topology.
                Edge item = new Edge(array, new Label(Location.Boundary));
                list.Add(item);
            }
            // The sweep-line intersector records, on each edge's intersection list, every point
            // where it crosses or touches another edge or itself.
            SimpleMCSweepLineIntersector simpleMCSweepLineIntersector = new SimpleMCSweepLineIntersector();
            SegmentIntersector si = new SegmentIntersector(new RobustLineIntersector(), true, false);
            simpleMCSweepLineIntersector.ComputeIntersections((IList<Edge>)list, si, true);
            foreach (Edge item2 in list)
            {
                // Each edge is cut at its recorded points. The output segments meet only at their
                // endpoints, which the Polygonizer needs to form rings.
                item2.EdgeIntersectionList.AddSplitEdges(list2);
            }
            return list2.ToList<Edge>();
        }

        /// <summary>
        /// 转化成GeometryFactory
        /// </summary>
        /// <param name="edge">边</param>
        /// <returns></returns>
        private Geometry Edge2Geometry(Edge edge)
        {
            // Only X and Y are written into a WKT LINESTRING, so the parsed geometry is 2D. An
            // edge with fewer than two points makes the reader throw, and GetCloseAreaList skips
            // it.
            StringBuilder stringBuilder = new StringBuilder("LINESTRING ( ");
            for (int i = 0; i < edge.NumPoints; i++)
            {
                if (i > 0)
                {
                    stringBuilder.Append(", ");
                }
                stringBuilder.Append(edge.Coordinates[i].X);
                stringBuilder.Append(" ");
                stringBuilder.Append(edge.Coordinates[i].Y);
            }
            stringBuilder.Append(")");
            return this.reader.Read(stringBuilder.ToString());
        }

        /// <summary>
        /// 获取梁墙中线列表
        /// </summary>
        /// <param name="beamwallList">梁墙列表</param>
        /// <returns></returns>
        private Dictionary<int, Curve> GetBeamWallCurves(List<Element> beamwallList)
        {
            // Keys are element ids; a duplicate element in the list makes Dictionary.Add throw.
            Dictionary<int, Curve> dictionary = new Dictionary<int, Curve>();
            foreach (Element element in beamwallList)
            {
                double num = 0.0;
                // Walls are taken only when includeWall is true; every non-wall element is always
                // taken.
                if (this.includeWall || !(element is Wall))
                {
                    // The width output is not stored; only the flattened curve is kept.
                    Curve beamWallInfo = this.GetBeamWallInfo(element,out num);
                    dictionary.Add(element.Id.IntegerValue, beamWallInfo);
                }
            }
            return dictionary;
        }

        /// <summary>
        /// 获取梁墙信息
        /// </summary>
        /// <param name="element">元素</param>
        /// <returns></returns>
        private Curve GetBeamWallInfo(Element element, out double width)
        {
            // For walls the location curve is used and the width is the core width of the wall
            // type. Every other element is handled as a FamilyInstance beam.
            Curve curve = null;
            width = 0;
            if (element is Wall)
            {
                width = FamilyTool.GetCoreWidth(((Wall)element).WallType);
                LocationCurve locationCurve = element.Location as LocationCurve;
                if (locationCurve != null)
                {
                    curve = locationCurve.Curve;
                }
            }
            else
            {
                List<Curve> leftCurves = new List<Curve>();
                List<Curve> rightCurves = new List<Curve>();
                // The beam path needs at least two left side lines; with fewer, leftCurves[1]
                // throws. Its width is the gap between those two lines, from GetParallelWidth.
                curve = ElementGeometryTool.GetBeamSideLines(element as FamilyInstance, out  leftCurves,  out rightCurves);
                this.GetParallelWidth(leftCurves[0], leftCurves[1], out width);
            }
            // The chosen curve is flattened by ElementGeometryTool.Get2DCurve, not by this class's
            // Get2DCurve.
            return ElementGeometryTool.Get2DCurve(curve);
        }

        /// <summary>
        /// 获取闭合区域
        /// </summary>
        /// <param name="edgeList">边</param>
        /// <param name="validMinArea">最小面积</param>
        /// <returns></returns>
        private List<CurveArray> GetCloseAreaList(List<Edge> edgeList, double validMinArea)
        {
            List<CurveArray> list = new List<CurveArray>();
            if (edgeList.Count > 0)
            {
                // The false argument asks the Polygonizer for all polygons it forms, not only
                // those that together make a valid polygonal geometry.
                Polygonizer polygonizer = new Polygonizer(false);
                List<Geometry> list2 = new List<Geometry>();
                for (int i = 0; i < edgeList.Count; i++)
                {
                    try
                    {
                        // Edges that fail to parse or give an invalid geometry are skipped one by
                        // one; the rest are still used.
                        Geometry item = this.Edge2Geometry(edgeList[i]);
                        if (item.IsValid)
                        {
                            list2.Add(item);
                        }
                    }
                    catch (Exception innerex)
                    {
                        continue;
                    }
                }
                // Walking backwards, a segment lying on or inside another distinct segment is
                // removed, so overlapping duplicates do not reach the Polygonizer. Of two
                // identical segments the later one goes. Index 0 is never tested as the one to
                // remove.
                for (int j = list2.Count - 1; j > 0; j--)
                {
                    Geometry g = list2[j];
                    for (int k = list2.Count - 1; k > -1; k--)
                    {
                        Geometry g2 = list2[k];
                        if (g2!=g&&(g2.Contains(g)|| g.Within(g2) || g.CoveredBy(g2) || g2.Covers(g)))
                        {
                            list2.Remove(g);

                            break;
                        }
                    }
                }
                foreach (Geometry item2 in list2)
                {
                    polygonizer.Add(item2);
                }
                foreach (Geometry item3 in polygonizer.GetPolygons())
                {
                    try
                    {
                        // A polygon is kept only if it is valid and its area in mm² exceeds
                        // validMinArea by more than 0.001.
                        if (item3.IsValid && item3.Area - validMinArea > 0.001)
                        {
                            CurveArray curveArray = new CurveArray();
                            Coordinate[] coordinates = item3 is NetTopologySuite.Geometries.Polygon ? ((NetTopologySuite.Geometries.Polygon)item3).ExteriorRing.Coordinates : item3.Coordinates;
                            // A closed ring repeats its first coordinate at the end, so stopping
                            // at Length - 1 gives one line for each side and no zero-length
                            // closing segment. Only the coordinates of the outer ring are
                            // read.
                            for (int l = 0; l < coordinates.Length - 1; l++)
                            {
                                // Each ring vertex goes from millimetres back to Revit units at Z
                                // = 0; consecutive vertices make one Line.
                                Line item4 = Line.CreateBound(new XYZ(MathTool.mmToRevit(coordinates[l].X), MathTool.mmToRevit(coordinates[l].Y), 0.0), new XYZ(MathTool.mmToRevit(coordinates[l + 1].X), MathTool.mmToRevit(coordinates[l + 1].Y), 0.0));
                                curveArray.Append(item4);
                            }
                            list.Add(curveArray);
                        }
                    }
                    catch (Exception innerex)
                    {
                        // A polygon whose ring yields a line too short for CreateBound, or that
                        // fails otherwise, is dropped without stopping the others.
                        continue;
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// 计算最大距离
        /// </summary>
        /// <param name="orignXyz">原始端点</param>
        /// <param name="ptList">点列表</param>
        /// <param name="maxExtenLength">最大延伸距离</param>
        private void GetMaxLengthBetweenPts(XYZ orignXyz, List<XYZ> ptList, out double maxExtenLength)
        {
            // Each point is compared with the original point lifted to its own Z, so only
            // horizontal distance counts, plus 1. For example, start (0,0) and intersection (3,4)
            // give 5 + 1 = 6. The appended 0 makes an empty list give 0 instead of making Max
            // throw.
            maxExtenLength = ptList.Select(otherXyz => new XYZ(orignXyz.X, orignXyz.Y, otherXyz.Z).DistanceTo(otherXyz) + 1).Concat(new double[]
            {
                0.0
            }).Max();
        }

        /// <summary>
        /// 获取平行宽度
        /// </summary>
        /// <param name="curve1">曲线1</param>
        /// <param name="curve2">曲线2</param>
        /// <param name="parallelWidth">宽度</param>
        /// <returns></returns>
        private bool GetParallelWidth(Curve curve1, Curve curve2, out double parallelWidth)
        {
            // Returns false with width 0 when the curves are neither a matching pair of lines nor
            // of arcs, or fail the parallel or concentric test.
            parallelWidth = 0;
            if (curve1 is Line && curve2 is Line)
            {
                Line line = curve1 as Line;
                Line line2 = curve2 as Line;
                XYZ a = line.Direction.Normalize();
                XYZ b = line2.Direction.Normalize();
                // Opposite directions also count as parallel, so two side lines drawn in reverse
                // order still match.
                if (a.IsAlmostEqualTo(b, 0.001) || a.IsAlmostEqualTo(-b, 0.001))
                {
                    // Line1 is copied and made unbound, so line2's start projects at right angles
                    // even beyond line1's ends, giving the perpendicular gap.
                    Line line3 = Line.CreateBound(line.GetEndPoint(0), line.GetEndPoint(1));
                    ((Curve)line3).MakeUnbound();
                    IntersectionResult intersectionResult = ((Curve)line3).Project(((Curve)line2).GetEndPoint(0));
                    parallelWidth = intersectionResult.Distance;
                    return true;
                }
            }
            else if (curve1 is Arc && curve2 is Arc)
            {
                Arc arc = curve1 as Arc;
                Arc arc2 = curve2 as Arc;
                if (arc.Center.IsAlmostEqualTo(arc2.Center, 0.001))
                {
                    // Concentric arcs give the radius difference; for example, radii 10 and 9.5
                    // give 0.5.
                    parallelWidth = Math.Abs(arc.Radius - arc2.Radius);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 获取修补曲线
        /// </summary>
        /// <param name="oriLine">原始曲线</param>
        /// <param name="dstLine">目标曲线</param>
        /// <returns></returns>
        private Line GetPatchLine(Line oriLine, Line dstLine)
        {
            // The four endpoint pairs are tried in fixed order: start-start, start-end, end-start,
            // end-end. The first whose distance, rounded to 2 decimals, is above 0 and below 1.50
            // gives the patch. Pairs that already touch round to 0 and are skipped; null means no
            // pair is close.
            double length = Math.Round(oriLine.GetEndPoint(0).DistanceTo(dstLine.GetEndPoint(0)), 2);
            if (length > 0 && length < 1.50)
            {
                return Line.CreateBound(oriLine.GetEndPoint(0), dstLine.GetEndPoint(0));
            }
            double length01 = Math.Round(oriLine.GetEndPoint(0).DistanceTo(dstLine.GetEndPoint(1)), 2);
            if (length01 > 0 && length01 < 1.50)
            {
                return Line.CreateBound(oriLine.GetEndPoint(0), dstLine.GetEndPoint(1));
            }
            double length10 = Math.Round(oriLine.GetEndPoint(1).DistanceTo(dstLine.GetEndPoint(0)), 2);
            if (length10 > 0 && length10 < 1.50)
            {
                return Line.CreateBound(oriLine.GetEndPoint(1), dstLine.GetEndPoint(0));
            }
            double length11 = Math.Round(oriLine.GetEndPoint(1).DistanceTo(dstLine.GetEndPoint(1)), 2);
            if (length11 > 0 && length11 < 1.50)
            {
                return Line.CreateBound(oriLine.GetEndPoint(1), dstLine.GetEndPoint(1));
            }
            return null;
        }

        /// <summary>
        /// 获取交点列表
        /// </summary>
        /// <param name="orignbeamwallCurve">处理中的梁墙</param>
        /// <param name="beamCurve">相交判断的梁墙</param>
        /// <param name="ptList">交点列表</param>
        private void GetSectionPTList(Curve orignbeamwallCurve, Curve beamCurve, List<XYZ> ptList)
        {
            IntersectionResultArray intersectionResultArray = null;
            XYZ endPoint = orignbeamwallCurve.GetEndPoint(0);
            XYZ endPoint2 = orignbeamwallCurve.GetEndPoint(1);
            XYZ endPoint3 = beamCurve.GetEndPoint(0);
            XYZ endPoint4 = beamCurve.GetEndPoint(1);
            // Both curves are projected to the Z of the first curve's start so that the
            // intersection lies in one plane.
            double z = endPoint.Z;
            // Only endpoints are used, so an arc is treated as its chord line here.
            Line line = Line.CreateBound(new XYZ(endPoint.X, endPoint.Y, z), new XYZ(endPoint2.X, endPoint2.Y, z));
            Curve curve = Line.CreateBound(new XYZ(endPoint3.X, endPoint3.Y, z), new XYZ(endPoint4.X, endPoint4.Y, z));
            ((Curve)line).MakeUnbound();
            // Both lines are unbound, so a crossing beyond either element's end is still found;
            // this is what lets AdjustCurvesByBeamWallAndColumn extend curves to reach it.
            curve.MakeUnbound();
            ((Curve)line).Intersect(curve, out intersectionResultArray);
            // Parallel lines give no intersection and add nothing to ptList.
            if (intersectionResultArray != null)
            {
                foreach (IntersectionResult intersectionResult in intersectionResultArray)
                {
                    ptList.Add(intersectionResult.XYZPoint);
                }
            }
        }

        /// <summary>
        /// 获取交点列表
        /// </summary>
        /// <param name="selectedCurves">选中的所有梁墙</param>
        /// <param name="orignCurve">处理中的梁墙</param>
        /// <param name="eleList">判定小范围相交的梁墙列表</param>
        /// <param name="ptList">交点列表</param>
        /// <param name="parallelPatchCurves">平行修补的线列表</param>
        private void GetSectionPTsBetweenElements(Dictionary<int, Curve> selectedCurves, Curve orignCurve, List<Element> eleList, out List<XYZ> ptList, out List<Curve> parallelPatchCurves)
        {
            ptList = new List<XYZ>();
            parallelPatchCurves = new List<Curve>();
            foreach (Element element in eleList)
            {
                double num = 0;
                Curve curve;
                // A neighbour missing from the dictionary is rebuilt from the element. This
                // happens for one outside the selection, or for a wall when walls are left out.
                selectedCurves.TryGetValue(element.Id.IntegerValue, out curve);
                if (curve == null)
                {
                    curve = this.GetBeamWallInfo(element,out num);
                }
                // Two lines count as parallel when the sine of their angle is below 0.01. Since
                // the sine of π is also near 0, opposite directions count too. Parallel pairs get
                // a patch line; every other pair, arcs included, contributes intersection points.
                if (orignCurve is Line && curve is Line && Math.Sin((orignCurve as Line).Direction.AngleTo((curve as Line).Direction)) < 0.01)
                {
                    Line patchLine = this.GetPatchLine(orignCurve as Line, curve as Line);
                    if (patchLine != null)
                    {
                        parallelPatchCurves.Add(patchLine);
                    }
                }
                else
                {
                    this.GetSectionPTList(orignCurve, curve, ptList);
                }
            }
        }

        /// <summary>
        /// 获取合法的循环线列表
        /// </summary>
        /// <param name="beamWallList">梁墙列表</param>
        /// <param name="validMinArea">最小面积</param>
        /// <returns></returns>
        private List<CurveArray> GetValidCloseLoop(List<Element> beamWallList, double validMinArea)
        {
            List<Curve> curves = null;
            // The three steps must run in this order. Curves are adjusted against their neighbours
            // first, then noded into split edges, then polygonized and filtered by area.
            this.AdjustCurvesByBeamWallAndColumn(beamWallList, out curves);
            List<Edge> edgeList = this.ConvertAndBreak2Edges(curves);
            return this.GetCloseAreaList(edgeList, validMinArea);
        }
    }
}
