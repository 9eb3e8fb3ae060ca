/*
 * Creates Revit cable trays from drawing segments and joins them with fittings. StartGengrate runs
 * CreatCable, which builds one tray per segment inside a single transaction. It tags each tray
 * with its segment's group number and passes the trays and the group list to
 * DuctModeling.AllDuctLink. The first AllLinkControl overload works on groups of MEPCurves across
 * three or four transactions. It trims or extends them to shared intersection points, splits
 * curves that pass through those points, optionally shifts each curve vertically by half its size,
 * and asks DuctModeling.CreateNewFitting for one fitting per group. The second overload matches
 * the trays' free connectors to given plan positions and creates elbows, transitions, tees or
 * crosses. Both overloads add their fitting totals to the caller's count through a ref parameter.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.MEPModel.API.DataType;
using Sollanix.ModBIM.MEPModel.API.ModelParam;
using Sollanix.ModBIM.MEPModel.Utils;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Sollanix.ModBIM.MEPModel.API.Modeling
{
    /// <summary>
    /// Relies on the doc and _EqualOffset members inherited from BaseModeling; _EqualOffset is the
    /// plan-coordinate tolerance used by the connector-based linking.
    /// </summary>
    public class CableModeling : BaseModeling
    {
        /// <summary>
        /// Category name of the tray types the type lists offer.
        /// </summary>
        protected const string _CableTrayConduitCategorys = "线缆桥架类型";

        /// <summary>
        /// 开始生成
        /// </summary>
        /// <param name="document">数据库指针</param>
        /// <param name="param">族参数</param>
        /// <param name="iProgress">进度条</param>
        public int StartGengrate(Document document, CableTraySystem param, IProgress<int> iProgress)
        {
            doc = document;
            // The result is the number of trays created plus whatever DuctModeling.AllDuctLink
            // adds through its ref count; it is 0 when no matching tray type or current level is
            // found.
            return CreatCable(document, param, iProgress);
        }

        /// <summary>
        ///  线管连接控制
        /// </summary>
        protected void AllLinkControl(Document document, List<Tuple<int, MEPCurve>> AllPipe, List<List<int>> listArr, int AligningType, ref int count)
        {
            // A tolerance of 3 mm in Revit internal units (feet, about 0.00984) decides throughout
            // whether a point touches a curve or an endpoint.
            double dis = MathTool.mmToRevit(3);

            // connectList holds the final curves after splitting, connectList2 the curve groups
            // that get one fitting each, centList the intersection points per group, and
            // lineCenterNoFitList the gap lines between parallel pairs.
            List<MEPCurve> connectList = new List<MEPCurve>();
            List<List<MEPCurve>> connectList2 = new List<List<MEPCurve>>();
            List<List<XYZ>> centList = new List<List<XYZ>>();
            List<Line> lineCenterNoFitList = new List<Line>();

            // Each phase runs in its own transaction with the numbered name prefix, so the split
            // curves are committed before the reconnection pass reads them.
            Transaction transaction1 = new Transaction(document, "50 连接");
            try
            {
                FailureHandlingOptions failOpt = transaction1.GetFailureHandlingOptions();
                failOpt.SetFailuresPreprocessor(new MyFailuresPreprocessor());
                failOpt.SetClearAfterRollback(true);
                transaction1.SetFailureHandlingOptions(failOpt);
                transaction1.Start();

                #region 重叠判断
                // Each entry of listArr is a set of ids matched against Item1 of AllPipe; the
                // curves in one set are intersected with each other.
                for (int i = 0; i < listArr.Count; i++)  // listArr 图元重叠判断. 查找出哪些id需要清理重叠
                {
                    List<int> listInt = listArr[i];

                    List<MEPCurve> link = new List<MEPCurve>();
                    foreach (var tuple in AllPipe) // 线管
                    {
                        if (listInt.Contains(tuple.Item1))
                        {
                            link.Add(tuple.Item2);
                        }
                    }

                    List<XYZ> centerList = new List<XYZ>();
                    for (int ii = 0; ii < link.Count; ii++)
                    {
                        Line curve1 = (link[ii].Location as LocationCurve).Curve as Line;
                        var dir1 = curve1.Direction.Normalize();
                        for (int ij = ii + 1; ij < link.Count; ij++)
                        {
                            Line curve2 = (link[ij].Location as LocationCurve).Curve as Line;
                            var dir2 = curve2.Direction.Normalize();
                            // Angles are in radians, so 0.1 is about 5.7 degrees; the reversed
                            // direction is tested too, so antiparallel curves count as parallel
                            // and get no intersection.
                            if (dir1.AngleTo(dir2) >= 0.1 && dir1.AngleTo(-dir2) >= 0.1)
                            {
                                // Each line is lengthened by dis * 10000 (about 30 m) at both
                                // ends, so curves that stop short of each other still meet.
                                curve1 = Line.CreateBound(curve1.GetEndPoint(0) - curve1.Direction * dis * 10000, curve1.GetEndPoint(1) + curve1.Direction * dis * 10000);//做延长线取交集
                                curve2 = Line.CreateBound(curve2.GetEndPoint(0) - curve2.Direction * dis * 10000, curve2.GetEndPoint(1) + curve2.Direction * dis * 10000);
                                IntersectionResultArray resultArray = new IntersectionResultArray();
                                SetComparisonResult UD = curve1.Intersect(curve2, out resultArray);
                                // Two bounded lines that cross report Overlap with a single point,
                                // taken from index 0.
                                if (UD == SetComparisonResult.Overlap)
                                {
                                    centerList.Add(resultArray[0].XYZPoint);
                                }
                            }
                        }
                    }

                    // Only the first intersection point, point1, drives trimming and splitting,
                    // while the whole list is kept in centList for reconnection.
                    if (centerList.Count != 0)
                    {
                        XYZ point1 = centerList[0];
                        centList.Add(centerList);

                        for (int ii = 0; ii < link.Count; ii++) //矫正交直线在的线是不是穿过 相交点
                        {
                            Line curve = (link[ii].Location as LocationCurve).Curve as Line;

                            // Curves already passing within dis of point1 are left unchanged.
                            if (curve.Distance(point1) >= dis)
                            {
                                double x = curve.GetEndPoint(0).DistanceTo(point1);
                                double y = curve.GetEndPoint(1).DistanceTo(point1);
                                Line L1 = Line.CreateBound(point1, curve.GetEndPoint(1));
                                var dir1 = L1.Direction.Normalize();
                                var dir2 = curve.Direction.Normalize();
                                // Since point1 is off the curve, L1 lies along the curve only when
                                // point1 sits on the curve's line beyond one of its ends.
                                if (dir1.AngleTo(dir2) < 0.1 || dir1.AngleTo(-dir2) < 0.1)//判断 某段系统线两点距离交点是否都大于0 
                                {
                                    // The far end is kept and the near end moves to point1: for a
                                    // curve from (0,0) to (10,0) and point1 at (12,0), x = 12 ≥ y
                                    // = 2, so the curve becomes (0,0)–(12,0); with point1 at
                                    // (-2,0) it becomes (-2,0)–(10,0).
                                    if (x >= y)// 0 -> p1 最近  复制
                                    {
                                        (link[ii].Location as LocationCurve).Curve = Line.CreateBound(curve.GetEndPoint(0), point1);
                                    }
                                    else
                                    {
                                        (link[ii].Location as LocationCurve).Curve = L1;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        //平行管之间的Line
                        if (link.Count == 2)
                        {
                            // With no intersection and exactly two curves, the pair is treated as
                            // parallel and a line bridging their facing ends is recorded.
                            Line link1 = (link[0].Location as LocationCurve).Curve as Line;
                            Line link2 = (link[1].Location as LocationCurve).Curve as Line;
                            XYZ p1 = null, p2 = null;
                            // p1 is the end of link2 nearer to link1, and p2 the end of link1
                            // nearer to link2; on a tie the second endpoint is taken.
                            p1 = link1.Distance(link2.GetEndPoint(0)) >= link1.Distance(link2.GetEndPoint(1)) ? link2.GetEndPoint(1) : link2.GetEndPoint(0); //只把大的赋值给P1
                            p2 = link2.Distance(link1.GetEndPoint(0)) >= link2.Distance(link1.GetEndPoint(1)) ? link1.GetEndPoint(1) : link1.GetEndPoint(0);
                            // Gaps of dis or less produce no bridging line.
                            if (p1 != null && p2 != null && p1.DistanceTo(p2) > dis)
                            {
                                lineCenterNoFitList.Add(Line.CreateBound(p1, p2));
                            }
                        }
                    }
                }
                #endregion

                #region  修复断开线 
                // Each curve is split at every group's first intersection point that lies strictly
                // inside it, more than dis from both ends.
                foreach (var tuple in AllPipe)
                {
                    Line curve = (tuple.Item2.Location as LocationCurve).Curve as Line;
                    List<Tuple<XYZ, double>> xyzDiffList = new List<Tuple<XYZ, double>>();
                    foreach (List<XYZ> centerList in centList)
                    {
                        XYZ acp = centerList[0];
                        double x = curve.GetEndPoint(0).DistanceTo(acp);
                        if (curve.Distance(acp) < dis && x > dis && curve.GetEndPoint(1).DistanceTo(acp) > dis)
                        {
                            xyzDiffList.Add(new Tuple<XYZ, double>(acp, x));
                        }
                    }
                    bool b = false;
                    if (xyzDiffList.Count > 0)
                    {
                        //排序距离
                        xyzDiffList.Sort((tuple1, tuple2) => tuple1.Item2.CompareTo(tuple2.Item2));
                        // The points are sorted by distance from end 0, so the pieces follow the
                        // curve in order.
                        XYZ point1 = ((tuple.Item2.Location as LocationCurve).Curve as Line).GetEndPoint(0);
                        XYZ point2 = ((tuple.Item2.Location as LocationCurve).Curve as Line).GetEndPoint(1);
                        XYZ Temppoint1 = point1;
                        XYZ Temppoint2 = Temppoint1;
                        // The loop runs one extra time to close the last piece at point2: a
                        // 10-unit curve with points at 3 and 7 yields pieces 0–3, 3–7 and 7–10.
                        for (int ii = 0; ii < xyzDiffList.Count + 1; ii++)
                        {
                            if (ii != xyzDiffList.Count)
                            {
                                Temppoint2 = xyzDiffList[ii].Item1;
                                if (point1.DistanceTo(Temppoint2) >= dis && point2.DistanceTo(Temppoint2) >= dis)
                                {
                                    // Each piece is requested from
                                    // MEPCurveCommon.CopyMEPCurveMoveToLoction for the span
                                    // Temppoint1 to Temppoint2; Temppoint1 advances only when a
                                    // piece comes back, so a failed span merges into the next
                                    // piece.
                                    MEPCurve newMEP = MEPCurveCommon.CopyMEPCurveMoveToLoction(document, tuple.Item2, Temppoint1, Temppoint2);
                                    if (newMEP != null)
                                    {
                                        connectList.Add(newMEP);
                                        Temppoint1 = Temppoint2;
                                        b = true;
                                    }
                                }
                            }
                            else
                            {
                                Temppoint2 = point2;
                                MEPCurve newMEP = MEPCurveCommon.CopyMEPCurveMoveToLoction(document, tuple.Item2, Temppoint1, Temppoint2);
                                if (newMEP != null)
                                {
                                    connectList.Add(newMEP);
                                    Temppoint1 = Temppoint2;
                                    b = true;
                                }
                            }
                        }
                        // The original curve is deleted only when at least one piece was made;
                        // otherwise it stays in connectList unchanged.
                        if (b)
                        {
                            document.Delete(tuple.Item2.Id);//删除原弯头
                        }
                    }
                    if (false == b)
                    {
                        connectList.Add(tuple.Item2);
                    }
                }
                transaction1.Commit();
            }
            catch (Exception ex)
            {
                if (transaction1.HasStarted())
                {
                    transaction1.Commit();
                }
            }
            finally
            {
                transaction1?.Dispose();
            }
            #endregion
            #region  重新连接
            // Reconnection only reads geometry, so it runs between transactions; a curve joins a
            // group when either endpoint is within dis of any of the group's intersection points.
            foreach (List<XYZ> xyzList in centList)
            {
                List<MEPCurve> riserList = new List<MEPCurve>();
                foreach (var xyz in xyzList)
                {
                    foreach (var duct in connectList)
                    {
                        Line curve3 = (duct.Location as LocationCurve).Curve as Line;
                        bool exist = false;
                        // Curves already collected for this group are skipped, so a curve near
                        // several points is added once.
                        if (riserList.FindIndex(
                            mepcurve => mepcurve.Id.Equals(duct.Id)) != -1)
                        {
                            exist = true;
                        }
                        else
                        {
                            exist = curve3.GetEndPoint(0).DistanceTo(xyz) >= dis && curve3.GetEndPoint(1).DistanceTo(xyz) >= dis;
                        }
                        if (false == exist)
                        {
                            riserList.Add(duct);
                        }
                    }
                }
                // Groups with fewer than two curves get no fitting.
                if (riserList.Count >= 2)
                {
                    connectList2.Add(riserList);
                }
            }
            // For each parallel gap, the curves with an endpoint within dis of either end of the
            // gap line form a group.
            foreach (Line line in lineCenterNoFitList)
            {
                List<MEPCurve> riserList = new List<MEPCurve>();
                foreach (var duct in connectList)
                {
                    Line curve3 = (duct.Location as LocationCurve).Curve as Line;
                    XYZ p1 = line.GetEndPoint(0);
                    XYZ p2 = line.GetEndPoint(1);
                    XYZ p3 = curve3.GetEndPoint(0);
                    XYZ p4 = curve3.GetEndPoint(1);
                    if (p3.DistanceTo(p1) < dis || p4.DistanceTo(p1) < dis || p3.DistanceTo(p2) < dis || p4.DistanceTo(p2) < dis)
                    {
                        riserList.Add(duct);
                    }
                }
                if (riserList.Count >= 2)
                {
                    connectList2.Add(riserList);
                }
            }
            #endregion
            #region 矫正立管
            // AligningType 0 raises each curve and 1 lowers it by half its size; values of 2 or
            // more skip this phase, and negative values enter it but match no case.
            if (AligningType < 2)
            {
                Transaction transaction = new Transaction(document, "55 矫正立管");
                try
                {
                    FailureHandlingOptions failOpt = transaction.GetFailureHandlingOptions();
                    failOpt.SetFailuresPreprocessor(new MyFailuresPreprocessor());
                    failOpt.SetClearAfterRollback(true);
                    transaction.SetFailureHandlingOptions(failOpt);
                    transaction.Start();
                    foreach (MEPCurve mep in connectList)
                    {
                        // Originals deleted during splitting are no longer valid objects and are
                        // skipped.
                        if (mep == null || !mep.IsValidObject)
                            continue;
                        double? p_width1 = null, p_width2 = null, p_height1 = null;
                        Line line = (mep.Location as LocationCurve).Curve as Line;
                        // Moving by newP - p is a purely vertical shift: with a height of 0.5 ft,
                        // case 0 lifts the curve by 0.25 ft.
                        XYZ p = (line.GetEndPoint(0) + line.GetEndPoint(1)) / 2;
                        // When no height is returned, half of p_width2 is used as the shift
                        // instead.
                        MEPCurveCommon.GetMepSize(mep, out p_height1, out p_width1, out p_width2);
                        switch (AligningType)
                        {
                            case 0:
                                if (p_height1.HasValue)
                                {
                                    XYZ newP = new XYZ(p.X, p.Y, p.Z + p_height1.Value / 2);
                                    mep.Location.Move(newP - p);
                                }
                                else
                                {
                                    XYZ newP = new XYZ(p.X, p.Y, p.Z + p_width2.Value / 2);
                                    mep.Location.Move(newP - p);
                                }
                                break;
                            case 1:
                                if (p_height1.HasValue)
                                {
                                    XYZ newP = new XYZ(p.X, p.Y, p.Z - p_height1.Value / 2);
                                    mep.Location.Move(newP - p);
                                }
                                else
                                {
                                    XYZ newP = new XYZ(p.X, p.Y, p.Z - p_width2.Value / 2);
                                    mep.Location.Move(newP - p);
                                }
                                break;
                        }
                    }
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    if (transaction.HasStarted())
                    {
                        transaction.Commit();
                    }
                }
                finally
                {
                    transaction?.Dispose();
                }

            }
            #endregion
            #region 创建三通
            Transaction transaction2 = new Transaction(document, "60 创建三通");
            try
            {
                FailureHandlingOptions failOpt = transaction2.GetFailureHandlingOptions();
                failOpt.SetFailuresPreprocessor(new MyFailuresPreprocessor());
                failOpt.SetClearAfterRollback(true);
                transaction2.SetFailureHandlingOptions(failOpt);
                transaction2.Start();
                foreach (List<MEPCurve> group in connectList2)
                {
                    if (group.Count() >= 2)
                    {
                        // count rises once for each group handed to CreateNewFitting, before the
                        // call.
                        count++;
                        DuctModeling.CreateNewFitting(document, group);
                    }
                }
                transaction2.Commit();
            }
            catch (Exception ex)
            {
                if (transaction2.HasStarted())
                {
                    transaction2.Commit();
                }
            }
            finally
            {
                transaction2?.Dispose();
            }
            #endregion
        }

        /// <summary>
        /// 线槽连接控制
        /// </summary>
        protected void AllLinkControl(Document document, List<CableTray> AllPipe, MyXYZ[] MyConnectorPos, ref int count)
        {
            // Only connectors not yet connected are collected; an exception while reading one tray
            // skips the rest of that tray's connectors.
            List<Connector> clist = new List<Connector>(); //所有线管的端口连接器
            foreach (var item in AllPipe)
            {
                try
                {
                    ConnectorSetIterator cnctrIterator = item.ConnectorManager.Connectors.ForwardIterator();
                    while (cnctrIterator.MoveNext())
                    {
                        Connector cnctr = cnctrIterator.Current as Connector;
                        if (false == cnctr.IsConnected)
                        {
                            clist.Add(cnctr);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            // One list per position, at the same index as MyConnectorPos.
            List<MyConnectorData>[] myConnectorDataList = new List<MyConnectorData>[MyConnectorPos.Length];
            for (int i = 0; i < MyConnectorPos.Length; i++)
            {
                myConnectorDataList[i] = new List<MyConnectorData>();
            }
            for (int i = 0; i < MyConnectorPos.Length; i++)
            {
                XYZ origin = MyConnectorPos[i]._Position;
                foreach (var connector in clist)
                {
                    XYZ origin2 = connector.Origin;
                    // Matching uses X and Y only, so connectors at any elevation above the same
                    // plan point land in the same list, and a connector can land in several lists
                    // when positions are closer than _EqualOffset.
                    if ((Math.Abs(origin.X - origin2.X) < _EqualOffset && Math.Abs(origin.Y - origin2.Y) < _EqualOffset))
                    {
                        Line curve = ((connector.Owner as CableTray).Location as LocationCurve).Curve as Line;
                        // Both connectors of a tray get the same direction, that of its curve from
                        // start to end.
                        XYZ dir = new XYZ(curve.Direction.X, curve.Direction.Y, curve.Direction.Z);

                        MyConnectorData myConnector = new MyConnectorData(connector, dir);
                        myConnectorDataList[i].Add(myConnector);
                    }
                }
            }
            #region 持续添加额外连接件

            int count2 = 0;
            Transaction transaction1 = new Transaction(document, "50 连接");
            try
            {
                FailureHandlingOptions failOpt = transaction1.GetFailureHandlingOptions();
                failOpt.SetFailuresPreprocessor(new MyFailuresPreprocessor());
                failOpt.SetClearAfterRollback(true);
                transaction1.SetFailureHandlingOptions(failOpt);
                transaction1.Start();

                for (int i = 0; i < MyConnectorPos.Length; i++)
                {
                    List<Connector> pipeConnectorList = new List<Connector>();  //连接件连接的两个线管
                    List<XYZ> dirList = new List<XYZ>();

                    foreach (var item in myConnectorDataList[i])
                    {
                        pipeConnectorList.Add(item._Connector);
                        dirList.Add(item._Dir);
                    }

                    // A fitting is attempted only when exactly _IntersectionSum connectors were
                    // found at the position; any other count leaves it unjoined.
                    if (pipeConnectorList.Count == MyConnectorPos[i]._IntersectionSum)
                    {
                        try
                        {
                            if (pipeConnectorList.Count == 2)
                            {
                                XYZ dir1 = (((pipeConnectorList[0].Owner.Location) as LocationCurve).Curve as Line).Direction;
                                XYZ dir2 = (((pipeConnectorList[1].Owner.Location) as LocationCurve).Curve as Line).Direction;
                                // The Z part of the cross product is the sine of the plan angle,
                                // so below 0.01 (about 0.57 degrees) the trays are collinear in
                                // plan and get a transition; for perpendicular trays it is 1 and
                                // an elbow is made.
                                if (Math.Abs(dir1.X * dir2.Y - dir1.Y * dir2.X) < 0.01)
                                {
                                    document.Create.NewTransitionFitting(pipeConnectorList[0], pipeConnectorList[1]);
                                }
                                else
                                {
                                    document.Create.NewElbowFitting(pipeConnectorList[0], pipeConnectorList[1]);
                                }
                            }
                            else if (pipeConnectorList.Count == 3)
                            {
                                Connector connector1 = pipeConnectorList[0];
                                Connector connector2 = pipeConnectorList[1];
                                Connector connector3 = pipeConnectorList[2];
                                XYZ FirstDir = dirList[0];
                                // A tray counts as sharing the first tray's direction only when
                                // its X and Y components are within _EqualOffset; reversed
                                // directions do not match.
                                int index = 0;                  //记录这段线管的方向与其他线管是否相反
                                for (int ii = 1; ii < 3; ii++)  //这里必须是3 不然会判断错误（偶尔会）
                                {
                                    XYZ OtherDir = dirList[ii];
                                    if (Math.Abs(FirstDir.X - OtherDir.X) < _EqualOffset && Math.Abs(FirstDir.Y - OtherDir.Y) < _EqualOffset)
                                    {
                                        index = ii;
                                        break;
                                    }
                                }

                                // NewTeeFitting takes the two run connectors first and the branch
                                // third; when nothing matches the first tray, the first tray
                                // becomes the branch and the other two form the run.
                                if (index == 0)
                                {
                                    connector1 = pipeConnectorList[1];
                                    connector2 = pipeConnectorList[2];
                                    connector3 = pipeConnectorList[0];

                                }
                                else if (index == 1)
                                {
                                    connector1 = pipeConnectorList[0];
                                    connector2 = pipeConnectorList[1];
                                    connector3 = pipeConnectorList[2];
                                }
                                else if (index == 2)
                                {
                                    connector1 = pipeConnectorList[0];
                                    connector2 = pipeConnectorList[2];
                                    connector3 = pipeConnectorList[1];
                                }
                                document.Create.NewTeeFitting(connector1, connector2, connector3);
                            }
                            else if (pipeConnectorList.Count == 4)
                            {
                                Connector connector1 = pipeConnectorList[0];
                                Connector connector2 = pipeConnectorList[1];
                                Connector connector3 = pipeConnectorList[2];
                                Connector connector4 = pipeConnectorList[3];
                                XYZ FirstDir = dirList[0];
                                // The default of 1 keeps the list order when no tray shares the
                                // first tray's direction.
                                int index = 1;                  //记录这段线管的方向与其他线管是否相反
                                for (int ii = 1; ii < 4; ii++)
                                {
                                    XYZ OtherDir = dirList[ii];
                                    if (Math.Abs(FirstDir.X - OtherDir.X) < _EqualOffset && Math.Abs(FirstDir.Y - OtherDir.Y) < _EqualOffset)
                                    {
                                        index = ii;
                                        break;
                                    }
                                }
                                // connector1 stays as the first connector and its same-direction
                                // partner becomes connector2, so NewCrossFitting receives the two
                                // runs as the pairs 1–2 and 3–4.
                                connector2 = pipeConnectorList[index];
                                if (index == 1)
                                {
                                    connector3 = pipeConnectorList[2];
                                    connector4 = pipeConnectorList[3];
                                }
                                else if (index == 2)
                                {
                                    connector3 = pipeConnectorList[1];
                                    connector4 = pipeConnectorList[3];

                                }
                                else if (index == 3)
                                {
                                    connector3 = pipeConnectorList[1];
                                    connector4 = pipeConnectorList[2];
                                }
                                document.Create.NewCrossFitting(connector1, connector2, connector3, connector4);
                            }
                            // count2 rises only after a fitting is created; a failure at one
                            // position is swallowed and the loop moves on.
                            count2++;
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                transaction1.Commit();
            }
            catch (Exception)
            {
                transaction1.Commit();
            }
            #endregion
            // The fittings made here are added to the caller's running count.
            count = count + count2;
        }

        /// <summary>
        /// 找线槽类型, 根据田字格里面的某线槽名字
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        protected CableTrayType GetCableTrayType(Document document, string name)
        {
            // The name is "symbol name-type name", as the type lists show it, and is split at the
            // first "-". If it is missing or first, ii ≤ 0 and no type is returned.
            int ii = name.IndexOf("-");
            int length = name.Length;
            if (ii > 0 && length > 0)
            {
                string part = name.Substring(0, ii);
                // The type part is everything after the first "-": for "A-B-C", part is "A" and
                // type is "B-C".
                string type = name.Substring(ii + 1, length - ii - 1);
                FilteredElementCollector ductTypeCollector = new FilteredElementCollector(document);
                ductTypeCollector.OfClass(typeof(CableTrayType));
                foreach (CableTrayType item in ductTypeCollector)
                {
                    string partName = item.get_Parameter(BuiltInParameter.SYMBOL_NAME_PARAM).AsString();
                    // Category, symbol name and type name must all match. The first match wins.
                    if (item.Category.Name.Equals(_CableTrayConduitCategorys) && part.Equals(partName) && item.Name.Equals(type))
                    {
                        return item;
                    }
                }
                return null;
            }
            else
            {
                return null;
            }
        }
        
        #region 线槽

        private int CreatCable(Document document, CableTraySystem cableTraySystem, IProgress<int> iProgress)
        {
            // _SymbolName must have the "symbol name-type name" form that GetCableTrayType splits.
            CableTrayType cableTrayType = GetCableTrayType(document, cableTraySystem._SymbolName);
            Level level = LevelTool.GetCurrentLevel(document);
            if (cableTrayType != null && level != null)
            {
                List<CableTray> allCableTray = new List<CableTray>(); // 这个东西没用到。
                int count = 0;
                // One tray is attempted per instance parameter; count tracks only trays actually
                // created.
                int maxCount = cableTraySystem._MyCableTrayInstanceParam.Length;
                List<Tuple<int, MEPCurve>> AllPipe = new List<Tuple<int, MEPCurve>>();

                Transaction trans = new Transaction(document, "30 创建线槽");
                try
                {
                    FailureHandlingOptions failOpt = trans.GetFailureHandlingOptions();
                    failOpt.SetFailuresPreprocessor(new MyFailuresPreprocessor());
                    failOpt.SetClearAfterRollback(true);
                    trans.SetFailureHandlingOptions(failOpt);
                    trans.Start();

                    #region 线槽
                    for (int i = 0; i < maxCount; i++)
                    {
                        // Progress is reported once per segment, skipped ones included, so the
                        // total reported equals maxCount.
                        iProgress.Report(1);
                        ThreadingProgressHelper.ProcessMessages();

                        try
                        {
                            // InstanceBuilder._DwgTrans maps drawing coordinates into model
                            // coordinates before the tray is placed.
                            XYZ start = InstanceBuilder._DwgTrans.OfPoint(cableTraySystem._MyCableTrayInstanceParam[i]._StartPoint);
                            XYZ end = InstanceBuilder._DwgTrans.OfPoint(cableTraySystem._MyCableTrayInstanceParam[i]._EndPoint);

                            // The length check uses the untransformed points, so segments shorter
                            // than 0.1 drawing units are skipped.
                            if (cableTraySystem._MyCableTrayInstanceParam[i]._StartPoint.DistanceTo(cableTraySystem._MyCableTrayInstanceParam[i]._EndPoint) >= 0.1)
                            {
                                CableTray cableTray = CableTray.Create(document, cableTrayType.Id, start, end, level.Id);
                                if (cableTray != null)
                                {
                                    // Height, width and offset come in millimetres and are
                                    // converted to internal units before being set.
                                    cableTray.get_Parameter(BuiltInParameter.RBS_CABLETRAY_HEIGHT_PARAM).Set(MathTool.mmToRevit(cableTraySystem._MyCableTrayInstanceParam[i]._Hight));
                                    cableTray.get_Parameter(BuiltInParameter.RBS_CABLETRAY_WIDTH_PARAM).Set(MathTool.mmToRevit(cableTraySystem._MyCableTrayInstanceParam[i]._Width));
                                    cableTray.get_Parameter(BuiltInParameter.RBS_OFFSET_PARAM).Set(MathTool.mmToRevit(cableTraySystem._Offset));
                                    allCableTray.Add(cableTray);
                                    // _nDuctSign is the id that the groups in _IntListArr refer
                                    // to, which ties each tray to its junction groups.
                                    AllPipe.Add(new Tuple<int, MEPCurve>(cableTraySystem._MyCableTrayInstanceParam[i]._nDuctSign, cableTray));
                                    count++;
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    trans.Commit();
                    #endregion
                }
                catch (Exception)
                {
                    trans.Commit();
                }

                // Joining runs after the creation transaction has closed, and its fittings are
                // added to count through the ref parameter.
                DuctModeling.AllDuctLink(document, AllPipe, cableTraySystem._IntListArr, ref count, iProgress, BaseType.TransCable);
                return count;
            }
            else
            {
                return 0;
            }
        }

        #endregion
    }
}
