/*
 * Provides static helpers for Revit MEP curves (pipes, ducts, cable trays, conduits) and the
 * fittings between them: geometric tests, size reads, connector lookup, network walks and model
 * edits. Connector lookup underpins the rest. FindConnector finds a curve's or fitting's connector
 * by position, and FindRefConnector returns the connector on another element that is joined to it.
 * The walk methods (FindFitConnectPipesAndFits, FineLinkPipe, GetConnectPipes,
 * GetConnectPipesAndFits, GetLianTongs) chain these calls recursively and fill lists passed in by
 * ref, which also serve as the visited set. Editing methods such as BreakMepCuve,
 * CopyMEPCurveMoveToLoction, CopyFitToNewDuct, ProcessShortPipe and RotateFitting change the
 * document and so need an open transaction, while RegenerateFitiing starts its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.Utils;
using Application = Autodesk.Revit.ApplicationServices.Application;
using Element = Autodesk.Revit.DB.Element;
using Line = Autodesk.Revit.DB.Line;


namespace Sollanix.ModBIM.MEPModel.Utils
{
    /// <summary>
    /// Holds only static methods and no fields, so any state shared between calls travels in the
    /// arguments, mostly as lists passed by ref.
    /// </summary>
    public class MEPCurveCommon
    {
        #region 之前方法
        public static void AdjustPipePrecision(Element pipe, XYZ refPt, double dTolmm = 1)
        {
            // Snaps a line-based element onto refPt when one of its endpoints lies within dTolmm
            // millimetres of it. That endpoint is replaced by refPt exactly, and the far endpoint
            // has each coordinate that is within dTolmm of refPt set to refPt's value through
            // AdjustPoint_HPSZ. Elements without a LocationCurve, or with a non-line curve, are
            // left alone.
            LocationCurve pipeLocCurve = pipe.Location as LocationCurve;
            if (pipeLocCurve == null)
            {
                return;
            }

            Line pipeLine = GetCurve(pipe) as Line;
            if (pipeLine == null)
            {
                return;
            }
            XYZ spt = pipeLine.GetEndPoint(0);
            XYZ ept = pipeLine.GetEndPoint(1);
            XYZ dir = (ept - spt).Normalize();
            // Both distances are measured to refPt in internal units and compared with the
            // millimetre tolerance converted by MathTool.
            double dDiffSPt = spt.DistanceTo(refPt);
            double dDiffEPt = ept.DistanceTo(refPt);
            // The start is tested first, so a pipe shorter than the tolerance, with both ends near
            // refPt, is always handled by this branch.
            if (dDiffSPt < MathTool.mmToRevit(dTolmm))
            {
                XYZ adjustEPt            = ept;
                // The curve is rewritten only when the far point actually changed. For example, a
                // start 0.2 mm from refPt and an end offset 0.5 mm from refPt in Y give a new line
                // from refPt to the end with its Y set to refPt.Y. If no coordinate of the far
                // point needs snapping, the near end also keeps its original position.
                if (AdjustPoint_HPSZ(ept, refPt, out adjustEPt, dTolmm))
                {
                    
                    pipeLocCurve.Curve = Line.CreateBound(refPt ,adjustEPt);
                }

            }
            else if (dDiffEPt < MathTool.mmToRevit(dTolmm))
            {
                XYZ adjustSPt           = spt;
                // Mirror of the start case: the end coincides with refPt, and the start point is
                // the one that gets its near-equal coordinates snapped.
                if (AdjustPoint_HPSZ(spt, refPt, out adjustSPt, dTolmm))
                {
                    pipeLocCurve.Curve = Line.CreateBound(adjustSPt , refPt);
                }

            }
        }
        /// <summary>
        /// 调整点位置方位
        /// </summary>
        /// <param name="oldPt"></param>
        /// <param name="refPt"></param>
        /// <param name="newPt"></param>
        /// <param name="dTolmm"></param>
        /// <returns></returns>
        public static bool AdjustPoint_HPSZ(XYZ oldPt, XYZ refPt, out  XYZ newPt, double dTolmm = 1)
        {
            newPt = oldPt;
            bool bAjust = false;
            // dMin ignores differences that are already effectively zero, so an axis that already
            // matches is not reported as an adjustment. dMax limits snapping to coordinates that
            // differ by less than the tolerance.
            double dMin = MathTool.mmToRevit(0.000001);
            double dMax = MathTool.mmToRevit(dTolmm);

            // Each axis is tested on its own, and each later test reads the partly updated newPt.
            // For example, if oldPt differs from refPt by 5000 mm in X, 0.1 mm in Y and 0 in Z, X
            // is outside dMax and stays, Y snaps to refPt.Y, and Z falls below dMin and is not
            // counted. The result is true with only Y changed.
            if (Math.Abs(newPt.X - refPt.X) > dMin && Math.Abs(newPt.X - refPt.X) < dMax)
            {
                newPt = new XYZ(refPt.X, newPt.Y, newPt.Z);
                bAjust = true;
            }
            if (Math.Abs(newPt.Y - refPt.Y) > dMin && Math.Abs(newPt.Y - refPt.Y) < dMax)
            {
                newPt = new XYZ(newPt.X , refPt.Y, newPt.Z);
                bAjust = true;
            }
            if (Math.Abs(newPt.Z - refPt.Z) > dMin && Math.Abs(newPt.Z - refPt.Z) < dMax)
            {
                newPt = new XYZ(newPt.X, newPt.Y, refPt.Z);
                bAjust = true;
            }
            // True when at least one axis was snapped; newPt equals oldPt when false.
            return bAjust;
        }
        /// <summary>
        /// 分割管道，ptOndPipe
        /// </summary>
        /// <param name="document"></param>
        /// <param name="mepcurve"></param>
        /// <param name="ptOnMep"></param>
        /// <returns></returns>
        public static List<MEPCurve> BreakMepCuve(Document document, MEPCurve mepCurve, XYZ ptOnMep)
        {
            // Splits a straight MEP curve at ptOnMep into two new curves, start to point and point
            // to end, and hands the source's end connections over to the matching ends of the new
            // pieces. The source element itself is left in the document. The list holds the two
            // pieces on success, the source alone when the point falls on an end, and nothing on a
            // non-line curve, a failed copy or an exception.
            List<MEPCurve> listMeps = new List<MEPCurve>();

            LocationCurve location_Curve = null;
            Line clineRoute = null;

            if ((location_Curve = mepCurve.Location as LocationCurve) != null)
            {
                if ((clineRoute = location_Curve.Curve as Line) != null)
                {
                    // Projecting first lets a picked point slightly off the axis still split on
                    // it. A point beyond either end projects onto that end, which the next check
                    // then treats as no split.
                    ptOnMep = clineRoute.Project(ptOnMep).XYZPoint;
                    XYZ pt1 = clineRoute.GetEndPoint(0);
                    XYZ pt2 = clineRoute.GetEndPoint(1);
                    // The 0.001 is in internal length units. Splitting this close to an end would
                    // leave a piece too short for Line.CreateBound, so the source is returned
                    // unchanged as the single entry.
                    if (ptOnMep.DistanceTo(pt1) < 0.001 || ptOnMep.DistanceTo(pt2) < 0.001)
                    {
                        listMeps.Add(mepCurve);
                        return listMeps;
                    }

                    MEPCurve mep1 = null;
                    MEPCurve mep2 = null;
                    try
                    {
                        // Both pieces inherit type, system type, level and parameter values from
                        // the source. If either copy comes back null, the still-empty list signals
                        // failure to the caller.
                        mep1 = CopyMEPCurveMoveToLoction(document, mepCurve, pt1, ptOnMep);
                        mep2 = CopyMEPCurveMoveToLoction(document, mepCurve, ptOnMep, pt2);
                        if (mep1 == null || mep2 == null)
                        {
                            return listMeps;
                            
                        }
                        // Connectors are looked up on the source at its original endpoints, within
                        // FindConnector's 1 mm default, before anything is reconnected.
                        var sourConnect2 = MEPCurveCommon.FindConnector(mepCurve, pt1);
                        var sourConnect3 = MEPCurveCommon.FindConnector(mepCurve, pt2);
                        // These are the neighbours joined at each end, or null where that end is
                        // open.
                        var refConnect = FindRefConnector(sourConnect2);
                        var refConnect3 = FindRefConnector(sourConnect3);
                        if (refConnect != null)
                        {
                            // The neighbour is detached from the source end and then joined to the
                            // connector of mep1 at the same point. The fitting or curve that was
                            // there now continues from the new piece.
                            sourConnect2.DisconnectFrom(refConnect);
                            sourConnect2 = MEPCurveCommon.FindConnector(mep1, pt1);
                            sourConnect2.ConnectTo(refConnect);
                        }
                        if (refConnect3 != null)
                        {
                            // Same hand-over at the far end, onto mep2's connector at pt2.
                            sourConnect3.DisconnectFrom(refConnect3);
                            sourConnect3 = MEPCurveCommon.FindConnector(mep2, pt2);
                            sourConnect3.ConnectTo(refConnect3);
                        }
                        listMeps.Add(mep1);
                        listMeps.Add(mep2);
                        return listMeps;
                    }
                    catch (Exception ex)
                    {
                        // An exception during copying or reconnection returns the list before
                        // anything was added to it, so it is empty.
                        return listMeps;
                    }
                }
            }

            return listMeps;
        }

        /// <summary>
        /// 拷贝MEPCuve的新建function
        /// </summary>
        /// <param name="document"></param>
        /// <param name="element"></param>
        /// <param name="translation"></param>
        /// <returns></returns>
        public static Element CopyElement(Document document, Element element, XYZ translation = null)
        {
            // A missing translation means a zero offset, so the copy lands on top of the source.
            translation = translation == null ? new XYZ(0, 0, 0) : translation;
            // CopyElement can return several ids, for dependents copied along with the element.
            // The first new element whose runtime type exactly equals the source's is returned, or
            // null when none matches.
            var ids = ElementTransformUtils.CopyElement(document, element.Id, translation);
            Element newelement = null;
            foreach (var item in ids)
            {
                var newele = document.GetElement(item);
                if (newele.GetType() == element.GetType())
                {
                    newelement = newele;
                    break;
                }
            }

            return newelement;
        }

        /// <summary>
        /// 拷贝风管管件到新的风管上
        /// </summary>
        /// <param name="oldDuct"></param>
        /// <param name="newDuct"></param>
        public static void CopyFitToNewDuct(Duct oldDuct, Duct newDuct, XYZ tranDir = null)
        {
            // Gathers the fittings attached to oldDuct through GetDuctFitting (tap connectors plus
            // bounding-box neighbours confirmed as connected) and rehosts them onto newDuct.
            CopyFitToNewDuct(GetDuctFitting(oldDuct), newDuct, tranDir);
        }

        public static void CopyFitToNewDuct(List<FamilyInstance> listFits, Duct newDuct, XYZ tranDir = null)
        {
            // Rehosts each fitting in listFits onto newDuct, optionally shifted by tranDir. A
            // fitting with other than one connector is treated as a takeoff and rebuilt with
            // NewTakeoffFitting against its branch connector. A single-connector fitting is
            // re-placed, face-hosted, on the nearest face of newDuct, with parameter values copied
            // from the old one. Per-fitting exceptions are caught so that the remaining fittings
            // are still processed.
            Document doc = newDuct.Document;
            if (listFits.Count == 0)
            {
                return;
            }
            try
            {
                // lineOld holds newDuct's location line, so the projection and end-proximity test
                // below are measured against the new duct.
                Line lineOld = (newDuct.Location as LocationCurve).Curve as Line;
                XYZ spt = lineOld.GetEndPoint(0);
                XYZ ept = lineOld.GetEndPoint(1);
                var newDuctId = newDuct.Id;

                // Mark is excluded from copying so the recreated accessory does not carry the old
                // one's Mark value.
                List<BuiltInParameter> NOT_COPIED =
                    new List<BuiltInParameter> { BuiltInParameter.ALL_MODEL_MARK };

                foreach (var fit in listFits)
                {
                    var fitpt = (fit.Location as LocationPoint).Point;
                    var fitProJt = lineOld.Project(fitpt).XYZPoint;
                    // A fitting whose projection lands within 0.01 internal units of either end of
                    // the new duct sits at an end connection, not on the body, so it is skipped.
                    if (fitProJt.DistanceTo(spt) < 0.01 || fitProJt.DistanceTo(ept) < 0.01)
                    {
                        continue;
                    }
                    try
                    {
                        var connectors = fit.MEPModel.ConnectorManager.Connectors;
                        // Only the first two connectors returned by the iterator are compared.
                        if (connectors.Size != 1)
                        {
                            var iter1 = connectors.ForwardIterator();
                            iter1.MoveNext();
                            var con1 = iter1.Current as Connector;
                            iter1.MoveNext();
                            var con2 = iter1.Current as Connector;

                            var dis1 = con1.Origin.DistanceTo(con2.Origin);

                            // Of the two connectors, the one farther from the duct line is taken
                            // as the branch side. Its partner is looked up with the distance check
                            // switched off, so the connector returned belongs to the branch
                            // element that the new takeoff will link.
                            var con = FindRefConnector(
                                lineOld.Distance(con1.Origin) > lineOld.Distance(con2.Origin) ? con1 : con2, true);
                            if (con != null)
                            {
                                // The old fitting is deleted before the branch duct is moved and
                                // the takeoff recreated. This frees the branch connector so that
                                // NewTakeoffFitting can use it. If recreating throws, the
                                // uncommitted sub-transaction is rolled back on dispose, so the old
                                // fitting is kept.
                                using (SubTransaction subTran = new SubTransaction(doc))
                                {
                                    subTran.Start();
                                    doc.Delete(fit.Id);
                                    var takeDuct = con.Owner as Duct;
                                    if (tranDir != null)
                                    {
                                        // The branch duct is moved by the same offset before the
                                        // takeoff is recreated, so the branch and the new main
                                        // duct keep their relative position.
                                        takeDuct.Location.Move(tranDir);
                                    }

                                    // NewTakeoffFitting attaches the branch connector to newDuct's
                                    // body and creates a new takeoff in place of the deleted one.
                                    doc.Create.NewTakeoffFitting(con, newDuct);
                                    subTran.Commit();
                                }
                            }
                        }
                        else
                        {
                            // Single-connector fittings keep their insertion point. tranDir is
                            // added here because the instance is created anew rather than moved.
                            XYZ fitPt = (fit.Location as LocationPoint).Point;
                            if (tranDir != null)
                            {
                                fitPt += tranDir;
                            }
                            // The faces of newDuct are collected, and the one onto which fitPt
                            // projects closest becomes the host face.
                            List<Face> ductFaces = HMRevitAlgorithm.GetElementFaces(newDuct, null, true);
                            if (ductFaces != null)
                            {
                                Face shortdFace = null;
                                double shortDis = Double.MaxValue;
                                foreach (var fc in ductFaces)
                                {
                                    // A face with a null projection result cannot host the point
                                    // and is skipped, as is any face that is not strictly closer
                                    // than the best so far.
                                    IntersectionResult interRes = fc.Project(fitPt);
                                    if (interRes != null)
                                    {
                                        double dLen = interRes.XYZPoint.DistanceTo(fitPt);
                                        if (dLen >= shortDis)
                                        {
                                            continue;
                                        }
                                        shortDis = dLen;
                                        shortdFace = fc;
                                    }

                                }

                                // The normal at UV (0,0) stands for the whole face, which is exact
                                // for the planar faces of a rectangular duct.
                                var normal = shortdFace.ComputeNormal(new UV(0, 0));
                                var xDir = XYZ.BasisX;
                                // Reference direction for placement. On top and bottom faces
                                // (normal ±Z within 0.1 mm) it is world X. Otherwise it is Z ×
                                // normal, a horizontal direction lying in the face. For example, a
                                // side face with normal +Y gives Z × Y = −X.
                                if (!normal.IsAlmostEqualTo(XYZ.BasisZ, MathTool.mmToRevit(0.1))
                                    && !normal.IsAlmostEqualTo(-XYZ.BasisZ,
                                        MathTool.mmToRevit(0.1)))
                                {
                                    xDir = XYZ.BasisZ.CrossProduct(normal);
                                }
                                // The new instance uses the old fitting's symbol, hosted on the
                                // chosen face reference. Parameters are copied before the old
                                // fitting is deleted, because the source must still exist to be
                                // read.
                                var astfit = doc.Create.NewFamilyInstance(shortdFace.Reference, fitPt, xDir, fit.Symbol);
                                RevitParameterOperator.CopyAllParamValue(fit, astfit, NOT_COPIED);
                                doc.Delete(fit.Id);
                            }
                            else
                            {
                                // When the duct's faces cannot be collected, the method stops and
                                // fittings later in the list are not processed.
                                MessageBox.Show("未找到新建风管面");
                                return;
                            }

                        }


                    }
                    catch (Exception ex)
                    {
                    }


                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 拷贝一根新的管子，并移动到指定的位置
        /// </summary>
        /// <param name="document"></param>
        /// <param name="mepSource"></param>
        /// <param name="Spt"></param>
        /// <param name="Ept"></param>
        /// <returns></returns>
        public static MEPCurve CopyMEPCurveMoveToLoction(Document document, MEPCurve mepSource, XYZ Spt, XYZ Ept, bool UseCopyFun = false)
        {
            // Creates a new MEP curve from Spt to Ept with the same kind, type, system type and
            // reference level as mepSource. Pipes, ducts and cable trays are built through their
            // Create methods, get parameter values copied (minus Mark) and, for pipes and ducts,
            // get the first insulation or lining recreated. When UseCopyFun is true, when the
            // source is another kind, or when direct creation fails, the source is copied in place
            // and its location line reset. Null comes back for a null source or when both routes
            // fail.
            if (mepSource == null)
            {
                return null;
            }

            MEPCurve newMepCurve = null;


            if (UseCopyFun == false)
            {
                try
                {
                    // The Mark is excluded so that the created element does not duplicate the
                    // source's value.
                    List<BuiltInParameter> NOT_COPIED =
                        new List<BuiltInParameter>
                            { BuiltInParameter.ALL_MODEL_MARK };


                    if (mepSource is Pipe)
                    {
                        // Pipe.Create takes the system type id, read here through the source's
                        // MEPSystem. If reading the system or level throws, the outer catch leaves
                        // newMepCurve null and the copy fallback below runs instead.
                        ElementId mepSourtyp = mepSource.MEPSystem.GetTypeId();
                        ElementId mepSourGetTypeId = mepSource.GetTypeId();
                        ElementId mepSourReferenceLevelId = mepSource.ReferenceLevel.Id;

                        newMepCurve =
                            Pipe.Create(document, mepSourtyp, mepSourGetTypeId, mepSourReferenceLevelId, Spt, Ept);
                        if (newMepCurve != null)
                        {
                            // Parameter values of the source are copied across, except those
                            // listed in NOT_COPIED.
                            RevitParameterOperator.CopyAllParamValue(mepSource, newMepCurve, NOT_COPIED);
                            try
                            {
                                // Only the first id that resolves to a PipeInsulation is
                                // recreated, with the same type and thickness, and then the loop
                                // ends. An exception here is caught locally, so the pipe is still
                                // returned without insulation.
                                foreach (var id in InsulationLiningBase.GetInsulationIds(
                                    document, mepSource.Id) as List<ElementId>)
                                {
                                    PipeInsulation fitInsulation = document.GetElement(id) as PipeInsulation;
                                    if (fitInsulation == null)
                                    {
                                        continue;
                                    }

                                    PipeInsulation.Create(document, newMepCurve.Id, fitInsulation.GetTypeId(),
                                        fitInsulation.Thickness);
                                    break;
                                }
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                    }
                    else if (mepSource is Duct)
                    {
                        // Same construction as the pipe branch, using the duct system type.
                        ElementId mepSourMEPSystemId = mepSource.MEPSystem.GetTypeId();
                        ElementId mepSourGetTypeId = mepSource.GetTypeId();
                        ElementId mepSourReferenceLevelId = mepSource.ReferenceLevel.Id;

                        newMepCurve =
                            Duct.Create(document, mepSourMEPSystemId, mepSourGetTypeId, mepSourReferenceLevelId, Spt,
                                Ept);
                        if (newMepCurve != null)
                        {
                            RevitParameterOperator.CopyAllParamValue(mepSource, newMepCurve, NOT_COPIED);
                            try
                            {
                                // Insulation and lining share one try, so an exception while
                                // recreating insulation also skips the lining loop.
                                foreach (var id in InsulationLiningBase.GetInsulationIds(
                                    document, mepSource.Id) as List<ElementId>)
                                {
                                    DuctInsulation fitInsulation = document.GetElement(id) as DuctInsulation;
                                    if (fitInsulation == null)
                                    {
                                        continue;
                                    }

                                    DuctInsulation.Create(document, newMepCurve.Id, fitInsulation.GetTypeId(),
                                        fitInsulation.Thickness);
                                    break;
                                }
                                // Ducts additionally get their first lining recreated with the
                                // same type and thickness.
                                foreach (var id in InsulationLiningBase.GetLiningIds(
                                    document, mepSource.Id) as List<ElementId>)
                                {
                                    DuctLining fitDuctLining = document.GetElement(id) as DuctLining;
                                    if (fitDuctLining == null)
                                    {
                                        continue;
                                    }

                                    DuctLining.Create(document, newMepCurve.Id, fitDuctLining.GetTypeId(),
                                        fitDuctLining.Thickness);
                                    break;
                                }
                            }
                            catch (Exception ex)
                            {
                            }

                        }
                    }
                    else if (mepSource is CableTray)
                    {
                        ElementId mepSourGetTypeId = mepSource.GetTypeId();
                        ElementId mepSourReferenceLevelId = mepSource.ReferenceLevel.Id;

                        // CableTray.Create takes no system type, only type, endpoints and level,
                        // so the argument order differs from the pipe and duct calls.
                        newMepCurve =
                            CableTray.Create(document, mepSourGetTypeId, Spt, Ept,
                                mepSourReferenceLevelId);
                        if (newMepCurve != null)
                        {
                            try
                            {
                                RevitParameterOperator.CopyAllParamValue(mepSource, newMepCurve, NOT_COPIED);
                            }
                            catch (Exception ex)
                            {
                            }

                        }
                    }

                    // For ducts and cable trays only: when the source and the new curve are both
                    // vertical (endpoints equal in X and Y within 0.001), the new curve is spun
                    // about its vertical axis. This makes its start connector's BasisY point the
                    // same way as the source start connector's BasisY.
                    if (newMepCurve != null && !(newMepCurve is Pipe))
                    {
                        // 调整方向，让管子的坡度尽可能平
                        var ccc =
                            (mepSource.Location as
                                LocationCurve).Curve;
                        var spt1 = ccc.GetEndPoint(0);
                        var ept1 = ccc.GetEndPoint(1);
                        // The source's start connector serves two purposes: the check below needs
                        // it to exist, and the rotation needs its coordinate system.
                        var sourConnect0 = FindConnector(mepSource, spt1);
                        if (Math.Abs(ept1.X - spt1.X) < 0.001 &&
                            Math.Abs(ept1.Y - spt1.Y) < 0.001 && sourConnect0 != null)
                        {
                            var connectShape = sourConnect0.Shape;
                            var newline = (newMepCurve.Location as LocationCurve).Curve as Line;
                            var nwspt = newline.GetEndPoint(0);
                            var newept = newline.GetEndPoint(1);
                            var sourCon = FindConnector(newMepCurve, nwspt);
                            if (Math.Abs(newept.X - nwspt.X) < 0.001 &&
                                Math.Abs(newept.Y - nwspt.Y) < 0.001 && sourCon != null)
                            {
                                var sourCon1 = sourCon.Shape;
                                var cLocaTion = sourConnect0.CoordinateSystem;
                                var sorcLocaTion = sourCon.CoordinateSystem;
                                // AngleOnPlaneTo gives the signed angle about world Z from the new
                                // connector's BasisY to the source's. For example, (1,0,0) on the
                                // new curve and (0,1,0) on the source give +π/2. Rotating by that
                                // angle about a vertical line through nwspt brings them into line.
                                var angle = sorcLocaTion.BasisY.AngleOnPlaneTo(cLocaTion.BasisY, XYZ.BasisZ);
                                if (Math.Abs(angle) > 0.001)
                                {
                                    // Location.Rotate needs an axis line. A bound line one unit
                                    // long, straight up from the new start point, gives the
                                    // vertical axis.
                                    newMepCurve.Location.Rotate(
                                        Line.CreateBound(nwspt, nwspt + 1 * XYZ.BasisZ),
                                        angle);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                }

            }

            try
            {
                // Fallback path. It is reached when UseCopyFun is true or when direct creation
                // left nothing. The source is copied with zero offset, and the copy's location
                // line is set to Spt to Ept.
                if (newMepCurve == null)
                {
                    Line newLine = null;
                    // The line is built before copying. Points too close together make CreateBound
                    // throw before any element is copied, and the catch then returns null.
                    newLine = Line.CreateBound(Spt, Ept);
                    var copyIds = ElementTransformUtils.CopyElement(document,
                        mepSource.Id, new XYZ(0, 0, 0));
                    if (copyIds == null || copyIds.Count == 0)
                    {
                        return null;

                    }
                    foreach (ElementId item in copyIds)
                    {
                        // The first copied id that is an MEPCurve is used. Insulation or other
                        // dependents copied along with it fail the cast and are passed over.
                        newMepCurve = document.GetElement(item) as MEPCurve;
                        if (newMepCurve != null)
                        {
                            break;
                        }
                    }

                    if (newMepCurve != null)
                    {
                        (newMepCurve.Location as LocationCurve).Curve =
                            newLine;
                        return newMepCurve;
                    }

                    return null;
                }

                return newMepCurve;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 创建找错误
        /// </summary>
        /// <param name="document"></param>
        /// <param name="newMep1Connector"></param>
        /// <param name="newMep2Connector"></param>
        /// <param name="InCon"></param>
        /// <param name="OutCon"></param>
        public static void CreatConnection(Document document, Connector newMep1Connector, Connector newMep2Connector, Connector InCon,
            Connector OutCon)
        {
            // Joins the two new curve ends to the incoming and outgoing connectors. A direct
            // ConnectTo is used when IsSameSizeConnects reports a match, otherwise a union fitting
            // is inserted. IsSameSizeConnects accepts only equal rectangular connectors, so round
            // connectors of any size always go through NewUnionFitting. An exception in the first
            // pair skips the second pair.
            try
            {
                if (IsSameSizeConnects(newMep1Connector, InCon) == false)
                    document.Create.NewUnionFitting(newMep1Connector,
                        InCon);
                else
                    newMep1Connector.ConnectTo(InCon);

                if (IsSameSizeConnects(newMep2Connector, OutCon) == false)
                    document.Create.NewUnionFitting(newMep2Connector,
                        OutCon);
                else
                    OutCon.ConnectTo(newMep2Connector);

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 根据坐标点查询管件MEP中符合条件的第一个连接件
        /// </summary>
        /// <param name="element"></param>
        /// <param name="conXYZ"></param>
        /// <returns></returns>
        public static Connector FindConnector(Element element, XYZ conXYZ, double dmmTol = 1)
        {
            // Returns the first connector whose origin lies within dmmTol millimetres of conXYZ.
            // It searches an MEPCurve's connectors first and, when nothing matched, a
            // FamilyInstance's MEPModel connectors. When two connectors fall inside the tolerance,
            // iteration order decides which one comes back. Null means no connector lies that
            // close.
            Connector find = null;

            MEPCurve curve = element as MEPCurve;
            double tol = MathTool.mmToRevit(dmmTol);

            if (curve != null)
            {
                foreach (Connector item in curve.ConnectorManager.Connectors)
                {
                    if (item.Origin.DistanceTo(conXYZ) < tol)
                    {
                        find = item;
                        break;
                    }
                }
            }

            if (find == null && element is FamilyInstance)
            {
                var iter = (element as FamilyInstance).MEPModel.ConnectorManager.Connectors.ForwardIterator();
                while (iter.MoveNext())
                {
                    var con = iter.Current as Connector;
                    if (con.Origin.DistanceTo(conXYZ) < MathTool.mmToRevit(dmmTol))
                    {
                        find = con;
                        break;
                    }
                }
            }

            return find;
        }

        public static Connector FindConnector(Element element, Line line, double dmmTol = 1)
        {
            // Returns the first connector of an MEPCurve whose origin lies within dmmTol
            // millimetres of the given line. For a bound line this distance is measured to the
            // segment, not to its extension. Elements that are not MEPCurves give null.
            MEPCurve pipe = element as MEPCurve;
            if (pipe == null)
            {
                return null;
            }

            IEnumerator enumerator = pipe.ConnectorManager.Connectors.GetEnumerator();
            Connector con = null;
            while (enumerator.MoveNext())
            {
                var conTemp = (Connector)enumerator.Current;
                if (line.Distance(conTemp.Origin) < MathTool.mmToRevit(dmmTol))
                {
                    con = conTemp;
                    break;
                }
            }

            return con;
        }

        /// <summary>
        /// 寻找到距离选择距离最近的
        /// </summary>
        /// <param name="element"></param>
        /// <param name="searchPt"></param>
        /// <returns></returns>
        public static Connector FindConnector_Nearest(Element element, XYZ searchPt)
        {
            // Unlike FindConnector there is no tolerance: every connector is sorted by distance to
            // searchPt, and the closest is returned however far away it is. Null comes only for
            // non-curves or curves without connectors.
            MEPCurve cur = element as MEPCurve;
            if (cur == null)
            {
                return null;
            }

            ConnectorSet cons = cur.ConnectorManager.Connectors;
            List<Connector> conList = new List<Connector>();
            foreach (Connector con in cons)
            {
                conList.Add(con);
            }

            if (conList.Count < 1)
            {
                return null;
            }

            // List.Sort is not stable, so between connectors at equal distance the choice is
            // unspecified.
            conList.Sort((a, b) =>
                a.Origin.DistanceTo(searchPt).CompareTo(b.Origin.DistanceTo(searchPt)));
            return conList[0];
        }

        /// <summary>
        /// 查找所有连接的管道和管件，逻辑为：递归从当前管件、管道出发按照边的递进方式沿着实体查找关联的管道、管件
        /// </summary>
        /// <param name="fitting"></param>
        /// <param name="connectPipes"></param>
        /// <param name="connectFits"></param>
        public static void FindFitConnectPipesAndFits(FamilyInstance fitting, ref List<MEPCurve> connectPipes, ref List<FamilyInstance> connectFits)
        {
            // Depth-first walk starting from a fitting. Each connected neighbour that is an
            // MEPCurve is added to connectPipes and the walk stops there. Each neighbouring
            // fitting is added to connectFits and walked in turn. Both lists are shared across the
            // recursion and may already hold entries from the caller, and those entries are
            // treated as visited.
            if (fitting == null || fitting.MEPModel == null)
            {
                return;
            }
            // The start fitting is added only if absent, so a caller may pass a list that already
            // contains it.
            if (connectFits.FindIndex(item => item.Id == fitting.Id) < 0)
            {
                connectFits.Add(fitting);
            }

            var iter = fitting.MEPModel.ConnectorManager.Connectors.ForwardIterator();
            while (iter.MoveNext())
            {
                var mepcon = iter.Current as Connector;
                // Open connectors have no neighbour to follow.
                if (mepcon == null || !mepcon.IsConnected)
                {

                    continue;
                }

                var refcon = FindRefConnector(mepcon);
                if (refcon == null || !refcon.IsConnected)
                {
                    continue;
                }

                var element = refcon.Owner;
                //是管道
                if (element is MEPCurve)
                {
                    if (connectPipes.FindIndex(curve => curve.Id == element.Id) < 0)
                    {
                        connectPipes.Add(element as MEPCurve);
                    }
                } // 是管件
                else if (element is FamilyInstance)
                {
                    // Fittings already in connectFits are not entered again. This Id check is what
                    // ends the recursion when fittings form a loop.
                    if (connectFits.FindIndex(item => item.Id == element.Id) >= 0)
                    {
                        continue;
                    }
                    var fit = element as FamilyInstance;
                    connectFits.Add(fit);
                    FindFitConnectPipesAndFits(fit, ref connectPipes, ref connectFits);
                }


            }
        }

        /// <summary>
        /// 从管件的连接件出发，经过连接的管件，找到第一根连接的管道
        /// </summary>
        /// <param name="fittingConnector"></param>
        /// <returns></returns>
        public static MEPCurve FindFittingConnectMep(Connector fittingConnector)
        {
            // Follows a chain of fittings from fittingConnector until it reaches an MEPCurve. At
            // each intermediate fitting it leaves through the first other connected connector, so
            // only one branch of a tee is followed. Null comes back when the start connector is
            // not on a FamilyInstance, when a link is open, or when a fitting has no other
            // connected connector.
            if (!(fittingConnector.Owner is FamilyInstance))
            {
                return null;
            }
            Connector connector = FindRefConnector(fittingConnector);
            if (connector != null && connector.IsConnected)
            {
                var element = connector.Owner;
                if (element is MEPCurve)
                {
                    return element as MEPCurve;
                }
                else if (element is FamilyInstance)
                {
                    List<Connector> connects = new List<Connector>();
                    foreach (Connector con in ((FamilyInstance)(element)).MEPModel.ConnectorManager.Connectors)
                    {
                        connects.Add(con);
                    }

                    // The connector the walk arrived on is excluded by Id, so the walk moves on
                    // instead of turning back.
                    var secondConnect = connects.Find(connector1 => connector1.Id != connector.Id && connector1.IsConnected);

                    if (secondConnect == null)
                    {
                        return null;
                    }

                    return FindFittingConnectMep(secondConnect);
                }
            }

            return null;
        }
        /// <summary>
        /// Grows group from element by adding linked curves from listSelEles, at most two per
        /// call (one each side of a straight run). Each added curve is removed from the pool and
        /// expanded in turn.
        /// </summary>
        public static void FindleftAndRightLinkMep(ref List<Element> listSelEles, ref List<Element> group, Element element)
        {
            // Collects up to two new neighbours of element from the pool before any of them is
            // added or recursed into.
            var sameList = new List<Element>();
            for (int i = 0; i < listSelEles.Count; i++)
            {
                // The element is never compared with itself.
                if (element.Id.Equals(listSelEles[i].Id))
                {
                    continue;
                }

                // IsLinkPipes runs fitting walks from both ends of element for each candidate, so
                // one scan costs up to two network traversals per remaining element.
                bool b = IsLinkPipes(element, listSelEles[i]);
                if (b)
                {
                    var id = listSelEles[i].Id;
                    // Candidates already in group are skipped without counting toward the limit of
                    // two.
                    var index = group.FindIndex(item => item.Id.Equals(id));
                    if (index != -1)
                    {
                        continue;
                    }

                    sameList.Add(listSelEles[i]);
                    if (sameList.Count == 2)
                    {
                        break;
                    }
                }
            }

            // The pool is changed only after the index loop ends, so removing items cannot shift
            // indices during the scan.
            foreach (var ele in sameList)
            {
                group.Add(ele);
                listSelEles.Remove(ele);
            }

            // Recursion starts only after both neighbours are added and removed, so neither
            // sibling is found again when the other is expanded.
            foreach (var ele in sameList)
            {
                FindleftAndRightLinkMep(ref listSelEles, ref group, ele);
            }
        }

        /// <summary>
        /// 获取相邻的平行管道，且所有管道连接在一起
        /// 如果是选择的多个，说明是从每一个组中选择的一个
        /// </summary>
        /// <param name="listSelEles"></param>
        /// <param name="element"></param>
        /// <returns></returns>
        public static List<Element> FindParallelAndLinkMep(ref List<Element> listSelEles, Element element)
        {
            // The seed is removed from the caller's list so it cannot match itself. Every element
            // placed into the group is removed from listSelEles, so a caller can keep taking seeds
            // from what is left to form the remaining groups.
            List<Element> group = new List<Element>() { element };
            listSelEles.Remove(element);
            FindleftAndRightLinkMep(ref listSelEles, ref group, element);
            return group;
        }

        /// <summary>
        /// 如果第一个连接件是管件，那么得到该管件的每一个连接件进行查找，如果这些连接件下是管道，直接返回，如果还是管件，重复执行该方法
        /// </summary>
        /// <param name="element"></param>
        /// <param name="conXYZ"></param>
        /// <returns></returns>
        public static bool FindPipeFirstConnectFit(Element element, XYZ conXYZ, out FamilyInstance fitting)
        {
            // Looks one step only. The result is true, with the fitting set, when the connector
            // near conXYZ (within 1 mm) is joined to a FamilyInstance. It is false when there is
            // no connector there, when the connector is open, or when the neighbour is a curve.
            fitting = null;
            var con = FindConnector(element, conXYZ);
            if (con == null || !con.IsConnected)
            {
                return false;
            }

            var refcon = FindRefConnector(con);
            if (refcon == null || !refcon.IsConnected)
            {
                return false;
            }

            var ele = refcon.Owner;
            if (!(ele is FamilyInstance))
            {
                return false;
            }

            fitting = ele as FamilyInstance;
            return true;
        }

        /// <summary>
        /// Searches AllRefs of a connected connector for one that belongs to a different element
        /// and reports IsConnectedTo back. Unless ingroeDist is true, the match must also lie
        /// within 1 mm. The first match is returned, or null. The owner and distance tests filter
        /// out links that are not physical neighbours. Callers that pass true (GetDuctFitting,
        /// IsConnectToDuct, CopyFitToNewDuct) accept a partner at any distance.
        /// </summary>
        public static Connector FindRefConnector(Connector connector, bool ingroeDist = false)
        {
            if (connector == null || !connector.IsConnected)
            {
                return null;
            }

            var iter = connector.AllRefs.GetEnumerator();
            while (iter.MoveNext())
            {
                var conTemp = (Connector)iter.Current;
                // A reference that throws while being inspected is skipped, and the scan continues
                // with the next one.
                try
                {
                    var isRefFounds = connector.Owner.Id != conTemp.Owner.Id;
                    if (!ingroeDist)
                    {
                        isRefFounds = isRefFounds &&
                                      (connector.Origin.DistanceTo(conTemp.Origin) < MathTool.mmToRevit(1));
                    }

                    if (isRefFounds)
                    {
                        // The link is confirmed from the partner's side too before it is returned.
                        if (conTemp.IsConnectedTo(connector))
                        {
                            return conTemp;
                        }
                    }
                }
                catch (Exception ex)
                {
                    
                }
            }

            return null;
        }

        /// <summary>
        /// 寻找连接的管道，包括经过管件连接的管道
        /// </summary>
        /// <param name="element"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static List<MEPCurve> FineLinkPipe(Element element, XYZ point)
        {
            // Lists the MEP curves reachable from element's connector at point through one or more
            // fittings, not counting element itself. A curve joined directly, with no fitting
            // between, yields an empty list, because the walk starts only when the neighbour is a
            // FamilyInstance.
            Connector connector = FindConnector(element, point);
            List<MEPCurve> list = new List<MEPCurve>();
            if (connector == null || !connector.IsConnected)
            {
                return list;
            }

            var refcon = FindRefConnector(connector);
            if (refcon == null || !refcon.IsConnected)
            {
                return list;
            }

            Element owner = refcon.Owner;
            if (!(owner is FamilyInstance))
            {
                return list;
            }

            List<FamilyInstance> connectFits = new List<FamilyInstance>();
            FindFitConnectPipesAndFits(owner as FamilyInstance, ref list, ref connectFits);

            // The walk from the fitting reaches element again through the connection it started
            // from, so element is removed here. The break straight after Remove keeps the foreach
            // from continuing over a modified list.
            foreach (var curTemp in list)
            {
                if (element.Id.Equals(curTemp.Id))
                {
                    list.Remove(curTemp);
                    break;
                }
            }

            return list;
        }
        /// <summary>
        /// 寻找连接的管道，包括经过管件连接的管道
        /// </summary>
        /// <param name="element"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static List<MEPCurve> FineLinkPipe(Element element, XYZ point, out List<FamilyInstance> connectFits)
        {
            // Same walk as the overload above, but every fitting visited is also handed back.
            // connectFits stays empty when the walk never starts.
            connectFits = new List<FamilyInstance>();
            Connector connector = FindConnector(element, point);
            List<MEPCurve> list = new List<MEPCurve>();
            if (connector == null || !connector.IsConnected)
            {
                return list;
            }

            var refcon = FindRefConnector(connector);
            if (refcon == null || !refcon.IsConnected)
            {
                return list;
            }

            Element owner = refcon.Owner;

            if (!(owner is FamilyInstance))
            {
                return list;
            }

            FindFitConnectPipesAndFits(owner as FamilyInstance, ref list, ref connectFits);

            foreach (var curTemp in list)
            {
                if (element.Id.Equals(curTemp.Id))
                {
                    list.Remove(curTemp);
                    break;
                }
            }

            return list;
        }

        /// <summary>
        /// 得到连接该管道的管道或管件
        /// </summary>
        /// <param name="element"></param>
        /// <param name="notSearchPt"></param>
        /// <param name="connectElements"></param>
        public static void GetConnectPipes(Element element, XYZ notSearchPt, ref List<Tuple<Element, bool>> connectElements, ref bool bFindLoop)
        {
            // Depth-first walk from element through its connectors, skipping the one at
            // notSearchPt. Each reached element is appended with a flag: for MEP curves the flag
            // is true when the walk entered nearer the curve's start, and fittings are always
            // flagged true. bFindLoop is set when a connected neighbour is already in the list,
            // which signals a cycle.
            if (connectElements.Find(entry => entry.Item1.Id == element.Id) == null)
            {
                // The flag for the root curve is false when notSearchPt lies closer to its end
                // point. For example, a curve from (0,0,0) to (10,0,0) with notSearchPt at (9,0,0)
                // is recorded with false.
                bool isStart = true;
                if (element is MEPCurve)
                {
                    var mep = element as MEPCurve;
                    var spt0 =
                        ((mep.Location as LocationCurve).Curve).GetEndPoint(0);
                    if (notSearchPt.DistanceTo((mep.Location as LocationCurve).Curve.GetEndPoint(1))
                        < notSearchPt.DistanceTo(spt0))
                    {
                        isStart = false;
                    }

                }
                connectElements.Add(new Tuple<Element, bool>(element, isStart));
            }

            ConnectorSet connsSet = null;

            if (element is FamilyInstance)
            {
                FamilyInstance fi = element as FamilyInstance;
                if (fi != null && fi.MEPModel != null)
                {
                    connsSet = fi.MEPModel.ConnectorManager.Connectors;
                }
            }
            else if (element is MEPCurve)
            {
                MEPCurve mep = element as MEPCurve;
                if (mep != null)
                {
                    connsSet = mep.ConnectorManager.Connectors;
                }
            }

            if (connsSet != null)
            {
                var iter = connsSet.ForwardIterator();
                while (iter.MoveNext())
                {
                    try
                    {
                        Connector con = iter.Current as Connector;
                        if (con != null && con.IsConnected)
                        {
                            // Connectors within 1 mm of notSearchPt lead back to where the walk
                            // came from, so they are not followed.
                            if (con.Origin.DistanceTo(notSearchPt) >= (MathTool.mmToRevit(1)))
                            {
                                Connector refCon = FindRefConnector(con);
                                if (refCon != null && refCon.IsConnected)
                                {
                                    var owner = refCon.Owner;
                                    if (owner == null)
                                    {
                                        continue;
                                    }
                                    if (connectElements.Find(entry => entry.Item1.Id == owner.Id) == null)
                                    {
                                        bool isStart = true;
                                        if (owner is MEPCurve)
                                        {
                                            var mep = owner as MEPCurve;
                                            var spt0 =
                                                (mep.Location as LocationCurve).Curve.GetEndPoint(0);
                                            var spt1 =
                                                (mep.Location as LocationCurve).Curve.GetEndPoint(1);
                                            // Same test as for the root, but using the shared
                                            // connector position. The flag becomes false when the
                                            // walk enters the new curve at its end.
                                            if (refCon.Origin.DistanceTo(spt1) < refCon.Origin.DistanceTo(spt0))
                                            {
                                                isStart = false;
                                            }

                                        }
                                        connectElements.Add(new Tuple<Element, bool>(owner, isStart));

                                        // The shared point becomes the child's notSearchPt, so the
                                        // child does not step back into the current element.
                                        GetConnectPipes(owner, refCon.Origin, ref connectElements, ref bFindLoop);
                                }
                                    else
                                    {
                                        // A connected neighbour that is already recorded, reached
                                        // through another connector, means the network closes on
                                        // itself.
                                        bFindLoop = true;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        continue;
                    }
                }
            }
        }

        public static void GetConnectPipesAndFits(Element element, XYZ startPoint, ref List<Element> connectElements,
            List<Element> elementsScope)
        {
            // Flood fill from element that appends every connected element it reaches to
            // connectElements. When elementsScope is non-null, only elements inside it are added.
            // When startPoint is given, the first step uses only connectors within 0.001 of it;
            // recursive calls pass null and follow all connectors. element itself is not added
            // here, which is why GetLianTongs seeds the list with it.
            ConnectorSet connsSet = null;
            if (element is FamilyInstance)
            {
                var fi = element as FamilyInstance;
                if (fi != null && fi.MEPModel != null)
                {
                    connsSet = fi.MEPModel.ConnectorManager.Connectors;
                }
            }
            else if (element is MEPCurve)
            {
                var mep = element as MEPCurve;
                if (mep != null)
                {
                    connsSet = mep.ConnectorManager.Connectors;
                }
            }

            if (connsSet != null)
            {
                ConnectorSetIterator iter = connsSet.ForwardIterator();
                while (iter.MoveNext())
                {
                    try
                    {
                        var con = iter.Current as Connector;
                        if (con != null && con.IsConnected)
                        {
                            if (startPoint != null)
                            {
                                if (con.Origin.DistanceTo(startPoint) > 0.001)
                                {
                                    continue;
                                }
                            }

                            var refCon = FindRefConnector(con);
                            if (refCon != null && refCon.IsConnected)
                            {
                                var owner = refCon.Owner;
                                // Neighbours outside the scope are neither added nor walked
                                // through, so the scope also cuts off paths that leave it and come
                                // back.
                                if (elementsScope != null && elementsScope.FindIndex(item => item.Id ==
                                        owner.Id)
                                        < 0)
                                {
                                    continue;
                                }

                                // The membership check before recursing is what makes the fill end
                                // on loops.
                                if (connectElements.FindIndex(item => item.Id == owner.Id) < 0)
                                {
                                    connectElements.Add(owner);
                                    GetConnectPipesAndFits(owner, null, ref connectElements, elementsScope);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        continue;
                    }
                }
            }
        }

       /// <summary>
       /// 2023-08-04 修改也接管件变化，当前管道变化，与另一根管道的强硬度关系
       /// </summary>
       /// <param name="element"></param>
       /// <param name="parent"></param>
       /// <param name="startPoint"></param>
       /// <param name="connectElements"></param>
        public static void GetConnectPipesAndFits(Element element, Element parent, XYZ startPoint,
            ref List<MepcurveIsChange> connectElements, double dMinlen = 1e9)
        {
            // Walks the network like the overload above and records each reached element as a
            // MepcurveIsChange. An MEP curve is flagged as changed when it differs from the
            // nearest MEP curve before it on the path: not parallel, a different size per
            // MepSizeRelation, or at least dMinlen long while that earlier curve is shorter.
            // Fittings pass their parent through, so a curve behind a fitting is compared with the
            // curve before the fitting.
            ConnectorSet connsSet = null;
            if (element is FamilyInstance)
            {
                var fi = element as FamilyInstance;
                if (fi != null && fi.MEPModel != null)
                {
                    connsSet = fi.MEPModel.ConnectorManager.Connectors;
                }
            }
            else if (element is MEPCurve)
            {
                var mep = element as MEPCurve;
                if (mep != null)
                {
                    connsSet = mep.ConnectorManager.Connectors;
                }
            }


            if (connsSet != null)
            {
                ConnectorSetIterator iter = connsSet.ForwardIterator();
                while (iter.MoveNext())
                {
                    try
                    {
                        var con = iter.Current as Connector;
                        if (con != null && con.IsConnected)
                        {
                            // Only the first level is limited to the connector at startPoint
                            // (0.001 internal units); recursive calls pass null.
                            if (startPoint != null)
                            {
                                if (con.Origin.DistanceTo(startPoint) > 0.001)
                                {
                                    continue;
                                }
                            }
                            var refCon = FindRefConnector(con);
                            if (refCon != null && refCon.IsConnected)
                            {
                                var owner = refCon.Owner;
                                if (connectElements.FindIndex(entry => entry._ele.Id == owner.Id)
                                        < 0)

                                {
                                    // The neighbour is recorded unflagged before it is compared,
                                    // so a later loop back to it is caught by the Id check above.
                                    connectElements.Add(new MepcurveIsChange(owner, false));
                                    // nextParent tracks the last MEP curve on the path. A curve
                                    // becomes the parent for its neighbours, while a fitting hands
                                    // on its own parent.
                                    Element nextParent = null;
                                    if (element is MEPCurve)
                                    {
                                        nextParent = element;
                                    }
                                    else
                                    {
                                        nextParent = parent;
                                    }
                                    try
                                    {
                                        bool bChanged = false;

                                        // Comparison needs a curve neighbour and a known parent
                                        // curve. Fittings, and curves reached before any parent
                                        // curve exists, stay unflagged.
                                        if (owner is MEPCurve && parent != null)
                                        {

                                            var matchpari = connectElements.Find(entry => entry._ele.Id.Equals(parent.Id));
                                            var macurr = connectElements.Find(entry => entry._ele.Id.Equals(owner.Id));

                                            var line1 = (parent.Location as LocationCurve).Curve as Line;

                                            var dir1 = line1.Direction.Normalize();


                                            var line2 = (owner.Location as LocationCurve).Curve as Line;
                                            var dir2 = line2.Direction.Normalize();
                                            // Directions count as parallel in either sense within
                                            // 0.01 on unit vectors. A change of direction always
                                            // flags the neighbour.
                                            if (!(dir1.IsAlmostEqualTo(dir2, 0.01) || dir1.IsAlmostEqualTo(-dir2, 0.01)))
                                            {
                                                bChanged = true;
                                            }
                                            else
                                            {
                                                // 判断大小
                                            var isLe = MepSizeRelation(parent, owner);

                                            if (isLe != 0)
                                            {
                                                // 尺寸改变
                                                    bChanged = true;
                                                }

                                            // 100-19 改进移动一根管不长根管也移动的问题
                                            else if (line2.Length >= dMinlen
                                                        && line1.Length < dMinlen)
                                            {
                                                // 管长度改变
                                                    bChanged = true;
                                                }
                                            }

                                            if (bChanged)
                                            {
                                                // The neighbour's entry is found by Id and its flag
                                                // set in place.
                                                for (int CCi = 0; CCi < connectElements.Count; CCi++)
                                                {
                                                    if (connectElements[CCi]._ele.Id.Equals(owner.Id ))
                                                    {
                                                        connectElements[CCi]._bIsChange = true;
                                                        break;
                                                    }
                                                }
                                            }
                                        }

                                    }
                                    catch (Exception ex)
                                    {

                                    }
                                    // Recursion follows the flagging and passes a null startPoint,
                                    // so from the second level on every connector is followed.
                                    GetConnectPipesAndFits(owner, nextParent,
                                        null, ref connectElements, dMinlen);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// 返回线端点，不代表管道方向
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static Curve GetCurve(Element element)
        {
            // Null for elements placed by a point, such as most fittings.
            LocationCurve locationCurve = element.Location as LocationCurve;
            if (locationCurve == null)
            {
                return null;
            }

            return locationCurve.Curve;
        }

        /// <summary>
        /// 得到与风管连接的管件
        /// </summary>
        /// <param name="duct"></param>
        /// <returns></returns>
        public static List<FamilyInstance> GetDuctFitting(Duct duct, bool bNeedSAndECon = false)
        {
            // Collects the fittings attached to a duct in two passes. First come the owners behind
            // its curve-type connectors, or behind all connectors when bNeedSAndECon is true,
            // found without the distance check. Then every FamilyInstance whose bounding box meets
            // the duct's box, enlarged slightly, is kept if IsConnectToDuct confirms it. An
            // exception ends collection and returns what was found so far.
            Document doc = duct.Document;
            // 1/304.8 is one millimetre expressed in feet, Revit's internal length unit.
            double OFFSET = 1 / 304.8;
            List<FamilyInstance> find = new List<FamilyInstance>();
            try
            {
                var connSetIter = duct.ConnectorManager.Connectors.ForwardIterator();
                while (connSetIter.MoveNext())
                {
                    Connector con = connSetIter.Current as Connector;
                    // Curve-type connectors sit along the duct body, where takeoffs attach, as
                    // opposed to end connectors.
                    if (bNeedSAndECon || con.ConnectorType == ConnectorType.Curve)
                    {
                        var refCon = FindRefConnector(con, true);
                        if (refCon != null)
                        {
                            find.Add(refCon.Owner as FamilyInstance);
                        }
                    }
                }

                // The box is taken in the active view, so the search region follows that view's
                // box for the duct.
                BoundingBoxXYZ box = duct.get_BoundingBox(doc.ActiveView);
                XYZ ori = box.Min;
                XYZ oriEnd = box.Max;
                // Both corners move outward along the normalized diagonal. For example, a box from
                // (0,0,0) to (3,4,0) has diagonal (0.6,0.8,0), and each corner moves about 1 mm
                // along it.
                XYZ normal = (oriEnd - ori).Normalize();
                ori -= OFFSET * normal;
                oriEnd += OFFSET * normal;

                var filter =
                    new Outline(ori,
                        oriEnd);
                var finder = new FilteredElementCollector(doc);
                finder.OfClass(typeof(FamilyInstance));
                finder.WherePasses(new BoundingBoxIntersectsFilter(filter));
                foreach (var element in finder.ToElements())
                {
                    var temp = element as FamilyInstance;
                    // Fittings already found through connectors are not tested again.
                    if (find.FindIndex(item => (((Element)item).Id).Equals(((Element)temp).Id))
                            != -1)
                    {
                        continue;
                    }

                    if (IsConnectToDuct(temp, duct))
                    {
                        find.Add(temp);
                    }
                }
            }
            catch (Exception ex)
            {
            }

            return find;
        }


        /// <summary>
        /// 离开进入schema
        /// </summary>
        /// <param name="fitting"></param>
        /// <param name="bHasInCon"></param>
        /// <param name="bHasOutCon"></param>
        public static void GetInAndOutConnect(FamilyInstance fitting, out Connector bHasInCon, out Connector bHasOutCon)
        {
            // Assigns the fitting's in and out connectors. A primary connector fills in, or out
            // when in is already set. A non-primary connector fills out, or in when out is already
            // set. Connectors with an Invalid shape are ignored. With more than two usable
            // connectors, later ones overwrite earlier picks.
            var connectors = fitting.MEPModel.ConnectorManager.Connectors.ForwardIterator();

            bHasInCon = null;
            bHasOutCon = null;
            while (connectors.MoveNext())
            {
                var con = connectors.Current as Connector;
                if (con.Shape == ConnectorProfileType.Invalid)
                {
                    continue;
                }

                var mi = con.GetMEPConnectorInfo();
                if (mi.IsPrimary == true)
                {
                    if (bHasInCon != null)
                    {
                        bHasOutCon = con;
                    }
                    else
                    {
                        bHasInCon = con;
                    }
                }
                else
                {
                    if (bHasOutCon != null)
                    {
                        bHasInCon = con;
                    }
                    else
                    {
                        bHasOutCon = con;
                    }
                }
            }

            if (bHasInCon != null && bHasOutCon != null)
            {
                // The final swap gives in the smaller connector Id. When both are found, the Id
                // order, not primary status, decides which one is in.
                if (bHasInCon.Id > bHasOutCon.Id)
                {
                    Connector temp = bHasOutCon;
                    bHasOutCon = bHasInCon;
                    bHasInCon = temp;
                }
            }
        }

        /// <summary>
        /// 默认保温材料厚度及保温类型ID
        /// </summary>
        /// <returns></returns>
        public static double GetInsulationThick(Element element)
        {
            // Reads the reference insulation thickness for pipes and ducts. Other elements return
            // 0 straight away, and a failed read or cast also leaves 0.
            double returnthick = 0;
            try
            {
                if (element is Pipe)
                {
                    returnthick = (double)RevitParameterOperator.GetElementParamterValue(element,
                        BuiltInParameter.RBS_REFERENCE_INSULATION_THICKNESS);
                }
                else if (element is Duct)
                {
                    returnthick = (double)RevitParameterOperator.GetElementParamterValue(element,
                        BuiltInParameter.RBS_REFERENCE_INSULATION_THICKNESS);
                }
                else
                {
                    return 0d;
                }
            }
            catch (Exception ex)
            {
                
            }
            return returnthick;
        }

        /// <summary>
        /// 根据每根MEP的Id找出与之连接的MEP的Id，把他们划分为不同的联通群
        /// </summary>
        /// <param name="allElements"></param>
        /// <returns></returns>
        public static List<List<Element>> GetLianTongs(List<Element> allElements)
        {
            // Splits allElements into connected groups. It takes the first ungrouped element,
            // flood-fills from it with GetConnectPipesAndFits limited to allElements, and then
            // removes every group member from the working copy by Id. Each pass removes at least
            // its seed, so the loop ends after at most allElements.Count passes. The input list
            // itself is not changed.
            List<List<Element>> listallelelists = new List<List<Element>>();
            List<Element> allswithout = new List<Element>(allElements);

            while (allswithout.Count > 0)
            {
                var listelements = new List<Element>() { allswithout[0] };
                GetConnectPipesAndFits(allswithout[0], null, ref listelements, allElements);
                listallelelists.Add(listelements);
                allswithout.RemoveAll(element => listelements.FindIndex(item => item.Id == element.Id) >= 0);
            }

            return listallelelists;
        }


        /// <summary>
        /// 得到MEP集合中最大的MEP
        /// </summary>
        /// <param name="listmeps"></param>
        /// <returns></returns>
        public static Element GetMaxMep(List<Element> listmeps)
        {
            // Width takes priority: the element with the largest width wins. Diameters are
            // compared only when no element reported a width. GetMepSize fills width only when
            // reading Diameter throws. Entries that are not MEPCurves get no size at all and are
            // passed over. Null comes back for an empty list or when no size was readable.
            if (listmeps.Count == 0)
            {
                return null;
            }

            var dMaxMep = -1e9;
            Element maxmep = null;
            foreach (var ele in listmeps)
            {
                double? dDiameter = null;
                double? dWidth = null;
                double? dHeight = null;
                MEPCurveCommon.GetMepSize(ele as MEPCurve, out dDiameter, out dWidth, out dHeight);
                if (dWidth != null)
                {
                    if (dMaxMep < dWidth)
                    {
                        dMaxMep = (double)dWidth;
                        maxmep = ele;
                    }
                }
            }

            if (maxmep == null)
            {
                foreach (var ele in listmeps)
                {
                    double? dDiameter = null;
                    double? dWidth = null;
                    double? dHeight = null;
                    MEPCurveCommon.GetMepSize(ele as MEPCurve, out dDiameter, out dWidth, out dHeight);
                    if (dDiameter != null)
                    {
                        if (dMaxMep < dDiameter)
                        {
                            dMaxMep = (double)dDiameter;
                            maxmep = ele;
                        }
                    }
                }
            }

            return maxmep;
        }

        /// <summary>
        /// 返回Height，如果是圆形则返回Diameter
        /// </summary>
        public static double GetMepHeight(MEPCurve mepCurve)
        {
            // Diameter is tried first, then Height when that throws, then 0, so a round curve
            // reports its diameter.
            if (mepCurve == null)
            {
                return 0;
            }

            try
            {
                return mepCurve.Diameter;
            }
            catch
            {
                try
                {
                    return mepCurve.Height;
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// 返回外径，水管和线管取外径，其余返回Diameter
        /// </summary>
        /// <param name="mepCurve"></param>
        /// <returns></returns>
        public static double GetMepOuterDiameter(MEPCurve mepCurve)
        {
            // Pipes use the outer diameter from their segment's size table through
            // GetPipeOuterDiameter. Conduits read the outer-diameter parameter and fall back to
            // Diameter when that read or cast fails. All other curves return Diameter. An
            // exception outside the conduit branch returns the value reached so far, 0 unless the
            // pipe lookup finished.
            double ret_dia = 0;
            try
            {
                if (mepCurve is Pipe)
                {
                    ret_dia = GetPipeOuterDiameter(mepCurve as Pipe);
                }
                else if (mepCurve is Conduit)
                {
                    try
                    {
                        double dout = (double)RevitParameterOperator.GetElementParamterValue(mepCurve,
                            BuiltInParameter.RBS_CONDUIT_OUTER_DIAM_PARAM);
                        return dout;
                    }
                    catch (Exception ex)
                    {
                        double d = mepCurve.Diameter;
                        return d;
                    }
                }
                else
                {
                    ret_dia = mepCurve.Diameter;
                }

                return ret_dia;
            }
            catch (Exception ex)
            {
                return ret_dia;
            }
        }

        public static void GetMepSize(MEPCurve mepCurve, out double? dDiameter, out double? dWidth, out double? dHeight)
        {
            // Reports either a diameter or a width and height, never both. Non-pipes read
            // Diameter, and pipes use GetPipeOuterDiameter. Only when that throws are Width and
            // Height read instead, null-safe for a null curve. For pipes the reported diameter is
            // the outer one, and that is the figure IsSameMep and MepSizeRelation compare.
            dDiameter = null;
            dWidth = null;
            dHeight = null;
            try
            {
                if (!(mepCurve is Pipe))
                {
                    dDiameter = mepCurve.Diameter;
                }
                else
                {
                    dDiameter = GetPipeOuterDiameter(mepCurve as Pipe);
                }
            }
            catch
            {
                dWidth = mepCurve?.Width;
                dHeight = mepCurve?.Height;
            }
        }

        /// <summary>
        /// 返回宽度，如果是圆形则返回直径
        /// </summary>
        /// <returns></returns>
        public static double GetMepWidth(MEPCurve mepCurve)
        {
            // Same fallback order as GetMepHeight, with Width in place of Height.
            if (mepCurve == null)
            {
                return 0;
            }

            try
            {
                return mepCurve.Diameter;
            }
            catch
            {
                try
                {
                    return mepCurve.Width;
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// 返回管道方向
        /// </summary>
        /// <param name="pipe"></param>
        /// <returns></returns>
        public static XYZ GetPipeDirection(Element pipe)
        {
            // Unit vector from the location curve's start to its end. For an arc this is the chord
            // direction, not a tangent.
            Curve curve = GetCurve(pipe);
            return (curve.GetEndPoint(1) - curve.GetEndPoint(0)).Normalize();
        }

        public static double GetPipeOuterDiameter(Pipe pipe)
        {
            // Finds the pipe's segment through the first parameter named PipeSegment. It returns
            // the OuterDiameter of the size whose nominal diameter equals pipe.Diameter within
            // 0.001. pipe.Diameter is returned unchanged when the parameter is missing, when no
            // size matches, or when any step throws.
            double retdiameter = pipe.Diameter;
            try
            {
                Document doc = pipe.Document;
                // Parameters are looked up by name, and only the first match is used.
                var pipeSegs = pipe.GetParameters("PipeSegment");
                if (pipeSegs == null || pipeSegs.Count < 1)
                {
                    return retdiameter;
                }

                var nominalType = pipeSegs[0].AsElementId();
                List<MEPSize> msizes = (doc.GetElement(nominalType) as Segment).GetSizes() as List<MEPSize>;
                for (int i = 0; i < msizes.Count; i++)
                {
                    var msize = msizes[i];
                    if (Math.Abs((double)(msize.NominalDiameter - pipe.Diameter)) < 0.001)
                    {
                        return msize.OuterDiameter;
                    }
                }

                return retdiameter;
            }
            catch (Exception ex)
            {
                return retdiameter;
            }
        }

        /// <summary>
        /// 得到管道上的点
        /// </summary>
        /// <param name="pipe"></param>
        /// <param name="selectPt"></param>
        /// <param name="dDistToStart"></param>
        /// <returns></returns>
        public static XYZ GetProjectPtOnPipe(Element pipe, XYZ selectPt, ref double dDistToStart)
        {
            // Projects selectPt onto the pipe's bound location line. The result is the nearest
            // point on the segment, clamped to its ends, and dDistToStart is set to that point's
            // distance from the line's start. For a non-line curve or a failed projection,
            // selectPt is returned and dDistToStart keeps the value the caller passed in.
            Line line = GetCurve(pipe) as Line;
            if (line == null)
            {
                return selectPt;
            }

            IntersectionResult intersectionResult = line.Project(selectPt);
            if (intersectionResult == null || intersectionResult.XYZPoint == null)
            {
                return selectPt;
            }

            XYZ vpt = intersectionResult.XYZPoint;
            dDistToStart = vpt.DistanceTo(line.GetEndPoint(0));
            return vpt;
        }

        public static XYZ GetVertical(XYZ direction)
        {
            // Returns a horizontal vector perpendicular to direction's plan projection. Directions
            // near an axis get fixed unit vectors. Otherwise the result is (±slope, ±1, 0) with
            // slope = |Y/X|, and it is not normalized. For example, (1,1,0) gives slope 1 and
            // returns (−1,1,0), whose dot product with (1,1,0) is 0.
            double tol = MathTool.mmToRevit(0.001);
            direction = direction.Normalize();

            // Direction along the Y axis: +Y gives −X. −Y, or a direction with neither X nor Y,
            // gives +X.
            if (Math.Abs(direction.X) < tol)
            {
                if (direction.Y >= tol)
                {
                    return new XYZ(-1, 0, 0);
                }

                return new XYZ(1, 0, 0);
            }

            // Direction along the X axis: −X gives −Y and +X gives +Y.
            if (Math.Abs(direction.Y) < tol)
            {
                if (direction.X <= tol)
                {
                    return new XYZ(0, -1, 0);
                }

                return new XYZ(0, 1, 0);
            }

            if (Math.Abs(Math.Abs(direction.Z) - 1) < 0.001)
            {
                return new XYZ(0, 1, 0);
            }

            // Each quadrant picks signs so that the dot product with direction is zero. For
            // example, (2,1) gives slope 0.5 and (−0.5,1,0), and 2·(−0.5) + 1·1 = 0.
            double slope = Math.Abs(direction.Y / direction.X);
            if (direction.X > 0 && direction.Y > 0)
            {
                return new XYZ(-slope, 1, 0);
            }

            if (direction.X > 0 && direction.Y < 0)
            {
                return new XYZ(slope, 1, 0);
            }

            if (direction.X < 0 && direction.Y < 0)
            {
                return new XYZ(slope, -1, 0);
            }

            return new XYZ(-slope, -1, 0);
        }

        /// <summary>
        /// 计算二维平面的右手边坐标系，平面平行于管道且垂直于水平
        /// </summary>
        /// <param name="pipe"></param>
        /// <param name="ptOnPipe"></param>
        /// <returns></returns>
        public static Transform GetWorkPlaneTransform(Element pipe, XYZ ptOnPipe, bool bSupportSlop = false)
        {
            // Builds a frame at ptOnPipe and returns its inverse, which maps model coordinates
            // into a section plane across the pipe. X is Z × the horizontal pipe direction, Y is
            // world Z, and Z is the horizontal direction from end to start. Sloped pipes give null
            // unless bSupportSlop is true, in which case the slope is dropped by flattening the
            // direction.
            Transform transform = Transform.Identity;
            if (IsVerticalPipe(pipe))
            {
                // A vertical pipe gets the identity basis with the origin moved, so the inverse
                // only subtracts ptOnPipe.
                transform.Origin = ptOnPipe;
                return transform.Inverse;
            }

            if (!IsHorizontalPipe(pipe) && !bSupportSlop)
            {
                return null;
            }

            Line line = GetCurve(pipe) as Line;
            // Start minus end makes the local Z point from end to start. For a pipe from (0,0,0)
            // to (10,0,0), Z is (−1,0,0) and X is Z × (−1,0,0) = (0,−1,0), a right-handed frame.
            XYZ pipeDir = (line.GetEndPoint(0) - line.GetEndPoint(1)).Normalize();
            pipeDir = new XYZ(pipeDir.X, pipeDir.Y, 0);
            pipeDir = pipeDir.Normalize();
            XYZ basisZ = XYZ.BasisZ;
            XYZ yDir = basisZ.CrossProduct(pipeDir);
            transform.Origin = ptOnPipe;
            transform.set_Basis(0, yDir);
            transform.set_Basis(1, basisZ);
            transform.set_Basis(2, pipeDir);
            return transform.Inverse;
        }

        /// <summary>
        /// 判定一个管件是不是连接到当前的风管上了；因为是从风管找管件，所以肯定是直接连接
        /// </summary>
        /// <param name="fitting"></param>
        /// <param name="duct"></param>
        /// <returns></returns>
        public static bool IsConnectToDuct(FamilyInstance fitting, Duct duct)
        {
            // Any one of three checks proves the connection. The fitting is hosted by the duct. Or
            // one of the fitting's connected connectors references a connector owned by this duct;
            // UniqueId excludes the fitting's own connectors, then Id is compared. Or one of the
            // duct's connectors has the fitting as its partner regardless of distance. An
            // exception returns false.
            try
            {
                if (fitting.Host != null
                    && ((Element)(fitting.Host)).Id.Equals(((Element)duct).Id))
                {
                    return true;
                }

                var con_iter = fitting.MEPModel.ConnectorManager.Connectors.ForwardIterator();
                while (con_iter.MoveNext())
                {
                    var mepcon = con_iter.Current as Connector;
                    if (!mepcon.IsConnected)
                    {
                        continue;
                    }

                    var refcon_iter = mepcon.AllRefs.ForwardIterator();

                    while (refcon_iter.MoveNext())
                    {
                        var refcon = refcon_iter.Current as Connector;
                        if (refcon == null)
                        {
                            continue;
                        }

                        if (refcon.Owner is Duct && refcon.Owner.UniqueId != mepcon.Owner.UniqueId)
                        {
                            if (((Element)duct).Id.Equals(refcon.Owner.Id))
                            {
                                return true;
                            }
                        }

                    }
                }

                var ductConIter = duct.ConnectorManager.Connectors.ForwardIterator();
                while (ductConIter.MoveNext())
                {
                    var ductCon = ductConIter.Current as Connector;
                    Connector refCon = FindRefConnector(ductCon, true);
                    if (refCon != null)
                    {
                        if (((Element)refCon.Owner).Id.Equals(((Element)fitting).Id))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// 判断管道是否是水平的
        /// </summary>
        /// <param name="pipe"></param>
        /// <returns></returns>
        public static bool IsHorizontalPipe(Element pipe)
        {
            // Compares only the heights of the two endpoints against 1 mm, so a level arc also
            // counts as horizontal.
            if (!(pipe is MEPCurve))
            {
                return false;
            }

            Curve curve = GetCurve(pipe);
            return Math.Abs(curve.GetEndPoint(1).Z - curve.GetEndPoint(0).Z)
                   < MathTool.mmToRevit(1);
        }

        /// <summary>
        /// 判断两个管道是否是联动的，即向其中一根的部分管道传递数据 会影响另一根
        /// </summary>
        /// <param name="bNeedPanParallel"></param>
        /// <returns></returns>
        public static bool IsLinkPipes(Element ele1, Element ele2, bool bNeedPanParallel = true)
        {
            // Two MEP curves are linked when ele2 is among the curves reachable from either end of
            // ele1 through fittings, found by FineLinkPipe. When bNeedPanParallel is true, their
            // directions must also be parallel in either sense. Curves joined directly, with no
            // fitting between, are not found, because FineLinkPipe starts its walk only from a
            // fitting.
            if (!(ele1 is MEPCurve) || !(ele2 is MEPCurve))
            {
                return false;
            }

            LocationCurve curTemp1 = ele1.Location as LocationCurve;
            LocationCurve curTemp2 = ele2.Location as LocationCurve;
            Line line1 = curTemp1.Curve as Line;
            XYZ dir1 = line1.Direction.Normalize();
            Line line2 = curTemp2.Curve as Line;
            XYZ dir2 = line2.Direction.Normalize();
            if (bNeedPanParallel)
            {
                // A distance under 0.001 between unit vectors means nearly identical directions.
                // Testing −dir2 as well accepts opposite senses.
                if (!(dir1.DistanceTo(dir2) <= 0.001 || dir1.DistanceTo(-dir2) <= 0.001))
                {
                    return false;
                }
            }

            // The results from both ends are merged. Duplicates do no harm because only membership
            // is tested.
            List<MEPCurve> pipes1 = FineLinkPipe(ele1, line1.GetEndPoint(0));
            pipes1.AddRange(FineLinkPipe(ele1, line1.GetEndPoint(1)));
            if (pipes1.FindIndex(curve => curve.Id == ele2.Id) == -1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 判断两个向量是否平行
        /// </summary>
        /// <param name="vec1"></param>
        /// <param name="vec2"></param>
        /// <returns></returns>
        public static bool IsParallel(XYZ vec1, XYZ vec2)
        {
            // sin of the angle below 0.01 accepts same and opposite directions, within about 0.57°
            // of 0° or 180°.
            return Math.Sin(vec1.AngleTo(vec2)) < 0.01;
        }

        /// <summary>
        /// 判断两个管道的方向是否垂直
        /// </summary>
        /// <param name="pipeLine1"></param>
        /// <param name="pipeLine2"></param>
        /// <returns></returns>
        public static bool IsPerpendicular(Line pipeLine1, Line pipeLine2)
        {
            return IsPerpendicular(pipeLine1.Direction, pipeLine2.Direction);
        }

        /// <summary>
        /// 判断两个向量是否垂直
        /// </summary>
        /// <param name="vec1"></param>
        /// <param name="vec2"></param>
        /// <returns></returns>
        public static bool IsPerpendicular(XYZ vec1, XYZ vec2)
        {
            // The angle is converted to degrees, and anything within 1° of 90 passes: 89.5° does,
            // 88.9° does not.
            double ang = vec1.AngleTo(vec2) * 180 / Math.PI;
            return Math.Abs(90 - ang) < 1;
        }

        public static bool IsPipeColline(Line pipeLine1, Line pipeLine2)
        {
            // Parallelism is checked first. Then line2's start must lie within 2 mm of line1's
            // infinite extension. One point is enough once the lines are known to be parallel.
            if (!IsPipeParallel(pipeLine1, pipeLine2))
            {
                return false;
            }

            double dMinTol = 2;

            // An unbound line through line1 lets line2 lie beyond line1's ends and still count as
            // collinear.
            var line2ToLine1 = Line.CreateUnbound(pipeLine1.Origin, pipeLine1.Direction);
            var dist = line2ToLine1.Distance(pipeLine2.GetEndPoint(0));
            if (MathTool.RevitTomm(dist) >= dMinTol)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 判断两个管道的方向是否相交
        /// </summary>
        /// <param name="pipeLine1"></param>
        /// <param name="pipeLine2"></param>
        /// <param name="interPt"></param>
        /// <param name="bExtendBoth">是否延伸，默认两个都延伸</param>
        /// <returns></returns>
        public static bool IsPipeIntersect(Line pipeLine1, Line pipeLine2, out XYZ interPt, bool bExtendBoth = true, double dTolmm = 1)
        {
            // Intersects the two lines, as infinite lines when bExtendBoth is true or as the given
            // segments otherwise. An intersection point within dTolmm millimetres of an endpoint
            // is snapped to the first such endpoint, in the order line1 start, line1 end, line2
            // start, line2 end. interPt is (0,0,0) whenever false is returned.
            IntersectionResultArray intersectionResultArray = null;
            IntersectionResultArray intersectionResultArray2 = null;
            interPt = new XYZ(0, 0, 0);
            XYZ endPoint = pipeLine1.GetEndPoint(0);
            XYZ endPoint2 = pipeLine1.GetEndPoint(1);
            XYZ endPoint3 = pipeLine2.GetEndPoint(0);
            XYZ endPoint4 = pipeLine2.GetEndPoint(1);
            if (bExtendBoth)
            {
                if (Line.CreateUnbound(pipeLine1.Origin, pipeLine1.Direction)
                        .Intersect(
                            Line.CreateUnbound(pipeLine2.Origin, pipeLine2.Direction),
                            out intersectionResultArray) == SetComparisonResult.Overlap &&
                    intersectionResultArray != null && intersectionResultArray.Size > 0)
                {
                    // For example, line1 from (0,0,0) to (5,0,0) and line2 from (5,0,0) to (5,5,0)
                    // cross at (5,0,0), which snaps to line1's end. Exact endpoint coordinates
                    // avoid tiny gaps when curves are later rebuilt to that point.
                    interPt = intersectionResultArray[0].XYZPoint;
                    if (MathTool.RevitTomm(interPt.DistanceTo(endPoint)) < dTolmm)
                    {
                        interPt = endPoint;
                    }
                    else if (MathTool.RevitTomm(interPt.DistanceTo(endPoint2)) < dTolmm)
                    {
                        interPt = endPoint2;
                    }
                    else if (MathTool.RevitTomm(interPt.DistanceTo(endPoint3)) < dTolmm)
                    {
                        interPt = endPoint3;
                    }
                    else if (MathTool.RevitTomm(interPt.DistanceTo(endPoint4)) < dTolmm)
                    {
                        interPt = endPoint4;
                    }

                    return true;
                }
            }
            else if (pipeLine1.Intersect(pipeLine2, out intersectionResultArray2) ==
                     SetComparisonResult.Overlap && intersectionResultArray2 != null && intersectionResultArray2.Size > 0)
            {
                interPt = intersectionResultArray2[0].XYZPoint;
                if (MathTool.RevitTomm(interPt.DistanceTo(endPoint)) < dTolmm)
                {
                    interPt = endPoint;
                }
                else if (MathTool.RevitTomm(interPt.DistanceTo(endPoint2)) < dTolmm)
                {
                    interPt = endPoint2;
                }
                else if (MathTool.RevitTomm(interPt.DistanceTo(endPoint3)) < dTolmm)
                {
                    interPt = endPoint3;
                }
                else if (MathTool.RevitTomm(interPt.DistanceTo(endPoint4)) < dTolmm)
                {
                    interPt = endPoint4;
                }

                return true;
            }

            return false;
        }

        public static bool IsPipeOverLap(Line pipeLine1, Line pipeLine2)
        {
            // Collinear segments overlap when their summed length exceeds the largest distance
            // among their four endpoints by more than 0.001. For example, 0–5 and 3–8 on one axis:
            // the sum is 10 and the span 8, so they overlap. 0–5 and 5–8 only touch: sum 8, span
            // 8, so the result is false.
            if (IsPipeColline(pipeLine1, pipeLine2))
            {
                XYZ spt = pipeLine1.GetEndPoint(0);
                XYZ ept = pipeLine1.GetEndPoint(1);
                XYZ spt2 = pipeLine2.GetEndPoint(0);
                XYZ ept2 = pipeLine2.GetEndPoint(1);
                double dis1 = spt.DistanceTo(ept);
                double dis2 = spt.DistanceTo(spt2);
                double dis3 = spt.DistanceTo(ept2);
                double dis4 = ept.DistanceTo(spt2);
                double dis5 = ept.DistanceTo(ept2);
                double dis6 = spt2.DistanceTo(ept2);
                double Maxis = Math.Max(Math.Max(Math.Max(dis1, dis2), Math.Max(dis3, dis4)),
                    Math.Max(dis5, dis6));
                if (pipeLine1.Length + pipeLine2.Length - Maxis > 0.001)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 判断两个管道是否平行
        /// </summary>
        /// <param name="pipeLine1"></param>
        /// <param name="pipeLine2"></param>
        /// <returns></returns>
        public static bool IsPipeParallel(Line pipeLine1, Line pipeLine2)
        {
            // Null-safe line version of the IsParallel rule, with the same sin < 0.01 threshold.
            if (pipeLine1 == null || pipeLine2 == null)
            {
                return false;
            }

            return Math.Sin(pipeLine1.Direction.AngleTo(pipeLine2.Direction)) < 0.01;
        }

        /// <summary>
        /// 判断管道集合是否交于一点
        /// </summary>
        /// <param name="pipes"></param>
        /// <param name="interPt"></param>
        /// <returns></returns>
        public static bool IsPipesIntersectOnOnePt(List<MEPCurve> pipes, out XYZ interPt, bool bExtend = true,
            double dmmTol = 1)
        {
            // Finds a candidate point by intersecting the first pipe with each later one until a
            // pair succeeds. Every pipe, the first included, must then pass within dmmTol
            // millimetres of that point, measured to the infinite line when bExtend is true and to
            // the segment otherwise. Fewer than two pipes, or any non-line curve, gives false.
            interPt = null;
            if (pipes.Count < 2)
            {
                return false;
            }

            Line pipeLine = GetCurve(pipes[0]) as Line;
            if (pipeLine == null)
            {
                return false;
            }

            for (int i = 1; i < pipes.Count; i++)
            {
                Line pipeLine2 = GetCurve(pipes[i]) as Line;
                if (pipeLine2 == null)
                {
                    return false;
                }

                // The first successful pair fixes the candidate point, and the loop stops there.
                if (IsPipeIntersect(pipeLine, pipeLine2, out interPt, bExtend, dmmTol))
                {
                    break;
                }
            }

            if (interPt == null)
            {
                return false;
            }

            foreach (var pipe in pipes)
            {
                Line line = GetCurve(pipe) as Line;
                if (line == null)
                {
                    return false;
                }

                if (!bExtend)
                {
                    if (line.Distance(interPt) > MathTool.mmToRevit(dmmTol))
                    {
                        return false;
                    }
                }
                else
                {
                    if (Line.CreateUnbound(line.Origin, line.Direction)
                            .Distance(interPt) > MathTool.mmToRevit(dmmTol))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 判定两个mep是否规格是一致的
        /// </summary>
        /// <param name="mep1"></param>
        /// <param name="mep2"></param>
        /// <returns></returns>
        public static bool IsSameMep(MEPCurve mep1, MEPCurve mep2)
        {
            // Compares two curves on size and on type ids. Sizes come from GetMepSize, with
            // missing values taken as 0 and compared within 0.001. Pipes also compare segment and
            // system type, ducts their system type, and cable trays only their type. A mep2 that
            // is none of these three kinds returns true without any comparison.
            ElementId mep1TypeId = null;
            double? mep1Diameter = 0;
            double? mep1Width = 0;
            double? mep1Height = 0;
            ElementId mep1NominalDiameterId = null;
            ElementId mep1FlangeTypeId = null;

            MEPCurveCommon.GetMepSize(mep1, out mep1Diameter, out mep1Width, out mep1Height);
            // Missing sizes become 0, so a round curve compares as width and height 0 and a
            // rectangular one as diameter 0.
            mep1Diameter = mep1Diameter == null ? 0 : mep1Diameter;
            mep1Width = mep1Width == null ? 0 : mep1Width;
            mep1Height = mep1Height == null ? 0 : mep1Height;
            if (mep1 is Pipe)
            {
                Pipe mepTemp = mep1 as Pipe;

                mep1TypeId = mepTemp.PipeType.Id;
                mep1NominalDiameterId =
                    (ElementId)RevitParameterOperator.GetElementParamterValue(mepTemp,
                        BuiltInParameter.RBS_PIPE_SEGMENT_PARAM);
                // The value stored here is the piping system type id, and it is matched against
                // the same parameter read from mep2.
                mep1FlangeTypeId =
                    (ElementId)RevitParameterOperator.GetElementParamterValue(mepTemp,
                        BuiltInParameter.RBS_PIPING_SYSTEM_TYPE_PARAM);
            }
            else if (mep1 is Duct)
            {
                Duct mepTemp = mep1 as Duct;
                mep1TypeId = mepTemp.DuctType.Id;
                mep1FlangeTypeId =
                    (ElementId)RevitParameterOperator.GetElementParamterValue(mepTemp,
                        BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM);
            }
            else if (mep1 is CableTray)
            {
                mep1TypeId = (mep1 as CableTray).GetTypeId();
            }

            MEPCurve mepTemp0 = mep2;
            double? mep0Diameter = 0;
            double? mep0Width = 0;
            double? mep0Height = 0;
            MEPCurveCommon.GetMepSize(mepTemp0, out mep0Diameter, out mep0Width, out mep0Height);
            mep0Diameter = mep0Diameter == null ? 0 : mep0Diameter;
            mep0Width = mep0Width == null ? 0 : mep0Width;
            mep0Height = mep0Height == null ? 0 : mep0Height;
            int y = (int)(double)RevitParameterOperator.GetElementParamterValue(mepTemp0,
                BuiltInParameter.CURVE_ELEM_LENGTH);

            if (mepTemp0 is Pipe)
            {
                Pipe mepTemp = mepTemp0 as Pipe;

                ElementId pipeTypeId = mepTemp.PipeType.Id;
                ElementId nominalDiameterId =
                    (ElementId)RevitParameterOperator.GetElementParamterValue(mepTemp,
                        BuiltInParameter.RBS_PIPE_SEGMENT_PARAM);
                ElementId pipeFlangeType =
                    (ElementId)RevitParameterOperator.GetElementParamterValue(mepTemp,
                        BuiltInParameter.RBS_PIPING_SYSTEM_TYPE_PARAM);

                // Every listed field must agree for a match. Any single difference returns false.
                if (!pipeTypeId.Equals(mep1TypeId) || Math.Abs((double)mep0Diameter - (double)mep1Diameter) > 0.001
                        || Math.Abs((double)mep0Width - (double)mep1Width) > 0.001 ||
                        Math.Abs((double)mep0Height - (double)mep1Height) > 0.001
                        || !nominalDiameterId.Equals(mep1NominalDiameterId) ||
                        !pipeFlangeType.Equals(mep1FlangeTypeId))
                {
                    return false;
                }
            }
            else if (mepTemp0 is Duct)
            {
                Duct mepTemp = mepTemp0 as Duct;
                ElementId ductType = mepTemp.DuctType.Id;
                ElementId ductFlangeTypeId =
                    (ElementId)RevitParameterOperator.GetElementParamterValue(mepTemp,
                        BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM);

                if (!ductType.Equals(mep1TypeId) || Math.Abs((double)mep0Diameter - (double)mep1Diameter) > 0.001
                    || Math.Abs((double)mep0Width - (double)mep1Width) > 0.001 ||
                    Math.Abs((double)mep0Height - (double)mep1Height) > 0.001
                    || !ductFlangeTypeId.Equals(mep1FlangeTypeId))
                {
                    return false;
                }
            }
            else if (mepTemp0 is CableTray)
            {
                CableTray mepTemp = mepTemp0 as CableTray;
                ElementId pipeTypeId = mepTemp.GetTypeId();
                if (!pipeTypeId.Equals(mep1TypeId) || Math.Abs((double)mep0Diameter - (double)mep1Diameter) > 0.001
                                                   || Math.Abs((double)mep0Width - (double)mep1Width) > 0.001 ||
                                                   Math.Abs((double)mep0Height - (double)mep1Height) > 0.001)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 判断管件的两个连接件是否一致，只有尺寸相同的矩形连接件才视为一致
        /// </summary>
        /// <param name="conTemp1"></param>
        /// <param name="conTemp2"></param>
        /// <returns></returns>
        public static bool IsSameSizeConnects(Connector conTemp1, Connector conTemp2)
        {
            // Equal rectangular connectors are the only pair that can match. Round or oval pairs
            // of equal shape reach the final false, as does any Invalid shape. For example, two
            // round connectors of the same radius return false, so CreatConnection puts a union
            // between them.
            if (conTemp1.Shape != ConnectorProfileType.Invalid && conTemp2.Shape != ConnectorProfileType.Invalid &&
                conTemp1.Shape == conTemp2.Shape)
            {
                double tol = MathTool.mmToRevit(0.001);
                if (conTemp1.Shape == ConnectorProfileType.Rectangular)
                {
                    if (Math.Abs(conTemp1.Width - conTemp2.Width) < tol
                        && Math.Abs(conTemp1.Height - conTemp2.Height) < tol)
                    {
                        return true;
                    }

                    return false;
                }
            }
            else
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// 判定当前的三通管件是否是特殊的
        /// </summary>
        /// <param name="fitting"></param>
        /// <returns></returns>
        public static bool IsSpecialFit(FamilyInstance fitting)
        {
            // A fitting counts as special when it has no connectors, or when any connector's
            // radius differs by more than 0.001 from the radius of the first non-null connector. A
            // fitting whose connectors all share one radius is not special.
            ConnectorSet conSet = fitting.MEPModel.ConnectorManager.Connectors;
            if (conSet.Size < 1)
            {
                return true;
            }

            double conRa = -1;
            IEnumerator coniter = conSet.GetEnumerator();
            while (coniter.MoveNext())
            {
                var conTemp = coniter.Current as Connector;
                if (conTemp == null)
                {
                    continue;
                }
                else
                {
                    conRa = conTemp.Radius;
                    break;
                }
            }

            foreach (Connector con in conSet)
            {
                if (con == null || !(Math.Abs(con.Radius - conRa) <= 0.001))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 判断方向是否垂直，如果有Z轴方向，那么得比较是否与该方向平行
        /// </summary>
        /// <param name="line"></param>
        /// <param name="zDir"></param>
        /// <returns></returns>
        public static bool IsVertical(Line line, XYZ zDir = null)
        {
            // Parallel test in either sense against zDir, or world Z when none is given, using the
            // sin < 0.01 rule.
            var dirTemp = line.Direction;
            if (zDir == null)
            {
                return Math.Sin(dirTemp.AngleTo(XYZ.BasisZ)) < 0.01;
            }
            else
            {
                return Math.Sin(dirTemp.AngleTo(zDir)) < 0.01;
            }
        }

        /// <summary>
        /// 判断管道是否是垂直的
        /// </summary>
        /// <param name="pipe"></param>
        /// <returns></returns>
        public static bool IsVerticalPipe(Element pipe)
        {
            // Checks whether the start-to-end direction is parallel to world Z within the same sin
            // < 0.01 rule.
            if (!(pipe is MEPCurve))
            {
                return false;
            }

            XYZ pipeDir = GetPipeDirection(pipe);
            return Math.Sin(pipeDir.AngleTo(XYZ.BasisZ)) < 0.01;
        }

        /// <summary>
        /// 比较两个MEP的尺寸大小
        /// </summary>
        public static int MepSizeRelation(Element ele1, Element ele2)
        {
            // Returns 1 when ele1 is larger, −1 when smaller, 0 when equal within 0.001, and −2
            // when one is round and the other is not. Rectangular sizes compare width first and
            // height only when widths match. For example, 400×200 against 300×500 gives 1, because
            // the width decides.
            double? dDiameter = null;
            double? dWidth = null;
            double? dHeight = null;
            MEPCurveCommon.GetMepSize(ele1 as MEPCurve, out dDiameter, out dWidth, out dHeight);
            double? dDiameter0 = null;
            double? dWidth0 = null;
            double? dHeight0 = null;
            MEPCurveCommon.GetMepSize(ele2 as MEPCurve, out dDiameter0, out dWidth0, out dHeight0);
            if ((dDiameter == null && dDiameter0 != null) || (dDiameter != null && dDiameter0 == null))
            {
                return -2;
            }

            if (dDiameter != null && dDiameter0 != null)
            {
                var tolTemp = (double)dDiameter - (double)dDiameter0;
                if (tolTemp > 0.001)
                {
                    return 1;
                }
                else if (tolTemp < -0.001)
                {
                    return -1;
                }

                return 0;
            }
            else
            {
                // Both diameters are null here, so both curves reported a width and a height
                // instead.
                var tmpw = (double)dWidth - (double)dWidth0;
                var tmph = (double)dHeight - (double)dHeight0;
                if (Math.Abs(tmpw) < 0.001 && Math.Abs(tmph) < 0.001)
                {
                    return 0;
                }
                else if (tmpw > 0.001)
                {
                    return 1;
                }
                else if (tmpw < -0.001)
                {
                    return -1;
                }
                else if (tmph > 0.001)
                {
                    return 1;
                }
                else if (tmph < -0.001)
                {
                    return -1;
                }

                return 0;
            }
        }

        /// <summary>
        /// 12-16 修改进断管的函数
        /// 对于之前的图纸，有些管段的一端没有打断，而是位于管件中，因此算了一下这根管的轴线方向，然后长度是05找连接件的距离
        /// 大于1找一个点，如果找到了就打断，如果不存在这个根据方向找另外一个延长当前管道去找管件上的连接件得到这个点为参考断点
        /// </summary>
        /// <param name="pipe"></param>
        /// <param name="interPt"></param>
        public static void ProcessShortPipe(MEPCurve pipe, XYZ interPt)
        {
            // Acts on the end of the pipe nearer interPt. When that end is connected and the other
            // is free, the pipe is rebuilt at the same length on the other side of the connected
            // end. The neighbour is then moved from the connected connector to the other
            // connector. For example, a pipe from (0,0,0) to (5,0,0), joined at its start with
            // interPt near the origin, becomes (−5,0,0) to (0,0,0).
            if (pipe == null || pipe == null)
            {
                return;
            }

            LocationCurve locationPipe = pipe.Location as LocationCurve;
            Curve curve = locationPipe.Curve;
            XYZ spt_segPipe = locationPipe.Curve.GetEndPoint(0);
            XYZ ept_segPipe = locationPipe.Curve.GetEndPoint(1);
            var connecsat_segPipe0 = FindConnector(pipe, spt_segPipe);
            var connecsat_segPipe1 = FindConnector(pipe, ept_segPipe);
            var dir_segPipe = (ept_segPipe - spt_segPipe).Normalize();
            //计算一下长度
            var len_segPipe = curve.Length;

            // The nearer end picks which end is examined. A tie goes to the end point.
            if (spt_segPipe.DistanceTo(interPt) < ept_segPipe.DistanceTo(interPt))
            {
                if (connecsat_segPipe0.IsConnected && !connecsat_segPipe1.IsConnected)
                {
                    try
                    {
                        var reconnect = FindRefConnector(connecsat_segPipe0);
                        locationPipe.Curve = Line.CreateBound(spt_segPipe - dir_segPipe * len_segPipe,
                            spt_segPipe);
                        connecsat_segPipe0.DisconnectFrom(reconnect);
                        reconnect.ConnectTo(connecsat_segPipe1);
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
            else
            {
                // Mirror case for the end point: the pipe is rebuilt beyond its end, from ept to
                // ept plus the same length.
                if (!connecsat_segPipe0.IsConnected && connecsat_segPipe1.IsConnected)
                {
                    try
                    {
                        var reconnect = FindRefConnector(connecsat_segPipe1);
                        locationPipe.Curve = Line.CreateBound(ept_segPipe,
                            ept_segPipe + dir_segPipe * len_segPipe);
                        connecsat_segPipe1.DisconnectFrom(reconnect);
                        reconnect.ConnectTo(connecsat_segPipe0);
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// 重新生成管件
        /// </summary>
        /// <param name="fitting"></param>
        /// <returns></returns>
        public static FamilyInstance RegenerateFitiing(FamilyInstance fitting)
        {
            // Rebuilds a fitting junction. It collects the fitting's connected fittings and pipes
            // and requires the pipes to meet at one point. Then, in its own transaction, it
            // deletes those fittings, brings each pipe to end at the meeting point, and asks
            // AutoConnectProcess to create one fitting there. The transaction commits only when a
            // fitting is created. Otherwise, or on an exception, it rolls back and null is
            // returned.
            if (fitting == null || !fitting.IsValidObject)
            {
                return null;
            }

            List<MEPCurve> pipes = new List<MEPCurve>();
            List<FamilyInstance> connectFit = new List<FamilyInstance>();
            FindFitConnectPipesAndFits(fitting, ref pipes, ref connectFit);
            XYZ interPt = null;
            if (!IsPipesIntersectOnOnePt(pipes, out interPt))
            {
                return null;
            }

            Document doc = fitting.Document;
            if (doc == null)
            {
                return null;
            }

            using (var tran = new Transaction(doc, "ReFit"))
            {
                try
                {
                    // Failure handling is configured before Start. SetClearAfterRollback discards
                    // failures raised during an attempt that is rolled back.
                    var failoption = tran.GetFailureHandlingOptions();
                    failoption.SetFailuresPreprocessor(new MyFailuresPreprocessor());
                    failoption.SetClearAfterRollback(true);
                    tran.SetFailureHandlingOptions(failoption);
                    tran.Start();
                    List<ElementId> vids = new List<ElementId>();
                    foreach (var fit in connectFit)
                    {
                        vids.Add(fit.Id);
                    }

                    // All collected fittings are deleted first, which leaves the pipe ends free
                    // before they are reshaped.
                    doc.Delete(vids);

                    foreach (var pipe in pipes)
                    {
                        LocationCurve locationPipe = pipe.Location as LocationCurve;
                        // Endpoints are read before ProcessShortPipe runs, and the trim below uses
                        // these values.
                        XYZ spt_segPipe = locationPipe.Curve.GetEndPoint(0);
                        XYZ ept_segPipe = locationPipe.Curve.GetEndPoint(1);
                        ProcessShortPipe(pipe, interPt);

                        // The endpoint farther from interPt is kept and the nearer one moves onto
                        // interPt; a tie keeps the start. For example, a pipe from (0,0,0) to
                        // (4,0,0) with interPt (5,0,0) becomes (0,0,0) to (5,0,0).
                        if (spt_segPipe.DistanceTo(interPt) >= ept_segPipe.DistanceTo(interPt))
                        {
                            locationPipe.Curve = Line.CreateBound(spt_segPipe, interPt);
                        }
                        else if (ept_segPipe.DistanceTo(interPt) > spt_segPipe.DistanceTo(interPt))
                        {
                            locationPipe.Curve = Line.CreateBound(interPt, ept_segPipe);
                        }
                    }

                    var newFit = AutoConnectProcess.CreateFitting_IntersectOnOnePt(pipes, interPt);
                    if (newFit != null)
                    {
                        tran.Commit();
                        return newFit;
                    }
                    else
                    {
                        tran.RollBack();
                        return null;
                    }
                }
                catch (Exception ex)
                {
                    tran.RollBack();
                    return null;
                }
            }
        }

        /// <summary>
        /// 旋转管件使得连接关系正常
        /// </summary>
        /// <param name="fitting"></param>
        /// <param name="mepCurve"></param>
        public static bool RotateFitting(MEPCurve mepCurve, FamilyInstance fitting, out Connector InCon,
            out Connector OutCon)
        {
            // Turns the fitting in two rotations so its out connector lines up with the curve's
            // connector nearest the curve's end point. First the out connector's Z axis is turned
            // onto that connector's Z axis. Then the fitting is spun about the in connector's Z
            // axis until the X axes agree. Both pivot on the midpoint between the in and out
            // connectors. An exception returns false.
            InCon = null;
            OutCon = null;
            try
            {
                Curve line = (mepCurve.Location as LocationCurve).Curve;
                // The curve connector nearest the line's end point, taken with no distance limit.
                var connect = FindConnector_Nearest(mepCurve, line.GetEndPoint(1));

                GetInAndOutConnect(fitting, out InCon, out OutCon);
                XYZ rotateOri = (OutCon.Origin + InCon.Origin) / 2;
                XYZ rotateDir = OutCon.CoordinateSystem.BasisY;
                Line rotateAxis = null;
                double dRotateAng = 0;

                // Z axes that already agree within 0.01 need no first rotation. Opposite axes are
                // turned by π about the out connector's Y axis, because their cross product would
                // be zero.
                if (OutCon.CoordinateSystem.BasisZ.DistanceTo(connect.CoordinateSystem.BasisZ) < 0.01)
                {
                    dRotateAng = 0; //方向相同
                }
                else if ((OutCon.CoordinateSystem.BasisZ + connect.CoordinateSystem.BasisZ).GetLength() < 0.01)
                {
                    dRotateAng = Math.PI; //刚好相反
                }
                else
                {
                    // In the general case the axis is the normalized cross product of the two Z
                    // axes, and the angle is measured around it.
                    rotateDir = OutCon.CoordinateSystem.BasisZ.CrossProduct(connect.CoordinateSystem.BasisZ).Normalize();
                    dRotateAng = OutCon.CoordinateSystem.BasisZ.AngleOnPlaneTo(connect.CoordinateSystem.BasisZ,
                        rotateDir);
                }

                // The axis runs from one unit before to one unit past the pivot along rotateDir.
                // Angles under 0.01 rad are skipped.
                rotateAxis = Line.CreateBound(rotateOri - rotateDir, rotateOri + rotateDir);
                if (Math.Abs(dRotateAng) > 0.01)
                    fitting.Location.Rotate(rotateAxis, dRotateAng);

                // Pivot and axis are read again after the first rotation, so the second turn uses
                // the connectors' new positions.
                rotateOri = (OutCon.Origin + InCon.Origin) / 2;
                rotateDir = InCon.CoordinateSystem.BasisZ;
                rotateAxis = Line.CreateBound(rotateOri - rotateDir, rotateOri + rotateDir);
                // The second angle is the signed angle about the in connector's Z axis from its X
                // axis to the curve connector's X axis.
                dRotateAng = InCon.CoordinateSystem.BasisX.AngleOnPlaneTo(connect.CoordinateSystem.BasisX,
                    rotateDir);

                if (Math.Abs(dRotateAng) > 0.01)
                {
                    fitting.Location.Rotate(rotateAxis, dRotateAng);
                }

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 设置原连接件以及被设置件的之间的连接关系
        /// </summary>
        /// <param name="sourConnect"></param>
        /// <param name="DestConnect"></param>
        public static void SetConnectSize(Connector sourConnect, Connector DestConnect)
        {
            // Copies width and height from sourConnect to DestConnect when they differ by at least
            // 0.001 mm. An exception from the width assignment skips the height assignment,
            // because both share one try.
            try
            {
                var connectShape = DestConnect.Shape;
                double tol = MathTool.mmToRevit(0.001);

                if (Math.Abs(DestConnect.Width - sourConnect.Width) >= tol)
                {
                    DestConnect.Width = sourConnect.Width;
                }

                if (Math.Abs(DestConnect.Height - sourConnect.Height) >= tol)
                {
                    DestConnect.Height = sourConnect.Height;
                }
            }
            catch (Exception ex)
            {
            }
        }

        public static bool SetMEPCurveLoction(MEPCurve mepCurve, XYZ Spt, XYZ Ept)
        {
            // Replaces the curve's location with the segment from Spt to Ept. Returns false when
            // CreateBound throws for points too close together, or when the assignment throws.
            Line newLine = null;
            try
            {
                newLine = Line.CreateBound(Spt, Ept);
                (mepCurve.Location as LocationCurve).Curve = newLine;
            }
            catch (Exception ex)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 二维直线，因为Line.Direction要求获取的是模型线，这里不能使用那个属性
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public static Line To2dLine(Line line)
        {
            // Drops Z from both endpoints. A vertical line collapses to one point in plan, so
            // CreateBound throws and null is returned.
            if (line == null)
            {
                return null;
            }

            Line retLine = null;
            try
            {
                var spt = line.GetEndPoint(0);
                var ept = line.GetEndPoint(1);

                retLine = Line.CreateBound(
                    new XYZ(spt.X, spt.Y, 0), new XYZ(ept.X, ept.Y, 0));
            }
            catch (Exception ex)
            {
                retLine = null;
            }

            return retLine;
        }

        /// <summary>
        /// 合并线
        /// </summary>
        /// <param name="line1"></param>
        /// <param name="line2"></param>
        /// <returns></returns>
        public static Line UniteLine(Line line1, Line line2)
        {
            // Merges two collinear lines into one spanning their outermost endpoints. Collinearity
            // is tested with IsPipeColline, and non-collinear input returns null.
            if (!IsPipeColline(line1, line2))
            {
                return null;
            }

            XYZ startPoint = line1.GetEndPoint(0);
            XYZ endPoint = line1.GetEndPoint(1);
            XYZ startPoint1 = line2.GetEndPoint(0);
            XYZ endPoint1 = line2.GetEndPoint(1);
            List<XYZ> allPoints = new List<XYZ>() { startPoint, endPoint, startPoint1, endPoint1 };
            // A reference point far behind line1's start along its direction puts the four
            // endpoints in order along the axis. For example, line1 from (0,0,0) to (5,0,0) and
            // line2 from (3,0,0) to (8,0,0) give the reference (−1e6,0,0). The endpoints sort as
            // 0, 3, 5, 8, and the result runs from (0,0,0) to (8,0,0).
            var direction = startPoint - line1.Direction * 1000000;
            allPoints.Sort((a, b) => a.DistanceTo(direction).CompareTo(b.DistanceTo(direction)));
            return Line.CreateBound(allPoints[0], allPoints[3]);
        }
        #endregion
    }
}
