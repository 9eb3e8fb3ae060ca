/*
 * Replaces the fitting at a right-angle corner between two straight pipes with a chamfer. Each
 * pipe is cut back from the corner by a configured distance, a copy of the first pipe is laid
 * across the gap, and a fitting joins it to each shortened pipe. Process is the entry point: with
 * m_secondPipe null it walks the selected pipe infos, finds fittings that join exactly two
 * selected pipes and chamfers each such pair in its own transaction; otherwise it chamfers
 * m_oldPipe and m_secondPipe in one transaction. Each outcome goes through ProcessResult, which
 * raises the ms_ counters that GetChamferProcessMsg turns into the batch summary.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.Utils;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Sollanix.ModBIM.MEPModel.API.ConfigData;

namespace Sollanix.ModBIM.MEPModel.Utils
{
    /// <summary>
    /// 管段倒角
    /// </summary>
    public class PipeChamferProcess
    {
        /// <summary>
        /// Owner handle passed to every MessageBox.Show call in this class.
        /// </summary>
        IWin32Window m_IWin32Window = null;
        /// <summary>
        /// One millimetre in Revit internal units. MainOrViceNewFitting builds a shortened pipe
        /// line only when the cut point is farther than this from the kept end, so a near-zero
        /// segment is never created.
        /// </summary>
        private double mEpsilon = Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.mmToRevit(1);
        Document m_doc;//当前激活文档
        /// <summary>
        /// How far each pipe is cut back from the corner. It is read in millimetres from the config
        /// and converted to internal units. Both usable lengths must reach it, or the pair fails
        /// with LongerThanPipe.
        /// </summary>
        double m_chamferDist = 0;//倒角距离
        /// <summary>
        /// The pair chamfered by the single-pair branch of Process. When m_secondPipe is null,
        /// Process takes the batch branch instead.
        /// </summary>
        private Pipe m_oldPipe = null;
        private Pipe m_secondPipe = null;
        /// <summary>
        /// Pick points on the first and second pipe. After a pipe is broken, IsBeneathPipe tests
        /// against them to keep the piece the user clicked.
        /// </summary>
        private XYZ m_pt1;
        private XYZ m_pt2;
        private AutoConnectProcess autoConnectProcessch = null;

        #region 提示信息记录
        /// <summary>
        /// One counter per outcome, raised by ProcessResult and read by GetChamferProcessMsg. They
        /// add up over the life of the instance and are not reset anywhere in this class.
        /// </summary>
        int ms_succeedPipeCount = 0;
        int ms_nonLineCount = 0;
        int ms_nonVerCount = 0;
        int ms_nonPlaneCount = 0;
        int ms_nonIntersectling = 0;
        int ms_mepCurvesShort = 0;
        int ms_unSucceedCreateFit = 0;
        int ms_unSucceedCreateBlowFit = 0;
        int ms_pipesLongerThanMain = 0;
        #endregion //提示信息记录

        /// <summary>
        /// Selected pipes with their pick points. Process consumes this list:
        /// RemoveElemntFromElementInfos deletes entries as their pipe networks are handled.
        /// </summary>
        private List<SelectElementInfo> ElementInfos;

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="document">当前活动文档</param>
        /// <param name="listEleInfos">需要倒角的管段信息</param>
        public PipeChamferProcess(Document document, List<SelectElementInfo> listEleInfos)
        {
            m_IWin32Window = new RevitOwnerWindowHandler();
            m_doc = document;
            // The chamfer distance is read once, here. A config change made after construction
            // does not reach this instance.
            SpeedConnectConfigData cfgData = SpeedConnectConfigData.Instance();
            m_chamferDist = MathTool.mmToRevit(cfgData.ChamferDistance);
            ElementInfos = listEleInfos;
            autoConnectProcessch = new AutoConnectProcess(false, 1);//倒角这种不会影响管径的
        }
        #endregion //构造函数

        #region //倒角过程消息窗口
        /// <summary>
        /// Builds the batch summary. succCount is the number of fitting pairs attempted, and
        /// failures are succCount minus ms_succeedPipeCount. Each failure counter above zero
        /// appends one numbered reason. Example: succCount 5, 3 successes, 1 non-perpendicular pair
        /// and 1 too-short pair gives the 5/3 header, then "2 Seg pipe-faliut", then reasons
        /// numbered 1 and 2.
        /// </summary>
        private string GetChamferProcessMsg(int succCount)
        {
            string strMessage = "Connection functio，As completeed the operation on" + succCount.ToString() + "Seg pipes," + ms_succeedPipeCount.ToString() + "Succeeded!";
            if (succCount - ms_succeedPipeCount > 0)
            {
                int failedCount = succCount - ms_succeedPipeCount;
                strMessage = strMessage  + "operatrion" + failedCount.ToString() + "Seg pipe-faliut，including:";
                // i is increased only when a reason is appended, so the listed reasons are
                // numbered 1, 2, 3 without gaps.
                int i= 1;
                if (ms_nonVerCount > 0)
                {
                    strMessage = strMessage + i + ". " + ms_nonVerCount + "Samples are not perpendicular pipelines，have been discarded";
                    i++;
                }
                if (ms_nonPlaneCount > 0)
                {
                    strMessage = strMessage + i + ". "+ ms_nonPlaneCount + "Does not correspond to the plane sample，have been discarded";
                    i++;
                }
                if (ms_pipesLongerThanMain > 0)
                {
                    strMessage = strMessage + i + ". " + ms_pipesLongerThanMain + "Does not meet the requirements of the reference pipe to the short sample，have been discarded";
                    i++;
                }
                if (ms_unSucceedCreateFit > 0)
                {
                    strMessage = strMessage + i + ". " + ms_unSucceedCreateFit + "Pipe intersection failure";
                    i++;
                }
                if (ms_unSucceedCreateBlowFit > 0)
                {
                    strMessage = strMessage + i + ". " + ms_unSucceedCreateBlowFit + "Samples failed to create the fitting，have been discarded";
                    i++;
                }
                if (ms_mepCurvesShort > 0)
                {
                    strMessage = strMessage + i + ". " + ms_mepCurvesShort + "Perpendicular pipe distance can not meet the requirements of the sample，have been discarded";
                    i++;
                }
            }
            return strMessage;
        }
        #endregion

        #region //去除支管是线管的元素
        /// <summary>
        /// Keeps the family instances from list whose connector count is neither 3 nor 4 and whose
        /// first two connectors are not back-to-back. Back-to-back means one BasisZ equals the
        /// negation of the other within 0.01. Elements that are not family instances are dropped.
        /// </summary>
        private List<FamilyInstance> RemoveNoValidElementInfos(List<Element> list)
        {
            List<FamilyInstance> returnVal = new List<FamilyInstance>();
            foreach (var eleme in list)
            {
                try
                {
                    FamilyInstance foblock = eleme as FamilyInstance;
                    if (foblock !=null)
                    {
                        ConnectorSet nConnectors = foblock.MEPModel.ConnectorManager.Connectors;
                        int iConnectorsSize = nConnectors.Size;
                        // Instances with three or four connectors are skipped entirely. Only other
                        // connector counts reach the direction test on the first two connectors.
                        if (iConnectorsSize != 4 && iConnectorsSize !=3)
                        {
                            System.Collections.IEnumerator tor = nConnectors.GetEnumerator();
                            tor.MoveNext();
                            XYZ basis_z1 = (tor.Current as Connector).CoordinateSystem.BasisZ;
                            tor.MoveNext();
                            Connector pConnector2 = tor.Current as Connector;
                            if (!basis_z1.IsAlmostEqualTo(-pConnector2.CoordinateSystem.BasisZ, 0.01))
                            {
                                returnVal.Add(foblock);
                            }
                        }
                    }
                }
                catch (Exception )
                {
                    // Any exception while reading connectors skips that element; the rest of the
                    // list is still processed.
                    continue;
                }
            }

            return returnVal;
        }
        #endregion

        #region//倒角处理
        /// <summary>
        /// Checks whether two pipes can be chamfered and returns the first test that fails. In
        /// order: InValid when either pipe is null or deleted; NonLine when either location is not
        /// a line; NonVer when the angle between directions is not within 0.01 rad of a right
        /// angle; NonPlane when the branch does not run along its perpendicular to the main line.
        /// </summary>
        private PipeChamferResult ValidFittingBlock(Pipe mainPipe, Pipe vicePipe)
        {
            if (mainPipe != null && vicePipe != null && mainPipe.IsValidObject && vicePipe.IsValidObject)
            {
                Line primaryCurve = (mainPipe.Location as LocationCurve).Curve as Line;
                Line secondaryCurve = (vicePipe.Location as LocationCurve).Curve as Line;
                if (primaryCurve != null && secondaryCurve != null)
                {
                    XYZ mainDir = primaryCurve.Direction;
                    XYZ secondDir = secondaryCurve.Direction;
                    double angle = mainDir.AngleTo(secondDir);
                    if (Math.Abs(angle - Math.PI / 2) < 0.01 || Math.Abs(angle - 3 * Math.PI / 2) < 0.01)
                    {
                        XYZ normal = mainDir.CrossProduct(secondDir);
                        // Plane through the main start point with normal main × branch. Projecting
                        // the branch onto it removes its offset along that normal, so a branch
                        // passing above or below the main is tested as if it were coplanar.
                        Plane sectionPlane = PlaneExtension.CreatePlane(normal, primaryCurve.GetEndPoint(0));
                        //支管投影到同一个平面
                        secondaryCurve = PlaneExtension.Project(sectionPlane, secondaryCurve);
                        XYZ mainpt1 = primaryCurve.GetEndPoint(0);
                        XYZ mainpt2 = primaryCurve.GetEndPoint(1);
                        XYZ secondaryPt1 = secondaryCurve.GetEndPoint(0);
                        XYZ secondaryPt2 = secondaryCurve.GetEndPoint(1);
                        // The main line is extended 1000 units past each end, so the perpendicular
                        // foot is found even when the branch lies beyond the main pipe's ends.
                        Line mainAentityExtCurve = Line.CreateBound(mainpt1 - mainDir * 1000, mainpt2 + mainDir * 1000);
                        //支管端点在主管上的投影点
                        XYZ footPoint = mainAentityExtCurve.Project(secondaryPt1).XYZPoint;
                        // Direction from a branch end to its foot on the main line. If that end
                        // already lies on the main line (within 0.001), the other end is used so
                        // the vector is not zero. Example: main along X, branch end (5,3,0) gives
                        // foot (5,0,0) and footDir (0,-1,0), which is parallel to a branch along
                        // Y, so the test passes.
                        XYZ footDir = footPoint.DistanceTo(secondaryPt1) <= 0.001 ? (footPoint - secondaryPt2).Normalize() : (footPoint - secondaryPt1).Normalize();
                        //投影方向需与支管方向一致
                        if (!footDir.IsAlmostEqualTo(secondDir, 0.01) && !footDir.IsAlmostEqualTo(-secondDir, 0.01))
                        {
                            return PipeChamferResult.NonPlane;
                        }
                    }
                    else
                    {
                        return PipeChamferResult.NonVer;
                    }
                }
                else
                {
                    return PipeChamferResult.NonLine;
                }
            }
            else
            {
                return PipeChamferResult.InValid;
            }
            // Reached only when every test above passed.
            return PipeChamferResult.Succeed;
        }
        #endregion

        #region 调整支管接头位置,接头沿主管方向
        /// <summary>
        /// 判断点是否在管段上
        /// </summary>
        /// <param name="ductLine"></param>
        /// <param name="projectedInterPoint"></param>
        private bool IsBeneathPipe(Pipe ductLine,XYZ projectedInterPoint)
        {
            // True when the point lies within 0.001 units of the pipe's bounded centreline. After
            // a break, this tells which piece holds the pick point.
            Line span = (ductLine.Location as LocationCurve).Curve as Line;
            return span.Distance(projectedInterPoint) < 0.001;
        }
        /// <summary>
        /// 求平面
        /// </summary>
        /// <param name="line"></param>
        /// <param name="secondaryCurve"></param>
        /// <returns></returns>
        private Plane SetPlane(Line line, Line secondaryCurve)
        {
            // Plane through the first line's start point, with normal equal to the cross product
            // of the two directions. Any exception while creating it is swallowed and null is
            // returned.
            Plane returnVal = null;
            try
            {
                XYZ normal = line.Direction.CrossProduct(secondaryCurve.Direction);
                returnVal = PlaneExtension.CreatePlane(normal, line.GetEndPoint(0));
            }
            catch (Exception)
            {
            }
            return returnVal;
        }
        /// <summary>
        /// 调整支管接头位置,接头沿主管方向
        /// </summary>
        /// <param name="mainPipe"></param>
        /// <param name="vicePipe"></param>
        /// <param name="pickPoint"></param>
        /// <param name="adjutPipe"></param>
        /// <param name="handledPipeLength"></param>
        /// <param name="intersectPoint"></param>
        private bool NormalizeProjectedPositionInMain(Pipe mainPipe, Pipe vicePipe, XYZ pickPoint,ref Pipe adjutPipe,ref double handledPipeLength, ref XYZ intersectPoint)
        {
            // Finds where the branch crosses the main pipe's extended line in their common plane.
            // It breaks the branch there and returns through adjutPipe the piece holding
            // pickPoint. handledPipeLength gets the distance from the crossing to the farther
            // original main end. Returns false when the projected lines do not meet, leaving every
            // ref argument as passed.
            IntersectionResultArray results = null;
            bool returnValue = false;
            Line pipeMain = (mainPipe.Location as LocationCurve).Curve as Line;

            XYZ mainpt1 = pipeMain.GetEndPoint(0);
            XYZ mainpt2 = pipeMain.GetEndPoint(1);

            Line secondaryCurve = (vicePipe.Location as LocationCurve).Curve as Line;
            // 主管方向
            XYZ mainDir = pipeMain.Direction.Normalize();
            //求平面
            Plane sectionPlane = SetPlane(pipeMain, secondaryCurve);
            // Only the main line is extended, by 1000 units each way. The branch is not extended,
            // so the projected branch itself must reach the main line for an overlap.
            pipeMain = Line.CreateBound(mainpt1 - mainDir * 1000, mainpt2 + mainDir * 1000);
            //连接管投影到主管所在平面
            Line pipeMainEx = PlaneExtension.Project(sectionPlane, pipeMain);
            Line secondaryCurveProj = PlaneExtension.Project(sectionPlane, secondaryCurve);
            XYZ secondaryPt1 = secondaryCurveProj.GetEndPoint(0);
            XYZ secondaryPt2 = secondaryCurveProj.GetEndPoint(1);
            if (pipeMainEx.Intersect(secondaryCurveProj, out results) == SetComparisonResult.Overlap)
            {
                XYZ sectionPt = results[0].XYZPoint;
                //交点与支管两端均重合时,支管保持原支管
                if (sectionPt.DistanceTo(secondaryPt1) <= 0.001 && sectionPt.DistanceTo(secondaryPt2) <= 0.001)
                {
                    // When the crossing coincides with both branch ends, the branch is kept whole
                    // and intersectPoint keeps the caller's value.
                    adjutPipe = vicePipe;
                }
                else
                {
                    // The in-plane crossing is pulled back onto the real extended main line. This
                    // puts the break point, and later the corner, on the main pipe's axis even
                    // when the branch sat off its plane.
                    intersectPoint = pipeMain.Project(sectionPt).XYZPoint;//投影到主管

                    IList<MEPCurve> breakCurves = MEPCurveCommon.BreakMepCuve(m_doc, vicePipe, intersectPoint);
                    //打断的管段的话,需要将支管定义为与选中点那边的管段
                    if (breakCurves.Count != 1)
                    {
                        // More than one piece means the branch was split. The original is deleted,
                        // and piece [1] is kept if pickPoint lies on it, otherwise piece [0].
                        m_doc.Delete(vicePipe.Id);
                        if (IsBeneathPipe(breakCurves[1] as Pipe, pickPoint))
                        {
                            adjutPipe = breakCurves[1] as Pipe;
                        }
                        else
                        {
                            adjutPipe = breakCurves[0] as Pipe;
                        }
                    }
                    else
                    {
                        adjutPipe = breakCurves[0] as Pipe;
                    }
                }
                XYZ endPoint1 = mainpt1;
                XYZ endPoint2 = mainpt2;
                double pipeDistanceFromPt1 = intersectPoint.DistanceTo(endPoint1);
                double pipeDistanceFromPt2 = intersectPoint.DistanceTo(endPoint2);
                // Example: main from (0,0,0) to (10,0,0) with the crossing at (3,0,0) gives
                // distances 3 and 7, so handledPipeLength is 7.
                handledPipeLength = Math.Max(pipeDistanceFromPt1, pipeDistanceFromPt2);
                returnValue = true;
            }
            else
            {
                returnValue = false;
            }
            return returnValue;
        }
        #endregion

        #region 第一个管子是主管时的倒角过程
        //第一个管子是主管,第二个管子是支管,直接调整支管的位置,以主管为准
        private PipeChamferResult FittingWhenPipeIsMain(Pipe mainPipe, Pipe vicePipe, bool isCarryDelete)
        {
            // Validates the pair, then settles the corner point and the usable length on each side
            // before MainOrViceNewFitting cuts anything. With isCarryDelete true and m_secondPipe
            // set, three break strategies are tried in order: both pipes cross, so both are
            // broken; the branch reaches the main line, so only the branch is broken; the main
            // reaches the branch line, so only the main is broken. Otherwise both pipes stay
            // whole. The batch path passes false, so only that last case runs there.
            PipeChamferResult returnVal;
            IntersectionResultArray results = null;
            XYZ intersectPoint = null;
            Pipe handledMainPipe = null;
            Pipe handledVicePipe = null;
            PipeChamferResult valid = ValidFittingBlock(mainPipe, vicePipe);
            //当有效性为真时候,进行倒角处理
            if (valid == PipeChamferResult.Succeed)
            {
                Line line1 = (mainPipe.Location as LocationCurve).Curve as Line;
                Line line2 = (vicePipe.Location as LocationCurve).Curve as Line;
                XYZ mainpt1 = line1.GetEndPoint(0);
                XYZ mainpt2 = line1.GetEndPoint(1);

                //求平面
                Plane sectionPlane = SetPlane(line1, line2);
                //主管和支管投影到同一平面
                Line mainCurveProj = PlaneExtension.Project(sectionPlane, line1);
                Line vicePipeProj = PlaneExtension.Project(sectionPlane, line2);
                XYZ mp1 = mainCurveProj.GetEndPoint(0);
                XYZ mp2 = mainCurveProj.GetEndPoint(1);
                XYZ vp1 = vicePipeProj.GetEndPoint(0);
                XYZ vp2 = vicePipeProj.GetEndPoint(1);
                double ehandledPipeLength1 = 0;
                double ehandledPipeLength2 = 0;
                // Bounded projections that overlap mean the pipes really cross. Both are broken at
                // the crossing, the pieces under m_pt1 and m_pt2 are kept, and their full lengths
                // become the usable lengths.
                if (isCarryDelete && m_secondPipe != null && mainCurveProj.Intersect(vicePipeProj, out results) == SetComparisonResult.Overlap)
                {
                    //投影相交,在交点处分别打断主管和支管
                    XYZ interPoint = results[0].XYZPoint;
                    // Project on the bounded main line returns its nearest point, which turns the
                    // in-plane crossing into a point on the real main pipe.
                    intersectPoint = line1.Project(interPoint).XYZPoint;
                    IList<MEPCurve> mainBreakCurves = MEPCurveCommon.BreakMepCuve(m_doc, mainPipe, intersectPoint);
                    if (mainBreakCurves.Count != 1)
                    {
                        m_doc.Delete(mainPipe.Id);
                        handledMainPipe = IsBeneathPipe(mainBreakCurves[1] as Pipe, m_pt1) ? mainBreakCurves[1] as Pipe : mainBreakCurves[0] as Pipe;
                    }
                    else
                    {
                        handledMainPipe = mainBreakCurves[0] as Pipe;
                    }
                    ehandledPipeLength1 = (handledMainPipe.Location as LocationCurve).Curve.Length;
                    IList<MEPCurve> viceBreakCurves = MEPCurveCommon.BreakMepCuve(m_doc, vicePipe, intersectPoint);
                    if (viceBreakCurves.Count != 1)
                    {
                        m_doc.Delete(vicePipe.Id);
                        handledVicePipe = IsBeneathPipe(viceBreakCurves[1] as Pipe, m_pt2) ? viceBreakCurves[1] as Pipe : viceBreakCurves[0] as Pipe;
                    }
                    else
                    {
                        handledVicePipe = viceBreakCurves[0] as Pipe;
                    }
                    ehandledPipeLength2 = (handledVicePipe.Location as LocationCurve).Curve.Length;
                }
                else if (isCarryDelete && m_secondPipe != null && NormalizeProjectedPositionInMain(mainPipe, vicePipe, m_pt2, ref handledVicePipe, ref ehandledPipeLength1, ref intersectPoint))
                {
                    //支管调整位置
                    handledMainPipe = mainPipe;
                    // Second strategy: only the branch was broken. The main pipe's usable length
                    // was written into ehandledPipeLength1, and the branch piece's length is read
                    // here.
                    ehandledPipeLength2 = (handledVicePipe.Location as LocationCurve).Curve.Length;
                }
                else if (isCarryDelete && m_secondPipe != null && NormalizeProjectedPositionInMain(vicePipe, mainPipe, m_pt1, ref handledMainPipe, ref ehandledPipeLength2, ref intersectPoint))//将支管算成主管,将主管编辑
                {
                    // Third strategy: the roles are swapped, so the main pipe was broken where it
                    // meets the extended branch line, keeping the piece under m_pt1.
                    handledVicePipe = vicePipe;
                    ehandledPipeLength1 = (handledMainPipe.Location as LocationCurve).Curve.Length;
                }
                else
                {
                    handledMainPipe = mainPipe;
                    handledVicePipe = vicePipe;
                    // Both projected lines are extended 1000 units each way. If even these do not
                    // meet, the pipes cannot form a corner and NonIntersect is returned.
                    XYZ mainDir = mainCurveProj.Direction.Normalize();
                    XYZ secondDir = vicePipeProj.Direction.Normalize();
                    //投影直线的交点
                    if (Line.CreateBound(mp1 - mainDir * 1000, mp2 + mainDir * 1000).Intersect(Line.CreateBound(vp1 - secondDir * 1000, vp2 + secondDir * 1000), out results) != SetComparisonResult.Overlap)
                    {
                        return PipeChamferResult.NonIntersect;
                    }
                    XYZ interPoint = results[0].XYZPoint;
                    XYZ dir1 = line1.Direction.Normalize();
                    // Corner point on the real extended main line, taken from the in-plane
                    // intersection.
                    intersectPoint = Line.CreateBound(mainpt1 - dir1 * 1000, mainpt2 + dir1 * 1000).Project(interPoint).XYZPoint;
                    //分别计算交点到主管和支管端点的最大长度
                    ehandledPipeLength1 = Math.Max(interPoint.DistanceTo(mp1), interPoint.DistanceTo(mp2));
                    // Usable length on each side is the distance from the corner to the farther
                    // endpoint, which is the part that remains after cutting. Example: projected
                    // main (0,0)-(10,0) and branch (12,2)-(12,8) meet at (12,0), giving lengths 12
                    // and 8. With a chamfer distance of 1, both pass.
                    ehandledPipeLength2 = Math.Max(interPoint.DistanceTo(vp1), interPoint.DistanceTo(vp2));
                    if (isCarryDelete)
                    {
                        List<ElementId> deleteElements = new List<ElementId>();
                        // When deletion is carried, the elements on the route between the two
                        // pipes are removed so the pipes can be joined directly. More than three
                        // route elements triggers the branch warning; unless the user presses OK,
                        // UserCannel is returned before anything is deleted.
                        List<Element> routes = SearchRoute.CreateRoute(mainPipe, vicePipe, out List<FamilyInstance> fits, out bool isRouteFound);
                        if (routes.Count >= 3)
                        {
                            if (routes.Count > 3)
                            {
                                System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(m_IWin32Window, "Where there is branch, do not support merge mode, the original will be deleted element.", "Tip", MessageBoxButtons.OKCancel);
                                if (result != System.Windows.Forms.DialogResult.OK)
                                {
                                    return PipeChamferResult.UserCannel;
                                }
                            }
                            // The two pipes themselves are taken out of the route first, so only
                            // the elements between them are deleted.
                            foreach (Element element in routes.FindAll(elementS => elementS.Id.Equals(mainPipe.Id) || elementS.Id.Equals(vicePipe.Id)))
                            {
                                routes.Remove(element);
                            }
                            foreach (Element element in routes)
                            {
                                deleteElements.Add(element.Id);
                            }
                        }
                        // Fittings returned in fits are deleted even when the route has fewer than
                        // three elements.
                        foreach (var element in fits)
                        {
                            deleteElements.Add(element.Id);
                        }
                        m_doc.Delete(deleteElements);
                    }
                }
                // Both sides must be at least the chamfer distance long. Otherwise nothing is cut
                // and LongerThanPipe is returned.
                if (ehandledPipeLength1 >= m_chamferDist && ehandledPipeLength2 >= m_chamferDist)
                {
                    returnVal = MainOrViceNewFitting(handledMainPipe, handledVicePipe, intersectPoint);
                }
                else
                {
                    returnVal = PipeChamferResult.LongerThanPipe;
                }
            }
            else
            {
                returnVal = valid;
            }
            return returnVal;
        }
        #endregion

        #region 倒角
        /// <summary>
        /// Cuts both pipes back by m_chamferDist from the corner dand and deletes any fitting on
        /// each trimmed end. It then copies mainPipe into the gap between the two cut points and
        /// joins the copy to each pipe with one fitting. A final check moves the link so the main
        /// pipe's new end sits m_chamferDist from the branch axis. Results: LongerThanPipe when a
        /// pipe cannot be shortened, CreateBlowfaliure when a fitting is not created, DistShort for
        /// a failed copy, move or direction check.
        /// </summary>
        private PipeChamferResult MainOrViceNewFitting(Pipe mainPipe, Pipe vicePipe, XYZ dand)
        {
            PipeChamferResult returnVal;

            Line primaryCurve = (mainPipe.Location as LocationCurve).Curve as Line;
            Line secondaryCurve = (vicePipe.Location as LocationCurve).Curve as Line;
            XYZ mainpt1 = primaryCurve.GetEndPoint(0);
            XYZ mainpt2 = primaryCurve.GetEndPoint(1);
            XYZ secondaryPt1 = secondaryCurve.GetEndPoint(0);
            XYZ secondaryPt2 = secondaryCurve.GetEndPoint(1);
            XYZ secondDir = secondaryCurve.Direction.Normalize();
            // Branch line extended 1000 units each way. It is used at the end to measure how far
            // the main pipe's new end sits from the branch axis.
            Line secondaryCurveEx = Line.CreateBound(secondaryPt1 - secondDir * 1000, secondaryPt2 + secondDir * 1000);
            bool mainpt1IsNearet = false;

            // Unit vector toward the corner, from the second main end, or from the first end when
            // the second lies on the corner. Stepping back along it by m_chamferDist gives the cut
            // point intPt. Example: main (0,0,0)-(10,0,0), dand (10,0,0), distance 1: dand −
            // mainpt2 is zero, so direction is +X and intPt is (9,0,0).
            XYZ direction = (dand - mainpt2).Normalize();
            if (direction.IsZeroLength())
            {
                direction = (dand - mainpt1).Normalize();
            }
            XYZ direction1 = (dand - secondaryPt2).Normalize();
            if (direction1.IsZeroLength())
            {
                direction1 = (dand - secondaryPt1).Normalize();
            }
            // intPt1, the cut point on the branch, is found the same way.
            XYZ intPt = dand - direction * m_chamferDist;
            XYZ intPt1 = dand - direction1 * m_chamferDist;
            Line newlLine1 = null;
            Line newlLine2 = null;
            // By default the first end is kept, as when the second end is at the corner. Each
            // shortened line is created only when longer than mEpsilon; otherwise it stays null.
            if (intPt.DistanceTo(mainpt1) > mEpsilon)
            {
                newlLine1 = Line.CreateBound(mainpt1, intPt);
            }
            if (intPt1.DistanceTo(secondaryPt1) > mEpsilon)
            {
                newlLine2 = Line.CreateBound(secondaryPt1, intPt1);
            }
            // When the first end is nearer the corner, the kept segment runs instead from intPt to
            // the far second end. In the example, dand is 0 from mainpt2 and 10 from mainpt1, so
            // newlLine1 stays (0,0,0)-(9,0,0).
            if (dand.DistanceTo(mainpt2) > dand.DistanceTo(mainpt1))
            {
                mainpt1IsNearet = true;
                if (intPt.DistanceTo(mainpt2) > mEpsilon)
                {
                    newlLine1 = Line.CreateBound(intPt, mainpt2);
                }
            }
            if (newlLine1 != null)
            {
                // The trimmed end is the one nearer the corner. Its first connected fitting is
                // deleted before the location curve is replaced.
                XYZ modifyPoint = mainpt1IsNearet ? mainpt1 : mainpt2;
                FamilyInstance block = null;
                MEPCurveCommon.FindPipeFirstConnectFit(mainPipe, modifyPoint, out block);
                if (block != null)
                {
                    m_doc.Delete(block.Id);
                }
                (mainPipe.Location as LocationCurve).Curve = newlLine1;
                bool alt = false;
                // Same nearest-end choice for the branch: alt true means its first end is nearer
                // the corner, and the segment from intPt1 to the second end is kept.
                if (dand.DistanceTo(secondaryPt2) > dand.DistanceTo(secondaryPt1))
                {
                    alt = true;
                    if (intPt1.DistanceTo(secondaryPt2) > mEpsilon)
                    {
                        newlLine2 = Line.CreateBound(intPt1, secondaryPt2);
                    }
                }
                if (newlLine2 != null)
                {
                    modifyPoint = alt ? secondaryPt1 : secondaryPt2;
                    block = null;
                    MEPCurveCommon.FindPipeFirstConnectFit(vicePipe, modifyPoint, out block);
                    if (block != null)
                    {
                        m_doc.Delete(block.Id);
                    }
                    (vicePipe.Location as LocationCurve).Curve = newlLine2;
                    // Regenerates so the shortened pipes' geometry is current before the copy and
                    // connections.
                    m_doc.Regenerate();
                    //复制主管到倒角位置
                    Pipe newSvldPipe = MEPCurveCommon.CopyMEPCurveMoveToLoction(m_doc, mainPipe, intPt, intPt1, true) as Pipe;
                    //复制成功
                    if (newSvldPipe != null)
                    {
                        // The copy of mainPipe was relocated to run from intPt to intPt1. Its
                        // direction mt is recorded so a later change in direction after the
                        // fittings are created can be detected.
                        XYZ mt = ((newSvldPipe.Location as LocationCurve).Curve as Line).Direction;
                        List<MEPCurve> newPipes = new List<MEPCurve>();
                        newPipes.Add(mainPipe);
                        newPipes.Add(newSvldPipe);
                        // First fitting joins mainPipe to the link. The list is then reused, with
                        // mainPipe removed and vicePipe appended, for the second fitting.
                        FamilyInstance createdFitInstance = AutoConnectProcess.CreateNewFitting_Directly(m_doc, newPipes, 0);
                        if (createdFitInstance != null)
                        {
                            newPipes.RemoveAt(0);
                            newPipes.Add(vicePipe);
                            createdFitInstance = AutoConnectProcess.CreateNewFitting_Directly(m_doc, newPipes, 0);
                            if (createdFitInstance != null)
                            {
                                m_doc.Regenerate();
                                // After regeneration, all three pipes must still exist and the
                                // link must still point along mt within 0.01; otherwise DistShort
                                // is returned.
                                if (mainPipe != null && mainPipe.IsValidObject && vicePipe != null && vicePipe.IsValidObject && newSvldPipe != null && newSvldPipe.IsValidObject)
                                {
                                    if (((newSvldPipe.Location as LocationCurve).Curve as Line).Direction.IsAlmostEqualTo(mt, 0.01))
                                    {
                                        primaryCurve = (mainPipe.Location as LocationCurve).Curve as Line;
                                        intPt = mainpt1IsNearet ? primaryCurve.GetEndPoint(0) : primaryCurve.GetEndPoint(1);
                                        Line newCruve = (newSvldPipe.Location as LocationCurve).Curve as Line;
                                        // Distance from the main pipe's corner-side end, as left
                                        // by the fittings, to the branch axis. If it differs from
                                        // m_chamferDist by more than 0.001, the link moves along
                                        // the unit vector from its midpoint toward the corner by
                                        // the difference divided by √2. Example: 1.2 against 1
                                        // moves it 0.141. A smaller distance gives a negative
                                        // move, away from the corner.
                                        double adjutDistance = secondaryCurveEx.Distance(intPt);
                                        if (Math.Abs(adjutDistance - m_chamferDist) > 0.001)
                                        {
                                            XYZ moveDir = (dand - (newCruve.GetEndPoint(0) + newCruve.GetEndPoint(1)) / 2).Normalize();
                                            double moveDist = (adjutDistance - m_chamferDist) / Math.Sqrt(2);
                                            try
                                            {
                                                ElementTransformUtils.MoveElement(m_doc, newSvldPipe.Id, moveDir * moveDist);
                                            }
                                            //当长度小于最短管段长度值则无法移动
                                            catch (Exception )
                                            {
                                                // A move that throws is reported as DistShort and
                                                // skips the success result.
                                                return PipeChamferResult.DistShort;
                                            }
                                        }
                                        returnVal = PipeChamferResult.Succeed;
                                    }
                                    else
                                    {
                                        returnVal = PipeChamferResult.DistShort;
                                    }
                                }
                                else
                                {
                                    returnVal = PipeChamferResult.DistShort;
                                }
                            }
                            else
                            {
                                returnVal = PipeChamferResult.CreateBlowfaliure;
                            }
                        }
                        else
                        {
                            returnVal = PipeChamferResult.CreateBlowfaliure;
                        }
                    }
                    else
                    {
                        returnVal = PipeChamferResult.DistShort;
                    }
                }
                else
                {
                    returnVal = PipeChamferResult.LongerThanPipe;
                }
                return returnVal;
            }
            else
            {
                returnVal = PipeChamferResult.LongerThanPipe;
            }
            return returnVal;
        }
        #endregion
        //-----------------倒角入口-------------------------
        public PipeChamferResult Process()
        {
            // Entry point. The batch branch (m_secondPipe null) consumes ElementInfos and shows
            // one summary box at the end. The single-pair branch runs one transaction and shows a
            // tip through ProcessResult. Returns the last result assigned, or CreateFaliure in
            // batch mode when no fitting joined exactly two selected pipes.
            PipeChamferResult processResult = PipeChamferResult.Succeed;
            if (m_secondPipe == null)
            {
                int count = 0;
                int realFitCount = 0;
                // Loops while entries remain and the previous pass removed at least one. A pass
                // that removes nothing leaves count equal to ElementInfos.Count and ends the loop,
                // so an entry that cannot be handled cannot make it spin.
                while (ElementInfos.Count > 0 && count != ElementInfos.Count)
                {
                    count = ElementInfos.Count;
                    m_oldPipe = ElementInfos[0]._element as Pipe;
                    m_pt1 = ElementInfos[0]._point;
                    Line craveLine1 = (m_oldPipe.Location as LocationCurve).Curve as Line;
                    if (craveLine1 != null)
                    {
                        // The pick point is snapped onto the first pipe's line.
                        m_pt1 = craveLine1.Project(m_pt1).XYZPoint;
                    }
                    List<Element> routes = new List<Element>();
                    // Collects the pipes and fittings connected to the first pipe.
                    // RemoveElemntFromElementInfos then takes the selected ones out of
                    // ElementInfos and returns them, so each connected network is handled once.
                    MEPCurveCommon.GetConnectPipesAndFits(m_oldPipe, null, ref routes, null);
                    List<Element> partPipes = routes.FindAll(element => element is Pipe);
                    List<Element> partPipes1 = RemoveElemntFromElementInfos(partPipes);
                    List<Element> validPipes = new List<Element>(partPipes1);
                    // A network with fewer than two pipes cannot be chamfered. The head entry is
                    // dropped only when the removal above did not already shrink the list, which
                    // keeps the loop moving.
                    if (partPipes.Count < 2)
                    {
                        if (ElementInfos.Count > 0 && ElementInfos.Count == count)
                        {
                            ElementInfos.RemoveAt(0);
                        }
                        processResult = PipeChamferResult.InValid;
                        continue;
                    }
                    List<FamilyInstance> unvalidFits = new List<FamilyInstance>();
                    // Gathers the fittings at both ends of every selected pipe, without duplicate
                    // Ids. partPipes1 is emptied here, which is why validPipes was copied from it
                    // first.
                    while (partPipes1.Count > 0)
                    {
                        Pipe pipe = partPipes1[0] as Pipe;
                        Line cureP = (pipe.Location as LocationCurve).Curve as Line;
                        XYZ start = cureP.GetEndPoint(0);
                        XYZ end = cureP.GetEndPoint(1);
                        FamilyInstance startConnetInstance, endConnetInstance;
                        MEPCurveCommon.FindPipeFirstConnectFit(pipe, start, out startConnetInstance);
                        MEPCurveCommon.FindPipeFirstConnectFit(pipe, end, out endConnetInstance);
                        if (startConnetInstance != null && !(unvalidFits.FindIndex(elementS => elementS.Id == startConnetInstance.Id) >= 0))
                        {
                            unvalidFits.Add(startConnetInstance);
                        }
                        if (endConnetInstance != null && !(unvalidFits.FindIndex(elementE => elementE.Id == endConnetInstance.Id) >= 0))
                        {
                            unvalidFits.Add(endConnetInstance);
                        }
                        partPipes1.RemoveAt(0);
                    }
                    // With no fittings there is nothing to convert. The loop condition ends the
                    // batch if this pass removed nothing.
                    if (unvalidFits.Count == 0)
                    {
                        processResult = PipeChamferResult.InValid;
                        continue;
                    }
                    //把无效四通和三通处理成第一种格式倒角
                    foreach (FamilyInstance block in unvalidFits)
                    {

                        // Fittings deleted while an earlier fitting was handled are no longer
                        // valid and are skipped.
                        if (!block.IsValidObject)
                        {
                            continue;
                        }
                        List<MEPCurve> mepCurves = new List<MEPCurve>();//四通连接的管段
                        List<MEPCurve> selectedMepCurves = new List<MEPCurve>();//四通相连接的管段在选择管段中也有
                        List<MEPCurve> unSelectedMepCurves = new List<MEPCurve>();//四通相连接的管段在选择管段中没有
                        List<FamilyInstance> familyInstances1 = new List<FamilyInstance>();
                        // Splits the pipes on this fitting into selected and unselected. Only a
                        // fitting that joins exactly two selected pipes is chamfered.
                        MEPCurveCommon.FindFitConnectPipesAndFits(block, ref mepCurves, ref familyInstances1);
                        if (mepCurves.Count < 2)
                        {
                            continue;
                        }
                        foreach (var mepCurve in mepCurves)
                        {
                            if (validPipes.FindIndex(element => element.Id == mepCurve.Id) >= 0)
                            {
                                selectedMepCurves.Add(mepCurve);
                            }
                            else
                            {
                                unSelectedMepCurves.Add(mepCurve);
                            }
                        }
                        if (selectedMepCurves.Count == 2)
                        {
                            // Each such fitting counts toward realFitCount, the total in the
                            // summary, and gets its own transaction. The fitting and its connected
                            // fittings are deleted, the document is regenerated, and the two
                            // selected pipes are chamfered without route deletion. The lambda
                            // returns false for any result other than Succeed.
                            realFitCount = realFitCount + 1;
                            //调整管段
                            HMTransaction.ProcessSilently(m_doc, "Chamfer processing", () =>
                            {
                                List<ElementId> deleteList = new List<ElementId>();

                                foreach (var deleteFit in familyInstances1)
                                {
                                    deleteList.Add(deleteFit.Id);
                                }
                                m_doc.Delete(deleteList);

                                m_doc.Regenerate();
                                processResult = FittingWhenPipeIsMain(selectedMepCurves[0] as Pipe, selectedMepCurves[1] as Pipe, false);
                                //将剩下的管段连接到处理后的管段上
                                if (unSelectedMepCurves.Count == 1)
                                {
                                    // With exactly one unselected pipe, that pipe is reconnected
                                    // to the selected pipe parallel to it. The selected pipe's end
                                    // nearer the unselected pipe is found, and the fitting at that
                                    // end is looked up. The fitting's other pipe is taken, the
                                    // fitting is deleted, and the unselected pipe, the selected
                                    // pipe and that other pipe are connected together.
                                    List<Element> needConnectMepCurves = new List<Element>();
                                    AutoConnectProcess autoConnectProcess1 = new AutoConnectProcess(false, 1);//管段移动之后的连接不会影响管径
                                    Line selectedMepCurve1 = MEPCurveCommon.GetCurve(selectedMepCurves[0]) as Line;
                                    Line selectedMepCurve2 = MEPCurveCommon.GetCurve(selectedMepCurves[1]) as Line;
                                    Line unSelectedMepCurve = MEPCurveCommon.GetCurve(unSelectedMepCurves[0]) as Line;
                                    needConnectMepCurves.Add(unSelectedMepCurves[0]);
                                    if (MEPCurveCommon.IsPipeParallel(selectedMepCurve1, unSelectedMepCurve))
                                    {
                                        needConnectMepCurves.Add(selectedMepCurves[0]);
                                        XYZ oPoint1;
                                        if (unSelectedMepCurve.Distance(selectedMepCurve1.GetEndPoint(0)) < unSelectedMepCurve.Distance(selectedMepCurve1.GetEndPoint(1)))
                                        {
                                            oPoint1 = selectedMepCurve1.GetEndPoint(0);
                                        }

                                        else
                                        {
                                            oPoint1 = selectedMepCurve1.GetEndPoint(1);
                                        }
                                        MEPCurveCommon.FindPipeFirstConnectFit(selectedMepCurves[0], oPoint1, out FamilyInstance familyInstance1);
                                        mepCurves.Clear();
                                        familyInstances1.Clear();
                                        MEPCurveCommon.FindFitConnectPipesAndFits(familyInstance1, ref mepCurves, ref familyInstances1);
                                        foreach (var mepCurve in mepCurves)
                                        {
                                            if (mepCurve.Id.Equals(selectedMepCurves[0].Id))
                                            {
                                                mepCurves.Remove(mepCurve);
                                                break;
                                            }
                                        }
                                        // After the selected pipe is removed, mepCurves[0] is the
                                        // fitting's remaining pipe, which joins the connect list.
                                        needConnectMepCurves.Add(mepCurves[0]);
                                        m_doc.Delete(familyInstance1.Id);
                                        m_doc.Regenerate();
                                        autoConnectProcess1.ConnectPipes(m_doc, needConnectMepCurves);//连接倒角后的而管段
                                        AutoConnectProcess.CreateNewFitting_Directly(m_doc, mepCurves, 100);
                                    }
                                    else if (MEPCurveCommon.IsPipeParallel(selectedMepCurve2, unSelectedMepCurve))
                                    {
                                        needConnectMepCurves.Add(selectedMepCurves[1]);
                                        XYZ oPoint2;
                                        if (unSelectedMepCurve.Distance(selectedMepCurve2.GetEndPoint(0)) < unSelectedMepCurve.Distance(selectedMepCurve2.GetEndPoint(1)))
                                        {
                                            oPoint2 = selectedMepCurve2.GetEndPoint(0);
                                        }
                                        else
                                        {
                                            oPoint2 = selectedMepCurve2.GetEndPoint(1);
                                        }
                                        MEPCurveCommon.FindPipeFirstConnectFit(selectedMepCurves[1], oPoint2, out FamilyInstance familyInstance1);
                                        mepCurves.Clear();
                                        familyInstances1.Clear();
                                        MEPCurveCommon.FindFitConnectPipesAndFits(familyInstance1, ref mepCurves, ref familyInstances1);
                                        foreach (var mepCurve in mepCurves)
                                        {
                                            if (mepCurve.Id.Equals(selectedMepCurves[1].Id))
                                            {
                                                mepCurves.Remove(mepCurve);
                                                break;
                                            }
                                        }
                                        needConnectMepCurves.Add(mepCurves[0]);
                                        m_doc.Delete(familyInstance1.Id);
                                        m_doc.Regenerate();
                                        autoConnectProcess1.ConnectPipes(m_doc, needConnectMepCurves);
                                        AutoConnectProcess.CreateNewFitting_Directly(m_doc, mepCurves, 100);
                                    }
                                }
                                //倒角之后的处理
                                ProcessResult(processResult, false);
                                // The result was counted without a message box, since the summary
                                // after the loop reports it.
                                if (processResult != PipeChamferResult.Succeed)
                                {
                                    return false;
                                }
                                return true;
                            });
                        }
                    }
                }
                // No fitting joined exactly two selected pipes, so the batch counts as a failure.
                if (realFitCount <= 0)
                {
                    processResult = PipeChamferResult.CreateFaliure;
                }
                string result = GetChamferProcessMsg(realFitCount);
                MessageBox.Show(m_IWin32Window, result, "Tip");
            }
            else
            {
                // Single-pair path. Failures raised in the transaction go to
                // MyFailuresPreprocessor and are cleared after rollback. It commits only on
                // Succeed, otherwise rolls back and returns the result. Any exception rolls back
                // and gives CreateFaliure.
                Transaction trans = new Transaction(m_doc, "Chamfer processing");
                try
                {
                    FailureHandlingOptions options = trans.GetFailureHandlingOptions();
                    options.SetFailuresPreprocessor(new MyFailuresPreprocessor());
                    options.SetClearAfterRollback(true);
                    trans.SetFailureHandlingOptions(options);
                    trans.Start();
                    processResult = FittingWhenPipeIsMain(m_oldPipe, m_secondPipe, true);
                    // Counts the result and shows its tip before the commit-or-rollback decision.
                    ProcessResult(processResult);
                    //完成
                    if (processResult == PipeChamferResult.Succeed)
                    {
                        trans.Commit();
                    }
                    else
                    {
                        trans.RollBack();
                        return processResult;
                    }
                }
                catch (Exception )
                {
                     trans.RollBack();
                     processResult = PipeChamferResult.CreateFaliure;
                }
                finally
                {
                    if (trans != null)
                    {
                        trans.Dispose();
                    }
                }
            }
            return processResult;
        }
        #region 处理返回的结果
        /// <summary>
        /// Maps each result to a message and its ms_ counter, and shows the message when bShowTip
        /// is true. Succeed and UserCannel carry an empty message, so they never show a box.
        /// Succeed only raises the success count; UserCannel and unlisted values change no counter.
        /// </summary>
        public void ProcessResult(PipeChamferResult result,bool bShowTip=true)
        {
            string returnVal = "";
            switch (result)
            {
                case PipeChamferResult.InValid:
                    returnVal = "Select element is not valid";
                    if (bShowTip && !string.IsNullOrEmpty(returnVal))
                    {
                        MessageBox.Show(m_IWin32Window, returnVal, "Tip");
                    }
                    break;
                case PipeChamferResult.Succeed:
                    ms_succeedPipeCount++;
                    if (bShowTip && !string.IsNullOrEmpty(returnVal))
                    {
                        MessageBox.Show(m_IWin32Window, returnVal, "Tip");
                    }
                    break;
                case PipeChamferResult.NonLine:
                    returnVal = "Select element is not a straight pipe";
                    ms_nonLineCount++;
                    if (bShowTip && !string.IsNullOrEmpty(returnVal))
                    {
                        MessageBox.Show(m_IWin32Window, returnVal, "Tip");
                    }
                    break;
                case PipeChamferResult.NonVer:
                    returnVal = "Select the element is not a vertical line";
                    ms_nonVerCount++;
                    if (bShowTip && !string.IsNullOrEmpty(returnVal))
                    {
                        MessageBox.Show(m_IWin32Window, returnVal, "Tip");
                    }
                    break;
                case PipeChamferResult.NonPlane:
                    returnVal = "Select the element is not a plane";
                    ms_nonPlaneCount++;
                    if (bShowTip && !string.IsNullOrEmpty(returnVal))
                    {
                        MessageBox.Show(m_IWin32Window, returnVal, "Tip");
                    }
                    break;
                case PipeChamferResult.LongerThanPipe:
                    returnVal = "Selected element is longer than the main pipe";
                    ms_pipesLongerThanMain++;
                    if (bShowTip && !string.IsNullOrEmpty(returnVal))
                    {
                        MessageBox.Show(m_IWin32Window, returnVal, "Tip");
                    }
                    break;
                case PipeChamferResult.UserCannel:
                    if (bShowTip && !string.IsNullOrEmpty(returnVal))
                    {
                        MessageBox.Show(m_IWin32Window, returnVal, "Tip");
                    }
                    break;
                case PipeChamferResult.NonIntersect:
                    returnVal = "Selected ducts and non-intersecting";
                    ms_nonIntersectling++;
                    if (bShowTip && !string.IsNullOrEmpty(returnVal))
                    {
                        MessageBox.Show(m_IWin32Window, returnVal, "Tip");
                    }
                    break;
                case PipeChamferResult.CreateFaliure:
                    returnVal = "Pipe intersection failure";
                    ms_unSucceedCreateFit++;
                    if (bShowTip && !string.IsNullOrEmpty(returnVal))
                    {
                        MessageBox.Show(m_IWin32Window, returnVal, "Tip");
                    }
                    break;
                case PipeChamferResult.CreateBlowfaliure:
                    returnVal = "Failed to swell fitting is not automatically created";
                    ms_unSucceedCreateBlowFit++;
                    if (bShowTip && !string.IsNullOrEmpty(returnVal))
                    {
                        MessageBox.Show(m_IWin32Window, returnVal, "Tip");
                    }
                    break;
                case PipeChamferResult.DistShort:
                    returnVal = "Selected length shorter than the minimum spacing support pipe,can not be relocated";
                    ms_mepCurvesShort++;
                    if (bShowTip && !string.IsNullOrEmpty(returnVal))
                    {
                        MessageBox.Show(m_IWin32Window, returnVal, "Tip");
                    }
                    break;
                default:
                    if (bShowTip && !string.IsNullOrEmpty(returnVal))
                    {
                        MessageBox.Show(m_IWin32Window, returnVal, "Tip");
                    }
                    break;
            }
        }
        #endregion
        /// <summary>
        /// 去除选择信息集合中的选中元素
        /// </summary>
        /// <param name="elements"></param>
        /// <returns></returns>
        private List<Element> RemoveElemntFromElementInfos(List<Element> elements)
        {
            // For each element, removes the last entry in ElementInfos with the same Id and
            // returns the elements that were found. Only one entry per element is removed, so a
            // duplicated selection leaves another entry behind. This shrinking is what moves the
            // loop in Process forward.
            List<Element> matchedElements = new List<Element>();
            foreach (var element in elements)
            {
                for (int i = ElementInfos.Count - 1; i >= 0; i--)
                {
                    if (ElementInfos[i]._element.Id.Equals(element.Id))
                    {
                        ElementInfos.RemoveAt(i);
                        matchedElements.Add(element);
                        break;
                    }
                }
            }
            return matchedElements;
        }
    }
}
