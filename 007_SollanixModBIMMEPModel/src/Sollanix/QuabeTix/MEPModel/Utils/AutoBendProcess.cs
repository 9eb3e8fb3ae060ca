/*
 * Turns straight pipes, ducts and other MEP curves into offset runs: a run is cut at picked
 * points, one part is moved sideways or vertically by a configured height, and the gap is bridged
 * by a new sloped segment with fittings at both ends. StartAutoBend reads the height, angle and
 * direction from SpeedTurnOverConfigData and sends the request to one of three routines: a single
 * bend, a double bend on one or two curves, or a multi-curve lift. Each routine uses BreakMepCurve
 * to split a curve around a gap whose length is offset / tan(angle). It then moves one side and
 * calls ConnectWithBend, which copies the moved curve into the bridging piece and creates the two
 * fittings. Every geometric step works on the Line of the curve's LocationCurve, so the curves are
 * assumed to be straight. Failures are reported to the user with message boxes and end as a null
 * or false result.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.Utils;
using Sollanix.ModBIM.MEPModel.API.ConfigData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Sollanix.ModBIM.MEPModel.Utils
{
    /// <summary>
    /// Singleton holding the bend logic; only the static BreakMepCurve can be used without
    /// Instance().
    /// </summary>
    public class AutoBendProcess
    {
        /// <summary>
        /// Lazily created by Instance() on first use and shared by every later call.
        /// </summary>
        private static AutoBendProcess instance = null;

        /// <summary>
        /// Shortest length the bridging piece may keep after fittings are added, 3 mm in model
        /// units; ConnectWithBend aborts below it.
        /// </summary>
        private double minCurveLength;

        /// <summary>
        /// Parent window for the message boxes that ConnectWithBend shows.
        /// </summary>
        private IWin32Window ownerWindow;

        /// <summary>
        /// This and the next two points are only cleared by ResetRefterce in this class.
        /// </summary>
        private XYZ referencePoint1;

        private XYZ referencePoint2;

        private XYZ referencePoint3;

        static AutoBendProcess()
        {
        }

        /// <summary>
        /// Private so that instances come only from Instance().
        /// </summary>
        private AutoBendProcess()
        {
            minCurveLength = MathTool.mmToRevit(3.0);
            ownerWindow = new RevitOwnerWindowHandler();
        }

        /// <summary>
        /// Replaces sourMep with two copies, one from its start to the nearer break point and one
        /// from the other break point to its end. Neighbours are moved over to the copies, and the
        /// original is deleted once both copies exist. Any exception is swallowed, so callers must
        /// check both out values for null.
        /// </summary>
        public static void BreakMepCurve(Document document, MEPCurve sourMep, XYZ BreakPos1, XYZ BreakPos2, out MEPCurve outMep1, out MEPCurve outMep2)
        {
            outMep1 = null;
            outMep2 = null;
            try
            {
                Line line = (sourMep.Location as LocationCurve).Curve as Line;
                XYZ endPoint = line.GetEndPoint(0);
                XYZ endPoint2 = line.GetEndPoint(1);
                // Original end connectors and their connected neighbours are captured before
                // anything changes, because the source is deleted later.
                Connector startConnector = MEPCurveCommon.FindConnector_Nearest(sourMep, endPoint);
                Connector endConnector = MEPCurveCommon.FindConnector_Nearest(sourMep, endPoint2);
                Connector startNeighbour = MEPCurveCommon.FindRefConnector(startConnector, false);
                Connector endNeighbour = MEPCurveCommon.FindRefConnector(endConnector, false);
                // Coincident break points (closer than 0.001 model units) give two pieces that
                // meet at BreakPos1 with no gap; ConnectWithBend relies on this for a 90° bend,
                // where the run is zero.
                if (BreakPos2.DistanceTo(BreakPos1) < 0.001)
                {
                    outMep1 = MEPCurveCommon.CopyMEPCurveMoveToLoction(document, sourMep, endPoint, BreakPos1, UseCopyFun: true);
                    outMep2 = MEPCurveCommon.CopyMEPCurveMoveToLoction(document, sourMep, BreakPos1, endPoint2, UseCopyFun: true);
                }
                else if (BreakPos1.DistanceTo(endPoint) < BreakPos2.DistanceTo(endPoint))
                {
                    outMep1 = MEPCurveCommon.CopyMEPCurveMoveToLoction(document, sourMep, endPoint, BreakPos1, UseCopyFun: true);
                    outMep2 = MEPCurveCommon.CopyMEPCurveMoveToLoction(document, sourMep, BreakPos2, endPoint2, UseCopyFun: true);
                }
                else
                {
                    outMep1 = MEPCurveCommon.CopyMEPCurveMoveToLoction(document, sourMep, endPoint, BreakPos2, UseCopyFun: true);
                    outMep2 = MEPCurveCommon.CopyMEPCurveMoveToLoction(document, sourMep, BreakPos1, endPoint2, UseCopyFun: true);
                }
                // The new outer connectors are found at the old end connector origins, which the
                // copies share with the original ends.
                Connector newStartConnector = MEPCurveCommon.FindConnector_Nearest(outMep1, startConnector.Origin);
                Connector newEndConnector = MEPCurveCommon.FindConnector_Nearest(outMep2, endConnector.Origin);
                if (startNeighbour != null)
                {
                    // The neighbour is detached from the old connector first; a failed reconnect
                    // is ignored and leaves that neighbour unconnected.
                    startNeighbour.DisconnectFrom(startConnector);
                    try
                    {
                        startNeighbour.ConnectTo(newStartConnector);
                    }
                    catch
                    {
                    }
                }
                if (endNeighbour != null)
                {
                    endNeighbour.DisconnectFrom(endConnector);
                    try
                    {
                        endNeighbour.ConnectTo(newEndConnector);
                    }
                    catch
                    {
                    }
                }
                // The source is removed only when both copies were made, so a partial failure
                // keeps the original curve.
                if (outMep1 != null && outMep2 != null)
                {
                    if (!(sourMep is Duct))
                    {
                        document.Delete(sourMep.Id);
                    }
                    else
                    {
                        // Fittings on a duct are collected before the duct is deleted, because
                        // they can no longer be reached from it afterwards. After the model
                        // regenerates they are re-created on both new ducts.
                        List<FamilyInstance> ductFitting = MEPCurveCommon.GetDuctFitting(sourMep as Duct, bNeedSAndECon: false);
                        document.Delete(sourMep.Id);
                        document.Regenerate();
                        MEPCurveCommon.CopyFitToNewDuct(ductFitting, outMep1 as Duct);
                        MEPCurveCommon.CopyFitToNewDuct(ductFitting, outMep2 as Duct);
                    }
                }
                document.Regenerate();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Not synchronized; meant for calls made on Revit's single API thread.
        /// </summary>
        public static AutoBendProcess Instance()
        {
            if (instance == null)
            {
                instance = new AutoBendProcess();
            }
            return instance;
        }

        /// <summary>
        /// Cuts one gap of length run at BreakPos and moves the piece on pos2's side by offset
        /// millimetres, then bridges the gap with a bend. Returns the moved piece, or null on
        /// failure.
        /// </summary>
        public MEPCurve AutoBend_OneSide(Document document, EnumBendDirection enumDirection, int offset, double degree, MEPCurve pipe, XYZ BreakPos, XYZ pos2)
        {
            try
            {
                MEPCurve movedPiece = null;
                Line line = (pipe.Location as LocationCurve).Curve as Line;
                if (line != null)
                {
                    // The run along the pipe is offset / tan(degree) in mm. For example, offset
                    // 150 at 45° gives 150 mm, and at 30° about 259.8 mm. At 90° or more it stays
                    // 0, so the bridge is perpendicular.
                    double run = 0.0;
                    if (degree < 90.0)
                    {
                        run = offset / Math.Tan(degree * Math.PI / 180.0);
                        run = MathTool.mmToRevit(run);
                    }
                    // Both picks are projected onto the bound line, so they fall on the segment
                    // itself.
                    XYZ breakPoint = line.Project(BreakPos).XYZPoint;
                    XYZ gapStart = breakPoint;
                    XYZ otherPoint = line.Project(pos2).XYZPoint;
                    XYZ orientation = line.Direction.Normalize();
                    XYZ towardOther = (otherPoint - gapStart).Normalize();
                    bool moveEndPiece = false;
                    XYZ pos3;
                    // If pos2 lies back toward the line's start, the gap is [break − run, break]
                    // and the start-side piece moves. Otherwise the gap is [break, break + run]
                    // and the end-side piece moves. Either way, the part that moves is the one
                    // facing pos2.
                    if (!orientation.IsAlmostEqualTo(towardOther, MathTool.mmToRevit(0.1)))
                    {
                        moveEndPiece = false;
                        gapStart = breakPoint - run * orientation;
                        pos3 = breakPoint;
                    }
                    else
                    {
                        moveEndPiece = true;
                        gapStart = breakPoint;
                        pos3 = breakPoint + run * orientation;
                    }
                    // Each gap point must lie on the segment: its distances to both endpoints must
                    // add up to the line length within 0.0001. A gap that runs past an end of the
                    // pipe is reported as an error instead.
                    if (Math.Abs(gapStart.DistanceTo(line.GetEndPoint(0)) + gapStart.DistanceTo(line.GetEndPoint(1)) - line.Length) < 0.0001 && Math.Abs(pos3.DistanceTo(line.GetEndPoint(0)) + pos3.DistanceTo(line.GetEndPoint(1)) - line.Length) < 0.0001)
                    {
                        BreakMepCurve(document, pipe, gapStart, pos3, out var outMep, out var outMep2);
                        if (outMep != null && outMep2 != null)
                        {
                            // The offset vector depends on the requested direction and on which
                            // way the pipe points; see GetBendVector.
                            XYZ bendVector = GetBendVector(enumDirection, towardOther);
                            double offsetDistance = MathTool.mmToRevit(offset);
                            if (!moveEndPiece)
                            {
                                outMep.Location.Move(offsetDistance * bendVector);
                                movedPiece = outMep;
                            }
                            else
                            {
                                outMep2.Location.Move(offsetDistance * bendVector);
                                movedPiece = outMep2;
                            }
                            // The start-side piece is always passed as the moved curve here,
                            // whichever piece was actually moved.
                            if (ConnectWithBend(document, outMep, outMep2, degree, enumDirection))
                            {
                                return movedPiece;
                            }
                            return null;
                        }
                    }
                    else
                    {
                        MessageBox.Show("镜像线错误。AutoBend中Bug。");
                    }
                }
                return movedPiece;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString());
                return null;
            }
        }

        /// <summary>
        /// Double bend across two different curves. The first curve is bent toward the second pick.
        /// The second curve is then either bent back with its own one-sided bend or, when a route
        /// connects the two curves, cut and bridged directly.
        /// </summary>
        public bool AutoBend_TowSideTowEle(Document document, EnumBendDirection enumDirection, int offset, double degree, MEPCurve pipe, XYZ BreakPos, MEPCurve pipe2, XYZ pos2)
        {
            Line line = (pipe.Location as LocationCurve).Curve as Line;
            Line line2 = (pipe2.Location as LocationCurve).Curve as Line;
            // A route of at least two elements means the curves are already joined through the
            // network.
            List<Element> route = SearchRoute.CreateRoute(pipe, pipe2);
            bool hasRoute = route != null && route.Count >= 2;
            XYZ endPoint = line.GetEndPoint(0);
            XYZ endPoint2 = line.GetEndPoint(1);
            XYZ endPoint3 = line2.GetEndPoint(0);
            XYZ endPoint4 = line2.GetEndPoint(1);
            XYZ firstPick = line.Project(BreakPos).XYZPoint;
            XYZ secondPick = line2.Project(pos2).XYZPoint;
            if (enumDirection == EnumBendDirection.Left || enumDirection == EnumBendDirection.Right)
            {
                XYZ firstAxis = line.Direction.Normalize();
                XYZ secondAxis = line2.Direction.Normalize();
                // Left/right bends need parallel curves; every component of the cross product of
                // the two axes must be below 0.001.
                if (Math.Abs(firstAxis.X * secondAxis.Y - firstAxis.Y * secondAxis.X) >= 0.001 || Math.Abs(firstAxis.X * secondAxis.Z - firstAxis.Z * secondAxis.X) >= 0.001 || Math.Abs(firstAxis.Y * secondAxis.Z - firstAxis.Z * secondAxis.Y) >= 0.001)
                {
                    MessageBox.Show("不平行的管道无法执行左转/右转操作");
                    return false;
                }
            }
            // Projection onto a bound line keeps both picks on their segments, so this check
            // passes except in edge cases of precision.
            if (Math.Abs(firstPick.DistanceTo(endPoint) + firstPick.DistanceTo(endPoint2) - line.Length) < 0.001 && Math.Abs(secondPick.DistanceTo(endPoint3) + secondPick.DistanceTo(endPoint4) - line2.Length) < 0.001)
            {
                XYZ towardSecond = (secondPick - firstPick).Normalize();
                XYZ secondDirection = line2.Direction.Normalize();
                double run = 0.0;
                if (degree < 90.0)
                {
                    run = offset / Math.Tan(degree * Math.PI / 180.0);
                    run = MathTool.mmToRevit(run);
                }
                // The result of this comparison is discarded; it has no effect.
                secondDirection.IsAlmostEqualTo(towardSecond, MathTool.mmToRevit(0.1));
                XYZ pos3 = secondPick - towardSecond * run;
                MEPCurve outMep = null;
                MEPCurve outMep2 = null;
                if (hasRoute)
                {
                    // The second gap is kept on line2 by projecting pos3 onto it. The direction
                    // from secondPick to that projection is then recomputed, and pos3 is placed
                    // again at the full run, so the cut lies along the second curve and not along
                    // the line joining the two picks.
                    if (degree < 90.0)
                    {
                        pos3 = line2.Project(pos3).XYZPoint;
                        towardSecond = (pos3 - secondPick).Normalize();
                        pos3 = secondPick + towardSecond * run;
                    }
                    // Only for a routed pair: the second curve is cut now, and its two pieces are
                    // bridged after the first bend.
                    BreakMepCurve(document, pipe2, secondPick, pos3, out outMep, out outMep2);
                    if (outMep == null || outMep2 == null)
                    {
                        return false;
                    }
                }
                // The first curve is bent with the second pick as the side to move.
                if (AutoBend_OneSide(document, enumDirection, offset, degree, pipe, firstPick, secondPick) == null)
                {
                    return false;
                }
                if (hasRoute)
                {
                    return ConnectWithBend(document, outMep, outMep2, degree, enumDirection);
                }
                // Without a route, the second curve gets its own one-sided bend facing back toward
                // the first pick.
                return AutoBend_OneSide(document, enumDirection, offset, degree, pipe2, secondPick, firstPick) != null;
            }
            MessageBox.Show("镜像线错误。AutoBend中Bug。");
            return false;
        }

        /// <summary>
        /// Double bend on one curve: both picks must be on the same element, otherwise false is
        /// returned. The curve is first cut at the second pick. The part holding the first pick is
        /// then bent there, so the stretch between the picks is offset, and the second gap is
        /// bridged back to the rest.
        /// </summary>
        public bool AutoBend_TwoSideOneEle(Document document, EnumBendDirection enumDirection, int offset, double degree, MEPCurve pipe, XYZ BreakPos, MEPCurve pipe2, XYZ pos2)
        {
            try
            {
                if (pipe.Id == pipe2.Id)
                {
                    Line line = (pipe.Location as LocationCurve).Curve as Line;
                    XYZ breakPick = line.Project(BreakPos).XYZPoint;
                    XYZ secondPick = line.Project(pos2).XYZPoint;
                    XYZ towardSecond = (secondPick - breakPick).Normalize();
                    XYZ direction = line.Direction.Normalize();
                    double run = 0.0;
                    if (degree < 90.0)
                    {
                        run = offset / Math.Tan(degree * Math.PI / 180.0);
                        run = MathTool.mmToRevit(run);
                    }
                    // True when pos2 lies further along the line direction than BreakPos.
                    bool pos2IsForward = direction.IsAlmostEqualTo(towardSecond, MathTool.mmToRevit(0.1));
                    // The second gap runs from secondPick back toward the first pick by run.
                    // Example: picks at 1000 and 3000 mm with run 150 give a cut at [2850, 3000].
                    XYZ gapStart = secondPick - towardSecond * run;
                    BreakMepCurve(document, pipe, gapStart, secondPick, out var outMep, out var outMep2);
                    if (outMep != null && outMep2 != null)
                    {
                        // The piece holding the first pick is the one bent next. Continuing the
                        // example, the start-side piece [0, 2850] is bent at 1000, its part [1150,
                        // 2850] is lifted, and that part is then bridged to [3000, end].
                        MEPCurve pieceToBend = outMep2;
                        MEPCurve restPiece = outMep;
                        XYZ endPoint = (outMep.Location as LocationCurve).Curve.GetEndPoint(1);
                        if (pos2IsForward)
                        {
                            pieceToBend = outMep;
                            restPiece = outMep2;
                            XYZ endPoint2 = (outMep2.Location as LocationCurve).Curve.GetEndPoint(0);
                        }
                        MEPCurve bentPiece = AutoBend_OneSide(document, enumDirection, offset, degree, pieceToBend, BreakPos, pos2);
                        if (bentPiece != null)
                        {
                            // The lifted middle part is joined across the second gap to the piece
                            // that stays in place.
                            return ConnectWithBend(document, bentPiece, restPiece, degree, enumDirection);
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString());
                return false;
            }
        }

        /// <summary>
        /// Clears the three stored reference points.
        /// </summary>
        public void ResetRefterce()
        {
            referencePoint1 = null;
            referencePoint2 = null;
            referencePoint3 = null;
        }

        /// <summary>
        /// Entry point. bendType 0 is a single bend, 1 a double bend and 2 a multi-curve lift.
        /// Entries 0 and 1 of listEleInfos are read before the type is checked, so at least two
        /// entries are required, and both elements are cast directly to MEPCurve.
        /// </summary>
        public bool StartAutoBend(Document document, List<SelectElementInfo> listEleInfos, int bendType)
        {
            MEPCurve firstCurve = (MEPCurve)(object)listEleInfos[0]._element;
            XYZ iPos = listEleInfos[0]._point;
            MEPCurve secondCurve = null;
            XYZ ePos = listEleInfos[1]._point;
            if (firstCurve != null)
            {
                secondCurve = (MEPCurve)(object)listEleInfos[1]._element;
                SpeedTurnOverConfigData speedTurnOverConfigData = SpeedTurnOverConfigData.Instance();
                // These defaults (150 mm, 45°, Up) apply when bendType is not 0, 1 or 2; such a
                // request then goes to MuchSideTurnOver.
                int osInMinmeter = 150;
                double degree = 45.0;
                EnumBendDirection bendDirection = EnumBendDirection.Up;
                switch (bendType)
                {
                    case 0:
                        osInMinmeter = speedTurnOverConfigData.SingleStartTurnOverHeight;
                        // Angle index 0, 1 or 2 maps to 30°, 45° or 60°. Any other index keeps the
                        // custom degree from the configuration. The same mapping is repeated for
                        // the double and multi settings.
                        degree = speedTurnOverConfigData.SingleDegreeBySelf;
                        if (speedTurnOverConfigData.SingleTurnOverAngle == 0)
                        {
                            degree = 30.0;
                        }
                        if (speedTurnOverConfigData.SingleTurnOverAngle == 1)
                        {
                            degree = 45.0;
                        }
                        if (speedTurnOverConfigData.SingleTurnOverAngle == 2)
                        {
                            degree = 60.0;
                        }
                        // The configured integer is cast directly onto EnumBendDirection, so its
                        // values must match the enum order.
                        bendDirection = (EnumBendDirection)speedTurnOverConfigData.SingleTurnDirect;
                        break;
                    case 1:
                        osInMinmeter = speedTurnOverConfigData.DoubleStartTurnOverHeight;
                        degree = speedTurnOverConfigData.DoubleDegreeBySelf;
                        if (speedTurnOverConfigData.DoubleTurnOverAngle == 0)
                        {
                            degree = 30.0;
                        }
                        if (speedTurnOverConfigData.DoubleTurnOverAngle == 1)
                        {
                            degree = 45.0;
                        }
                        if (speedTurnOverConfigData.DoubleTurnOverAngle == 2)
                        {
                            degree = 60.0;
                        }
                        bendDirection = (EnumBendDirection)speedTurnOverConfigData.DoubleTurnDirect;
                        break;
                    case 2:
                        osInMinmeter = speedTurnOverConfigData.MuchStartTurnOverHeight;
                        degree = speedTurnOverConfigData.MuchDegreeBySelf;
                        if (speedTurnOverConfigData.MuchTurnOverAngle == 0)
                        {
                            degree = 30.0;
                        }
                        if (speedTurnOverConfigData.MuchTurnOverAngle == 1)
                        {
                            degree = 45.0;
                        }
                        if (speedTurnOverConfigData.MuchTurnOverAngle == 2)
                        {
                            degree = 60.0;
                        }
                        // The multi case reads no direction; MuchSideTurnOver derives it from the
                        // sign of the offset.
                        break;
                }
                if (bendType == 0)
                {
                    return AutoBend_OneSide(document, bendDirection, osInMinmeter, degree, firstCurve, iPos, ePos) != null;
                }
                if (bendType == 1)
                {
                    // Different elements take the two-element path and the same element takes the
                    // one-element path.
                    if (firstCurve.Id != secondCurve.Id)
                    {
                        return firstCurve.Id != secondCurve.Id && AutoBend_TowSideTowEle(document, bendDirection, osInMinmeter, degree, firstCurve, iPos, secondCurve, ePos);
                    }
                    return AutoBend_TwoSideOneEle(document, bendDirection, osInMinmeter, degree, firstCurve, iPos, secondCurve, ePos);
                }
                return MuchSideTurnOver(document, osInMinmeter, degree, listEleInfos);
            }
            return false;
        }

        /// <summary>
        /// Lifts several selected curves together with the network linking them. Each selection is
        /// cut at its pick. Its route-side piece, every route element and every route fitting are
        /// moved vertically by offset, and each gap is bridged with a bend.
        /// </summary>
        private bool MuchSideTurnOver(Document document, int offset, double degree, List<SelectElementInfo> elementInfos)
        {
            if (elementInfos.Count >= 1)
            {
                // Up when offset is above 1 mm, otherwise Down; the vertical move below uses the
                // signed offset.
                EnumBendDirection bendDirection = ((offset > 1) ? EnumBendDirection.Up : EnumBendDirection.Down);
                // Rejects the selection if any element was picked more than once.
                if (elementInfos.GroupBy((SelectElementInfo info) => info._element.Id).Where((IGrouping<ElementId, SelectElementInfo> group) => group.Count() > 1).ToList().Count <= 0)
                {
                    List<Element> elementsToMove = new List<Element>();
                    List<FamilyInstance> routeFittings = new List<FamilyInstance>();
                    List<Tuple<int, bool>> reachedSelections = new List<Tuple<int, bool>>();
                    int i = 0;
                    // Every ordered pair of selections must be linked by a route of at least two
                    // elements, otherwise the command stops. Selection j is recorded once,
                    // together with the flag from its first successful route, and route elements
                    // and fittings are gathered without duplicate Ids.
                    while (i < elementInfos.Count)
                    {
                        Element element = elementInfos[i]._element;
                        for (int j = 0; j < elementInfos.Count; j++)
                        {
                            if (i != j)
                            {
                                Element otherElement = elementInfos[j]._element;
                                List<FamilyInstance> outFitList = new List<FamilyInstance>();
                                List<Element> route = SearchRoute.CreateRoute(otherElement, element, out outFitList, out var cIsElement);
                                if (route != null && route.Count >= 2)
                                {
                                    if (reachedSelections.FindIndex((Tuple<int, bool> tuple) => tuple.Item1 == j) == -1)
                                    {
                                        reachedSelections.Add(new Tuple<int, bool>(j, cIsElement));
                                    }
                                    foreach (FamilyInstance familyInstance in outFitList)
                                    {
                                        if (routeFittings.FindIndex((FamilyInstance existingFitting) => existingFitting.Id.Equals(familyInstance.Id)) == -1)
                                        {
                                            routeFittings.Add(familyInstance);
                                        }
                                    }
                                    foreach (Element routeElement in route)
                                    {
                                        if (elementsToMove.FindIndex((Element existingElement) => existingElement.Id.Equals(routeElement.Id)) == -1)
                                        {
                                            elementsToMove.Add(routeElement);
                                        }
                                    }
                                    // Goes on to the next j; it does not leave the outer loop.
                                    continue;
                                }
                                MessageBox.Show("没有获取到正确的路由，该命令无法执行~", "消息");
                                return false;
                            }
                        }
                        i++;
                    }
                    // With a single selection no pair exists, so nothing is recorded and this
                    // check fails.
                    if (reachedSelections.Count == elementInfos.Count)
                    {
                        List<MuliBendData> bends = new List<MuliBendData>();
                        try
                        {
                            for (int index = 0; index < elementInfos.Count; index++)
                            {
                                SelectElementInfo selectElementInfo = elementInfos[index];
                                Element curveElement = selectElementInfo._element;
                                Line line = (curveElement.Location as LocationCurve).Curve as Line;
                                XYZ pickPoint = line.Project(selectElementInfo._point).XYZPoint;
                                XYZ routeEnd = line.GetEndPoint(0);
                                // The route flag picks which end of the curve faces the route:
                                // true means the end point and false the start point. The gap is
                                // cut from the pick toward that end.
                                bool routeAtEnd = reachedSelections.Find((Tuple<int, bool> tuple) => tuple.Item1 == index).Item2;
                                if (routeAtEnd)
                                {
                                    routeEnd = line.GetEndPoint(1);
                                }
                                XYZ toRouteEnd = routeEnd - pickPoint;
                                XYZ towardRouteEnd = toRouteEnd.Normalize();
                                XYZ orientation = line.Direction.Normalize();
                                double run = 0.0;
                                if (degree < 90.0)
                                {
                                    run = offset / Math.Tan(degree * Math.PI / 180.0);
                                    run = MathTool.mmToRevit(run);
                                }
                                orientation.IsAlmostEqualTo(towardRouteEnd, MathTool.mmToRevit(0.1));
                                XYZ gapEnd = pickPoint + towardRouteEnd * run;
                                // The gap must stay at least 0.01 model units short of the
                                // route-facing end, otherwise the bend would run past the curve.
                                if (gapEnd.DistanceTo(pickPoint) > toRouteEnd.GetLength() - 0.01)
                                {
                                    MessageBox.Show("请检查你要转弯的长度是不是超过了原MPE!", "消息");
                                    return false;
                                }
                                BreakMepCurve(document, curveElement as MEPCurve, pickPoint, gapEnd, out var outMep, out var outMep2);
                                if (outMep == null || outMep2 == null)
                                {
                                    MessageBox.Show("请检查你要转弯的长度是不是超过了原MPE!", "消息");
                                    return false;
                                }
                                MuliBendData bendData = null;
                                // BreakMepCurve orders its pieces from the curve's start, so with
                                // a start-side route the first piece is the one to move, and with
                                // an end-side route the second piece.
                                if (!routeAtEnd)
                                {
                                    elementsToMove.Add(outMep);
                                    bendData = new MuliBendData(outMep, outMep2, pickPoint, gapEnd, bendDirection);
                                }
                                else
                                {
                                    elementsToMove.Add(outMep2);
                                    bendData = new MuliBendData(outMep2, outMep, pickPoint, gapEnd, bendDirection);
                                }
                                bends.Add(bendData);
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message, "消息");
                            return false;
                        }
                        List<ElementId> idsToMove = new List<ElementId>();
                        // Walks backwards so that RemoveAt does not shift indices still to be
                        // visited. Curves deleted by BreakMepCurve are no longer valid objects and
                        // are left out of the move.
                        for (int index = elementsToMove.Count - 1; index >= 0; index--)
                        {
                            if (elementsToMove[index] != null && elementsToMove[index].IsValidObject)
                            {
                                idsToMove.Add(elementsToMove[index].Id);
                            }
                            else
                            {
                                elementsToMove.RemoveAt(index);
                            }
                        }
                        for (int index = routeFittings.Count - 1; index >= 0; index--)
                        {
                            if (routeFittings[index] != null && routeFittings[index].IsValidObject)
                            {
                                idsToMove.Add(routeFittings[index].Id);
                            }
                            else
                            {
                                routeFittings.RemoveAt(index);
                            }
                        }
                        if (idsToMove.Count >= 1 && bends.Count >= 1)
                        {
                            // Everything is moved along Z by the signed offset in one call, so the
                            // route keeps its connections while the fixed pieces stay behind.
                            double liftDistance = MathTool.mmToRevit(offset);
                            XYZ upward = new XYZ(0.0, 0.0, 1.0);
                            XYZ moveVector = upward * liftDistance;
                            try
                            {
                                ElementTransformUtils.MoveElements(document, idsToMove, moveVector);
                            }
                            catch (Exception ex2)
                            {
                                MessageBox.Show(ex2.Message, "消息");
                                return false;
                            }
                            // Stops at the first bend that fails to connect; exceptions from a
                            // single bend are ignored.
                            foreach (MuliBendData bend in bends)
                            {
                                if (bend._needMoveMep == null || bend._unMoveMep == null || !bend._needMoveMep.IsValidObject || !bend._unMoveMep.IsValidObject)
                                {
                                    MessageBox.Show("程序出现错误，无法执行该命令~", "消息");
                                    return false;
                                }
                                try
                                {
                                    if (!ConnectWithBend(document, bend._needMoveMep, bend._unMoveMep, degree, bend._eBendDirection))
                                    {
                                        return false;
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                            return true;
                        }
                        MessageBox.Show("程序出现错误，无法执行该命令~", "消息");
                        return false;
                    }
                    MessageBox.Show("请检查一下你是否有相互连接的管道同时选中处理", "消息");
                    return false;
                }
                MessageBox.Show("请检查一下你是否有相互平行的管道没有分开处理", "消息");
                return false;
            }
            return false;
        }

        /// <summary>
        /// For non-round profiles, turns the curve about a vertical axis through the target
        /// connector. The angle is that between the target's Y basis and the source's Z basis,
        /// projected onto the XY plane, and the turn happens only when that angle exceeds 0.001
        /// rad. Errors are swallowed.
        /// </summary>
        private void RotateToConnector(MEPCurve curve, Connector sourceConnector, Connector targetConnector, EnumBendDirection bendDirection)
        {
            try
            {
                if (sourceConnector.Shape != ConnectorProfileType.Round)
                {
                    Transform coordinateSystem = sourceConnector.CoordinateSystem;
                    Transform coordinateSystem2 = targetConnector.CoordinateSystem;
                    double angle = coordinateSystem2.BasisY.AngleOnPlaneTo(coordinateSystem.BasisZ, XYZ.BasisZ);
                    if (Math.Abs(angle) > 0.001)
                    {
                        Line line = (curve.Location as LocationCurve).Curve as Line;
                        XYZ pipeDirectPoint = targetConnector.Origin;
                        XYZ xAxis = line.Direction.Normalize();
                        curve.Location.Rotate(Line.CreateBound(pipeDirectPoint, pipeDirectPoint + new XYZ(0.0, 0.0, 1.0)), angle);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Bridges the gap between two collinear, offset curves. A copy of movedCurve is laid
        /// between their nearest connectors, and fittings are created from it to movedCurve and
        /// then to fixedCurve. False is returned, with a message, if either fitting fails or if the
        /// bridge gets trimmed below minCurveLength or reversed.
        /// </summary>
        private bool ConnectWithBend(Document document, MEPCurve movedCurve, MEPCurve fixedCurve, double degree, EnumBendDirection bendDirection)
        {
            try
            {
                Line line = (fixedCurve.Location as LocationCurve).Curve as Line;
                Line line2 = (movedCurve.Location as LocationCurve).Curve as Line;
                XYZ endPoint = line2.GetEndPoint(0);
                XYZ endPoint2 = line2.GetEndPoint(1);
                XYZ endPoint3 = line.GetEndPoint(0);
                XYZ endPoint4 = line.GetEndPoint(1);
                // The results of these four lookups are not used.
                FindCurveConnector(movedCurve, endPoint);
                FindCurveConnector(movedCurve, endPoint2);
                FindCurveConnector(fixedCurve, endPoint3);
                FindCurveConnector(fixedCurve, endPoint2);
                double startToStart = endPoint.DistanceTo(endPoint3);
                double startToEnd = endPoint.DistanceTo(endPoint4);
                double endToStart = endPoint2.DistanceTo(endPoint3);
                double endToEnd = endPoint2.DistanceTo(endPoint4);
                // The closest endpoint pair marks the gap. Candidates are tested start–start,
                // start–end, end–start, end–end, and on near ties (within 0.01) the earliest one
                // wins.
                double nearest = Math.Min(Math.Min(startToStart, startToEnd), Math.Min(endToStart, endToEnd));
                Connector movedConnector = null;
                Connector fixedConnector = null;
                if (Math.Abs(nearest - startToStart) < 0.01)
                {
                    movedConnector = FindCurveConnector(movedCurve, endPoint);
                    fixedConnector = FindCurveConnector(fixedCurve, endPoint3);
                }
                else if (Math.Abs(nearest - startToEnd) < 0.01)
                {
                    movedConnector = FindCurveConnector(movedCurve, endPoint);
                    fixedConnector = FindCurveConnector(fixedCurve, endPoint4);
                }
                else if (Math.Abs(nearest - endToStart) < 0.01)
                {
                    movedConnector = FindCurveConnector(movedCurve, endPoint2);
                    fixedConnector = FindCurveConnector(fixedCurve, endPoint3);
                }
                else if (Math.Abs(nearest - endToEnd) < 0.01)
                {
                    movedConnector = FindCurveConnector(movedCurve, endPoint2);
                    fixedConnector = FindCurveConnector(fixedCurve, endPoint4);
                }
                XYZ origin = movedConnector.Origin;
                XYZ origin2 = fixedConnector.Origin;
                XYZ orientation = line.Direction.Normalize();
                // fixedCurve's line is extended by 1000 units each way so that projections are not
                // clamped to its ends.
                Line src = Line.CreateBound(endPoint3 - orientation * 1000.0, endPoint4 + orientation * 1000.0);
                XYZ direction = (src.Project(origin2).XYZPoint - src.Project(origin).XYZPoint).Normalize();
                // The bridge endpoints are swapped if needed so that origin → origin2 runs along
                // fixedCurve's direction. The bridge is therefore always created with the same
                // orientation as the fixed run.
                if (!direction.IsAlmostEqualTo(orientation, 0.001))
                {
                    origin = fixedConnector.Origin;
                    origin2 = movedConnector.Origin;
                }
                // The bridge is a copy of movedCurve, so it keeps the same type and size.
                MEPCurve piece = MEPCurveCommon.CopyMEPCurveMoveToLoction(document, movedCurve, origin, origin2, UseCopyFun: true);
                document.Regenerate();
                Connector pieceStartConnector = FindCurveConnector(piece, origin);
                Connector pieceEndConnector = FindCurveConnector(piece, origin2);
                // For a 90° bend on anything but a pipe, the bridge end at the lower of the two
                // points is turned to match the profile of the connector there.
                if (degree == 90.0 && !(movedCurve is Pipe))
                {
                    Connector baseConnector = movedConnector;
                    Connector newConnector = pieceStartConnector;
                    if (origin.Z > origin2.Z)
                    {
                        baseConnector = fixedConnector;
                        newConnector = pieceEndConnector;
                    }
                    RotateToConnector(piece, baseConnector, newConnector, bendDirection);
                }
                // Direction is recorded before fittings are added, so a bridge that a fitting has
                // reversed can be detected.
                XYZ pieceDirection = ((piece.Location as LocationCurve).Curve as Line).Direction.Normalize();
                List<MEPCurve> fittingCurves = new List<MEPCurve> { piece, movedCurve };
                if (AutoConnectProcess.CreateNewFitting_Directly(document, fittingCurves) != null)
                {
                    document.Regenerate();
                    Line line3 = (piece.Location as LocationCurve).Curve as Line;
                    direction = line3.Direction.Normalize();
                    // Creating the first fitting trims the bridge. Continuing is only allowed if
                    // at least 3 mm is left and its direction is unchanged within 0.01.
                    if (line3.Length >= minCurveLength && direction.IsAlmostEqualTo(pieceDirection, 0.01))
                    {
                        // Swaps movedCurve out for fixedCurve so that the second fitting joins the
                        // bridge's other end.
                        fittingCurves.RemoveAt(1);
                        fittingCurves.Add(fixedCurve);
                        if (AutoConnectProcess.CreateNewFitting_Directly(document, fittingCurves) != null)
                        {
                            Line line4 = (piece.Location as LocationCurve).Curve as Line;
                            direction = line4.Direction.Normalize();
                            if (line4.Length >= minCurveLength && direction.IsAlmostEqualTo(pieceDirection, 0.01))
                            {
                                return true;
                            }
                            MessageBox.Show(ownerWindow, "管线不能被降成0，弯头增加动作已终止！", "消息");
                            return false;
                        }
                        MessageBox.Show(ownerWindow, "发生程序错误，无法增加弯头！", "消息");
                        return false;
                    }
                    MessageBox.Show(ownerWindow, "管线不能被降成0，弯头增加动作已终止！", "消息");
                    return false;
                }
                MessageBox.Show(ownerWindow, "发生程序错误，无法增加弯头！", "消息");
                return false;
            }
            catch (Exception)
            {
                MessageBox.Show(ownerWindow, "发生程序错误，无法增加弯头！", "消息");
                return false;
            }
        }

        /// <summary>
        /// Pipes use a tolerance-based lookup with a default of 1.0 model unit, and other curves
        /// take the connector nearest to the point.
        /// </summary>
        private Connector FindCurveConnector(Element element, XYZ point, double tolerance = 1.0)
        {
            if (element is Pipe)
            {
                return MEPCurveCommon.FindConnector(element, point, tolerance);
            }
            return MEPCurveCommon.FindConnector_Nearest(element, point);
        }

        /// <summary>
        /// Maps a bend direction to a unit offset vector, based on how the curve runs.
        /// </summary>
        private XYZ GetBendVector(EnumBendDirection bendDirection, XYZ direction)
        {
            XYZ fallback = new XYZ(1.0, 0.0, 0.0);
            double tolerance = MathTool.mmToRevit(0.001);
            // This branch covers any curve that is horizontal or has some X or Y component; the
            // tolerance is 0.001 mm in model units. There, Up and Down are ±Z, and Left and Right
            // are ± the vertical vector that MEPCurveCommon.GetVertical returns.
            if (Math.Abs(direction.Z) <= tolerance || Math.Abs(direction.X) >= tolerance || Math.Abs(direction.Y) >= tolerance)
            {
                return bendDirection switch
                {
                    EnumBendDirection.Up => new XYZ(0.0, 0.0, 1.0), 
                    EnumBendDirection.Down => new XYZ(0.0, 0.0, -1.0), 
                    EnumBendDirection.Left => MEPCurveCommon.GetVertical(direction), 
                    EnumBendDirection.Right => -1.0 * MEPCurveCommon.GetVertical(direction), 
                    _ => fallback, 
                };
            }
            // Reached only for a purely vertical curve, e.g. direction (0, 0, 1). Up and Down then
            // become ±Y and Left and Right become ∓X; unknown values fall back to +X.
            return bendDirection switch
            {
                EnumBendDirection.Up => new XYZ(0.0, 1.0, 0.0), 
                EnumBendDirection.Down => new XYZ(0.0, -1.0, 0.0), 
                EnumBendDirection.Left => new XYZ(-1.0, 0.0, 0.0), 
                EnumBendDirection.Right => new XYZ(1.0, 0.0, 0.0), 
                _ => fallback, 
            };
        }
    }
}
