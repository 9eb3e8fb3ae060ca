/*
 * Connects selected Revit MEP curves (pipes, ducts and similar) with fittings in two phases.
 * First, ConnectPipes clears the per-run state, reorders the input and connects consecutive curves
 * in pairs through ConnectPipePair. Each pair is classed as collinear, parallel, intersecting or
 * skew, and its curves are extended, split or bridged with copied link segments, while meeting
 * points go to _processInterPts and short gap segments to _interLines. Then CreateFittings groups
 * the gap segments and, for each group and each remaining point, collects the open connectors of
 * the tracked curves and builds an elbow, union, transition, tee or cross. For pipes it swaps
 * pipe-type routing preference rules for that call and puts the saved rules back afterwards. The
 * static entry points CreateFitting_IntersectOnOnePt and CreateNewFitting_Directly use the same
 * fitting builders but none of the per-run instance state.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElementId = Autodesk.Revit.DB.ElementId;

namespace Sollanix.ModBIM.CivilModel.Utils
{
    /// <summary>
    /// An instance carries the state of one ConnectPipes run: the tracked curves, meeting points,
    /// gap segments and split-pipe map are filled while pairs are joined and read when fittings are
    /// built. A new call to ConnectPipes clears that state, so its contents only describe the most
    /// recent run.
    /// </summary>
    public  class AutoConnectProcess
    {
        /// <summary>
        /// Every fitting that CreateFittingOnInterLines or CreateFittingOnPoint produced during the
        /// latest ConnectPipes call. Fittings made through the static entry points are not added
        /// here.
        /// </summary>
        public List<FamilyInstance> _allCreateFittings = new List<FamilyInstance>();
        /// <summary>
        /// Millimetres. It is passed as fittingDist to CreateFitting, and MoveTransitionsAway and
        /// AdjustCrossConnectorSize convert it with mmToRevit. A value of zero or below turns off
        /// the step that pushes transitions away from new fittings.
        /// </summary>
        public double _dFittingDist = 100;
        /// <summary>
        /// Reset to true at the start of ConnectPipes. CreateFitting sets it to false when a group
        /// of two or more connectors produced no fitting, so it can flag a partial failure even
        /// when ConnectPipes returned true.
        /// </summary>
        public bool _IsSucceed = true;
        /// <summary>
        /// Angle in degrees for links between parallel or skew curves. 90 gives a perpendicular
        /// link. Any other value places the link end at offset / tan(angle) along the other curve,
        /// so 45 gives an along-run distance equal to the offset.
        /// </summary>
        public int _nConnectAngle = 90;
        private bool _bPrompt = true;
        /// <summary>
        /// Keyed by the UniqueId of a curve that BreakPipeAtPoint split and deleted. The value
        /// holds the two replacement pieces, start side first, which lets ConnectThreePipes and
        /// ConnectFourPipes continue with a piece once the original element is no longer valid.
        /// </summary>
        private Dictionary<string, Tuple<Element, Element>> _deletePipes = new Dictionary<string, Tuple<Element, Element>>();
        /// <summary>
        /// Internal-unit tolerance used for point coincidence, point-on-segment tests,
        /// deduplicating meeting points and grouping gap segments. The constructor replaces the 1
        /// mm default.
        /// </summary>
        private double _tolerance = MathTool.mmToRevit(1);
        /// <summary>
        /// Curves touched during the run, unique by ElementId. Only these are searched for open
        /// connectors when fittings are created, so any new piece must be registered here to
        /// receive a fitting.
        /// </summary>
        private List<Element> _processPipes = new List<Element>();
        /// <summary>
        /// Meeting points where a fitting should be made. They are deduplicated within _tolerance,
        /// and the first recorded point wins.
        /// </summary>
        private List<XYZ> _processInterPts = new List<XYZ>();
        /// <summary>
        /// Short segments between two curve ends that cannot be brought to one point, for example
        /// sideways-overlapping parallel runs or an end lying inside the other curve's width.
        /// Segments that touch are grouped, and each group gets one fitting.
        /// </summary>
        private List<Line> _interLines = new List<Line>();

        /// <summary>
        /// The split-pipe map described at _deletePipes, exposed so a caller can follow an original
        /// curve to its replacement pieces after a run.
        /// </summary>
        public Dictionary<string, Tuple<Element, Element>> DeletePipes
        {
            get
            {
                return this._deletePipes;
            }
            set
            {
                this._deletePipes = value;
            }
        }

        /// <summary>
        /// The curves tracked by the latest run. After ConnectPipes this includes link segments and
        /// split pieces, and deleted originals have been removed.
        /// </summary>
        public List<Element> ProcessPipes
        {
            get
            {
                return this._processPipes;
            }
            set
            {
                this._processPipes = value;
            }
        }

        /// <summary>
        /// The meeting points recorded by the latest run. CreateFittings removes any that lie on a
        /// gap segment before it builds fittings.
        /// </summary>
        public List<XYZ> ProcessInterPts
        {
            get
            {
                return this._processInterPts;
            }
            set
            {
                this._processInterPts = value;
            }
        }

        /// <summary>
        /// dmmTol is in millimetres and is converted once with mmToRevit, so every later tolerance
        /// test compares internal lengths. bPrompt is only stored.
        /// </summary>
        public AutoConnectProcess(bool bPrompt, double dmmTol = 1)
        {
            this._bPrompt = bPrompt;
            this._tolerance = MathTool.mmToRevit(dmmTol);
        }

        /// <summary>
        /// Makes a single fitting where 2 to 4 curves meet at onPt. It returns null when the count
        /// is outside that range, when IsPipesIntersectOnOnePt fails, or when the common point
        /// found is more than 0.001 from onPt. The number of open connectors found at onPt picks
        /// elbow/union, tee or cross. No routing rules are swapped, and the fitting distance is 0.
        /// </summary>
        public static FamilyInstance CreateFitting_IntersectOnOnePt(List<MEPCurve> pipes, XYZ onPt)
        {
            if (pipes.Count < 2 || pipes.Count > 4)
            {
                return null;
            }
            XYZ interPt = null;
            if (!MEPCurveCommon.IsPipesIntersectOnOnePt(pipes, out interPt, true, 1) || interPt.DistanceTo(onPt) > 0.001)
            {
                return null;
            }
            List<Tuple<MEPCurve, Connector>> list = new List<Tuple<MEPCurve, Connector>>();
            using (List<MEPCurve>.Enumerator enumerator = pipes.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    MEPCurve current = enumerator.Current;
                    // Curves deleted earlier in the same transaction are skipped, so an element
                    // the caller passed in after it was merged or split contributes nothing.
                    if (current.IsValidObject)
                    {
                        Connector connector = MEPCurveCommon.FindConnector(current, onPt, 1);
                        // Connected connectors are ignored. For example, if three curves meet but
                        // one is already joined at onPt, only two entries remain and a two-way
                        // fitting is made instead of a tee.
                        if (connector != null && !connector.IsConnected)
                        {
                            Tuple<MEPCurve, Connector> item = new Tuple<MEPCurve, Connector>(current, connector);
                            list.Add(item);
                        }
                    }
                }
            }
            // With fewer than two usable connectors no branch runs and null is returned.
            FamilyInstance result = null;
            if (list.Count == 2)
            {
                result = AutoConnectProcess.CreateTwoWayFitting(list[0].Item1.Document, list[0].Item1, list[0].Item2, list[1].Item1, list[1].Item2, 0);
            }
            else if (list.Count == 3)
            {
                result = AutoConnectProcess.CreateTeeFitting(list[0].Item1.Document, list[0].Item1, list[0].Item2, list[1].Item1, list[1].Item2, list[2].Item1, list[2].Item2, 0);
            }
            else if (list.Count == 4)
            {
                // CreateCrossFitting treats indices 0/2 as the run and 1/3 as the branch, so the
                // connectors must first be ordered so that opposite curves sit two apart.
                AutoConnectProcess.SortCrossConnectors(ref list, onPt);
                result = AutoConnectProcess.CreateCrossFitting(list[0].Item1.Document, list[0].Item1, list[0].Item2, list[1].Item1, list[1].Item2, list[2].Item1, list[2].Item2, list[3].Item1, list[3].Item2, 0);
            }
            return result;
        }

        /// <summary>
        /// Builds a fitting for 2 to 4 curves without checking that they intersect. All-Tap duct
        /// sets first try a takeoff. Otherwise the junction point is the end of the first curve
        /// nearer the second curve, and each curve contributes its open connector nearest that
        /// point. nFittingDistmm is in millimetres.
        /// </summary>
        public static FamilyInstance CreateNewFitting_Directly(Document document, List<MEPCurve> pipes, double nFittingDistmm = 0)
        {
            if (pipes.Count < 2 || pipes.Count > 4)
            {
                return null;
            }
            // Only the first two curves are checked for straight geometry. If either is not a
            // Line, no fitting is attempted.
            Line line = MEPCurveCommon.GetCurve(pipes[0]) as Line;
            Line line2 = MEPCurveCommon.GetCurve(pipes[1]) as Line;
            if (line == null || line2 == null)
            {
                return null;
            }
            // If the takeoff cannot be made, control falls through to the ordinary elbow/tee/cross
            // path below with the same curves.
            if (pipes.Count == 2 && AutoConnectProcess.IsAllTapDucts(pipes))
            {
                FamilyInstance familyInstance = AutoConnectProcess.CreateTakeoffFitting(document, pipes[0] as Duct, pipes[1] as Duct);
                if (familyInstance != null)
                {
                    return familyInstance;
                }
            }
            else if (pipes.Count == 3 && AutoConnectProcess.IsAllTapDucts(pipes))
            {
                FamilyInstance familyInstance2 = AutoConnectProcess.CreateTakeoffForThreeDucts(document, pipes[0] as Duct, pipes[1] as Duct, pipes[2] as Duct);
                if (familyInstance2 != null)
                {
                    return familyInstance2;
                }
            }
            XYZ endPoint = line.GetEndPoint(0);
            XYZ endPoint2 = line.GetEndPoint(1);
            XYZ endPoint3 = line2.GetEndPoint(0);
            XYZ endPoint4 = line2.GetEndPoint(1);

            // Sum of distances from each end of the first curve to both ends of the second. For
            // example, with the first from (0,0,0) to (10,0,0) and the second from (12,1,0) to
            // (12,10,0), the sums are about 27.66 and 12.44, so (10,0,0) becomes onPt.
            double num = endPoint.DistanceTo(endPoint3) + endPoint.DistanceTo(endPoint4);
            double num2 = endPoint2.DistanceTo(endPoint3) + endPoint2.DistanceTo(endPoint4);
            XYZ onPt = (num < num2) ? endPoint : endPoint2;
            List<Tuple<MEPCurve, Connector>> list = new List<Tuple<MEPCurve, Connector>>();
            List<MEPCurve> list2 = new List<MEPCurve>();
            foreach (MEPCurve mepCurve in pipes)
            {
                if (mepCurve.IsValidObject)
                {
                    list2.Add(mepCurve);
                    // The nearest connector is used rather than one at an exact point, so slightly
                    // short curves still take part. If none is free the curve is left out, which
                    // changes the fitting kind chosen below.
                    Connector connector = MEPCurveCommon.FindConnector_Nearest(mepCurve, onPt);
                    if (connector != null && !connector.IsConnected)
                    {
                        Tuple<MEPCurve, Connector> item = new Tuple<MEPCurve, Connector>(mepCurve, connector);
                        list.Add(item);
                    }
                }
            }
            // Records each pipe type whose routing rules were replaced, the rule group, and the
            // rules removed, so they can be written back after the fitting is made.
            List<Tuple<PipeType, RoutingPreferenceRuleGroupType, List<RoutingPreferenceRule>>> list3 = new List<Tuple<PipeType, RoutingPreferenceRuleGroupType, List<RoutingPreferenceRule>>>();
            FamilyInstance result = null;
            try
            {
                if (list.Count == 2 || list.Count == 3)
                {
                    // Only the first valid curve is tested. Routing rules are pipe-type rules, so
                    // duct sets skip this step.
                    if (list2[0] is Pipe)
                    {
                        RoutingPreferenceRuleGroupType routingGroupType = MepFittingUtility.GetRoutingGroupType(pipes);
                        AutoConnectProcess.OverrideRoutingPreference(document, list2, routingGroupType, ref list3);
                        // The Transitions group is also overridden, so any size change the fitting
                        // needs resolves to a transition suited to the largest pipe chosen by
                        // OverrideRoutingPreference.
                        if (routingGroupType != RoutingPreferenceRuleGroupType.Transitions)
                        {
                            AutoConnectProcess.OverrideRoutingPreference(document, pipes, RoutingPreferenceRuleGroupType.Transitions, ref list3);
                        }
                    }
                    if (list.Count == 2)
                    {
                        result = AutoConnectProcess.CreateTwoWayFitting(list[0].Item1.Document, list[0].Item1, list[0].Item2, list[1].Item1, list[1].Item2, nFittingDistmm);
                    }
                    else if (list.Count == 3)
                    {
                        result = AutoConnectProcess.CreateTeeFitting(list[0].Item1.Document, list[0].Item1, list[0].Item2, list[1].Item1, list[1].Item2, list[2].Item1, list[2].Item2, nFittingDistmm);
                    }
                }
                else if (list.Count == 4)
                {
                    AutoConnectProcess.SortCrossConnectors(ref list, onPt);
                    if (list2[0] is Pipe)
                    {
                        RoutingPreferenceRuleGroupType routingGroupType2 = MepFittingUtility.GetRoutingGroupType(pipes);
                        AutoConnectProcess.OverrideRoutingPreference(document, list2, routingGroupType2, ref list3);
                        if (routingGroupType2 != RoutingPreferenceRuleGroupType.Transitions)
                        {
                            // For a cross, transitions are overridden separately for each opposite
                            // pair (0,2) and (1,3), so each pair is matched to its own largest
                            // pipe.
                            List<MEPCurve> list4 = new List<MEPCurve>
                            {
                                list[0].Item1,
                                list[2].Item1
                            };
                            AutoConnectProcess.OverrideRoutingPreference(document, list4, RoutingPreferenceRuleGroupType.Transitions, ref list3);
                            List<MEPCurve> list5 = new List<MEPCurve>
                            {
                                list[1].Item1,
                                list[3].Item1
                            };
                            AutoConnectProcess.OverrideRoutingPreference(document, list5, RoutingPreferenceRuleGroupType.Transitions, ref list3);
                        }
                    }
                    result = AutoConnectProcess.CreateCrossFitting(list[0].Item1.Document, list[0].Item1, list[0].Item2, list[1].Item1, list[1].Item2, list[2].Item1, list[2].Item2, list[3].Item1, list[3].Item2, nFittingDistmm);
                }
            }
            catch (Exception)
            {
            }
            // The restore loop sits after the try/catch, so the original rules are written back
            // even when fitting creation threw.
            foreach (Tuple<PipeType, RoutingPreferenceRuleGroupType, List<RoutingPreferenceRule>> tuple in list3)
            {
                MepFittingUtility.SetPipeTypeRoutingPreferenceRule(tuple.Item1, tuple.Item2, tuple.Item3);
            }
            return result;
        }

        /// <summary>
        /// Stretches a pipe along its own axis to the nearest open fitting connector lying on that
        /// axis, then connects the two. It returns false if any fitting connector already lies on
        /// the bounded pipe (within 0.001), if no open connector lies on the axis, or if the pipe's
        /// end connector facing the fitting is missing or already connected.
        /// </summary>
        public bool ConnectPipe2Fit(Document document, Element pipe, FamilyInstance fitting)
        {
            bool result = false;
            if (pipe == null || fitting == null)
            {
                return false;
            }
            Line line = MEPCurveCommon.GetCurve(pipe) as Line;
            if (line == null)
            {
                return false;
            }
            // The unbounded copy lets connectors beyond the pipe's current ends count as
            // candidates, while the bounded line detects connectors the pipe already reaches.
            Line line2 = Line.CreateUnbound(line.Origin, line.Direction);
            ConnectorSet connectors = fitting.MEPModel.ConnectorManager.Connectors;
            Connector connector = null;
            double num = 10000000000.0;
            IEnumerator enumerator = connectors.GetEnumerator();
            if (enumerator != null)
            {
                while (enumerator.MoveNext())
                {
                    Connector connector2 = (Connector)enumerator.Current;
                    // A connector already touching the pipe segment means the pipe reaches the
                    // fitting, so nothing is changed.
                    if (line.Distance(connector2.Origin) < 0.001)
                    {
                        return false;
                    }
                    // Among open connectors on the axis, the one closest to the line's Origin is
                    // kept.
                    if (!connector2.IsConnected && line2.Distance(connector2.Origin) < 0.001)
                    {
                        double num2 = line.Origin.DistanceTo(connector2.Origin);
                        if (num2 < num)
                        {
                            num = num2;
                            connector = connector2;
                        }
                    }
                }
                if (connector != null)
                {
                    // The pipe end nearer the chosen connector is the one moved. Its connector is
                    // looked up before the move, and the same connector object follows the end.
                    XYZ xyz = (line.GetEndPoint(0).DistanceTo(connector.Origin) < line.GetEndPoint(1).DistanceTo(connector.Origin)) ? line.GetEndPoint(0) : line.GetEndPoint(1);
                    Connector connector3 = MEPCurveCommon.FindConnector(pipe, xyz, 1);
                    if (connector3 != null && !connector3.IsConnected)
                    {
                        // The end is moved first so that the pipe connector coincides with the
                        // fitting connector when ConnectTo joins them. If the end is a recorded
                        // meeting point, ExtendPipeToPoint adds a link segment instead of moving
                        // it.
                        ExtendPipeToPoint(document, pipe, connector.Origin);
                        connector.ConnectTo(connector3);
                        return true;
                    }
                }
                return false;
            }
            return result;
        }

        /// <summary>
        /// Main entry point. The per-run state is cleared, then the list is dispatched by size to
        /// the two-, three- or four-curve routine. The list may be reordered in place. Counts other
        /// than 2, 3 or 4 and any exception give false. Fittings built afterwards are in
        /// _allCreateFittings and partial failure is in _IsSucceed.
        /// </summary>
        public bool ConnectPipes(Document document, List<Element> pipes)
        {
            this._allCreateFittings.Clear();
            this._processPipes.Clear();
            this._deletePipes.Clear();
            this._processInterPts.Clear();
            this._interLines.Clear();
            this._IsSucceed = true;
            try
            {
                if (pipes.Count<Element>() == 2)
                {
                    return this.ConnectTwoPipes(document, pipes[0], pipes[1]);
                }
                if (pipes.Count<Element>() > 2)
                {
                    Line line = MEPCurveCommon.GetCurve(pipes[0]) as Line;
                    Line line2 = MEPCurveCommon.GetCurve(pipes[1]) as Line;
                    // The first pair drives the whole chain, so if the first two curves are
                    // parallel the first one is moved to the end. For example, [A,B,C] with A
                    // parallel to B becomes [B,C,A].
                    if (MEPCurveCommon.IsPipeParallel(line, line2))
                    {
                        pipes.Add(pipes[0]);
                        pipes.RemoveAt(0);
                    }
                    if (pipes.Count<Element>() == 3)
                    {
                        Line line3 = MEPCurveCommon.GetCurve(pipes[1]) as Line;
                        Line line4 = MEPCurveCommon.GetCurve(pipes[2]) as Line;
                        // If the new second and third curves are parallel, the first curve is
                        // moved to the middle. [P,Q,R] with Q parallel to R becomes [Q,P,R], so
                        // the chain joins Q to P and then P to R.
                        if (MEPCurveCommon.IsPipeParallel(line3, line4))
                        {
                            pipes.Insert(2, pipes[0]);
                            pipes.RemoveAt(0);
                        }
                        return this.ConnectThreePipes(document, pipes[0], pipes[1], pipes[2]);
                    }
                    if (pipes.Count<Element>() == 4)
                    {
                        return this.ConnectFourPipes(document, pipes[0], pipes[1], pipes[2], pipes[3]);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Tries a duct takeoff by working in plan: both lines are flattened to Z = 0 and their
        /// vertical bands must overlap. The duct whose flattened line contains the plan
        /// intersection is the host. The other duct's end nearest that point provides the
        /// connector. Any failure gives null.
        /// </summary>
        private static FamilyInstance CreateTakeoffFitting(Document doc, Duct firstDuct, Duct secondDuct)
        {
            FamilyInstance result;
            try
            {
                Line line = MEPCurveCommon.GetCurve(firstDuct) as Line;
                Line line2 = MEPCurveCommon.GetCurve(secondDuct) as Line;
                if (line == null || line2 == null)
                {
                    result = null;
                }
                else
                {
                    XYZ endPoint = line.GetEndPoint(0);
                    XYZ endPoint2 = line.GetEndPoint(1);
                    XYZ endPoint3 = line2.GetEndPoint(0);
                    XYZ endPoint4 = line2.GetEndPoint(1);
                    // Z is dropped so that two ducts at slightly different heights still register
                    // as meeting in plan. The height check is done separately with
                    // GetElevationRange.
                    XYZ flatStart1 = new XYZ(endPoint.X, endPoint.Y, 0.0);
                    XYZ flatEnd1 = new XYZ(endPoint2.X, endPoint2.Y, 0.0);
                    XYZ flatStart2 = new XYZ(endPoint3.X, endPoint3.Y, 0.0);
                    XYZ flatEnd2 = new XYZ(endPoint4.X, endPoint4.Y, 0.0);
                    Line flatLine1 = Line.CreateBound(flatStart1, flatEnd1);
                    Line flatLine2 = Line.CreateBound(flatStart2, flatEnd2);
                    Tuple<double, double> tuple = AutoConnectProcess.GetElevationRange(firstDuct);
                    Tuple<double, double> tuple2 = AutoConnectProcess.GetElevationRange(secondDuct);
                    bool flag;
                    // The flag is true past this point, because a false value returns null here.
                    if (!(flag = MathTool.IsDoubleRangeOverLap(tuple.Item1, tuple.Item2, tuple2.Item1, tuple2.Item2)))
                    {
                        result = null;
                    }
                    else
                    {
                        XYZ onPt = null;
                        // flag2 and flag3 mark whether the plan point lies inside each flattened
                        // segment, meaning within 1 mm of it and more than 1 mm from both of its
                        // ends. Inside both is a crossing and inside neither is an end-to-end
                        // meeting; neither suits a takeoff, so null is returned.
                        if (MEPCurveCommon.IsPipeIntersect(flatLine1, flatLine2, out onPt, false, 1))
                        {
                            double num = MathTool.mmToRevit(1);
                            bool flag2 = false;
                            if (flatLine1.Distance(onPt) < num && flatStart1.DistanceTo(onPt) > num && flatEnd1.DistanceTo(onPt) > num)
                            {
                                flag2 = true;
                            }
                            bool flag3 = false;
                            if (flatLine2.Distance(onPt) < num && flatStart2.DistanceTo(onPt) > num && flatEnd2.DistanceTo(onPt) > num)
                            {
                                flag3 = true;
                            }
                            if (flag2 == flag3)
                            {
                                return null;
                            }
                        }
                        // The plan point is recomputed with the fourth argument set to true, and
                        // the result is used whatever the call returns.
                        MEPCurveCommon.IsPipeIntersect(flatLine1, flatLine2, out onPt, true, 1);
                        if (flag)
                        {
                            double num2 = flatLine1.Distance(onPt);
                            double num3 = flatLine2.Distance(onPt);
                            Duct duct = null;
                            Connector connector = null;
                            // The host is the duct whose flattened line holds the point within 1
                            // mm. If neither does, duct and connector stay null, NewTakeoffFitting
                            // throws, and the inner catch leads to null.
                            if (Math.Abs(num2) < MathTool.mmToRevit(1))
                            {
                                duct = firstDuct;
                                XYZ onPt2 = (endPoint3.DistanceTo(onPt) < endPoint4.DistanceTo(onPt)) ? endPoint3 : endPoint4;
                                connector = MEPCurveCommon.FindConnector(secondDuct, onPt2, 1);
                            }
                            else if (Math.Abs(num3) < MathTool.mmToRevit(1))
                            {
                                duct = secondDuct;
                                XYZ onPt3 = (endPoint.DistanceTo(onPt) < endPoint2.DistanceTo(onPt)) ? endPoint : endPoint2;
                                connector = MEPCurveCommon.FindConnector(firstDuct, onPt3, 1);
                            }
                            try
                            {
                                // NewTakeoffFitting attaches the branch connector to the side of
                                // the host curve.
                                result = doc.Create.NewTakeoffFitting(connector, duct);
                                return result;
                            }
                            catch (Exception)
                            {
                            }
                        }
                        result = null;
                    }
                }
            }
            catch (Exception)
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Looks for two collinear ducts of the same type name whose first size output is null and
        /// whose second and third size outputs agree within 1 mm. That pair is merged into its
        /// first member, and a takeoff then joins the merged duct with the remaining duct. The pair
        /// tests run in the order (1,2), (1,3), (2,3). No match, a failed merge or a failed takeoff
        /// gives null, and a failed takeoff leaves the pair merged.
        /// </summary>
        private static FamilyInstance CreateTakeoffForThreeDucts(Document doc, Duct firstDuct, Duct secondDuct, Duct thirdDuct)
        {
            FamilyInstance result;
            try
            {
                MEPCurveType ductType = firstDuct.DuctType;
                MEPCurveType ductType2 = secondDuct.DuctType;
                MEPCurveType ductType3 = thirdDuct.DuctType;
                double? num;
                double? num2;
                double? num3;
                MEPCurveCommon.GetMepSize(firstDuct, out num, out num2, out num3);
                double? num4;
                double? num5;
                double? num6;
                MEPCurveCommon.GetMepSize(secondDuct, out num4, out num5, out num6);
                double? num7;
                double? num8;
                double? num9;
                MEPCurveCommon.GetMepSize(thirdDuct, out num7, out num8, out num9);
                Line line = MEPCurveCommon.GetCurve(firstDuct) as Line;
                Line line2 = MEPCurveCommon.GetCurve(secondDuct) as Line;
                Line line3 = MEPCurveCommon.GetCurve(thirdDuct) as Line;
                // The .Value reads throw when a size output is null. The outer catch turns that
                // into a null result.
                if (MEPCurveCommon.IsPipeColline(line, line2) && ductType.Name == ductType2.Name && num == null && num4 == null && Math.Abs(num2.Value - num5.Value) < MathTool.mmToRevit(1) && Math.Abs(num3.Value - num6.Value) < MathTool.mmToRevit(1))
                {
                    if (AutoConnectProcess.MergeCollinearPipes(doc, firstDuct, secondDuct))
                    {
                        result = AutoConnectProcess.CreateTakeoffFitting(doc, firstDuct, thirdDuct);
                        return result;
                    }
                }
                else if (MEPCurveCommon.IsPipeColline(line, line3) && ductType.Name == ductType3.Name && num == null && num7 == null && Math.Abs(num2.Value - num8.Value) < MathTool.mmToRevit(1) && Math.Abs(num3.Value - num9.Value) < MathTool.mmToRevit(1))
                {
                    if (AutoConnectProcess.MergeCollinearPipes(doc, firstDuct, thirdDuct))
                    {
                        result = AutoConnectProcess.CreateTakeoffFitting(doc, firstDuct, secondDuct);
                        return result;
                    }
                }
                else if (MEPCurveCommon.IsPipeColline(line2, line3) && ductType2.Name == ductType3.Name && num4 == null && num7 == null && Math.Abs(num5.Value - num8.Value) < MathTool.mmToRevit(1) && Math.Abs(num6.Value - num9.Value) < MathTool.mmToRevit(1) && AutoConnectProcess.MergeCollinearPipes(doc, secondDuct, thirdDuct))
                {
                    // The merged duct is passed first so that either one can turn out to be the
                    // host inside CreateTakeoffFitting.
                    result = AutoConnectProcess.CreateTakeoffFitting(doc, secondDuct, firstDuct);
                    return result;
                }
            }
            catch (Exception)
            {
            }
            result = null;
            return result;
        }

        /// <summary>
        /// Between a new fitting and an adjacent two-connector transition that changes size, a
        /// straight pipe of length distance is inserted. The pipe beyond the transition is
        /// shortened and the transition slides back by that length. The new pipe is copied from the
        /// pipe on the fitting's opposite side and sized to the fitting connector. Missing parts,
        /// no size change, or a pipe shorter than distance + 20 mm give false.
        /// </summary>
        private static bool InsertPipeBeforeTransition(Document doc, FamilyInstance fitting, Connector fittingConnector, FamilyInstance transition, Connector transitionConnector, double distance)
        {
            try
            {
                ConnectorSet connectors = transition.MEPModel.ConnectorManager.Connectors;
                // Only transitions with exactly two connectors are handled, so the far side is
                // unambiguous.
                if (connectors.Size != 2)
                {
                    return false;
                }
                Connector otherConnector = null;
                foreach (Connector connector in connectors)
                {
                    if (connector.Id != transitionConnector.Id)
                    {
                        otherConnector = connector;
                        break;
                    }
                }
                if (otherConnector == null)
                {
                    return false;
                }
                // If the fitting connector and the transition's far connector match in size within
                // 1 mm, the transition makes no reduction here and nothing is inserted.
                if (Math.Abs(fittingConnector.Radius - otherConnector.Radius) < MathTool.mmToRevit(1.0))
                {
                    return false;
                }
                Connector refConnector = MEPCurveCommon.FindRefConnector(otherConnector, false);
                if (refConnector == null || !(refConnector.Owner is Pipe))
                {
                    return false;
                }
                Pipe pipe = refConnector.Owner as Pipe;
                Curve curve = MEPCurveCommon.GetCurve(pipe);
                // The extra 20 mm ensures the pipe keeps some length after being shortened by
                // distance.
                if (curve == null || curve.Length < distance + MathTool.mmToRevit(20))
                {
                    return false;
                }
                Connector oppositeConnector = null;
                // The opposite connector is the one whose BasisZ makes the largest angle with the
                // given connector's BasisZ. On a tee run this is the outlet facing the other way,
                // at about π.
                double maxAngle = -1000000.0;
                XYZ basisZ = fittingConnector.CoordinateSystem.BasisZ;
                foreach (Connector connector in fitting.MEPModel.ConnectorManager.Connectors)
                {
                    if (fittingConnector.Id != connector.Id)
                    {
                        try
                        {
                            double angle = connector.CoordinateSystem.BasisZ.AngleTo(basisZ);
                            if (angle > maxAngle)
                            {
                                maxAngle = angle;
                                oppositeConnector = connector;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                if (oppositeConnector == null)
                {
                    return false;
                }
                // The curve attached to the opposite connector is the template for the inserted
                // pipe, so the new piece takes that curve's type and settings.
                MEPCurve sourceMep = MEPCurveCommon.FindFittingConnectMep(oppositeConnector);
                if (sourceMep == null)
                {
                    return false;
                }
                fittingConnector.DisconnectFrom(transitionConnector);
                XYZ origin = refConnector.Origin;
                XYZ endPoint = curve.GetEndPoint(0);
                XYZ endPoint2 = curve.GetEndPoint(1);
                XYZ direction = (endPoint2 - endPoint).Normalize();
                XYZ moveDirection = null;
                // The end of the far pipe that touches the transition is pulled back by distance.
                // For example, a pipe from (0,0,0) to (10,0,0) joined at its start with distance
                // 0.5 becomes (0.5,0,0) to (10,0,0), and moveDirection is +X.
                if (origin.DistanceTo(endPoint) < origin.DistanceTo(endPoint2))
                {
                    endPoint = endPoint + direction * distance;
                    moveDirection = direction;
                }
                else
                {
                    endPoint2 = endPoint2 - direction * distance;
                    moveDirection = -direction;
                }
                XYZ transitionOrigin = transitionConnector.Origin;
                // The transition moves by the same vector, so it stays against the shortened pipe
                // end. The new pipe then fills the gap left at the fitting.
                transition.Location.Move(moveDirection * distance);
                MEPCurveCommon.SetMEPCurveLoction(pipe, endPoint, endPoint2);
                XYZ start = fittingConnector.Origin;
                // The original connector position plus the move vector is where
                // transitionConnector now sits, so the new pipe ends exactly on it.
                XYZ end = transitionOrigin + moveDirection * distance;
                MEPCurve newPipe = MEPCurveCommon.CopyMEPCurveMoveToLoction(doc, sourceMep, start, end, false);
                if (newPipe == null)
                {
                    return false;
                }
                // Diameter is twice the fitting connector radius, so the inserted pipe matches the
                // fitting before the transition reduces size.
                RevitParameterOperator.SetElementParameterValue(newPipe, BuiltInParameter.RBS_PIPE_DIAMETER_PARAM, fittingConnector.Radius * 2.0);
                Connector startConnector = MEPCurveCommon.FindConnector(newPipe, start, 1);
                if (startConnector != null)
                {
                    fittingConnector.ConnectTo(startConnector);
                }
                Connector endConnector = MEPCurveCommon.FindConnector(newPipe, end, 1);
                if (endConnector != null)
                {
                    transitionConnector.ConnectTo(endConnector);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Orders four connectors around the cross center. The largest curve comes first, and the
        /// others follow by the plan angle from each outward direction to the main one. For
        /// example, with the main pointing +X and others pointing -Y, -X and +Y about +Z, the
        /// angles are 0, 90, 180 and 270 degrees, so indices 0/2 hold +X/-X and 1/3 hold -Y/+Y.
        /// </summary>
        private static void SortCrossConnectors(ref List<Tuple<MEPCurve, Connector>> connectors, XYZ center)
        {
            // The size sort only decides which curve becomes index 0. The angle sort below sets
            // the final order, and the main curve is pinned to angle 0.
            connectors.Sort(AutoConnectProcess.CompareBySizeDescending);
            MEPCurve item = connectors[0].Item1;
            Line line = MEPCurveCommon.GetCurve(item) as Line;
            XYZ endPoint = line.GetEndPoint(0);
            XYZ endPoint2 = line.GetEndPoint(1);
            // The direction points from the center outward, toward the main curve's far end.
            XYZ mainDirection = (endPoint.DistanceTo(center) < endPoint2.DistanceTo(center)) ? (endPoint2 - endPoint).Normalize() : (endPoint - endPoint2).Normalize();
            XYZ basisZ = XYZ.BasisZ;
            // The normal comes from the main direction and the first non-parallel curve in size
            // order. If every curve is parallel, it stays +Z.
            for (int index = 1; index < connectors.Count; index++)
            {
                Line line2 = MEPCurveCommon.GetCurve(connectors[index].Item1) as Line;
                if (!MEPCurveCommon.IsPipeParallel(line, line2))
                {
                    XYZ direction = line2.Direction;
                    basisZ = mainDirection.CrossProduct(direction).Normalize();
                    break;
                }
            }
            // A normal near -Z is flipped, because which curve happens to be used above can
            // reverse the cross product. Flipping keeps the ordering consistent for crosses lying
            // in plan.
            if (basisZ.IsAlmostEqualTo(-XYZ.BasisZ, 0.1))
            {
                basisZ = XYZ.BasisZ;
            }
            connectors.Sort(delegate (Tuple<MEPCurve, Connector> first, Tuple<MEPCurve, Connector> second)
            {
                Line line3 = MEPCurveCommon.GetCurve(first.Item1) as Line;
                XYZ xyz2;
                XYZ endPoint3 = line3.GetEndPoint(0);
                XYZ endPoint4 = line3.GetEndPoint(1);
                xyz2 = ((endPoint3.DistanceTo(center) < endPoint4.DistanceTo(center)) ? (endPoint4 - endPoint3).Normalize() : (endPoint3 - endPoint4).Normalize());
                // The main curve is given 0 directly rather than a computed angle that could land
                // near 2π through rounding.
                double value = (first.Item1.Id == item.Id) ? 0 : xyz2.AngleOnPlaneTo(mainDirection, basisZ);
                Line line4 = MEPCurveCommon.GetCurve(second.Item1) as Line;
                XYZ xyz3;
                XYZ endPoint5 = line4.GetEndPoint(0);
                XYZ endPoint6 = line4.GetEndPoint(1);
                xyz3 = ((endPoint5.DistanceTo(center) < endPoint6.DistanceTo(center)) ? (endPoint6 - endPoint5).Normalize() : (endPoint5 - endPoint6).Normalize());
                return value.CompareTo((second.Item1.Id == item.Id) ? 0 : xyz3.AngleOnPlaneTo(mainDirection, basisZ));
            });
        }

        /// <summary>
        /// NewCrossFitting takes the run pair first and the branch pair second, so connectors 1/3
        /// form the run and 2/4 the branch. For pipes, the run connectors are resized only when the
        /// fitting's connectors differ in size. The branch connectors are always checked, and
        /// transitions are then moved off when fittingDist is positive. Any exception gives null.
        /// </summary>
        private static FamilyInstance CreateCrossFitting(Document doc, MEPCurve firstMep, Connector firstConnector, MEPCurve secondMep, Connector secondConnector, MEPCurve thirdMep, Connector thirdConnector, MEPCurve fourthMep, Connector fourthConnector, double fittingDist = 0)
        {
            FamilyInstance familyInstance = null;
            try
            {
                familyInstance = doc.Create.NewCrossFitting(firstConnector, thirdConnector, secondConnector, fourthConnector);
                if (familyInstance == null)
                {
                    return null;
                }
                if (familyInstance != null && firstMep is Pipe && !AutoConnectProcess.IsAllConnectorsSameSize(familyInstance) && familyInstance.MEPModel.ConnectorManager.Connectors.Size == 4)
                {
                    AutoConnectProcess.AdjustCrossConnectorSize(doc, familyInstance, true, firstMep, thirdMep, fittingDist);
                }
                if (familyInstance != null && firstMep is Pipe && familyInstance.MEPModel.ConnectorManager.Connectors.Size == 4)
                {
                    AutoConnectProcess.AdjustCrossConnectorSize(doc, familyInstance, false, secondMep, fourthMep, fittingDist);
                }
                if (fittingDist > 0.0 && familyInstance != null && firstMep is Pipe)
                {
                    AutoConnectProcess.MoveTransitionsAway(doc, familyInstance, fittingDist);
                }
            }
            catch (Exception)
            {
                return null;
            }
            return familyInstance;
        }

        /// <summary>
        /// Compares every connector radius against the first non-zero radius with a 1 mm tolerance.
        /// A zero radius never sets the reference, so connectors with no radius are passed over
        /// until a non-zero one appears.
        /// </summary>
        private static bool IsAllConnectorsSameSize(FamilyInstance fitting)
        {
            double num = 0.0;
            IEnumerator enumerator = fitting.MEPModel.ConnectorManager.Connectors.GetEnumerator();
            if (enumerator == null)
            {
                return false;
            }
            while (enumerator.MoveNext())
            {
                Connector connector = (Connector)enumerator.Current;
                if (num == 0.0)
                {
                    num = connector.Radius;
                }
                else if (Math.Abs(num - connector.Radius) > MathTool.mmToRevit(1))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sizes one opposite pair of cross connectors to the larger of its two curves. Connectors
        /// parallel to either curve go to whichever curve's ends are nearer. The remaining
        /// connector is the reference for the other pair. It returns early when a role is missing
        /// or the pair differs by more than 1 mm.
        /// </summary>
        private static void AdjustCrossConnectorSize(Document doc, FamilyInstance fitting, bool isMain, MEPCurve firstMep, MEPCurve secondMep, double fittingDist)
        {
            try
            {
                XYZ pipeDirection = MEPCurveCommon.GetPipeDirection(firstMep);
                XYZ pipeDirection2 = MEPCurveCommon.GetPipeDirection(secondMep);
                Curve curve = MEPCurveCommon.GetCurve(firstMep);
                Curve curve2 = MEPCurveCommon.GetCurve(secondMep);
                Connector connector = null;
                Connector connector2 = null;
                Connector connector3 = null;
                foreach (Connector connector4 in fitting.MEPModel.ConnectorManager.Connectors)
                {
                    // A connector parallel to neither curve belongs to the other pair of the
                    // cross. Only the first one found is kept, as the check below.
                    if (!MEPCurveCommon.IsParallel(pipeDirection, connector4.CoordinateSystem.BasisZ) && !MEPCurveCommon.IsParallel(pipeDirection2, connector4.CoordinateSystem.BasisZ))
                    {
                        if (connector3 == null)
                        {
                            connector3 = connector4;
                        }
                    }
                    else
                    {
                        // The nearest end of each curve decides which side the connector faces.
                        double num = Math.Min(connector4.Origin.DistanceTo(curve.GetEndPoint(0)), connector4.Origin.DistanceTo(curve.GetEndPoint(1)));
                        double num2 = Math.Min(connector4.Origin.DistanceTo(curve2.GetEndPoint(0)), connector4.Origin.DistanceTo(curve2.GetEndPoint(1)));
                        if (num < num2)
                        {
                            connector = connector4;
                        }
                        else
                        {
                            connector2 = connector4;
                        }
                    }
                }
                if (connector == null || connector2 == null || connector3 == null || Math.Abs(connector.Radius - connector2.Radius) > MathTool.mmToRevit(1))
                {
                    return;
                }
                // For example, with diameters of 100 mm and 80 mm and both connectors at 80 mm,
                // both are set to a 50 mm radius.
                double num3 = Math.Max(firstMep.Diameter, secondMep.Diameter);
                if (Math.Abs(2.0 * connector.Radius - num3) > MathTool.mmToRevit(1))
                {
                    double radius = connector3.Radius;
                    double radius2 = connector.Radius;
                    connector.Radius = num3 / 2.0;
                    connector2.Radius = num3 / 2.0;
                    // For the branch pair the family is regenerated and the reference connector
                    // checked. If the run size changed as a side effect, both connectors go back
                    // to their old radius.
                    if (!isMain)
                    {
                        doc.Regenerate();
                        double radius3 = connector3.Radius;
                        if (Math.Abs(radius - radius3) > MathTool.mmToRevit(1))
                        {
                            connector.Radius = radius2;
                            connector2.Radius = radius2;
                            doc.Regenerate();
                            return;
                        }
                    }
                    // When the two curves differ in size and a distance is set, the smaller side
                    // gets a pipe copied from the larger curve plus a transition. The reduction
                    // then sits away from the cross body.
                    if (fittingDist > 0.0 && Math.Abs(firstMep.Diameter - secondMep.Diameter) > MathTool.mmToRevit(1))
                    {
                        if (firstMep.Diameter > secondMep.Diameter)
                        {
                            AutoConnectProcess.InsertTransitionPipe(doc, connector2, (firstMep as Pipe), MathTool.mmToRevit(fittingDist));
                        }
                        else
                        {
                            AutoConnectProcess.InsertTransitionPipe(doc, connector, (secondMep as Pipe), MathTool.mmToRevit(fittingDist));
                        }
                    }
                    doc.Regenerate();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Moves the size change one distance away from a fitting connector. If that connector is
        /// joined to a family instance, the instance connector radius is set to match and false is
        /// returned. If it is joined to a pipe longer than distance + 20 mm, that pipe is
        /// shortened, a copy of sourcePipe fills the gap from the fitting, and a transition joins
        /// the copy to the shortened pipe.
        /// </summary>
        private static bool InsertTransitionPipe(Document doc, Connector fittingConnector, Pipe sourcePipe, double distance)
        {
            bool result;
            try
            {
                Connector connector = MEPCurveCommon.FindRefConnector(fittingConnector, false);
                if (connector == null || connector.Owner == null)
                {
                    result = false;
                }
                else if (!(connector.Owner is Pipe))
                {
                    // Non-pipe neighbors are only resized, so the method reports false even though
                    // it made a change.
                    if (connector.Owner is FamilyInstance)
                    {
                        connector.Radius = fittingConnector.Radius;
                    }
                    result = false;
                }
                else
                {
                    Pipe pipe = connector.Owner as Pipe;
                    Curve curve = MEPCurveCommon.GetCurve(pipe);
                    if (curve == null || curve.Length < distance + MathTool.mmToRevit(20))
                    {
                        result = false;
                    }
                    else
                    {
                        // The connection is released first, because the neighbor's end is about to
                        // move away from the fitting.
                        fittingConnector.DisconnectFrom(connector);
                        XYZ xyz = curve.GetEndPoint(0);
                        XYZ endPoint = curve.GetEndPoint(1);
                        XYZ xyz2 = (endPoint - xyz).Normalize();
                        XYZ xyz3 = null;
                        // The neighbor end touching the fitting is pulled back along the curve.
                        // xyz3 records the direction away from the fitting for placing the new
                        // pipe's far end.
                        if (connector.Origin.DistanceTo(xyz) < connector.Origin.DistanceTo(endPoint))
                        {
                            xyz += xyz2 * distance;
                            xyz3 = xyz2;
                        }
                        else
                        {
                            endPoint -= xyz2 * distance;
                            xyz3 = -xyz2;
                        }
                        MEPCurveCommon.SetMEPCurveLoction(pipe, xyz, endPoint);
                        XYZ origin = fittingConnector.Origin;
                        XYZ xyz4 = origin + xyz3 * distance;
                        // The copy runs from the fitting connector to the point that is exactly
                        // distance further out along the neighbor's axis, which is also where the
                        // neighbor now starts.
                        MEPCurve newPipe = MEPCurveCommon.CopyMEPCurveMoveToLoction(doc, sourcePipe, origin, xyz4, false);
                        if (newPipe == null)
                        {
                            result = false;
                        }
                        else
                        {
                            Connector connector2 = MEPCurveCommon.FindConnector(newPipe, origin, 1);
                            if (connector2 != null)
                            {
                                fittingConnector.ConnectTo(connector2);
                            }
                            Connector connector3 = MEPCurveCommon.FindConnector(newPipe, xyz4, 1);
                            if (connector3 != null)
                            {
                                // NewTransitionFitting joins the shortened neighbor and the new
                                // pipe's far connector, so the size change happens at this point.
                                doc.Create.NewTransitionFitting(connector, connector3);
                            }
                            result = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Vertical band occupied by a curve: start-point Z plus or minus half its size. The size
        /// is the outer diameter for pipes, and otherwise the first size output or, if that is
        /// null, the third. For example, Z = 3.0 with size 0.5 gives (2.75, 3.25). Only the start Z
        /// is used, so a sloped curve is measured at its start.
        /// </summary>
        private static Tuple<double, double> GetElevationRange(Element element)
        {
            double value = 0;
            double? diameter = null;
            double? width = null;
            double? height = null;
            if (element is Pipe)
            {
                diameter = new double?(MEPCurveCommon.GetPipeOuterDiameter(element as Pipe));
            }
            else
            {
                MEPCurveCommon.GetMepSize(element as MEPCurve, out diameter, out width, out height);
            }
            if (diameter != null)
            {
                value = diameter.Value;
            }
            else
            {
                value = height.Value;
            }
            // A non-Line curve makes this cast null and the call throws. Inside ConnectPipes that
            // exception ends the run with false.
            double z = (MEPCurveCommon.GetCurve(element) as Line).GetEndPoint(0).Z;
            return new Tuple<double, double>(z - value / 2.0, z + value / 2.0);
        }

        /// <summary>
        /// The sort key is the first size output when present, otherwise 10 × second + third, so
        /// the second output dominates. For example, 400 and 200 give 4200 against 3500 for 300 and
        /// 500. Negating both values gives a descending order.
        /// </summary>
        private static int CompareBySizeDescending(Tuple<MEPCurve, Connector> first, Tuple<MEPCurve, Connector> second)
        {
            double? num;
            double? num2;
            double? num3;
            MEPCurveCommon.GetMepSize(first.Item1, out num, out num2, out num3);
            double num4 = (num != null) ? num.Value : (10.0 * num2.Value + num3.Value);
            double? num5;
            double? num6;
            double? num7;
            MEPCurveCommon.GetMepSize(second.Item1, out num5, out num6, out num7);
            double num8 = (num5 != null) ? num5.Value : (10.0 * num6.Value + num7.Value);
            return (-num4).CompareTo(-num8);
        }

        /// <summary>
        /// Joins two collinear curves into keptElement. The end of the removed curve farther from
        /// the kept start becomes the new far end of the kept curve. The removed curve's outside
        /// connection moves to the kept curve, duct fittings are copied over, and the removed
        /// element is deleted. For example, kept 0→5 with removed 6→10 gives kept 0→10.
        /// </summary>
        private static bool MergeCollinearPipes(Document doc, Element keptElement, Element removedElement)
        {
            bool result;
            try
            {
                Line line = MEPCurveCommon.GetCurve(keptElement) as Line;
                Line line2 = MEPCurveCommon.GetCurve(removedElement) as Line;
                XYZ endPoint = line.GetEndPoint(0);
                XYZ endPoint2 = line.GetEndPoint(1);
                XYZ endPoint3 = line2.GetEndPoint(0);
                XYZ endPoint4 = line2.GetEndPoint(1);
                XYZ xyz = null;
                // The end of the removed curve farther from the kept start is the outer end that
                // must survive.
                if (endPoint.DistanceTo(endPoint3) > endPoint.DistanceTo(endPoint4))
                {
                    xyz = endPoint3;
                }
                else
                {
                    xyz = endPoint4;
                }
                XYZ xyz2 = null;
                XYZ xyz3 = null;
                // The kept end nearer the outer point is replaced, so the merged curve spans both
                // originals.
                if (xyz.DistanceTo(endPoint) > xyz.DistanceTo(endPoint2))
                {
                    xyz2 = endPoint;
                    xyz3 = xyz;
                }
                else
                {
                    xyz2 = xyz;
                    xyz3 = endPoint2;
                }
                // The kept curve is moved before its connector is searched at the outer point,
                // because before the move no kept connector is there.
                MEPCurveCommon.SetMEPCurveLoction(keptElement as MEPCurve, xyz2, xyz3);
                Connector connector = MEPCurveCommon.FindConnector(keptElement, xyz, 1);
                Connector connector2 = MEPCurveCommon.FindConnector(removedElement, xyz, 1);
                // Whatever was joined to the removed curve's outer end is reconnected to the kept
                // curve, so the network stays connected after the delete.
                Connector connector3 = MEPCurveCommon.FindRefConnector(connector2, false);
                if (connector3 != null)
                {
                    connector2.DisconnectFrom(connector3);
                    connector.ConnectTo(connector3);
                }
                if (keptElement is Duct && removedElement is Duct)
                {
                    MEPCurveCommon.CopyFitToNewDuct(removedElement as Duct, keptElement as Duct, null);
                }
                // Deleting last keeps the removed curve readable for the connector and fitting
                // transfers above.
                doc.Delete(removedElement.Id);
                result = true;
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Makes the fitting chosen for the largest-diameter pipe apply to every other pipe type in
        /// mepCurves for one rule group. Each type's rules in that group are removed and replaced
        /// by a rule for the fitting, and the removed rules are saved. It does nothing for non-pipe
        /// lists, for the Undefined group, or when no suitable fitting is returned.
        /// </summary>
        private static void OverrideRoutingPreference(Document doc, List<MEPCurve> mepCurves, RoutingPreferenceRuleGroupType groupType, ref List<Tuple<PipeType, RoutingPreferenceRuleGroupType, List<RoutingPreferenceRule>>> savedRules)
        {
            if (mepCurves.Count >= 1 && mepCurves[0] is Pipe)
            {
                Pipe pipe = null;
                double num = 0;
                foreach (MEPCurve mepcurve in mepCurves)
                {
                    double diameter = mepcurve.Diameter;
                    if (diameter > num)
                    {
                        num = diameter;
                        pipe = (mepcurve as Pipe);
                    }
                }
                // The largest pipe decides the fitting, so a junction of mixed types uses the
                // family that fits its main size.
                FamilySymbol pipeSuitableFitting = MepFittingUtility.GetPipeSuitableFitting(doc, pipe, groupType, true);
                if (groupType != RoutingPreferenceRuleGroupType.Undefined && pipeSuitableFitting != null)
                {
                    List<PipeType> list = new List<PipeType>();
                    foreach (MEPCurve mepcurve2 in mepCurves)
                    {
                        PipeType pipeType = (mepcurve2 as Pipe).PipeType;
                        // The largest pipe's own type keeps its rules. Each other type appears at
                        // most once.
                        if (pipeType.Id != pipe.PipeType.Id)
                        {
                            if (list.Find((PipeType existing) => existing.Id == pipeType.Id) == null)
                            {
                                list.Add(pipeType);
                            }
                        }
                    }
                    foreach (PipeType pipeType2 in list)
                    {
                        bool flag = false;
                        // A type and group pair already saved is not saved again. Otherwise a
                        // second override would record the replacement rule in place of the
                        // original rules, and the original rules would then be lost on restore.
                        using (List<Tuple<PipeType, RoutingPreferenceRuleGroupType, List<RoutingPreferenceRule>>>.Enumerator enumerator3 = savedRules.GetEnumerator())
                        {
                            while (enumerator3.MoveNext())
                            {
                                Tuple<PipeType, RoutingPreferenceRuleGroupType, List<RoutingPreferenceRule>> tuple = enumerator3.Current;
                                if (tuple.Item1.Id == pipeType2.Id && tuple.Item2 == groupType)
                                {
                                    flag = true;
                                }
                            }
                        }
                        if (!flag)
                        {
                            List<RoutingPreferenceRule> list2 = null;
                            MepFittingUtility.RemovePipeTypeRoutingPreferenceRule(pipeType2, groupType, out list2);
                            MepFittingUtility.AddPipeTypeRoutingPreferenceRule(pipeType2, groupType, pipeSuitableFitting);
                            savedRules.Add(new Tuple<PipeType, RoutingPreferenceRuleGroupType, List<RoutingPreferenceRule>>(pipeType2, groupType, list2));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only for exactly two curves whose location curves are Lines and that are parallel,
        /// collinear and accepted by IsSameMep. Such a pair is merged rather than joined with a
        /// fitting.
        /// </summary>
        private static bool IsSameCollinearPair(List<MEPCurve> mepCurves)
        {
            if (mepCurves == null || mepCurves.Count != 2)
            {
                return false;
            }
            Line line = null;
            Line line2 = null;
            if ((line = ((mepCurves[0].Location as LocationCurve).Curve as Line)) == null || (line2 = ((mepCurves[1].Location as LocationCurve).Curve as Line)) == null)
            {
                return false;
            }
            if (!MEPCurveCommon.IsPipeParallel(line, line2))
            {
                return false;
            }
            if (!MEPCurveCommon.IsPipeColline(line, line2))
            {
                return false;
            }
            if (!MEPCurveCommon.IsSameMep(mepCurves[0], mepCurves[1]))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Merges removedMep into keptMep for two collinear curves. The far point is the removed
        /// curve's end farther from the kept line. Insulation and lining are copied to the kept
        /// curve when it has none, the removed curve is deleted, and the kept curve is stretched to
        /// the far point. The kept end that moved is then joined to whatever was joined to the
        /// removed far end. Non-Line location curves give false.
        /// </summary>
        private static bool MergeCollinearMep(MEPCurve keptMep, MEPCurve removedMep)
        {
            Line line = null;
            Line line2 = null;
            if ((line = ((keptMep.Location as LocationCurve).Curve as Line)) != null && (line2 = ((removedMep.Location as LocationCurve).Curve as Line)) != null)
            {
                XYZ endPoint = line2.GetEndPoint(0);
                XYZ xyz = line2.GetEndPoint(1);
                // Of the removed curve's two ends, the one at the greater distance from the kept
                // line is taken as the far point. The following line takes the saved partner of
                // the connector there.
                if (line.Distance(endPoint) < line.Distance(xyz))
                {
                    endPoint = xyz;
                }
                Connector connector = MEPCurveCommon.FindConnector_Nearest(removedMep, endPoint);
                Connector connector2 = MEPCurveCommon.FindRefConnector(connector, false);
                Document document = keptMep.Document;
                // The transfer step is wrapped in a delegate and run before the delete, because it
                // reads the removed curve's insulation, lining and bounding box.
                Action act = delegate ()
                {
                    // Cable trays have no insulation or lining to carry over.
                    if (keptMep as Autodesk.Revit.DB.Electrical.CableTray != null)
                    {
                        return;
                    }
                    double insulationThick = MEPCurveCommon.GetInsulationThick(removedMep);
                    // A pipe receives insulation only if it has none and the removed pipe has
                    // some. The hosted PipeInsulation is found through a bounding-box filter on
                    // the removed pipe in the active view, then recreated on the kept pipe with
                    // the same type and thickness.
                    if (keptMep as Pipe != null && MEPCurveCommon.GetInsulationThick(keptMep) < 0.001 && insulationThick > 0.001)
                    {
                        BoundingBoxXYZ boundingBoxXYZ = removedMep.get_BoundingBox(document.ActiveView);
                        Outline outline = new Outline(boundingBoxXYZ.Min, boundingBoxXYZ.Max);
                        FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
                        filteredElementCollector.OfClass(typeof(PipeInsulation));
                        filteredElementCollector.WherePasses(new BoundingBoxIntersectsFilter(outline));
                        ElementId elementId = null;
                        foreach (PipeInsulation pipeInsulation in filteredElementCollector)
                        {
                            if (pipeInsulation.HostElementId.Equals(removedMep.Id))
                            {
                                elementId = pipeInsulation.GetTypeId();
                            }
                        }
                        if (elementId != null)
                        {
                            PipeInsulation.Create(document, keptMep.Id, elementId, insulationThick);
                            return;
                        }
                    }
                    else
                    {
                        if (keptMep as Duct != null)
                        {
                            // A duct that already has insulation or lining keeps its own, and
                            // nothing is copied.
                            if (MEPCurveCommon.GetInsulationThick(keptMep) > 0.001 || (double)RevitParameterOperator.GetElementParamterValue(keptMep, BuiltInParameter.RBS_REFERENCE_LINING_THICKNESS) > 0.001)
                            {
                                return;
                            }
                            if (insulationThick > 0.001)
                            {
                                BoundingBoxXYZ boundingBoxXYZ2 = removedMep.get_BoundingBox(document.ActiveView);
                                Outline outline2 = new Outline(boundingBoxXYZ2.Min, boundingBoxXYZ2.Max);
                                FilteredElementCollector filteredElementCollector2 = new FilteredElementCollector(document);
                                filteredElementCollector2.OfClass(typeof(DuctInsulation));
                                filteredElementCollector2.WherePasses(new BoundingBoxIntersectsFilter(outline2));
                                ElementId elementId2 = null;
                                foreach (DuctInsulation ductInsulation in filteredElementCollector2)
                                {
                                    if (ductInsulation.HostElementId.Equals(removedMep.Id))
                                    {
                                        elementId2 = ductInsulation.GetTypeId();
                                    }
                                }
                                // If no hosted insulation element is found, the delegate returns
                                // here, before the lining step.
                                if (elementId2 == null)
                                {
                                    return;
                                }
                                DuctInsulation.Create(document, keptMep.Id, elementId2, insulationThick);
                            }
                            // Lining is copied in the same way as insulation, with its thickness
                            // read from the removed duct's lining parameter.
                            double num = (double)RevitParameterOperator.GetElementParamterValue(removedMep, BuiltInParameter.RBS_REFERENCE_LINING_THICKNESS);
                            if (num < 0.001)
                            {
                                return;
                            }
                            BoundingBoxXYZ boundingBoxXYZ3 = removedMep.get_BoundingBox(document.ActiveView);
                            Outline outline3 = new Outline(boundingBoxXYZ3.Min, boundingBoxXYZ3.Max);
                            FilteredElementCollector filteredElementCollector3 = new FilteredElementCollector(document);
                            filteredElementCollector3.OfClass(typeof(DuctLining));
                            filteredElementCollector3.WherePasses(new BoundingBoxIntersectsFilter(outline3));
                            ElementId elementId3 = null;
                            foreach (DuctLining ductLining in filteredElementCollector3)
                            {
                                if (ductLining.HostElementId.Equals(removedMep.Id))
                                {
                                    elementId3 = ductLining.GetTypeId();
                                }
                            }
                            if (elementId3 != null)
                            {
                                DuctLining.Create(document, keptMep.Id, elementId3, num);
                            }
                        }
                    }
                };
                // The delegate runs while removedMep still exists. Once it is deleted, its
                // parameters and bounding box cannot be read.
                act();
                document.Delete(removedMep.Id);
                XYZ endPoint2 = line.GetEndPoint(1);
                XYZ endPoint3 = line.GetEndPoint(0);
                XYZ xyz2 = endPoint;
                // The kept end nearer the far point is dropped and replaced by the far point; the
                // other end and the curve's direction stay.
                if (xyz2.DistanceTo(endPoint3) < xyz2.DistanceTo(endPoint2))
                {
                    XYZ keptEnd = endPoint2;
                    endPoint2 = endPoint3;
                    endPoint3 = xyz2;
                    xyz2 = keptEnd;
                }
                // This is the kept connector at the end that is about to move. Its existing
                // connection is released first, because that end leaves its current neighbor.
                connector = MEPCurveCommon.FindConnector_Nearest(keptMep, endPoint2);
                Connector connector3 = MEPCurveCommon.FindRefConnector(connector, false);
                if (connector3 != null)
                {
                    try
                    {
                        connector.DisconnectFrom(connector3);
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
                (keptMep.Location as LocationCurve).Curve = Line.CreateBound(endPoint3, xyz2);
                // Regenerate updates connector positions to the new curve before ConnectTo joins
                // the moved end to the far neighbor.
                document.Regenerate();
                if (connector != null && connector2 != null)
                {
                    try
                    {
                        connector.ConnectTo(connector2);
                        return true;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only when every curve is a Duct whose type prefers Tap junctions. The first curve
        /// that fails stops the loop. An empty list gives true, and a null entry gives false
        /// because the Duct test fails.
        /// </summary>
        private static bool IsAllTapDucts(List<MEPCurve> mepCurves)
        {
            bool result = true;
            foreach (MEPCurve mepcurve in mepCurves)
            {
                if (!(mepcurve is Duct))
                {
                    result = false;
                    break;
                }
                if ((mepcurve as Duct).DuctType.RoutingPreferenceManager.PreferredJunctionType != PreferredJunctionType.Tap)
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Two curves get a transition when they are parallel, which includes collinear, and an
        /// elbow otherwise. If NewTransitionFitting throws or returns null, a union is made
        /// instead. For pipes with fittingDist greater than 0, only elbows then have nearby
        /// transitions moved away.
        /// </summary>
        private static FamilyInstance CreateTwoWayFitting(Document doc, MEPCurve firstMep, Connector firstConnector, MEPCurve secondMep, Connector secondConnector, double fittingDist = 0)
        {
            FamilyInstance familyInstance = null;
            FamilyInstance result;
            try
            {
                Line line = MEPCurveCommon.GetCurve(firstMep) as Line;
                Line line2 = MEPCurveCommon.GetCurve(secondMep) as Line;
                if (MEPCurveCommon.IsPipeParallel(line, line2))
                {
                    try
                    {
                        // The connectors are passed second first, which makes the second curve's
                        // connector the first argument of the transition.
                        familyInstance = doc.Create.NewTransitionFitting(secondConnector, firstConnector);
                    }
                    catch (Exception)
                    {
                        familyInstance = doc.Create.NewUnionFitting(secondConnector, firstConnector);
                    }
                    if (familyInstance == null)
                    {
                        familyInstance = doc.Create.NewUnionFitting(secondConnector, firstConnector);
                    }
                }
                else
                {
                    familyInstance = doc.Create.NewElbowFitting(firstConnector, secondConnector);
                }
                if (fittingDist > 0.0 && familyInstance != null && firstMep is Pipe && MepFittingUtility.GetFittingFamilyPartType(familyInstance.Symbol) == PartType.Elbow)
                {
                    AutoConnectProcess.MoveTransitionsAway(doc, familyInstance, fittingDist);
                }
                result = familyInstance;
            }
            catch (Exception)
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Finds the run of a tee as the two curves whose directions are parallel or opposite (sin
        /// of the angle below 0.01, about 0.57 degrees). The third curve is the branch. The wider
        /// run connector goes first, with a 0.1 mm bias toward the earlier one. If NewTeeFitting
        /// throws, it is retried once with the run connectors swapped.
        /// </summary>
        private static FamilyInstance CreateTeeFitting(Document doc, MEPCurve firstMep, Connector firstConnector, MEPCurve secondMep, Connector secondConnector, MEPCurve thirdMep, Connector thirdConnector, double fittingDist = 0)
        {
            FamilyInstance familyInstance = null;
            FamilyInstance result;
            try
            {
                XYZ pipeDirection = MEPCurveCommon.GetPipeDirection(firstMep);
                XYZ pipeDirection2 = MEPCurveCommon.GetPipeDirection(secondMep);
                XYZ pipeDirection3 = MEPCurveCommon.GetPipeDirection(thirdMep);
                double mepWidth = MEPCurveCommon.GetMepWidth(firstMep);
                double mepWidth2 = MEPCurveCommon.GetMepWidth(secondMep);
                double mepWidth3 = MEPCurveCommon.GetMepWidth(thirdMep);
                // The 0.1 mm bias lets equal widths keep the earlier curve first. For example, 100
                // and 100 give 100.1 > 100, so firstConnector leads.
                double value = MathTool.mmToRevit(0.1);
                // A sine near zero accepts both parallel and opposite directions, so a run whose
                // curves point toward each other still qualifies.
                if (Math.Sin(pipeDirection.AngleTo(pipeDirection2)) < 0.01)
                {
                    Connector connector = (mepWidth + value > mepWidth2) ? firstConnector : secondConnector;
                    Connector connector2 = (mepWidth + value > mepWidth2) ? secondConnector : firstConnector;
                    try
                    {
                        familyInstance = doc.Create.NewTeeFitting(connector, connector2, thirdConnector);
                    }
                    catch (Exception)
                    {
                        familyInstance = doc.Create.NewTeeFitting(connector2, connector, thirdConnector);
                    }
                }
                else if (Math.Sin(pipeDirection.AngleTo(pipeDirection3)) < 0.01)
                {
                    Connector connector3 = (mepWidth + value > mepWidth3) ? firstConnector : thirdConnector;
                    Connector connector4 = (mepWidth + value > mepWidth3) ? thirdConnector : firstConnector;
                    try
                    {
                        familyInstance = doc.Create.NewTeeFitting(connector3, connector4, secondConnector);
                    }
                    catch (Exception)
                    {
                        familyInstance = doc.Create.NewTeeFitting(connector4, connector3, secondConnector);
                    }
                }
                else
                {
                    // When the first curve is parallel to neither of the others, the second and
                    // third are taken as the run without a further test.
                    Connector connector5 = (mepWidth2 + value > mepWidth3) ? secondConnector : thirdConnector;
                    Connector connector6 = (mepWidth2 + value > mepWidth3) ? thirdConnector : secondConnector;
                    try
                    {
                        familyInstance = doc.Create.NewTeeFitting(connector5, connector6, firstConnector);
                    }
                    catch (Exception)
                    {
                        familyInstance = doc.Create.NewTeeFitting(connector6, connector5, firstConnector);
                    }
                }
                // Transitions next to the new tee are pushed out so the size change sits away from
                // the tee.
                if (fittingDist > 0.0 && familyInstance != null && firstMep is Pipe)
                {
                    AutoConnectProcess.MoveTransitionsAway(doc, familyInstance, fittingDist);
                }
                result = familyInstance;
            }
            catch (Exception)
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// For each connector of the new fitting whose neighbor is a family instance of part type
        /// Transition, a straight pipe is inserted between the fitting and that transition.
        /// fittingDist is in millimetres.
        /// </summary>
        private static void MoveTransitionsAway(Document doc, FamilyInstance fitting, double fittingDist)
        {
            if (fittingDist > 0.0)
            {
                foreach (Connector connector in fitting.MEPModel.ConnectorManager.Connectors)
                {
                    Connector connector2 = MEPCurveCommon.FindRefConnector(connector, false);
                    if (connector2 != null && connector2.Owner is FamilyInstance && MepFittingUtility.GetFittingFamilyPartType((connector2.Owner as FamilyInstance).Symbol) == PartType.Transition)
                    {
                        AutoConnectProcess.InsertPipeBeforeTransition(doc, fitting, connector, (connector2.Owner as FamilyInstance), connector2, MathTool.mmToRevit(fittingDist));
                    }
                }
            }
        }

        /// <summary>
        /// Deduplicates by ElementId, so the same curve reached through several pairs is tracked
        /// once.
        /// </summary>
        private void AddProcessPipe(Element element)
        {
            if (this._processPipes.FindIndex((Element existing) => existing.Id == element.Id) < 0)
            {
                this._processPipes.Add(element);
            }
        }

        /// <summary>
        /// Used when an original curve is split and deleted, so the invalid element is no longer
        /// searched for connectors.
        /// </summary>
        private void RemoveProcessPipe(Element element)
        {
            int num = this._processPipes.FindIndex((Element existing) => existing.Id == element.Id);
            if (num >= 0)
            {
                this._processPipes.RemoveAt(num);
            }
        }

        /// <summary>
        /// True when the point is within _tolerance of any recorded meeting point.
        /// </summary>
        private bool IsInterPoint(XYZ point)
        {
            return this._processInterPts.FindIndex((XYZ existing) => existing.DistanceTo(point) < this._tolerance) >= 0;
        }

        /// <summary>
        /// Two curves: if both are Tap ducts and a takeoff succeeds, the result is true. If not, a
        /// same collinear pair is merged. Otherwise the pair is joined geometrically and fittings
        /// are built from the recorded points and gap segments.
        /// </summary>
        private bool ConnectTwoPipes(Document doc, Element firstPipe, Element secondPipe)
        {
            bool result;
            if (firstPipe == null || secondPipe == null)
            {
                result = false;
            }
            else
            {
                if (!AutoConnectProcess.IsAllTapDucts(new List<MEPCurve>
                {
                    firstPipe as MEPCurve,
                    secondPipe as MEPCurve
                }) || AutoConnectProcess.CreateTakeoffFitting(doc, firstPipe as Duct, secondPipe as Duct) == null)
                {
                    if (AutoConnectProcess.IsSameCollinearPair(new List<MEPCurve>
                    {
                        firstPipe as MEPCurve,
                        secondPipe as MEPCurve
                    }))
                    {
                        result = AutoConnectProcess.MergeCollinearMep(firstPipe as MEPCurve, secondPipe as MEPCurve);
                        return result;
                    }
                    if (!this.ConnectPipePair(doc, firstPipe, secondPipe))
                    {
                        result = false;
                        return result;
                    }
                    if (!this.CreateFittings(doc))
                    {
                        result = false;
                        return result;
                    }
                }
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Angle between the two line directions in degrees, from 0 to 180. For example,
        /// perpendicular lines give 90 and opposite directions give 180. It gives 0 when either
        /// curve is not a Line.
        /// </summary>
        private double GetAngleDegrees(Element firstPipe, Element secondPipe)
        {
            Line line = MEPCurveCommon.GetCurve(firstPipe) as Line;
            Line line2 = MEPCurveCommon.GetCurve(secondPipe) as Line;
            double result;
            if (line != null && line2 != null)
            {
                result = line.Direction.AngleTo(line2.Direction) * 180.0 / Math.PI;
            }
            else
            {
                result = 0.0;
            }
            return result;
        }

        /// <summary>
        /// Three curves: an all-Tap duct set first tries a merged-pair takeoff. Otherwise the first
        /// curve is joined to the second and the second to the third, overlapping pieces are
        /// deleted, and fittings are built.
        /// </summary>
        private bool ConnectThreePipes(Document doc, Element firstPipe, Element secondPipe, Element thirdPipe)
        {
            bool result;
            if (firstPipe == null || secondPipe == null || thirdPipe == null)
            {
                result = false;
            }
            else if (!AutoConnectProcess.IsAllTapDucts(new List<MEPCurve>
            {
                firstPipe as MEPCurve,
                secondPipe as MEPCurve,
                thirdPipe as MEPCurve
            }) || AutoConnectProcess.CreateTakeoffForThreeDucts(doc, firstPipe as Duct, secondPipe as Duct, thirdPipe as Duct) == null)
            {
                // The UniqueId is read now, because the first pairing may split and delete the
                // second curve, after which the element can no longer be queried.
                string key = secondPipe.UniqueId;
                if (!this.ConnectPipePair(doc, firstPipe, secondPipe))
                {
                    result = false;
                }
                else
                {
                    // If the second curve was split, the piece whose midpoint lies nearer the
                    // third curve's line carries on the chain.
                    if (secondPipe.IsValidObject)
                    {
                        if (!this.ConnectPipePair(doc, secondPipe, thirdPipe))
                        {
                            result = false;
                            return result;
                        }
                    }
                    else
                    {
                        if (!this._deletePipes.ContainsKey(key))
                        {
                            result = false;
                            return result;
                        }
                        Element element = this.GetNearerPipe(thirdPipe, this._deletePipes[key].Item1, this._deletePipes[key].Item2);
                        if (!this.ConnectPipePair(doc, element, thirdPipe))
                        {
                            result = false;
                            return result;
                        }
                    }
                    // Overlap cleanup runs before fittings, so a duplicate segment does not add a
                    // second connector at a junction.
                    this.DeleteOverlappedPipes(doc);
                    if (!this.CreateFittings(doc))
                    {
                        result = false;
                    }
                    else
                    {
                        result = true;
                    }
                }
            }
            else
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Four curves are joined as the chain 1-2, 2-3, 3-4. The second and third curves may each
        /// be replaced by their split piece nearer the next curve. No takeoff is tried.
        /// </summary>
        private bool ConnectFourPipes(Document doc, Element firstPipe, Element secondPipe, Element thirdPipe, Element fourthPipe)
        {
            bool result;
            if (firstPipe == null || secondPipe == null || thirdPipe == null || fourthPipe == null)
            {
                result = false;
            }
            else
            {
                string key = secondPipe.UniqueId;
                string key2 = thirdPipe.UniqueId;
                if (!this.ConnectPipePair(doc, firstPipe, secondPipe))
                {
                    result = false;
                }
                else
                {
                    if (secondPipe.IsValidObject)
                    {
                        if (!this.ConnectPipePair(doc, secondPipe, thirdPipe))
                        {
                            result = false;
                            return result;
                        }
                    }
                    else
                    {
                        if (!this._deletePipes.ContainsKey(key))
                        {
                            result = false;
                            return result;
                        }
                        Element element = this.GetNearerPipe(thirdPipe, this._deletePipes[key].Item1, this._deletePipes[key].Item2);
                        if (!this.ConnectPipePair(doc, element, thirdPipe))
                        {
                            result = false;
                            return result;
                        }
                    }
                    // The third curve may have been split by the 2-3 pairing, so it is checked
                    // again before the last pair.
                    if (thirdPipe.IsValidObject)
                    {
                        if (!this.ConnectPipePair(doc, thirdPipe, fourthPipe))
                        {
                            result = false;
                            return result;
                        }
                    }
                    else
                    {
                        if (!this._deletePipes.ContainsKey(key2))
                        {
                            result = false;
                            return result;
                        }
                        Element element2 = this.GetNearerPipe(fourthPipe, this._deletePipes[key2].Item1, this._deletePipes[key2].Item2);
                        if (!this.ConnectPipePair(doc, element2, fourthPipe))
                        {
                            result = false;
                            return result;
                        }
                    }
                    this.DeleteOverlappedPipes(doc);
                    if (!this.CreateFittings(doc))
                    {
                        result = false;
                    }
                    else
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Picks the candidate whose midpoint is nearer to the target's bounded line. A tie returns
        /// secondCandidate.
        /// </summary>
        private Element GetNearerPipe(Element target, Element firstCandidate, Element secondCandidate)
        {
            Line line = MEPCurveCommon.GetCurve(target) as Line;
            Line line2 = MEPCurveCommon.GetCurve(firstCandidate) as Line;
            XYZ p = (line2.GetEndPoint(0) + line2.GetEndPoint(1)) / 2.0;
            Line line3 = MEPCurveCommon.GetCurve(secondCandidate) as Line;
            XYZ p2 = (line3.GetEndPoint(0) + line3.GetEndPoint(1)) / 2.0;
            Element result;
            if (line.Distance(p) < line.Distance(p2))
            {
                result = firstCandidate;
            }
            else
            {
                result = secondCandidate;
            }
            return result;
        }

        /// <summary>
        /// Registers both curves, then picks a strategy. Collinear is tested before parallel
        /// because collinear lines are also parallel. Lines that meet within _tolerance are both
        /// cut or extended to the common point. Any other non-parallel pair is handled as skew.
        /// </summary>
        private bool ConnectPipePair(Document doc, Element firstPipe, Element secondPipe)
        {
            this.AddProcessPipe(firstPipe);
            this.AddProcessPipe(secondPipe);
            Line line = MEPCurveCommon.GetCurve(firstPipe) as Line;
            Line line2 = MEPCurveCommon.GetCurve(secondPipe) as Line;
            bool result;
            if (line == null || line2 == null)
            {
                result = false;
            }
            else if (MEPCurveCommon.IsPipeColline(line, line2))
            {
                result = this.ConnectCollinear(doc, firstPipe, secondPipe);
            }
            else if (MEPCurveCommon.IsPipeParallel(line, line2))
            {
                result = this.ConnectParallel(doc, firstPipe, secondPipe, this._nConnectAngle);
            }
            else
            {
                XYZ onPt = null;
                // The tolerance is converted back to millimetres, the unit in which this helper
                // receives its tolerance.
                if (MEPCurveCommon.IsPipeIntersect(line, line2, out onPt, true, MathTool.RevitTomm(this._tolerance)))
                {
                    // The first curve is the main one and the second is the other. The second is
                    // then processed as non-main, which changes how ConnectPipeAtPoint treats ends
                    // lying within the other curve's width.
                    if (!this.ConnectPipeAtPoint(doc, firstPipe, onPt, true, secondPipe))
                    {
                        result = false;
                    }
                    else if (!this.ConnectPipeAtPoint(doc, secondPipe, onPt, false, firstPipe))
                    {
                        result = false;
                    }
                    else
                    {
                        result = true;
                    }
                }
                else
                {
                    result = this.ConnectSkew(doc, firstPipe, secondPipe, this._nConnectAngle);
                }
            }
            return result;
        }

        /// <summary>
        /// Points lying on a gap segment are dropped first, because those junctions are built from
        /// segment groups. Each connected group then gets one fitting, followed by each remaining
        /// point. The return value is the outcome of the last point processed, or true when no
        /// points remain.
        /// </summary>
        private bool CreateFittings(Document doc)
        {
            this.RemovePointsOnInterLines();
            foreach (List<AutoConnectProcess.InterLine> group in this.GroupInterLines(this._interLines))
            {
                this.CreateFittingOnInterLines(doc, group);
            }
            bool result = true;
            foreach (XYZ point in this._processInterPts)
            {
                result = this.CreateFittingOnPoint(doc, point);
            }
            return result;
        }

        /// <summary>
        /// Each valid tracked curve contributes at most one open connector: the first one lying
        /// within tolerance of any segment in the group. The cross center passed on is the start of
        /// the first segment.
        /// </summary>
        private bool CreateFittingOnInterLines(Document doc, List<AutoConnectProcess.InterLine> interLines)
        {
            if (interLines.Count < 1)
            {
                return false;
            }
            List<Tuple<MEPCurve, Connector>> list = new List<Tuple<MEPCurve, Connector>>();
            foreach (Element element in this._processPipes)
            {
                if (!element.IsValidObject)
                {
                    continue;
                }
                foreach (AutoConnectProcess.InterLine interLine in interLines)
                {
                    Connector connector = MEPCurveCommon.FindConnector(element, interLine.Segment, MathTool.RevitTomm(this._tolerance));
                    if (connector != null && !connector.IsConnected)
                    {
                        // AdjustPipePrecision is called at the connector origin so that the curve
                        // end coordinates line up before the fitting is placed.
                        MEPCurveCommon.AdjustPipePrecision(element, connector.Origin, 1.0);
                        Tuple<MEPCurve, Connector> item = new Tuple<MEPCurve, Connector>(element as MEPCurve, connector);
                        list.Add(item);
                        break;
                    }
                }
            }
            FamilyInstance familyInstance = this.CreateFitting(doc, list, interLines[0].Segment.GetEndPoint(0), this._dFittingDist);
            if (familyInstance != null)
            {
                this._allCreateFittings.Add(familyInstance);
            }
            return familyInstance != null;
        }

        /// <summary>
        /// Collects every open connector within _tolerance of the point from all valid tracked
        /// curves. Fewer than two gives false and no fitting.
        /// </summary>
        private bool CreateFittingOnPoint(Document doc, XYZ point)
        {
            List<Tuple<MEPCurve, Connector>> list = new List<Tuple<MEPCurve, Connector>>();
            using (List<Element>.Enumerator enumerator = this._processPipes.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    Element element = enumerator.Current;
                    if (element.IsValidObject)
                    {
                        Connector connector = MEPCurveCommon.FindConnector(element, point, MathTool.RevitTomm(this._tolerance));
                        if (connector != null && !connector.IsConnected)
                        {
                            MEPCurveCommon.AdjustPipePrecision(element, point, 1.0);
                            Tuple<MEPCurve, Connector> item = new Tuple<MEPCurve, Connector>(element as MEPCurve, connector);
                            list.Add(item);
                        }
                    }
                }
            }
            if (list.Count < 2)
            {
                return false;
            }
            FamilyInstance familyInstance = this.CreateFitting(doc, list, point, this._dFittingDist);
            if (familyInstance != null)
            {
                this._allCreateFittings.Add(familyInstance);
            }
            return familyInstance != null;
        }

        /// <summary>
        /// True when a curve with the same ElementId is already tracked.
        /// </summary>
        private bool ContainsProcessPipe(Element element)
        {
            return this._processPipes.FindIndex((Element existing) => existing.Id == element.Id) >= 0;
        }

        /// <summary>
        /// Same selection as CreateNewFitting_Directly, but with connectors already chosen: two
        /// give an elbow, union or transition, three a tee, and four a sorted cross. Pipe routing
        /// rules are swapped for the call and restored. A null result with two or more connectors,
        /// including five or more which match no branch, sets _IsSucceed to false.
        /// </summary>
        private FamilyInstance CreateFitting(Document doc, List<Tuple<MEPCurve, Connector>> connectors, XYZ center, double fittingDist = 0)
        {
            FamilyInstance result = null;
            if (connectors.Count >= 2)
            {
                List<MEPCurve> list = new List<MEPCurve>();
                foreach (Tuple<MEPCurve, Connector> tuple in connectors)
                {
                    // Non-pipe curves are stored as null here, so the Pipe test below fails for
                    // duct sets and no routing rules are touched.
                    list.Add(tuple.Item1 as Pipe);
                }
                List<Tuple<PipeType, RoutingPreferenceRuleGroupType, List<RoutingPreferenceRule>>> list2 = new List<Tuple<PipeType, RoutingPreferenceRuleGroupType, List<RoutingPreferenceRule>>>();
                if (connectors.Count == 2 || connectors.Count == 3)
                {
                    if (list[0] is Pipe)
                    {
                        RoutingPreferenceRuleGroupType routingGroupType = MepFittingUtility.GetRoutingGroupType(list);
                        AutoConnectProcess.OverrideRoutingPreference(doc, list, routingGroupType, ref list2);
                        if (routingGroupType != RoutingPreferenceRuleGroupType.Transitions)
                        {
                            AutoConnectProcess.OverrideRoutingPreference(doc, list, RoutingPreferenceRuleGroupType.Transitions, ref list2);
                        }
                    }
                    if (connectors.Count == 2)
                    {
                        result = AutoConnectProcess.CreateTwoWayFitting(doc, connectors[0].Item1, connectors[0].Item2, connectors[1].Item1, connectors[1].Item2, fittingDist);
                    }
                    else if (connectors.Count == 3)
                    {
                        result = AutoConnectProcess.CreateTeeFitting(doc, connectors[0].Item1, connectors[0].Item2, connectors[1].Item1, connectors[1].Item2, connectors[2].Item1, connectors[2].Item2, fittingDist);
                    }
                }
                else if (connectors.Count == 4)
                {
                    // Sorting happens before the routing overrides, because the opposite pairs 0/2
                    // and 1/3 used for the transition rules come from this order.
                    AutoConnectProcess.SortCrossConnectors(ref connectors, center);
                    if (list[0] is Pipe)
                    {
                        RoutingPreferenceRuleGroupType routingGroupType2 = MepFittingUtility.GetRoutingGroupType(list);
                        AutoConnectProcess.OverrideRoutingPreference(doc, list, routingGroupType2, ref list2);
                        if (routingGroupType2 != RoutingPreferenceRuleGroupType.Transitions)
                        {
                            List<MEPCurve> list3 = new List<MEPCurve>
                            {
                                connectors[0].Item1,
                                connectors[2].Item1
                            };
                            AutoConnectProcess.OverrideRoutingPreference(doc, list3, RoutingPreferenceRuleGroupType.Transitions, ref list2);
                            List<MEPCurve> list4 = new List<MEPCurve>
                            {
                                connectors[1].Item1,
                                connectors[3].Item1
                            };
                            AutoConnectProcess.OverrideRoutingPreference(doc, list4, RoutingPreferenceRuleGroupType.Transitions, ref list2);
                        }
                    }
                    result = AutoConnectProcess.CreateCrossFitting(doc, connectors[0].Item1, connectors[0].Item2, connectors[1].Item1, connectors[1].Item2, connectors[2].Item1, connectors[2].Item2, connectors[3].Item1, connectors[3].Item2, fittingDist);
                }
                foreach (Tuple<PipeType, RoutingPreferenceRuleGroupType, List<RoutingPreferenceRule>> tuple2 in list2)
                {
                    MepFittingUtility.SetPipeTypeRoutingPreferenceRule(tuple2.Item1, tuple2.Item2, tuple2.Item3);
                }
                if (result == null)
                {
                    this._IsSucceed = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Extends the second curve to the first curve's end nearer the second curve's line, with
        /// no other curve passed. For example, first 0→5 and second 8→12 on one axis put the point
        /// at 5, and the second becomes 5→12. The point is recorded as a meeting point for a later
        /// union or transition.
        /// </summary>
        private bool ConnectCollinear(Document doc, Element firstPipe, Element secondPipe)
        {
            Line line = MEPCurveCommon.GetCurve(firstPipe) as Line;
            Line line2 = MEPCurveCommon.GetCurve(secondPipe) as Line;
            XYZ nearEnd = (line2.Distance(line.GetEndPoint(0)) < line2.Distance(line.GetEndPoint(1))) ? line.GetEndPoint(0) : line.GetEndPoint(1);
            return this.ConnectPipeAtPoint(doc, secondPipe, nearEnd, true, null);
        }

        /// <summary>
        /// Joins two parallel, non-collinear curves. Each curve's ends are projected onto the
        /// other's axis, and the distance from each projection to the bounded segment shows whether
        /// the curves overlap along their length. Depending on that overlap, the link is an angled
        /// or perpendicular copied segment, a gap segment for sideways-overlapping sections, or a T
        /// into the longer curve. Whether the cross sections overlap decides between a link pipe
        /// and a gap segment.
        /// </summary>
        private bool ConnectParallel(Document doc, Element firstPipe, Element secondPipe, int connectAngle)
        {
            Line line = MEPCurveCommon.GetCurve(firstPipe) as Line;
            Line line2 = MEPCurveCommon.GetCurve(secondPipe) as Line;
            // Both cross sections are expressed in a frame taken from the first curve's start. If
            // their extents reported by PipeSectInfo overlap on both axes, the curves overlap
            // sideways and there is no room for a link pipe.
            Transform workPlaneTransform = MEPCurveCommon.GetWorkPlaneTransform(firstPipe, line.GetEndPoint(0), false);
            PipeSectInfo pipeSectInfoInWorkPlaneCoord = PipeSectInfo.GetPipeSectInfoInWorkPlaneCoord(firstPipe, line.GetEndPoint(0), workPlaneTransform);
            PipeSectInfo pipeSectInfoInWorkPlaneCoord2 = PipeSectInfo.GetPipeSectInfoInWorkPlaneCoord(secondPipe, line2.GetEndPoint(0), workPlaneTransform);
            bool flag = false;
            if (MathTool.IsDoubleRangeOverLap(pipeSectInfoInWorkPlaneCoord.MinX, pipeSectInfoInWorkPlaneCoord.MaxX, pipeSectInfoInWorkPlaneCoord2.MinX, pipeSectInfoInWorkPlaneCoord2.MaxX) && MathTool.IsDoubleRangeOverLap(pipeSectInfoInWorkPlaneCoord.MinY, pipeSectInfoInWorkPlaneCoord.MaxY, pipeSectInfoInWorkPlaneCoord2.MinY, pipeSectInfoInWorkPlaneCoord2.MaxY))
            {
                flag = true;
            }
            // Zero distances (at most 1e-6) below mean a projected end falls within the other
            // segment. For example, num = 0 means the second curve's start lies alongside the
            // first.
            Line line3 = Line.CreateUnbound(line.Origin, line.Direction);
            IntersectionResult intersectionResult = line3.Project(line2.GetEndPoint(0));
            IntersectionResult intersectionResult2 = line3.Project(line2.GetEndPoint(1));
            double num = line.Distance(intersectionResult.XYZPoint);
            double num2 = line.Distance(intersectionResult2.XYZPoint);
            Line line4 = Line.CreateUnbound(line2.Origin, line2.Direction);
            IntersectionResult intersectionResult3 = line4.Project(line.GetEndPoint(0));
            IntersectionResult intersectionResult4 = line4.Project(line.GetEndPoint(1));
            double num3 = line2.Distance(intersectionResult3.XYZPoint);
            double num4 = line2.Distance(intersectionResult4.XYZPoint);
            bool result;
            // The curves are staggered with no lengthwise overlap. The first curve's end whose
            // projection lands nearer the second segment is the one linked.
            if (num > 1E-06 && num2 > 1E-06 && num3 > 1E-06 && num4 > 1E-06)
            {
                XYZ projectedPoint = null;
                XYZ endPointOfFirst = null;
                if (num3 < num4)
                {
                    projectedPoint = intersectionResult3.XYZPoint;
                    endPointOfFirst = line.GetEndPoint(0);
                }
                else
                {
                    projectedPoint = intersectionResult4.XYZPoint;
                    endPointOfFirst = line.GetEndPoint(1);
                }
                // With an angle other than 90 and no sideways overlap, the second curve is trimmed
                // at the angle point and a link runs diagonally from the first curve's end.
                if (!flag && connectAngle != 90)
                {
                    double num5 = projectedPoint.DistanceTo(endPointOfFirst);
                    // For example, an offset of 2 and an angle of 45 give tan = 1, so the angle
                    // point is 2 from the projection. At 60 degrees it is about 1.155.
                    double num6 = Math.Tan(Math.PI * (double)connectAngle / 180.0);
                    double value = num5 / num6;
                    // The offset runs from the projection toward the second curve's start.
                    XYZ direction = (line2.GetEndPoint(0) - projectedPoint).Normalize();
                    XYZ anglePoint = projectedPoint + value * direction;
                    LocationCurve locationCurve = secondPipe.Location as LocationCurve;
                    if (locationCurve != null)
                    {
                        XYZ endPoint = line2.GetEndPoint(0);
                        XYZ endPoint2 = line2.GetEndPoint(1);
                        // The second curve's end nearer the projection is replaced by the angle
                        // point, and its other end stays.
                        if (endPoint.DistanceTo(projectedPoint) < endPoint2.DistanceTo(projectedPoint))
                        {
                            locationCurve.Curve = Line.CreateBound(anglePoint, endPoint2);
                        }
                        else
                        {
                            locationCurve.Curve = Line.CreateBound(endPoint, anglePoint);
                        }
                    }
                    this.CreateLinkPipe(doc, firstPipe, anglePoint, endPointOfFirst);
                }
                else
                {
                    // At 90 degrees, or when the sections overlap sideways, the second curve is
                    // first brought to the projection of the first curve's end.
                    if (!this.ConnectPipeAtPoint(doc, secondPipe, projectedPoint, true, null))
                    {
                        return false;
                    }
                    // When the sections overlap, a gap segment stands in for a link pipe and a
                    // fitting is later built across it.
                    if (flag)
                    {
                        Line interLine = Line.CreateBound(projectedPoint, endPointOfFirst);
                        this.AddInterLine(interLine);
                    }
                    else
                    {
                        this.CreateLinkPipe(doc, firstPipe, endPointOfFirst, projectedPoint);
                    }
                }
            }
            else if (num <= 1E-06 && num2 > 1E-06)
            {
                // The second curve's start lies alongside the first, so the first curve is cut or
                // reached at that projection, and the second curve's start is linked to it.
                XYZ projectedPoint2 = intersectionResult.XYZPoint;
                XYZ endPoint3 = line2.GetEndPoint(0);
                if (!this.ConnectPipeAtPoint(doc, firstPipe, projectedPoint2, true, null))
                {
                    result = false;
                    return result;
                }
                if (flag)
                {
                    Line interLine2 = Line.CreateBound(projectedPoint2, endPoint3);
                    this.AddInterLine(interLine2);
                }
                else
                {
                    this.CreateLinkPipe(doc, secondPipe, endPoint3, projectedPoint2);
                }
            }
            else if (num > 1E-06 && num2 <= 1E-06)
            {
                // Mirror case: the second curve's end lies alongside the first.
                XYZ projectedPoint3 = intersectionResult2.XYZPoint;
                XYZ endPoint4 = line2.GetEndPoint(1);
                if (!this.ConnectPipeAtPoint(doc, firstPipe, projectedPoint3, true, null))
                {
                    result = false;
                    return result;
                }
                if (flag)
                {
                    Line interLine3 = Line.CreateBound(projectedPoint3, endPoint4);
                    this.AddInterLine(interLine3);
                }
                else
                {
                    this.CreateLinkPipe(doc, secondPipe, endPoint4, projectedPoint3);
                }
            }
            else
            {
                // The remaining cases have one curve's span inside the other's. With the sections
                // overlapping sideways, no join is possible and false is returned.
                if (flag)
                {
                    result = false;
                    return result;
                }
                // A link is made from the shorter curve's start to its projection on the longer
                // curve, and the longer curve is cut or reached there, forming a T.
                if (line.Length > line2.Length)
                {
                    this.CreateLinkPipe(doc, secondPipe, line2.GetEndPoint(0), intersectionResult.XYZPoint);
                    if (!this.ConnectPipeAtPoint(doc, firstPipe, intersectionResult.XYZPoint, true, null))
                    {
                        result = false;
                        return result;
                    }
                }
                else
                {
                    this.CreateLinkPipe(doc, firstPipe, line.GetEndPoint(0), intersectionResult3.XYZPoint);
                    if (!this.ConnectPipeAtPoint(doc, secondPipe, intersectionResult3.XYZPoint, true, null))
                    {
                        result = false;
                        return result;
                    }
                }
            }
            result = true;
            return result;
        }

        /// <summary>
        /// Joins two non-parallel curves that do not meet. If their vertical bands overlap, both
        /// are cut or extended to their nearest points and a gap segment bridges them. Otherwise a
        /// link pipe is added: at 90 degrees it runs straight between the nearest points, and at
        /// other angles one curve is trimmed at an angle point so the link meets the other curve
        /// obliquely. The 0.1 on-segment test is in internal units.
        /// </summary>
        private bool ConnectSkew(Document doc, Element firstPipe, Element secondPipe, int connectAngle)
        {
            Line line = MEPCurveCommon.GetCurve(firstPipe) as Line;
            Line line2 = MEPCurveCommon.GetCurve(secondPipe) as Line;
            XYZ pointOnFirst = null;
            XYZ pointOnSecond = null;
            // These points are projections of one curve's ends onto the other's axis, not the
            // exact common perpendicular.
            this.GetClosestPoints(line, line2, out pointOnFirst, out pointOnSecond);
            Tuple<double, double> firstRange = AutoConnectProcess.GetElevationRange(firstPipe);
            Tuple<double, double> secondRange = AutoConnectProcess.GetElevationRange(secondPipe);
            bool result;
            // Curves at roughly the same height are treated like an intersection, and the height
            // difference is left to a gap segment.
            if (MathTool.IsDoubleRangeOverLap(firstRange.Item1, firstRange.Item2, secondRange.Item1, secondRange.Item2))
            {
                if (!this.ConnectPipeAtPoint(doc, firstPipe, pointOnFirst, true, secondPipe))
                {
                    result = false;
                }
                else if (!this.ConnectPipeAtPoint(doc, secondPipe, pointOnSecond, false, firstPipe))
                {
                    result = false;
                }
                else
                {
                    // Line.CreateBound throws when the two points coincide or are too close. In
                    // that case no gap segment is needed and the exception is ignored.
                    try
                    {
                        Line interLine = Line.CreateBound(pointOnFirst, pointOnSecond);
                        this.AddInterLine(interLine);
                    }
                    catch (Exception)
                    {
                    }
                    result = true;
                }
            }
            else if (connectAngle == 90)
            {
                // At 90 degrees the link runs straight between the two nearest points, for example
                // a vertical riser between crossing curves at different heights, and both curves
                // are then brought to its ends.
                this.CreateLinkPipe(doc, firstPipe, pointOnFirst, pointOnSecond);
                if (!this.ConnectPipeAtPoint(doc, firstPipe, pointOnFirst, true, null))
                {
                    result = false;
                }
                else if (!this.ConnectPipeAtPoint(doc, secondPipe, pointOnSecond, true, null))
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            }
            else if (line.Distance(pointOnFirst) < 0.1)
            {
                // pointOnFirst lies on the first curve's segment. If pointOnSecond is off the
                // second curve's segment, the second curve is trimmed toward its far end and
                // linked diagonally to pointOnFirst.
                if (line2.Distance(pointOnSecond) >= 0.1)
                {
                    // The angle point is measured from pointOnSecond along the second curve, away
                    // from pointOnFirst.
                    XYZ xyz = this.GetAnglePoint(pointOnFirst, pointOnSecond, line2, connectAngle);
                    LocationCurve locationCurve = secondPipe.Location as LocationCurve;
                    if (locationCurve != null)
                    {
                        XYZ endPoint = line2.GetEndPoint(0);
                        XYZ endPoint2 = line2.GetEndPoint(1);
                        if (endPoint.DistanceTo(pointOnFirst) < endPoint2.DistanceTo(pointOnFirst))
                        {
                            locationCurve.Curve = Line.CreateBound(xyz, endPoint2);
                        }
                        else
                        {
                            locationCurve.Curve = Line.CreateBound(endPoint, xyz);
                        }
                    }
                    this.CreateLinkPipe(doc, secondPipe, xyz, pointOnFirst);
                    if (!this.ConnectPipeAtPoint(doc, firstPipe, pointOnFirst, true, null))
                    {
                        result = false;
                    }
                    else
                    {
                        result = true;
                    }
                }
                else
                {
                    // Both nearest points lie on their segments, so a straight link is used as in
                    // the 90-degree case.
                    this.CreateLinkPipe(doc, firstPipe, pointOnFirst, pointOnSecond);
                    if (!this.ConnectPipeAtPoint(doc, firstPipe, pointOnFirst, true, null))
                    {
                        result = false;
                    }
                    else if (!this.ConnectPipeAtPoint(doc, secondPipe, pointOnSecond, true, null))
                    {
                        result = false;
                    }
                    else
                    {
                        result = true;
                    }
                }
            }
            else if (line2.Distance(pointOnSecond) < 0.1)
            {
                // pointOnSecond lies on the second curve, so the first curve is the one trimmed,
                // and its angle point links to pointOnSecond.
                XYZ xyz2 = this.GetAnglePoint(pointOnSecond, pointOnFirst, line, connectAngle);
                LocationCurve locationCurve2 = firstPipe.Location as LocationCurve;
                if (locationCurve2 != null)
                {
                    XYZ endPoint3 = line.GetEndPoint(0);
                    XYZ endPoint4 = line.GetEndPoint(1);
                    if (endPoint3.DistanceTo(pointOnSecond) < endPoint4.DistanceTo(pointOnSecond))
                    {
                        locationCurve2.Curve = Line.CreateBound(xyz2, endPoint4);
                    }
                    else
                    {
                        locationCurve2.Curve = Line.CreateBound(endPoint3, xyz2);
                    }
                }
                this.CreateLinkPipe(doc, firstPipe, xyz2, pointOnSecond);
                if (!this.ConnectPipeAtPoint(doc, secondPipe, pointOnSecond, true, null))
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            }
            else
            {
                // Neither point lies on its segment. The first curve is trimmed and linked in the
                // same way as the previous case.
                XYZ xyz3 = this.GetAnglePoint(pointOnSecond, pointOnFirst, line, connectAngle);
                LocationCurve locationCurve3 = firstPipe.Location as LocationCurve;
                if (locationCurve3 != null)
                {
                    XYZ endPoint5 = line.GetEndPoint(0);
                    XYZ endPoint6 = line.GetEndPoint(1);
                    if (endPoint5.DistanceTo(pointOnSecond) < endPoint6.DistanceTo(pointOnSecond))
                    {
                        locationCurve3.Curve = Line.CreateBound(xyz3, endPoint6);
                    }
                    else
                    {
                        locationCurve3.Curve = Line.CreateBound(endPoint5, xyz3);
                    }
                }
                this.CreateLinkPipe(doc, firstPipe, xyz3, pointOnSecond);
                if (!this.ConnectPipeAtPoint(doc, secondPipe, pointOnSecond, true, null))
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns toPoint moved toward the line's end farther from fromPoint by |fromPoint −
        /// toPoint| / tan(connectAngle). For example, a gap of 1 at 30 degrees moves about 1.732,
        /// and at 45 degrees it moves 1. Any exception returns toPoint unchanged.
        /// </summary>
        private XYZ GetAnglePoint(XYZ fromPoint, XYZ toPoint, Line line, int connectAngle)
        {
            XYZ result;
            try
            {
                XYZ farEnd = this.GetFarEndPoint(line, fromPoint);
                double distance = fromPoint.DistanceTo(toPoint);
                double num = Math.Tan(Math.PI * (double)connectAngle / 180.0);
                double value = distance / num;
                // The direction runs from toPoint to the far end, so the angle point stays on the
                // part of the curve that is kept.
                XYZ direction = farEnd - toPoint;
                direction = direction.Normalize();
                XYZ anglePoint = toPoint + value * direction;
                line.Distance(anglePoint);
                result = anglePoint;
            }
            catch (Exception)
            {
                result = toPoint;
            }
            return result;
        }

        /// <summary>
        /// Returns the end farther from the point. A tie returns end 0.
        /// </summary>
        private XYZ GetFarEndPoint(Line line, XYZ point)
        {
            XYZ endPoint = line.GetEndPoint(0);
            XYZ endPoint2 = line.GetEndPoint(1);
            XYZ result;
            if (endPoint.DistanceTo(point) < endPoint2.DistanceTo(point))
            {
                result = endPoint2;
            }
            else
            {
                result = endPoint;
            }
            return result;
        }

        /// <summary>
        /// Coordinate system of the curve connector lying within _tolerance of the curve's start
        /// point. It gives Identity when the location is not a Line, no connector is at the start,
        /// or an exception occurs.
        /// </summary>
        private Transform GetStartConnectorTransform(MEPCurve mepCurve)
        {
            Transform result;
            try
            {
                LocationCurve locationCurve = mepCurve.Location as LocationCurve;
                if (locationCurve != null && locationCurve.Curve != null)
                {
                    Line line = locationCurve.Curve as Line;
                    if (line == null)
                    {
                        result = Transform.Identity;
                    }
                    else
                    {
                        Connector connector = null;
                        IEnumerator enumerator = mepCurve.ConnectorManager.Connectors.GetEnumerator();
                        if (enumerator != null)
                        {
                            while (enumerator.MoveNext())
                            {
                                Connector connector2 = (Connector)enumerator.Current;
                                if (connector2.Origin.DistanceTo(line.GetEndPoint(0)) < this._tolerance)
                                {
                                    connector = connector2;
                                    break;
                                }
                            }
                        }
                        if (connector == null)
                        {
                            result = Transform.Identity;
                        }
                        else
                        {
                            result = connector.CoordinateSystem;
                        }
                    }
                }
                else
                {
                    result = Transform.Identity;
                }
            }
            catch (Exception)
            {
                result = Transform.Identity;
            }
            return result;
        }

        /// <summary>
        /// Creates a copied segment from start to end and tracks it. Both points are recorded as
        /// meeting points even when no segment is made, and a gap of 10 mm or less gives null.
        /// Callers can therefore rely on a fitting at those points even with no link.
        /// </summary>
        private Element CreateLinkPipe(Document doc, Element sourcePipe, XYZ start, XYZ end)
        {
            this.AddInterPoint(start);
            this.AddInterPoint(end);
            Element result;
            if (MathTool.RevitTomm(start.DistanceTo(end)) <= 10.0)
            {
                result = null;
            }
            else
            {
                Element element = MEPCurveCommon.CopyElement(doc, sourcePipe, null);
                LocationCurve locationCurve = element.Location as LocationCurve;
                locationCurve.Curve = Line.CreateBound(start, end);
                Transform transform = this.GetStartConnectorTransform(sourcePipe as MEPCurve);
                // For a vertical link (same XY within 0.001), the copy is rotated about the
                // vertical through start. The rotation is the plan angle from the copy's
                // start-connector BasisY to the source's start-connector BasisZ, which sets the
                // orientation of the copy's cross section about its axis from the source curve.
                if (Math.Abs(start.X - end.X) < 0.001 && Math.Abs(start.Y - end.Y) < 0.001)
                {
                    double angle = this.GetStartConnectorTransform(element as MEPCurve).BasisY.AngleOnPlaneTo(transform.BasisZ, XYZ.BasisZ);
                    Line line = Line.CreateUnbound(start, XYZ.BasisZ);
                    locationCurve.Rotate(line, angle);
                }
                // Registering the link lets its end connectors be found when fittings are built.
                this.AddProcessPipe(element);
                result = element;
            }
            return result;
        }

        /// <summary>
        /// Brings a curve to a point. The point is always recorded. An end already within
        /// _tolerance needs nothing. A point inside the segment splits the curve, and a point off
        /// the segment extends it. When otherPipe is given and the nearer end lies within half of
        /// otherPipe's width from the point, a gap segment is recorded instead, because that end
        /// already sits inside the other curve.
        /// </summary>
        private bool ConnectPipeAtPoint(Document doc, Element pipe, XYZ point, bool isMain = true, Element otherPipe = null)
        {
            this.AddInterPoint(point);
            Line line = MEPCurveCommon.GetCurve(pipe) as Line;
            XYZ endPoint = line.GetEndPoint(0);
            XYZ endPoint2 = line.GetEndPoint(1);
            double num = point.DistanceTo(endPoint);
            double num2 = point.DistanceTo(endPoint2);
            bool result = true;
            // The point coincides with an end, so the curve already reaches it and only the
            // recorded point matters.
            if (num < this._tolerance || num2 < this._tolerance)
            {
                result = true;
            }
            else if (line.Distance(point) < this._tolerance)
            {
                if (otherPipe != null)
                {
                    XYZ nearEnd = (num < num2) ? endPoint : endPoint2;
                    double mepWidth = MEPCurveCommon.GetMepWidth(otherPipe as MEPCurve);
                    // For example, with the other curve 0.5 wide and the end 0.2 from the point,
                    // the end is inside that curve, so a gap segment replaces a split.
                    if (nearEnd.DistanceTo(point) < mepWidth / 2.0)
                    {
                        this.AddInterLine(Line.CreateBound(nearEnd, point));
                        return true;
                    }
                }
                result = this.BreakPipeAtPoint(doc, pipe, point);
            }
            else
            {
                // With no other curve, an off-segment point is reached by extension.
                if (otherPipe == null)
                {
                    result = this.ExtendPipeToPoint(doc, pipe, point);
                }
                else
                {
                    XYZ nearEnd2 = (num < num2) ? endPoint : endPoint2;
                    double mepWidth2 = MEPCurveCommon.GetMepWidth(otherPipe as MEPCurve);
                    // The non-main curve is always extended. The main curve gets a gap segment
                    // only when its end already lies within half the other curve's width.
                    if (!isMain || nearEnd2.DistanceTo(point) >= mepWidth2 / 2.0)
                    {
                        result = this.ExtendPipeToPoint(doc, pipe, point);
                    }
                    else
                    {
                        this.AddInterLine(Line.CreateBound(nearEnd2, point));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Moves the curve end nearer the point onto it. If that end is attached to a fitting, the
        /// fittings found are deleted first and the curves around them are rejoined at their common
        /// point. The method returns true there if that point is the target. An end already
        /// recorded as a meeting point stays where it is and a link segment is added instead. Only
        /// an exception gives false.
        /// </summary>
        private bool ExtendPipeToPoint(Document doc, Element pipe, XYZ point)
        {
            try
            {
                LocationCurve locationCurve = pipe.Location as LocationCurve;
                XYZ endPoint = locationCurve.Curve.GetEndPoint(0);
                XYZ endPoint2 = locationCurve.Curve.GetEndPoint(1);
                XYZ nearEnd = (point.DistanceTo(endPoint) < point.DistanceTo(endPoint2)) ? endPoint : endPoint2;
                FamilyInstance familyInstance = null;
                if (MEPCurveCommon.FindPipeFirstConnectFit(pipe, nearEnd, out familyInstance) && familyInstance != null && familyInstance.IsValidObject)
                {
                    List<MEPCurve> list = new List<MEPCurve>();
                    List<FamilyInstance> list2 = new List<FamilyInstance>();
                    // The fitting attached at that end, and the curves and fittings found around
                    // it, are gathered so they can be rebuilt together once the end has moved.
                    MEPCurveCommon.FindFitConnectPipesAndFits(familyInstance, ref list, ref list2);
                    if (list2.Count >= 1)
                    {
                        foreach (FamilyInstance familyInstance2 in list2)
                        {
                            doc.Delete(familyInstance2.Id);
                        }
                    }
                    if (list.Count >= 2 && list.Count <= 4)
                    {
                        XYZ xyz = null;
                        // Curves that met at the deleted fitting are registered and brought back
                        // to their common point, so a new fitting can be built there later.
                        if (MEPCurveCommon.IsPipesIntersectOnOnePt(list, out xyz, true, 1))
                        {
                            foreach (MEPCurve mepCurve in list)
                            {
                                this.AddProcessPipe(mepCurve);
                                this.ConnectPipeAtPoint(doc, mepCurve, xyz, true, null);
                            }
                            // If the common point is the target, the curve already reaches it and
                            // no further extension is needed.
                            if (xyz.DistanceTo(point) < this._tolerance)
                            {
                                return true;
                            }
                        }
                    }
                }
                // The location is read again, because the recursive calls above may have moved
                // this curve.
                LocationCurve locationCurve2 = pipe.Location as LocationCurve;
                XYZ endPoint3 = locationCurve2.Curve.GetEndPoint(0);
                XYZ endPoint4 = locationCurve2.Curve.GetEndPoint(1);
                XYZ xyz2 = (point.DistanceTo(endPoint3) < point.DistanceTo(endPoint4)) ? endPoint3 : endPoint4;
                // An end that is already a recorded meeting point serves another junction in this
                // run. It is kept in place and bridged with a link segment, and the link is
                // skipped when the gap is within tolerance.
                if (this.IsInterPoint(xyz2))
                {
                    if (xyz2.DistanceTo(point) > this._tolerance)
                    {
                        this.CreateLinkPipe(doc, pipe, xyz2, point);
                    }
                }
                else if (point.DistanceTo(endPoint3) < point.DistanceTo(endPoint4) && point.DistanceTo(endPoint3) > this._tolerance)
                {
                    // The near end moves to the point and the other end stays, whether the point
                    // lies beyond the end or inside the segment.
                    locationCurve2.Curve = Line.CreateBound(point, endPoint4);
                }
                else if (point.DistanceTo(endPoint4) < point.DistanceTo(endPoint3) && point.DistanceTo(endPoint4) > this._tolerance)
                {
                    locationCurve2.Curve = Line.CreateBound(endPoint3, point);
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Deletes tracked curves whose both ends lie within _tolerance of another tracked curve,
        /// meaning one overlaps the other. The loop runs backward so RemoveAt keeps earlier indices
        /// valid. With two identical curves, the later one is deleted and the earlier one then has
        /// no partner left in the list, so it is kept.
        /// </summary>
        private void DeleteOverlappedPipes(Document doc)
        {
            for (int i = this._processPipes.Count - 1; i >= 0; i--)
            {
                Element element = this._processPipes[i];
                Curve curve = MEPCurveCommon.GetCurve(element);
                bool flag = false;
                foreach (Element element2 in this._processPipes)
                {
                    if (element.Id != element2.Id)
                    {
                        Curve curve2 = MEPCurveCommon.GetCurve(element2);
                        // Both endpoints must lie on the other curve, so curves that only touch at
                        // one end are kept.
                        if (curve2.Distance(curve.GetEndPoint(0)) < this._tolerance && curve2.Distance(curve.GetEndPoint(1)) < this._tolerance)
                        {
                            flag = true;
                            break;
                        }
                    }
                }
                if (flag)
                {
                    this._processPipes.RemoveAt(i);
                    doc.Delete(element.Id);
                }
            }
        }

        /// <summary>
        /// Splits a curve at a point into two copies, start→point and point→end. External
        /// connections at both ends are moved to the copies, the original is dropped from tracking
        /// and recorded in _deletePipes under its UniqueId, and it is then deleted. A piece of 10
        /// mm or less is not created and its slot is null.
        /// </summary>
        private bool BreakPipeAtPoint(Document doc, Element pipe, XYZ point)
        {
            LocationCurve locationCurve = pipe.Location as LocationCurve;
            XYZ endPoint = locationCurve.Curve.GetEndPoint(0);
            XYZ endPoint2 = locationCurve.Curve.GetEndPoint(1);
            bool result;
            try
            {
                // The original's end connectors and their partners are read before any copy exists
                // or the original is deleted, because the connections live on the original.
                Connector connector = MEPCurveCommon.FindConnector(pipe, endPoint, 1);
                Connector connector2 = MEPCurveCommon.FindConnector(pipe, endPoint2, 1);
                Connector connector3 = MEPCurveCommon.FindRefConnector(connector, false);
                Connector connector4 = MEPCurveCommon.FindRefConnector(connector2, false);
                // CreateLinkPipe copies the original, so each piece keeps the original's type and
                // size and is tracked.
                Element element = this.CreateLinkPipe(doc, pipe, endPoint, point);
                Connector connector5 = MEPCurveCommon.FindConnector(element, endPoint, 1);
                Element element2 = this.CreateLinkPipe(doc, pipe, point, endPoint2);
                Connector connector6 = MEPCurveCommon.FindConnector(element2, endPoint2, 1);
                // Each outside neighbor is detached from the original before joining the piece
                // that now occupies the same end.
                if (connector3 != null)
                {
                    connector3.DisconnectFrom(connector);
                    if (connector5 != null)
                    {
                        connector3.ConnectTo(connector5);
                    }
                }
                if (connector4 != null)
                {
                    connector4.DisconnectFrom(connector2);
                    if (connector6 != null)
                    {
                        connector4.ConnectTo(connector6);
                    }
                }
                this.RemoveProcessPipe(pipe);
                // The first split of a given element is kept if the same UniqueId is met again.
                if (!this._deletePipes.ContainsKey(pipe.UniqueId))
                {
                    this._deletePipes.Add(pipe.UniqueId, new Tuple<Element, Element>(element, element2));
                }
                // The original is deleted last. Callers detect this through IsValidObject and then
                // look the pieces up in _deletePipes.
                doc.Delete(pipe.Id);
                result = true;
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Approximates the nearest points between two lines. On each axis, the projection of
        /// whichever end of the other curve lies nearer that other curve's segment is chosen. For
        /// example, the first curve on the X axis and the second from (3,1,2) to (3,5,2) give
        /// (3,0,0) on the first and (3,0,2) on the second.
        /// </summary>
        private void GetClosestPoints(Line firstLine, Line secondLine, out XYZ pointOnFirst, out XYZ pointOnSecond)
        {
            pointOnFirst = XYZ.Zero;
            pointOnSecond = XYZ.Zero;
            Line unboundFirst = Line.CreateUnbound(firstLine.Origin, firstLine.Direction);
            Line unboundSecond = Line.CreateUnbound(secondLine.Origin, secondLine.Direction);
            IntersectionResult intersectionResult = unboundFirst.Project(secondLine.GetEndPoint(0));
            IntersectionResult intersectionResult2 = unboundFirst.Project(secondLine.GetEndPoint(1));
            pointOnFirst = intersectionResult.XYZPoint;
            XYZ xyzpoint = intersectionResult2.XYZPoint;
            // The second projection replaces the first only when the two differ by more than
            // 0.001. When both ends project to the same spot, the first projection stands.
            if (pointOnFirst.DistanceTo(xyzpoint) > 0.001 && secondLine.Distance(xyzpoint) < secondLine.Distance(pointOnFirst))
            {
                pointOnFirst = xyzpoint;
            }
            IntersectionResult intersectionResult3 = unboundSecond.Project(firstLine.GetEndPoint(0));
            IntersectionResult intersectionResult4 = unboundSecond.Project(firstLine.GetEndPoint(1));
            pointOnSecond = intersectionResult3.XYZPoint;
            xyzpoint = intersectionResult4.XYZPoint;
            if (pointOnSecond.DistanceTo(xyzpoint) > 0.001 && firstLine.Distance(xyzpoint) < firstLine.Distance(pointOnSecond))
            {
                pointOnSecond = xyzpoint;
            }
        }

        /// <summary>
        /// Null lines are ignored, so callers can pass a result that may be missing.
        /// </summary>
        private void AddInterLine(Line line)
        {
            if (line != null)
            {
                this._interLines.Add(line);
            }
        }

        /// <summary>
        /// Each line is wrapped with its own Guid, so group membership does not depend on how Line
        /// instances compare.
        /// </summary>
        private List<List<AutoConnectProcess.InterLine>> GroupInterLines(List<Line> lines)
        {
            List<AutoConnectProcess.InterLine> list = new List<AutoConnectProcess.InterLine>();
            foreach (Line line in lines)
            {
                list.Add(new AutoConnectProcess.InterLine(line));
            }
            return this.GroupConnectedLines(list);
        }

        /// <summary>
        /// Flood fill: the first pending line seeds a group, every line reachable through the
        /// closeness test joins it, and the whole group is removed from the pending list. This
        /// repeats until every line belongs to exactly one group.
        /// </summary>
        private List<List<AutoConnectProcess.InterLine>> GroupConnectedLines(List<AutoConnectProcess.InterLine> interLines)
        {
            List<List<AutoConnectProcess.InterLine>> list = new List<List<AutoConnectProcess.InterLine>>();
            List<AutoConnectProcess.InterLine> list2 = new List<AutoConnectProcess.InterLine>(interLines);
            while (list2.Count > 0)
            {
                List<AutoConnectProcess.InterLine> group;
                group = new List<AutoConnectProcess.InterLine>(){
                    list2[0]
                };
                this.CollectConnectedLines(list2[0], ref group, interLines);
                list.Add(group);
                // Membership is matched by Guid, so lines with identical geometry still count as
                // separate members.
                list2.RemoveAll((AutoConnectProcess.InterLine candidate) => group.FindIndex((AutoConnectProcess.InterLine member) => member.Id == candidate.Id) >= 0);
            }
            return list;
        }

        /// <summary>
        /// Depth-first search: a candidate not yet in the group joins when either of its ends lies
        /// within _tolerance of the current segment, and the search then continues from it. The
        /// seed is already in the group, so it is not added twice.
        /// </summary>
        private void CollectConnectedLines(AutoConnectProcess.InterLine current, ref List<AutoConnectProcess.InterLine> group, List<AutoConnectProcess.InterLine> allLines)
        {
            foreach (AutoConnectProcess.InterLine candidate in allLines)
            {
                if (group.FindIndex((AutoConnectProcess.InterLine member) => member.Id == candidate.Id) < 0 && !(current.DistanceTo(candidate) > this._tolerance))
                {
                    group.Add(candidate);
                    this.CollectConnectedLines(candidate, ref group, allLines);
                }
            }
        }

        /// <summary>
        /// A point within _tolerance of an existing one is dropped, so the first recorded position
        /// stays as the junction.
        /// </summary>
        private void AddInterPoint(XYZ point)
        {
            if (this._processInterPts.FindIndex((XYZ existing) => existing.DistanceTo(point) < this._tolerance) < 0)
            {
                this._processInterPts.Add(point);
            }
        }

        /// <summary>
        /// Runs backward so that removing an entry does not skip the next one. A point within
        /// _tolerance of any gap segment is removed.
        /// </summary>
        private void RemovePointsOnInterLines()
        {
            for (int i = this._processInterPts.Count - 1; i >= 0; i--)
            {
                bool flag = false;
                foreach (Line line in this._interLines)
                {
                    if (line.Distance(this._processInterPts[i]) < this._tolerance)
                    {
                        flag = true;
                        break;
                    }
                }
                if (flag)
                {
                    this._processInterPts.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// A gap segment with its own Guid identity, used while grouping.
        /// </summary>
        private class InterLine
        {
            public InterLine(Line line)
            {
                Segment = line;
                Id = Guid.NewGuid();
            }

            /// <summary>
            /// Smallest distance from this segment to either end of the other segment. It is not
            /// symmetric: a segment whose middle touches another's end counts as close from one
            /// side only.
            /// </summary>
            public double DistanceTo(AutoConnectProcess.InterLine other)
            {
                return Math.Min(Segment.Distance(other.Segment.GetEndPoint(0)), Segment.Distance(other.Segment.GetEndPoint(1)));
            }

            public Guid Id;

            public Line Segment;
        }
    }
}
