/*
 * Static helpers for Revit MEP curves (pipes, ducts, cable trays, conduits) and their fittings.
 * They test location-line geometry, find and walk connectors, split a curve into two new pieces,
 * move fittings onto a new duct, and rebuild a fitting where its connected curves meet. Traversal
 * methods such as FindFitConnectPipesAndFits, GetConnectPipes, GetConnectPipesAndFits and
 * FineLinkPipe step from element to element through FindRefConnector, which returns the partner
 * connector of a join. Methods that edit the model expect the caller to have a transaction open;
 * RegenerateFitiing opens its own. Many methods swallow exceptions and return null, false, an
 * empty list or partial results instead of throwing. No state is kept between calls.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollanix.ModBIM.CivilModel.Utils
{
    /// <summary>
    /// Has no fields and no instance state; every member is static, so callers pass the document,
    /// elements, points and tolerances on each call and nothing carries over between calls.
    /// </summary>
    public class MEPCurveCommon
    {
        #region 管线相关
        /// <summary>
        /// 根据方向将附近的pipes调整到同轴
        /// </summary>
        /// <param name="pipe">目标管道</param>
        /// <param name="refPt">参照点,并不是管道上的点</param>
        /// <param name="dTolmm">公差范围内调整</param>
        public static void AdjustPipePrecision(Element pipe, XYZ refPt, double dTolmm = 1)
        {
            // Only elements whose location curve is a straight Line are changed; anything else
            // returns without touching the model. Assigning lc.Curve edits the document, so the
            // caller must hold an open transaction.
            LocationCurve lc = pipe.Location as LocationCurve;
            if (null == lc)
            {
                return;
            }
            Line pipeLine = GetCurve(pipe) as Line;
            if (pipeLine == null)
            {
                return;
            }

            XYZ Spt = pipeLine.GetEndPoint(0);
            XYZ Ept = pipeLine.GetEndPoint(1);
            XYZ dirVec = (Ept - Spt).Normalize();

            // Both ends are measured against refPt, and the start end is tested first, so if both
            // ends lie within tolerance only the start is snapped.
            double dstToStPt = Spt.DistanceTo(refPt);
            double dstToEdPt = Ept.DistanceTo(refPt);

            // The end within dTolmm of refPt is replaced by refPt itself. The opposite end goes to
            // AdjustPoint_HPSZ, which copies refPt's X, Y or Z onto it wherever they already
            // nearly match. Example: a pipe along X whose far end is 0.3 mm off refPt in Y gets
            // that Y set equal, so the pipe lies exactly on the axis line through refPt.
            if (dstToStPt < MathTool.mmToRevit(dTolmm))//移动初始点
            {
                XYZ newStPt = Ept;
                // The curve is rewritten only when AdjustPoint_HPSZ reports a change. If no
                // coordinate of the far end needed snapping, the near end also stays where it was,
                // even when it is not exactly at refPt.
                if (AdjustPoint_HPSZ(Ept, refPt, out newStPt, dTolmm))
                {
                    lc.Curve = Line.CreateBound(refPt, newStPt);
                }
            }
            else if (dstToEdPt < MathTool.mmToRevit(dTolmm))
            {
                // Mirror case for the end point: refPt becomes the new end, and the adjusted start
                // point keeps the line running from start to end as before.
                XYZ newEdPt = Spt;
                if (AdjustPoint_HPSZ(Spt, refPt, out newEdPt, dTolmm))
                {
                    lc.Curve = Line.CreateBound(newEdPt, refPt);
                }
            }


        }
        /// <summary>
        /// Snaps each coordinate of oldPt to refPt's when their gap is above a tiny floor and below
        /// dTolmm. X, then Y, then Z are checked on the point as it is being updated. Returns true
        /// if at least one coordinate was replaced; newPt holds the result, or oldPt unchanged.
        /// Gaps at or under the floor count as already equal, and gaps at or over dTolmm are kept
        /// as a real offset.
        /// </summary>
        public static bool AdjustPoint_HPSZ(XYZ oldPt, XYZ refPt, out XYZ newPt, double dTolmm = 1)
        {
            newPt = oldPt;
            bool bHavaSwap = false;

            // The floor stops coordinates that already match from being rewritten and counted as a
            // change. Both bounds go through MathTool.mmToRevit before they are compared with
            // model coordinates.
            double dMinTol = MathTool.mmToRevit(0.000001);
            double dMaxTol = MathTool.mmToRevit(dTolmm);
            // Example: with dTolmm 1, an X gap of 0.4 mm is replaced by refPt.X, while an X gap of
            // 50 mm is kept because the point is offset along that axis on purpose.
            if (Math.Abs(newPt.X - refPt.X) > dMinTol && Math.Abs(newPt.X - refPt.X) < dMaxTol)
            {
                newPt = new XYZ(refPt.X, newPt.Y, newPt.Z);
                bHavaSwap = true;
            }
            if (Math.Abs(newPt.Y - refPt.Y) > dMinTol && Math.Abs(newPt.Y - refPt.Y) < dMaxTol)
            {
                newPt = new XYZ(newPt.X, refPt.Y, newPt.Z);
                bHavaSwap = true;
            }
            if (Math.Abs(newPt.Z - refPt.Z) > dMinTol && Math.Abs(newPt.Z - refPt.Z) < dMaxTol)
            {
                newPt = new XYZ(newPt.X, newPt.Y, refPt.Z);
                bHavaSwap = true;
            }
            return bHavaSwap;
        }
        /// <summary>
        /// 打断管线
        /// </summary>
        /// <param name="document"></param>
        /// <param name="mepCurve"></param>
        /// <param name="ptOnMep">打断位置,一定要在管线上</param>
        /// <returns></returns>
        public static List<MEPCurve> BreakMepCuve(Document document, MEPCurve mepCurve, XYZ ptOnMep)
        {
            // Splits a straight MEP curve at ptOnMep by creating two new curves, start to split
            // point and split point to end, then moving the original's end connections onto them.
            // Returns both new curves, or the original alone when the point is at an end. Returns
            // an empty list when the location is not a Line or creation fails. The original stays
            // in the document; deleting it is left to the caller.
            List<MEPCurve> listMep = new List<MEPCurve>();
            LocationCurve locationCurve = null;
            Line lineCurve = null;
            if ((locationCurve = (mepCurve.Location as LocationCurve)) != null && (lineCurve = (locationCurve.Curve as Line)) != null)
            {
                // Projecting onto the bound line puts the split point exactly on the segment, so a
                // point picked slightly off the axis still splits at the nearest place on the
                // curve.
                ptOnMep = lineCurve.Project(ptOnMep).XYZPoint;
                XYZ StartPoint = lineCurve.GetEndPoint(0);
                XYZ EndPoint = lineCurve.GetEndPoint(1);
                // A split point within 0.001 internal units (feet) of an end would leave one piece
                // with no usable length. No split is made in that case, and the original is
                // returned as the only element.
                if (ptOnMep.DistanceTo(StartPoint) < 0.001 || ptOnMep.DistanceTo(EndPoint) < 0.001)
                {
                    listMep.Add(mepCurve);
                    return listMep;
                }

                MEPCurve newMepStPt = null;
                MEPCurve newMepEdPt = null;

                try
                {
                    // Both pieces are built with UseCopyFun false, so each is created fresh from
                    // the source's types and level rather than duplicated; see
                    // CopyMEPCurveMoveToLoction.
                    newMepStPt = CopyMEPCurveMoveToLoction(document
                        , mepCurve
                        , StartPoint
                        , ptOnMep
                        , false);

                    newMepEdPt = CopyMEPCurveMoveToLoction(document
                        , mepCurve
                        , ptOnMep
                        , EndPoint
                        , false);
                    if (newMepStPt == null || newMepEdPt == null)
                    {
                        return listMep;
                    }

                    // The original's connectors at its two ends are found with a 1 mm tolerance.
                    // Their partners, if any, are the neighbours that must be handed over to the
                    // new pieces.
                    Connector sourceConnectOnMepSt = FindConnector(mepCurve
                        , StartPoint
                        , 1);
                    Connector sourceConnectOnMepEd = FindConnector(mepCurve
                        , EndPoint
                        , 1);

                    // With ingroeDist false, a partner counts only if its origin lies within 1 mm
                    // of the end connector, so only neighbours sitting right at that end are
                    // moved.
                    Connector refConStart = FindRefConnector(sourceConnectOnMepSt
                        , false);
                    Connector refConEnd = FindRefConnector(sourceConnectOnMepEd
                        , false);

                    // Disconnecting first frees the neighbour's connector. The new start piece's
                    // connector at StartPoint is then joined to it, so the neighbour ends up
                    // attached to the piece that now holds that end.
                    if (refConStart != null)//断开原来连结
                    {
                        sourceConnectOnMepSt.DisconnectFrom(refConStart);
                        sourceConnectOnMepSt = FindConnector(newMepStPt
                            , StartPoint
                            , 1);
                        sourceConnectOnMepSt.ConnectTo(refConStart);

                    }
                    // Same hand-over for the far end, using the new end piece's connector at
                    // EndPoint.
                    if (refConEnd != null)
                    {
                        sourceConnectOnMepEd.DisconnectFrom(refConEnd);
                        sourceConnectOnMepEd = FindConnector(newMepEdPt
                            , EndPoint
                            , 1);
                        sourceConnectOnMepEd.ConnectTo(refConEnd);
                    }
                    // The order is fixed: index 0 is the start-side piece and index 1 the end-side
                    // piece, so callers can pick either half by position.
                    listMep.Add(newMepStPt);
                    listMep.Add(newMepEdPt);
                    return listMep;

                }
                catch (Exception)
                {
                    // Any exception returns an empty list. Pieces or reconnections made before the
                    // failure stay in the document until the caller's transaction is rolled back.
                    return listMep;
                }

            }
            return listMep;
        }
        /// <summary>
        /// 简单复制图元并平移
        /// </summary>
        /// <param name="document"></param>
        /// <param name="element"></param>
        /// <param name="translation"></param>
        /// <returns></returns>

        public static Element CopyElement(Document document, Element element, XYZ translation = null)
        {
            // A null translation becomes the zero vector, so the copy is placed exactly over the
            // source.
            translation = translation == null ? new XYZ(0, 0, 0) : translation;
            // CopyElement can return more than one id when other elements are copied along with
            // the source. The loop keeps the first element whose runtime type equals the source's,
            // and null is returned if none matches.
            var lresults = ElementTransformUtils.CopyElement(document, element.Id, translation);
            Element newElement = null;
            foreach (var ltp in lresults)
            {
                var lelementNew = document.GetElement(ltp);
                if (lelementNew.GetType() == element.GetType())
                {
                    newElement = lelementNew;
                    break;
                }
            }

            return newElement;
        }

        /// <summary>
        /// 将原来的locke配件移动到新的管道上,并补齐三通或者补乡新的接头
        /// </summary>
        /// <param name="oldDuct"></param>
        /// <param name="newDuct"></param>
        /// <param name="tranDir">左右移动附件的方向,如果不使用传入null</param>
        ///  用于风管分段后处理接头
        public static void CopyFitToNewDuct(Duct oldDuct, Duct newDuct, XYZ tranDir = null)
        {
            // Collects the fittings attached to oldDuct through GetDuctFitting and rebuilds them
            // on newDuct with the list overload below. These are the fittings on mid-duct
            // connectors plus nearby instances that test as connected.
            CopyFitToNewDuct(GetDuctFitting(oldDuct), newDuct, tranDir);
        }

        /// <summary>
        /// 拷贝列表
        /// </summary>
        /// <param name="listFits"></param>
        /// <param name="newDuct"></param>
        /// <param name="tranDir"></param>
        public static void CopyFitToNewDuct(List<FamilyInstance> listFits, Duct newDuct, XYZ tranDir = null)
        {
            // Rebuilds each listed fitting on newDuct. A fitting with two or more connectors is
            // replaced by a takeoff from its branch duct; a single-connector fitting is re-placed
            // on newDuct's nearest face. Needs an open transaction, since a SubTransaction is
            // started and elements are created and deleted. An error on one fitting skips only
            // that fitting; an error outside the loop ends the method silently.
            Document document = newDuct.Document;
            if (listFits.Count == 0)
            {
                return;
            }
            try
            {
                // newDuct must have a straight location; otherwise the cast yields null, the first
                // use throws, and the outer catch ends the method before any fitting is touched.
                Line newLine = (newDuct.Location as LocationCurve).Curve as Line;

                XYZ newSp = newLine.GetEndPoint(0);
                XYZ newEp = newLine.GetEndPoint(1);

                ElementId ductId = newDuct.Id;

                // This is the parameter list handed to RevitParameterOperator.CopyAllParamValue
                // when a single-connector fitting is re-created; it holds only ALL_MODEL_MARK.
                List<BuiltInParameter> paraIdList = new List<BuiltInParameter>
            {
                BuiltInParameter.ALL_MODEL_MARK
            };

                foreach (FamilyInstance fit in listFits)
                {
                    XYZ fitLoc = (fit.Location as LocationPoint).Point;
                    XYZ ptProjectOnLine = newLine.Project(fitLoc).XYZPoint;
                    // A fitting whose location projects within 0.01 feet of either end of newDuct
                    // sits at the duct's end rather than along it, so it is left as is. Example:
                    // on a duct from (0,0,0) to (10,0,0), a fitting projecting to (0.005,0,0) is
                    // skipped.
                    if (ptProjectOnLine.DistanceTo(newSp) < 0.01 ||
                        ptProjectOnLine.DistanceTo(newEp) < 0.01)//如果配件距离管道端点太近,不进行修改
                    {
                        continue;
                    }
                    try
                    {
                        ConnectorSet allconnects = fit.MEPModel.ConnectorManager.Connectors;

                        // Only the first two connectors are read. A fitting with no connectors
                        // makes these reads throw, and the inner catch skips it.
                        if (allconnects.Size != 1)
                        {
                            var iter = allconnects.ForwardIterator();
                            iter.MoveNext();
                            Connector conTemp1 = iter.Current as Connector;

                            iter.MoveNext();
                            Connector conTemp2 = iter.Current as Connector;
                            double dd = conTemp1.Origin.DistanceTo(conTemp2.Origin);

                            Connector bHasInCon_old = null;
                            // The connector lying farther from the new duct's line is taken as the
                            // branch side. Its partner, found with the distance check off, is the
                            // branch duct's connector that the new takeoff must join. Example: for
                            // a tap with one connector on the duct surface and one 0.5 feet out,
                            // the outer one is used.
                            if (newLine.Distance(conTemp1.Origin) > newLine.Distance(conTemp2.Origin))
                            {
                                bHasInCon_old = FindRefConnector(conTemp1, true);
                            }
                            else
                            {
                                bHasInCon_old = FindRefConnector(conTemp2, true);
                            }

                            // When the branch side has no partner, nothing is deleted or created
                            // for this fitting.
                            if (bHasInCon_old != null)
                            {
                                // The old fitting is deleted before the takeoff is created, which
                                // frees the branch connector to join the new duct. If the takeoff throws, the
                                // uncommitted sub-transaction is rolled back on dispose, so the old fitting is kept.
                                using (SubTransaction subTran = new SubTransaction(document))
                                {
                                    subTran.Start();
                                    document.Delete(fit.Id);//删除原来的

                                    // The branch owner is cast to Duct. If it is not a duct, the
                                    // move or the takeoff creation throws, the sub-transaction is
                                    // rolled back on dispose, and the inner catch moves on to the
                                    // next fitting.
                                    Duct duct_old = bHasInCon_old.Owner as Duct;
                                    if (tranDir != null)
                                    {
                                        // tranDir shifts the whole branch duct before the takeoff
                                        // is made, so the new takeoff is created at the shifted
                                        // position.
                                        duct_old.Location.Move(tranDir);
                                    }

                                    // NewTakeoffFitting joins the branch connector to newDuct.
                                    // Only after it succeeds is the sub-transaction committed,
                                    // which keeps the old fitting's deletion.
                                    document.Create.NewTakeoffFitting(bHasInCon_old, newDuct);
                                    subTran.Commit();
                                }
                            }
                        }
                        else//单一接口的
                        {
                            // Single-connector fittings are face-based instances on the duct. Each
                            // is recreated on the face of newDuct nearest the fitting point, and
                            // the old instance is then deleted.
                            XYZ xyzFit = (fit.Location as LocationPoint).Point;
                            if (tranDir != null)
                            {
                                xyzFit = xyzFit + tranDir; //只是展示用,没必要做移动的
                            }
                            List<Face> faceList = HMRevitAlgorithm.GetElementFaces(newDuct, null, true);
                            if (faceList != null)
                            {
                                Face curFace = null;
                                // Starting at 9E+09 lets the first face that accepts a projection
                                // become the best so far. Faces whose Project returns null are
                                // ignored.
                                double distance = 9E+09;
                                foreach (Face aFace in faceList)
                                {
                                    IntersectionResult intersectionResult = aFace.Project(xyzFit);
                                    if (intersectionResult != null)
                                    {
                                        double distanceTemp = intersectionResult.XYZPoint.DistanceTo(xyzFit);
                                        if (distanceTemp >= distance)
                                        {
                                            continue;
                                        }
                                        distance = distanceTemp;
                                        curFace = aFace;
                                    }
                                }

                                // If no face accepted a projection, curFace is null, this call
                                // throws, and the inner catch skips the fitting. The normal at UV
                                // (0,0) is used as the face's normal.
                                XYZ nirmal = curFace.ComputeNormal(new UV(0, 0));
                                XYZ sdf = XYZ.BasisX;
                                // The placement direction must lie in the face. On top or bottom
                                // faces (normal along ±Z within tolerance) world X is used. On
                                // side faces, Z cross normal gives a horizontal direction in the
                                // face; for example, normal (1,0,0) gives (0,1,0).
                                if (!(nirmal.IsAlmostEqualTo(XYZ.BasisZ, MathTool.mmToRevit(0.1)) || nirmal.IsAlmostEqualTo(-XYZ.BasisZ, MathTool.mmToRevit(0.1))))
                                {
                                    sdf = (XYZ.BasisZ).CrossProduct(nirmal);
                                }
                                // This overload places a face-based instance of the old fitting's
                                // type on the chosen face at xyzFit, oriented by the in-face
                                // direction.
                                FamilyInstance famAdd = document.Create.NewFamilyInstance(curFace.Reference, xyzFit, sdf, fit.Symbol);

                                // Values are copied before the old instance is deleted, because
                                // CopyAllParamValue still needs the source to exist to read it.
                                RevitParameterOperator.CopyAllParamValue(fit, famAdd, paraIdList);

                                document.Delete(fit.Id);
                            }
                            else
                            {
                                // When newDuct yields no faces, a message box is shown and the
                                // method returns, so fittings later in the list are not processed.
                                System.Windows.MessageBox.Show("未找到风管几何面");
                                return;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 复制并将图元移动到指定的位置上
        /// </summary>
        /// <param name="mepSource"></param>
        /// <param name="Spt"></param>
        /// <param name="Ept"></param>
        /// <param name="UseCopyFun">true:使用复制方式创建 false:创建新mep按字段的复制方式</param>
        /// <returns></returns>
        public static MEPCurve CopyMEPCurveMoveToLoction(Document document
                , MEPCurve mepSource
                , XYZ Spt
                , XYZ Ept
                , bool UseCopyFun = false)
        {
            // Creates a curve from Spt to Ept that matches mepSource. With UseCopyFun false,
            // pipes, ducts and cable trays are created from the source's types and level,
            // parameter values are copied, and the first insulation or lining is recreated. Any
            // other kind, or any failure on that path, falls through to the copy path, which
            // duplicates the source in place and replaces its location line. Returns null when
            // neither path yields a curve; needs an open transaction.
            if (mepSource == null)
            {
                return null;
            }
            MEPCurve newMep = null;
            if (!UseCopyFun)
            {
                try
                {
                    // Values for these parameters are passed to
                    // RevitParameterOperator.CopyAllParamValue for each new pipe, duct or cable
                    // tray; the list holds ALL_MODEL_MARK and RBS_START_LEVEL_PARAM.
                    List<BuiltInParameter> paraIdList = new List<BuiltInParameter> {
                    BuiltInParameter.ALL_MODEL_MARK,
                    BuiltInParameter.RBS_START_LEVEL_PARAM,
                    };
                    if (mepSource is Pipe)
                    {
                        // Pipe.Create needs the system type id, the pipe type id and a level. A
                        // source with no MEPSystem makes this line throw; the outer catch swallows
                        // it, newMep stays null, and the copy path below is used instead.
                        ElementId pipeTypeId = mepSource.MEPSystem.GetTypeId();
                        ElementId pipeSegmentId = mepSource.GetTypeId();
                        ElementId levelId = mepSource.ReferenceLevel.Id;
                        newMep = Pipe.Create(document
                            , pipeTypeId
                            , pipeSegmentId
                            , levelId
                            , Spt
                            , Ept);
                        if (newMep != null)
                        {
                            RevitParameterOperator.CopyAllParamValue(mepSource
                                  , newMep
                                  , paraIdList);
                            try
                            {
                                // Only the first PipeInsulation found is recreated on the new
                                // pipe, with the same type and thickness. Failures here are
                                // swallowed, so the new pipe is still returned, just without
                                // insulation.
                                List<ElementId> insulationIds = InsulationLiningBase.GetInsulationIds(document, mepSource.Id) as List<ElementId>;

                                foreach (ElementId item in insulationIds)
                                {
                                    if (document.GetElement(item) is PipeInsulation pipeInsulation)
                                    {
                                        _ = PipeInsulation.Create(document, newMep.Id, pipeInsulation.GetTypeId(), pipeInsulation.Thickness);
                                        break;
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    else if (mepSource is Duct)
                    {
                        // Duct.Create takes the same three ids as Pipe.Create: system type, duct
                        // type and level. A duct with no MEPSystem falls back to the copy path in
                        // the same way.
                        ElementId DuctType = mepSource.MEPSystem.GetTypeId();
                        ElementId ductTypeId = mepSource.GetTypeId();
                        ElementId levelId = mepSource.ReferenceLevel.Id;
                        newMep = Duct.Create(document
                            , DuctType
                            , ductTypeId
                            , levelId
                            , Spt
                            , Ept);
                        if (newMep != null)
                        {
                            RevitParameterOperator.CopyAllParamValue(mepSource
                                , newMep
                                , paraIdList);

                            try
                            {
                                // Insulation and lining are handled separately, and for each only
                                // the first element of the matching kind is recreated. An error in
                                // either loop skips the rest of this block but keeps the new duct.
                                foreach (ElementId item in InsulationLiningBase.GetInsulationIds(document, mepSource.Id) as List<ElementId>)
                                {
                                    if (document.GetElement(item) is DuctInsulation ductInsulation)
                                    {
                                        _ = DuctInsulation.Create(document, newMep.Id, ductInsulation.GetTypeId(), ductInsulation.Thickness);
                                        break;
                                    }
                                }
                                foreach (ElementId item2 in InsulationLiningBase.GetLiningIds(document, mepSource.Id) as List<ElementId>)
                                {
                                    if (document.GetElement(item2) is DuctLining ductLining)
                                    {
                                        _ = DuctLining.Create(document, newMep.Id, ductLining.GetTypeId(), ductLining.Thickness);
                                        break;
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    else if (mepSource is CableTray)
                    {
                        // CableTray.Create takes no system type and puts the level last.
                        ElementId pipeTypeId = mepSource.GetTypeId();
                        ElementId levelId = mepSource.ReferenceLevel.Id;
                        newMep = CableTray.Create(document
                            , pipeTypeId
                            , Spt
                            , Ept
                            , levelId);

                        if (newMep != null)
                        {
                            try
                            {
                                RevitParameterOperator.CopyAllParamValue(mepSource, newMep, paraIdList);
                            }
                            catch (Exception)
                            {

                            }
                        }
                    }
                    // Pipes are left out of the re-orientation below. For a duct or cable tray,
                    // when both the source and the new curve are vertical (start and end equal in
                    // X and Y within 0.001 feet), the new curve is spun about a vertical axis
                    // through its start. This makes its start connector's BasisY match the
                    // source's, so the cross-section faces the same way.
                    if (newMep != null && !(newMep is Pipe))//vplumbing pipe连接的位置和vmechanic and cabeltray不一样
                    {
                        Curve lc = (mepSource.Location as LocationCurve).Curve;
                        XYZ locPt = lc.GetEndPoint(0);
                        XYZ locPt1 = lc.GetEndPoint(1);
                        Connector sourceConnectorAt0Pt = FindConnector(mepSource, locPt, 1);

                        if (Math.Abs(locPt1.X - locPt.X) < 0.001 && Math.Abs(locPt1.Y - locPt.Y) < 0.001 && sourceConnectorAt0Pt != null)
                        {
                            ConnectorProfileType conprofileType = sourceConnectorAt0Pt.Shape;

                            Line newLocLine = ((newMep.Location as LocationCurve).Curve as Line);
                            XYZ p0 = newLocLine.GetEndPoint(0);
                            XYZ p1 = newLocLine.GetEndPoint(1);
                            Connector newConnectorAt0Pt = FindConnector(newMep, p0, 1);
                            if (Math.Abs(p1.X - p0.X) < 0.001 && Math.Abs(p1.Y - p0.Y) < 0.001 && newConnectorAt0Pt != null)
                            {
                                ConnectorProfileType newconprofileType = newConnectorAt0Pt.Shape;

                                Transform sourceWorkPlane = sourceConnectorAt0Pt.CoordinateSystem;
                                // AngleOnPlaneTo measures the turn from the new connector's BasisY
                                // to the source's about world Z, in the range 0 to 2π. Example: a
                                // new BasisY of (0,1,0) and a source BasisY of (1,0,0) give 3π/2,
                                // and rotating by that brings them into line.
                                double dAngleRotate = newConnectorAt0Pt.CoordinateSystem.BasisY.AngleOnPlaneTo(sourceWorkPlane.BasisY, XYZ.BasisZ);
                                // Turns under 0.001 radians are skipped, since they would leave
                                // the curve practically unchanged.
                                if (Math.Abs(dAngleRotate) > 0.001)
                                {
                                    _ = newMep.Location.Rotate(Line.CreateBound(p0, p0 + 1 * XYZ.BasisZ), dAngleRotate);
                                }
                            }
                        }

                    }
                }
                catch (Exception)
                {

                }

            }
            try
            {
                // The copy path is taken when UseCopyFun is true or when typed creation above
                // produced nothing. The new line is built first, so points too close to form a
                // line make the method return null before anything is copied.
                if (newMep == null)
                {
                    Line newLocLine = null;

                    newLocLine = Line.CreateBound(Spt, Ept);
                    // The copy is made with a zero offset and then given the requested line. The
                    // first MEPCurve among the copied ids is used, so elements copied along with
                    // it are not returned.
                    ICollection<ElementId> results = ElementTransformUtils.CopyElement(document, mepSource.Id, new XYZ(0, 0, 0));
                    if (results == null || results.Count == 0)
                    {
                        return null;
                    }
                    foreach (ElementId item in results)
                    {
                        newMep = document.GetElement(item) as MEPCurve;
                        if (newMep != null)
                        {
                            break;
                        }
                    }
                    if (newMep != null)
                    {
                        (newMep.Location as LocationCurve).Curve = newLocLine;
                        return newMep;
                    }
                    return null;

                }
                return newMep;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 设置接头的相对位置
        /// </summary>
        /// <param name="document"></param>
        /// <param name="newMep1Connector"></param>
        /// <param name="newMep2Connector"></param>
        /// <param name="InCon"></param>
        /// <param name="OutCon"></param>
        public static void CreatConnection(Document document, Connector newMep1Connector, Connector newMep2Connector, Connector InCon, Connector OutCon)
        {
            // Joins newMep1Connector to InCon and newMep2Connector to OutCon. Where
            // IsSameSizeConnects says the sizes match, the connectors are joined directly;
            // otherwise a union fitting is created between them. IsSameSizeConnects returns true
            // only for matching rectangular connectors, so round connectors always get a union. An
            // exception ends the method silently, so the second join is not attempted when the
            // first fails.
            try
            {
                if (!IsSameSizeConnects(newMep1Connector, InCon))
                {
                    _ = document.Create.NewUnionFitting(newMep1Connector, InCon);
                }
                else
                {
                    newMep1Connector.ConnectTo(InCon);
                }

                if (!IsSameSizeConnects(newMep2Connector, OutCon))
                {
                    _ = document.Create.NewUnionFitting(newMep2Connector, OutCon);
                }
                else
                {
                    OutCon.ConnectTo(newMep2Connector);
                }
            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// 寻找图元上的指定点的接口
        /// </summary>
        /// <param name="element"></param>
        /// <param name="conXYZ"></param>
        /// <param name="dmmTol"></param>
        /// <returns></returns>
        public static Connector FindConnector(Element element, XYZ conXYZ, double dmmTol = 1)
        {
            // Returns the first connector whose origin lies within dmmTol (passed through
            // MathTool.mmToRevit) of conXYZ, or null. MEPCurves are searched through their
            // ConnectorManager and family instances through MEPModel; if several connectors fall
            // within tolerance, iteration order decides.
            Connector sourceConnect = null;

            if (element is MEPCurve sourMep)
            {
                foreach (Connector conn in sourMep.ConnectorManager.Connectors)
                {
                    if (conn.Origin.DistanceTo(conXYZ) < MathTool.mmToRevit(dmmTol))
                    {
                        sourceConnect = conn;
                        break;
                    }

                }
            }
            // The fitting search runs only when the curve search found nothing, which for one
            // element means it is a FamilyInstance rather than an MEPCurve.
            if (sourceConnect == null && element is FamilyInstance sourFitting)
            {
                ConnectorSetIterator connectorIterator = (element as FamilyInstance).MEPModel.ConnectorManager.Connectors.ForwardIterator();
                while (connectorIterator.MoveNext())
                {
                    if (connectorIterator.Current is Connector conTemp1 && conTemp1.Origin.DistanceTo(conXYZ) < MathTool.mmToRevit(dmmTol))
                    {
                        sourceConnect = conTemp1;
                        break;
                    }
                }
            }
            return sourceConnect;
        }
        /// <summary>
        /// 找管线起点或者终点的接头
        /// </summary>
        /// <param name="element"></param>
        /// <param name="line"></param>
        /// <param name="dmmTol"></param>
        /// <returns></returns>
        public static Connector FindConnector(Element element, Line line, double dmmTol = 1)
        {
            // Returns the first connector of an MEPCurve whose origin lies within dmmTol of the
            // given line, or null; other element kinds are not searched. Line.Distance measures to
            // the bound segment, so a connector beyond the line's ends matches only if it is close
            // to an end.
            if (!(element is MEPCurve sourMep))
            {
                return null;
            }
            System.Collections.IEnumerator enumerator1 = sourMep.ConnectorManager.Connectors.GetEnumerator();

            Connector sourceConnect = null;
            while (enumerator1.MoveNext())
            {
                if (enumerator1.Current is Connector conTemp && line.Distance(conTemp.Origin) < MathTool.mmToRevit(dmmTol))
                {
                    sourceConnect = conTemp;
                    break;
                }
            }
            return sourceConnect;
        }
        public static Connector FindConnector_Nearest(Element element, XYZ searchPt)
        {
            // Returns the connector of an MEPCurve whose origin is closest to searchPt, however
            // far away it is. Returns null for non-curves or curves without connectors. Example:
            // with end connectors at x=0 and x=10 and searchPt at x=8, the one at x=10 is
            // returned.
            if (!(element is MEPCurve sourMep))
            {
                return null;
            }
            ConnectorSet connectors = sourMep.ConnectorManager.Connectors;
            List<Connector> connectorList = new List<Connector>();
            foreach (Connector item in connectors)
            {
                connectorList.Add(item);
            }
            if (connectorList.Count < 1)
            {
                return null;
            }

            connectorList.Sort((con1, con2) => con1.Origin.DistanceTo(searchPt).CompareTo(con2.Origin.DistanceTo(searchPt)));

            return connectorList[0];
        }

        /// <summary>
        /// 查找连接的接头和管道
        /// </summary>
        /// <param name="fitting"></param>
        /// <param name="connectPipes"></param>
        /// <param name="connectFits"></param>
        public static void FindFitConnectPipesAndFits(FamilyInstance fitting, ref List<MEPCurve> connectPipes, ref List<FamilyInstance> connectFits)
        {
            // Walks outward from a fitting through chains of connected fittings, adding every
            // fitting reached to connectFits and every curve reached to connectPipes. A curve ends
            // the walk: its far end is not followed. Both lists are shared across the recursion
            // and must be non-null. The id checks keep entries unique and stop a fitting from
            // being entered twice, so a ring of fittings does not recurse forever.
            if (fitting == null || fitting.MEPModel == null)
            {
                return;
            }


            // The starting fitting is recorded first, so a neighbour that leads back to it is not
            // followed again.
            if (connectFits.FindIndex(fit => fit.Id == fitting.Id) < 0)
            {
                connectFits.Add(fitting);
            }

            ConnectorSetIterator allconnects = fitting.MEPModel.ConnectorManager.Connectors.ForwardIterator();
            while (allconnects.MoveNext())
            {
                if (allconnects.Current is Connector connectorTemp && connectorTemp.IsConnected)
                {
                    // Only partners within 1 mm count, so the walk follows joins where the
                    // connectors actually meet.
                    Connector refConFarAway = FindRefConnector(connectorTemp);
                    if (refConFarAway != null && refConFarAway.IsConnected)
                    {
                        Element owner = refConFarAway.Owner;
                        if (owner is MEPCurve)
                        {
                            if (connectPipes.FindIndex(em => em.Id == owner.Id) < 0)
                            {
                                connectPipes.Add(owner as MEPCurve);
                            }
                        }
                        else if (owner is FamilyInstance && connectFits.FindIndex(el => el.Id == owner.Id) < 0)
                        {
                            FamilyInstance familyInstance = owner as FamilyInstance;
                            connectFits.Add(familyInstance);
                            FindFitConnectPipesAndFits(familyInstance, ref connectPipes, ref connectFits);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 查找配件连接的管线
        /// </summary>
        /// <param name="fittingConnector"></param>
        /// <returns></returns>
        public static MEPCurve FindFittingConnectMep(Connector fittingConnector)
        {
            // Starts from a fitting's connector and follows the join to the next element. A curve
            // is returned directly; another fitting is crossed through one of its other connected
            // connectors, and the search repeats from there. Returns null when the connector is
            // not on a fitting, the join is missing, or a crossed fitting has no other connected
            // connector.
            if (!(fittingConnector.Owner is FamilyInstance))
            {
                return null;
            }
            Connector connector = FindRefConnector(fittingConnector);
            if (connector != null && connector.IsConnected)
            {
                Element owner = connector.Owner;
                if (owner is MEPCurve)
                {
                    return owner as MEPCurve;
                }
                if (owner is FamilyInstance)
                {
                    List<Connector> list = new List<Connector>();
                    foreach (Connector item in (owner as FamilyInstance).MEPModel.ConnectorManager.Connectors)
                    {
                        list.Add(item);
                    }

                    // Any connected connector other than the one just arrived through is taken.
                    // With several candidates, the first in the connector set decides which branch
                    // is followed.
                    Connector connector2 = list.Find(con => con.Id != connector.Id && con.IsConnected);
                    if (connector2 == null)
                    {
                        return null;
                    }

                    return FindFittingConnectMep(connector2);
                }
            }
            return null;
        }
        /// <summary>
        /// 查找链接的左右两根管线
        /// </summary>
        /// <param name="listSelEles"></param>
        /// <param name="group"></param>
        /// <param name="element"></param>
        public static void FindleftAndRightLinkMep(ref List<Element> listSelEles, ref List<Element> group, Element element)
        {
            // Grows group along a run of parallel curves linked through fittings. From element, up
            // to two not-yet-grouped curves in listSelEles that IsLinkPipes accepts are taken.
            // They are moved from listSelEles into group, and the search then continues from each
            // in turn.
            List<Element> list = new List<Element>();
            for (int i = 0; i < listSelEles.Count; i++)
            {
                if (!element.Id.Equals(listSelEles[i].Id) && IsLinkPipes(element, listSelEles[i]))
                {
                    ElementId id = listSelEles[i].Id;
                    if (group.FindIndex(ele => ele.Id.Equals(id)) == -1)
                    {
                        list.Add(listSelEles[i]);
                        // At most two neighbours are collected per element, after which the scan
                        // stops.
                        if (list.Count == 2)
                        {
                            break;
                        }
                    }
                }
            }
            // Found items are moved before recursing, so deeper calls neither find them again nor
            // add them twice. The pool shrinks each round, which bounds the recursion.
            foreach (Element item in list)
            {
                group.Add(item);
                _ = listSelEles.Remove(item);
            }
            foreach (Element item2 in list)
            {
                FindleftAndRightLinkMep(ref listSelEles, ref group, item2);
            }
        }

        /// <summary>
        /// 找链接和平行的管线
        /// </summary>
        /// <param name="listSelEles"></param>
        /// <param name="element"></param>
        /// <returns></returns>
        public static List<Element> FindParallelAndLinkMep(ref List<Element> listSelEles, Element element)
        {
            // Removes the seed from the pool and returns a group that starts with it, extended by
            // FindleftAndRightLinkMep. Afterwards listSelEles holds only the elements that were
            // not grouped.
            List<Element> list = new List<Element> { element };
            _ = listSelEles.Remove(element);
            FindleftAndRightLinkMep(ref listSelEles, ref list, element);
            return list;
        }

        /// <summary>
        /// 找连接图元接头的类型
        /// </summary>
        /// <param name="element"></param>
        /// <param name="conXYZ"></param>
        /// <param name="familyInstance"></param>
        /// <returns></returns>
        public static bool FindPipeFirstConnectFit(Element element, XYZ conXYZ, out FamilyInstance fitting)
        {
            // Returns true with the fitting joined at conXYZ on element. Returns false with null
            // when no connector lies within 1 mm of conXYZ, it is unconnected, no partner lies
            // within 1 mm, or the partner belongs to something other than a FamilyInstance, such
            // as a directly joined curve.
            fitting = null;
            Connector connector = FindConnector(element, conXYZ);
            if (connector == null || !connector.IsConnected)
            {
                return false;
            }

            Connector connector2 = FindRefConnector(connector);
            if (connector2 == null || !connector2.IsConnected)
            {
                return false;
            }

            if (!(connector2.Owner is FamilyInstance owner))
            {
                return false;
            }

            fitting = owner;
            return true;
        }
        /// <summary>
        /// 找远处参照的接头
        /// </summary>
        /// <param name="connector"></param>
        /// <param name="ingroeDist"></param>
        /// <returns></returns>
        public static Connector FindRefConnector(Connector connector, bool ingroeDist = false)
        {
            // Returns the first connector in AllRefs that belongs to a different element and
            // reports IsConnectedTo back to this connector. With ingroeDist false, its origin must
            // also lie within 1 mm of this one; with true, distance is ignored. Returns null for a
            // null or unconnected connector, or when nothing qualifies. Example: a partner 0.5 mm
            // away passes either way; one 5 mm away passes only with ingroeDist true.
            if (connector != null && connector.IsConnected)
            {
                Connector result;
                foreach (Connector aRef in connector.AllRefs)
                {
                    // An exception while reading one reference skips just that reference, and the
                    // search goes on with the next.
                    try
                    {
                        bool flag = connector.Owner.Id != aRef.Owner.Id; //排除自身图元OR NOT
                        if (!ingroeDist)
                        {
                            flag = (flag && connector.Origin.DistanceTo(aRef.Origin) < MathTool.mmToRevit(1.0));
                        }
                        if (flag && aRef.IsConnectedTo(connector))
                        {
                            result = aRef;
                            return result;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                return null;
            }
            else
            {
                return null;
            }

        }
        /// <summary>
        /// 获取连接的管线(包括平行和链接的) bugly165249
        /// </summary>
        /// <param name="element"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static List<MEPCurve> FineLinkPipe(Element element, XYZ point)
        {
            // Returns the curves reachable from element's connector at point through the fitting
            // network beyond it, with element itself removed. Returns an empty list when no
            // connector lies within 1 mm of point, it is not connected, or the joined element is
            // not a FamilyInstance. So two curves joined end to end without a fitting are not
            // reported.
            Connector connector = FindConnector(element, point);
            List<MEPCurve> connectPipes = new List<MEPCurve>();
            if (connector == null || !connector.IsConnected)
            {
                return connectPipes;
            }

            Connector connector2 = FindRefConnector(connector);
            if (connector2 == null || !connector2.IsConnected)
            {
                return connectPipes;
            }

            if (!(connector2.Owner is FamilyInstance familyInstance))
            {
                return connectPipes;
            }

            List<FamilyInstance> connectFits = new List<FamilyInstance>();
            FindFitConnectPipesAndFits(familyInstance, ref connectPipes, ref connectFits);
            // FindFitConnectPipesAndFits keeps entries unique, so removing the first match removes
            // element completely. Breaking right after Remove also avoids changing the list while
            // it is being enumerated.
            foreach (MEPCurve item in connectPipes)
            {
                if (element.Id.Equals(item.Id))
                {
                    _ = connectPipes.Remove(item);
                    break;
                }
            }

            return connectPipes;
        }
        /// <summary>
        /// 获取相连的管线和配件
        /// </summary>
        /// <param name="element"></param>
        /// <param name="point"></param>
        /// <param name="connectFits"></param>
        /// <returns></returns>
        public static List<MEPCurve> FineLinkPipe(Element element, XYZ point, out List<FamilyInstance> connectFits)
        {
            // Same search as the overload above, but it also returns the fittings crossed,
            // including the first one. connectFits stays empty whenever an early exit leaves the
            // curve list empty.
            connectFits = new List<FamilyInstance>();
            Connector connector = FindConnector(element, point);
            List<MEPCurve> connectPipes = new List<MEPCurve>();
            if (connector == null || !connector.IsConnected)
            {
                return connectPipes;
            }

            Connector connector2 = FindRefConnector(connector);
            if (connector2 == null || !connector2.IsConnected)
            {
                return connectPipes;
            }

            if (!(connector2.Owner is FamilyInstance familyInstance))
            {
                return connectPipes;
            }

            FindFitConnectPipesAndFits(familyInstance, ref connectPipes, ref connectFits);
            foreach (MEPCurve item in connectPipes)
            {
                if (element.Id.Equals(item.Id))
                {
                    _ = connectPipes.Remove(item);
                    break;
                }
            }

            return connectPipes;
        }
        /// <summary>
        /// 有连接关系的管道
        /// </summary>
        /// <param name="element"></param>
        /// <param name="notSearchPt"></param>
        /// <param name="connectElements">connect list;(elementid,false:conenctpt is startpt true:conen</param>
        /// <param name="bFindLoop"></param>
        /// <returns></returns>
        public static void GetConnectPipes(Element element, XYZ notSearchPt, ref List<Tuple<Element, bool>> connectElements, ref bool bFindLoop)
        {
            // Depth-first walk over everything connected to element, skipping the connector at
            // notSearchPt, the point the walk arrived through. Each element is recorded once with
            // a flag. For curves the flag is false when the arrival point is nearer endpoint 1
            // than endpoint 0, and true otherwise; other elements get true. bFindLoop becomes true
            // when a join leads to an element already recorded, and it is never cleared here.
            if (connectElements.Find(item => item.Item1.Id == element.Id) == null)
            {
                bool bEndPt = true;
                if (element is MEPCurve mep)
                {
                    XYZ pt0 = (mep.Location as LocationCurve).Curve.GetEndPoint(0);
                    // Example: a curve from (0,0,0) to (10,0,0) reached at (10,0,0) is recorded
                    // with false; reached at (0,0,0), it is recorded with true.
                    if (notSearchPt.DistanceTo((mep.Location as LocationCurve).Curve.GetEndPoint(1)) < notSearchPt.DistanceTo(pt0))
                    {
                        bEndPt = false;
                    }
                }
                connectElements.Add(new Tuple<Element, bool>(element, bEndPt));
            }

            ConnectorSet connectorSet = null;
            if (element is FamilyInstance fit)
            {
                if (fit != null && fit.MEPModel != null)
                {
                    connectorSet = fit.MEPModel.ConnectorManager.Connectors;
                }
            }
            else if (element is MEPCurve curve)
            {
                if (curve != null)
                {
                    connectorSet = curve.ConnectorManager.Connectors;
                }
            }

            if (connectorSet != null)
            {
                ConnectorSetIterator connectors = connectorSet.ForwardIterator();
                while (connectors.MoveNext())
                {
                    try
                    {
                        // Connectors at least 1 mm from notSearchPt are followed. The one at the
                        // arrival point is skipped so the walk does not step straight back to the
                        // element it came from.
                        if (connectors.Current is Connector connectorTemp
                            && connectorTemp.IsConnected
                            && connectorTemp.Origin.DistanceTo(notSearchPt) >= MathTool.mmToRevit(1))
                        {
                            Connector refConFarAway = FindRefConnector(connectorTemp);
                            if (refConFarAway != null && refConFarAway.IsConnected)
                            {
                                Element owner = refConFarAway.Owner;
                                if (owner == null)
                                {
                                    continue;
                                }
                                // The owner is recorded before recursing, so the recursive call's
                                // entry check finds it and adds no second entry. The partner's
                                // origin becomes the next arrival point.
                                if (connectElements.Find(item => item.Item1.Id == owner.Id) == null)
                                {
                                    bool bEndPt1 = true;
                                    if (owner is MEPCurve mepOwn)
                                    {
                                        XYZ pt0 = (mepOwn.Location as LocationCurve).Curve.GetEndPoint(0);
                                        XYZ pt1 = (mepOwn.Location as LocationCurve).Curve.GetEndPoint(1);
                                        // The owner's flag uses the partner connector's origin,
                                        // with the same nearer-endpoint rule as for the starting
                                        // element.
                                        if (refConFarAway.Origin.DistanceTo(pt1) < refConFarAway.Origin.DistanceTo(pt0))
                                        {
                                            bEndPt1 = false;
                                        }
                                    }

                                    connectElements.Add(new Tuple<Element, bool>(owner, bEndPt1));
                                    GetConnectPipes(owner

                                        , refConFarAway.Origin
                                        , ref connectElements
                                        , ref bFindLoop);
                                }
                                else
                                {
                                    // Reaching an element already recorded sets bFindLoop, and
                                    // that element is not walked again.
                                    bFindLoop = true;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }
        /// <summary>
        /// 查找连接的管线和配件该执行
        /// </summary>
        /// <param name="element"></param>
        /// <param name="startPoint"></param>
        /// <param name="connectElements"></param>
        /// <param name="elementsScope"></param>
        public static void GetConnectPipesAndFits(Element element, XYZ startPoint, ref List<Element> connectElements, List<Element> elementsScope)
        {
            // Depth-first collection of elements connected to element. When startPoint is given,
            // the first step is limited to connectors within 0.001 feet of it, so the walk starts
            // in one direction. Deeper calls pass null and follow every connector. When
            // elementsScope is non-null, it limits which owners are followed and added. The
            // starting element is not added here; callers such as GetLianTongs put it in the list
            // themselves.
            ConnectorSet connectors = null;

            if (element is FamilyInstance)
            {
                FamilyInstance familyInstance = element as FamilyInstance;
                if (familyInstance != null && familyInstance.MEPModel != null)
                {
                    connectors = familyInstance.MEPModel.ConnectorManager.Connectors;
                }
            }
            else if (element is MEPCurve)
            {
                MEPCurve curve = element as MEPCurve;
                if (curve != null)
                {
                    connectors = curve.ConnectorManager.Connectors;
                }

            }

            if (connectors != null)
            {
                ConnectorSetIterator connectorIterator = connectors.ForwardIterator();

                while (connectorIterator.MoveNext())
                {
                    try
                    {
                        if (connectorIterator.Current is Connector connectorTemp && connectorTemp.IsConnected)
                        {
                            //需要区分方向在搜索
                            if (startPoint == null || connectorTemp.Origin.DistanceTo(startPoint) <= 0.001)
                            {
                                Connector refConFarAway = FindRefConnector(connectorTemp);
                                if (refConFarAway != null && refConFarAway.IsConnected)
                                {
                                    var owner = refConFarAway.Owner;

                                    // An owner outside elementsScope is neither recorded nor
                                    // walked through, so the scope also cuts the walk at that
                                    // point.
                                    if (elementsScope != null && elementsScope.FindIndex(el => el.Id == owner.Id) < 0)
                                    {
                                        continue;
                                    }

                                    // Adding before recursing keeps each element in
                                    // connectElements once and stops the walk from circling.
                                    if (connectElements.FindIndex(ele => ele.Id == owner.Id) < 0)
                                    {
                                        connectElements.Add(owner);

                                        GetConnectPipesAndFits(owner
                                            , null
                                            , ref connectElements
                                            , elementsScope);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }

        /// <summary>
        /// 查找连接的管线和配件该执行
        /// </summary>
        /// <param name="element"></param>
        /// <param name="parent"></param>
        /// <param name="startPoint"></param>
        /// <param name="connectElements"></param>
        /// <param name="dMinlen"></param>
        public static void GetConnectPipesAndFits(Element element, Element parent, XYZ startPoint, ref List<MepcurveIsChange> connectElements, double dMinlen = 1E9)
        {
            // Same walk as the overload above, without a scope. Each owner reached is recorded as
            // a MepcurveIsChange with _bIsChange false, and a curve's entry is then set true when
            // it differs from parent. The flag is set when the two directions are not parallel,
            // MepSizeRelation is non-zero, or the owner is at least dMinlen long while parent is
            // shorter. With the default 1E9, the length test only holds for curves at least that
            // long.
            ConnectorSet connectors = null;

            if (element is FamilyInstance)
            {
                FamilyInstance familyInstance = element as FamilyInstance;
                if (familyInstance != null && familyInstance.MEPModel != null)
                {
                    connectors = familyInstance.MEPModel.ConnectorManager.Connectors;
                }
            }
            else if (element is MEPCurve)
            {
                MEPCurve curve = element as MEPCurve;
                if (curve != null)
                {
                    connectors = curve.ConnectorManager.Connectors;
                }

            }

            if (connectors != null)
            {
                ConnectorSetIterator connectorIterator = connectors.ForwardIterator();

                while (connectorIterator.MoveNext())
                {
                    try
                    {
                        if (connectorIterator.Current is Connector connectorTemp && connectorTemp.IsConnected)
                        {
                            //需要区分方向在搜索
                            if (startPoint == null || connectorTemp.Origin.DistanceTo(startPoint) <= 0.001)
                            {
                                Connector refConFarAway = FindRefConnector(connectorTemp);
                                if (refConFarAway != null && refConFarAway.IsConnected)
                                {
                                    var owner = refConFarAway.Owner;

                                    if (connectElements.FindIndex(change => change._ele.Id == owner.Id) < 0)
                                    {
                                        connectElements.Add(new MepcurveIsChange(owner, false));
                                        // parentTemp is what the next level treats as its parent:
                                        // element itself when it is a curve, otherwise the parent
                                        // carried in, so the value passes unchanged across
                                        // fittings.
                                        Element parentTemp = null;
                                        if (element is MEPCurve)
                                        {
                                            parentTemp = element;
                                        }
                                        else
                                        {
                                            parentTemp = parent;
                                        }
                                        try
                                        {
                                            bool bNeedChange = false;
                                            // The comparison uses parent, not element, and nothing
                                            // is flagged while parent is null.
                                            if (owner is MEPCurve endMep && parent != null)
                                            {
                                                var tempItemtesr = connectElements.Find(change => change._ele.Id.Equals(parent.Id));
                                                var tempItem1 = connectElements.Find(change => change._ele.Id.Equals(owner.Id));
                                                LocationCurve lc = parent.Location as LocationCurve;
                                                Line lineDir = lc.Curve as Line;
                                                XYZ normDir = lineDir.Direction.Normalize();
                                                LocationCurve lcEnd = owner.Location as LocationCurve;
                                                Line lineDirEnd = lcEnd.Curve as Line;
                                                XYZ normEndDir = lineDirEnd.Direction.Normalize();
                                                // Directions are compared both ways, so reversed but
                                                // parallel curves count as the same direction;
                                                // IsAlmostEqualTo is given a tolerance of 0.01.
                                                if (!normDir.IsAlmostEqualTo(normEndDir, 0.01) && !normDir.IsAlmostEqualTo(-normEndDir, 0.01))
                                                {
                                                    bNeedChange = true;
                                                }

                                                else if (MepSizeRelation(parent, owner) != 0)
                                                {
                                                    bNeedChange = true;
                                                }
                                                else if (lineDirEnd.Length >= dMinlen && lineDir.Length < dMinlen)
                                                {
                                                    bNeedChange = true;
                                                }
                                                if (bNeedChange)
                                                {
                                                    // The entry just appended is found by id and updated
                                                    // in place.
                                                    for (int i = 0; i < connectElements.Count; ++i)
                                                    {
                                                        if (connectElements[i]._ele.Id.Equals(owner.Id))
                                                        {
                                                            connectElements[i]._bIsChange = bNeedChange;
                                                            break;
                                                        }
                                                    }
                                                }

                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }

                                        // The recursion sits after the inner try, so an owner or
                                        // parent without a straight location is still walked and
                                        // only keeps the flag false.
                                        GetConnectPipesAndFits(owner
                                        , parentTemp
                                        , null
                                        , ref connectElements, dMinlen);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }
        /// <summary>
        /// get mepcurve  line
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static Curve GetCurve(Element element)
        {
            // Returns null for elements without a location curve, such as point-placed fittings,
            // so callers that use the curve afterwards need a curve-located element.
            if (!(element.Location is LocationCurve locationCurve))
            {
                return null;
            }


            return locationCurve.Curve;
        }
        /// <summary>
        /// 速度方式获取风管附近的关联接头
        /// </summary>
        /// <param name="duct"></param>
        /// <returns></returns>
        public static List<FamilyInstance> GetDuctFitting(Duct duct, bool bNeedSAndECon = false)
        {
            // Collects fittings attached to a duct in two passes. The first takes the partners of
            // the duct's own connectors. The second takes family instances whose boxes touch the
            // duct's box in the active view and that IsConnectToDuct accepts. Any exception stops
            // collection and returns what was gathered so far.
            Document document = duct.Document;
            // A small fixed margin, in internal units, by which the search box is widened at each
            // corner.
            double dMinTol = 0.00328083989501312;
            List<FamilyInstance> connTemps = new List<FamilyInstance>();
            try
            {
                ConnectorSetIterator connectorIterator = duct.ConnectorManager.Connectors.ForwardIterator();

                while (connectorIterator.MoveNext())
                {
                    if (connectorIterator.Current is Connector connectorStemp)
                    {
                        // By default only connectors of ConnectorType.Curve are followed, which
                        // leaves out the end connectors; bNeedSAndECon true follows every
                        // connector. Partners are looked up without the distance check.
                        if (bNeedSAndECon || connectorStemp.ConnectorType == ConnectorType.Curve)
                        {
                            Connector refConnector = FindRefConnector(connectorStemp, true);
                            if (refConnector != null)
                            {
                                connTemps.Add(refConnector.Owner as FamilyInstance);
                            }
                        }
                    }
                }
                // The box comes from the active view. When the duct has none there, the access
                // throws and only the first pass's fittings are returned.
                BoundingBoxXYZ box = duct.get_BoundingBox(document.ActiveView);
                XYZ stPt = box.Min;
                XYZ edPt = box.Max;
                // Both corners are pushed outward along the box diagonal by the margin, so
                // instances that only touch the duct still intersect the outline. Example: a box
                // from (0,0,0) to (10,2,1) grows slightly past each corner along the normalized
                // (10,2,1).
                XYZ dirNorm = (edPt - stPt).Normalize();
                stPt -= dMinTol * dirNorm;
                edPt += dMinTol * dirNorm;
                Outline outllne = new Outline(stPt, edPt);
                FilteredElementCollector filteredElement = new FilteredElementCollector(document);
                filteredElement.OfClass(typeof(FamilyInstance));
                filteredElement.WherePasses(new BoundingBoxIntersectsFilter(outllne));

                foreach (var item in filteredElement.ToElements())
                {
                    FamilyInstance fitSel = item as FamilyInstance;
                    // Instances already found in the first pass are skipped, so no fitting appears
                    // twice.
                    if (connTemps.FindIndex(fit => fit.Id.Equals(fitSel.Id)) == -1 &&
                        IsConnectToDuct(fitSel, duct))
                    {
                        connTemps.Add(fitSel);
                    }
                }
            }
            catch (Exception)
            {

            }
            return connTemps;
        }

        /// <summary>
        /// 获取配件进气口和出气口
        /// </summary>
        /// <param name="fitting"></param>
        /// <param name="bHasInCon"></param>
        /// <param name="bHasOutCon"></param>
        public static void GetInAndOutConnect(FamilyInstance fitting
                               , out Connector bHasInCon
                               , out Connector bHasOutCon)
        {
            // Assigns a fitting's usable connectors to an in slot and an out slot. A primary
            // connector goes to in, or to out if in is taken; a secondary one goes to out, or to
            // in if out is taken. Connectors with Invalid shape are skipped. With more than two
            // candidates, later ones overwrite earlier ones, and either output can end up null.
            ConnectorSetIterator allconnectorcs = fitting.MEPModel.ConnectorManager.Connectors.ForwardIterator();
            bHasInCon = null;
            bHasOutCon = null;

            while (allconnectorcs.MoveNext())
            {
                Connector connectorTemp = allconnectorcs.Current as Connector;
                if (connectorTemp.Shape == ConnectorProfileType.Invalid)//solidHalfRound
                {
                    continue;
                }
                if (connectorTemp.GetMEPConnectorInfo().IsPrimary)
                {
                    if (bHasInCon != null)
                    {
                        bHasOutCon = connectorTemp;
                    }
                    else
                    {
                        bHasInCon = connectorTemp;
                    }
                }
                else
                {
                    if (bHasOutCon != null)
                    {
                        bHasInCon = connectorTemp;
                    }
                    else
                    {
                        bHasOutCon = connectorTemp;
                    }
                }
            }

            // Finally the pair is ordered by connector Id, with the lower Id as in. Example:
            // primary Id 3 and secondary Id 2 first land as in 3, out 2, then swap to in 2, out 3.
            if (bHasInCon != null && bHasOutCon != null)
            {
                if (bHasInCon.Id > bHasOutCon.Id)
                {
                    var conTemp = bHasOutCon;
                    bHasOutCon = bHasInCon;
                    bHasInCon = conTemp;
                }
            }
        }

        /// <summary>
        /// 得到管线的绝热层厚度
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static double GetInsulationThick(Element element)
        {
            // Reads RBS_REFERENCE_INSULATION_THICKNESS for pipes and ducts, in internal units.
            // Other element kinds, and any failure to read or cast the value, give 0.
            double dInsuThick = 0;
            try
            {
                switch (element)
                {
                    case Pipe _:
                        dInsuThick = (double)RevitParameterOperator.GetElementParamterValue(element, BuiltInParameter.RBS_REFERENCE_INSULATION_THICKNESS);
                        break;
                    case Duct _:
                        dInsuThick = (double)RevitParameterOperator.GetElementParamterValue(element, BuiltInParameter.RBS_REFERENCE_INSULATION_THICKNESS);
                        break;
                    default:
                        return 0;
                }
            }
            catch (Exception)
            {

            }
            return dInsuThick;

        }
        /// <summary>
        /// 返回管件
        /// </summary>
        /// <param name="allElements"></param>
        /// <returns></returns>
        public static List<List<Element>> GetLianTongs(List<Element> allElements)
        {
            // Splits allElements into connected groups. Each round seeds a group with the first
            // remaining element, adds everything reachable from it without leaving allElements,
            // and removes the group's members from the pool. The seed is always in its own group,
            // so every round shrinks the pool and the loop ends. Example: curves A and B joined
            // directly and C on its own give [[A,B],[C]].
            List<List<Element>> lstRessult = new List<List<Element>>();
            List<Element> pipesConsider = new List<Element>(allElements);
            while (pipesConsider.Count > 0)
            {
                var elements1 = new List<Element> { pipesConsider.First() };
                GetConnectPipesAndFits(pipesConsider.First()
                    , null
                    , ref elements1
                    , allElements);
                lstRessult.Add(elements1);

                _ = pipesConsider.RemoveAll(ele => elements1.FindIndex(other => other.Id == ele.Id) >= 0);
            }

            return lstRessult;
        }
        /// <summary>
        /// 得到连通的最大管线(适合更详细些的方式 max>max or maxRange>maxRange否则MaxRange>max
        /// </summary>
        /// <param name="listmeps"></param>
        /// <returns></returns>
        public static Element GetMaxMep(List<Element> listmeps)
        {
            // Picks the element with the largest width; only when no element reports a width does
            // it pick the one with the largest diameter. GetMepSize gives a width only when
            // Diameter is unavailable, so rectangular curves win over round ones whatever their
            // sizes. Returns null for an empty list, and also when no element reports any size.
            if (listmeps.Count == 0)
            {
                return null;
            }
            // The starting value is below any real size, so the first element that has a value is
            // always taken.
            double max = -1E+09;
            Element eleResult = null;

            foreach (Element itemEle in listmeps)
            {

                double? diameter = null;
                double? width = null;
                double? height = null;
                GetMepSize(itemEle as MEPCurve
                        , out diameter
                        , out width
                        , out height);
                // The comparison is strict, so on equal widths the earlier element wins.
                if (width.HasValue && max < width.Value)
                {
                    max = width.Value;
                    eleResult = itemEle;
                }
            }
            if (eleResult == null) //没找到 那么就继续找直径
            {
                foreach (Element itemEle in listmeps)
                {

                    double? diameter = null;
                    double? width = null;
                    double? height = null;
                    GetMepSize(itemEle as MEPCurve
                            , out diameter
                            , out width
                            , out height);
                    if (diameter.HasValue && max < diameter.Value)
                    {
                        max = diameter.Value;
                        eleResult = itemEle;
                    }
                }
            }
            return eleResult;
        }
        /// <summary>
        /// 高度是 直径或者高度
        /// </summary>
        /// <param name="mepCurve"></param>
        /// <returns></returns>
        public static double GetMepHeight(MEPCurve mepCurve)
        {
            // Returns Diameter for round curves. When reading Diameter throws, as it does for
            // non-round profiles, Height is tried, then 0. A null curve gives 0.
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
        /// 得到mep的外径
        /// </summary>
        /// <param name="mepCurve"></param>
        public static double GetMepOuterDiameter(MEPCurve mepCurve)
        {
            // Pipes use GetPipeOuterDiameter. Conduits read RBS_CONDUIT_OUTER_DIAM_PARAM and fall
            // back to Diameter when that fails. Other kinds return Diameter, and any remaining
            // exception returns 0.
            double dReuslt = 0;
            try
            {
                if (mepCurve is Pipe pipe)
                {
                    dReuslt = GetPipeOuterDiameter(pipe);
                }
                else if (mepCurve is Conduit conduit)
                {
                    try
                    {
                        dReuslt = (double)RevitParameterOperator.GetElementParamterValue(mepCurve, BuiltInParameter.RBS_CONDUIT_OUTER_DIAM_PARAM);
                        return dReuslt;

                    }
                    catch (Exception)
                    {
                        dReuslt = mepCurve.Diameter;
                        return dReuslt;
                    }

                }
                else
                {
                    dReuslt = mepCurve.Diameter;
                }
                return dReuslt;
            }
            catch (Exception)
            {
                return dReuslt;
            }
        }
        /// <summary>
        /// get mep size
        /// </summary>
        /// <param name="mepCurve"></param>
        /// <param name="dDiameter"></param>
        /// <param name="dWidth"></param>
        /// <param name="dHeight"></param>
        public static void GetMepSize(MEPCurve mepCurve
                    , out double? dDiameter
                    , out double? dWidth
                    , out double? dHeight)
        {
            // Fills dDiameter for round curves, using the outer diameter for pipes. When reading
            // the diameter throws, dDiameter stays null and dWidth and dHeight are read instead.
            // For a null curve all three stay null.
            dDiameter = null;
            dWidth = null;
            dHeight = null;
            try
            {
                if (mepCurve is Pipe)
                {
                    dDiameter = GetPipeOuterDiameter(mepCurve as Pipe);
                }
                else
                {
                    dDiameter = mepCurve.Diameter;
                }

            }
            catch
            {
                dWidth = mepCurve?.Width;

                dHeight = mepCurve?.Height;
            }
        }
        /// <summary>
        /// 宽度是 直径或者宽度
        /// </summary>
        /// <param name="mepCurve"></param>
        /// <returns></returns>
        public static double GetMepWidth(MEPCurve mepCurve)
        {
            // Mirrors GetMepHeight, with Width as the fallback instead of Height.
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
        /// get pipe directon
        /// </summary>
        /// <param name="pipe"></param>
        /// <returns></returns>
        public static XYZ GetPipeDirection(Element pipe)
        {
            // Unit vector from endpoint 0 to endpoint 1 of the location curve, which the element
            // must have. For an arc this is the chord direction.
            Curve curve = GetCurve(pipe);

            XYZ direction = (curve.GetEndPoint(1) - curve.GetEndPoint(0)).Normalize();

            return direction;
        }
        /// <summary>
        /// 得到PIPE的外径大小
        /// </summary>
        /// <param name="pipe"></param>
        /// <returns></returns>
        public static double GetPipeOuterDiameter(Pipe pipe)
        {
            // Looks up a pipe's outer diameter in its segment's size table. The segment comes from
            // the first parameter returned for the name supplied by EvaluationConfigFacade, read
            // as an element id. The size whose NominalDiameter equals pipe.Diameter within 0.001
            // feet gives its OuterDiameter. With no parameter, no matching size, or any exception,
            // pipe.Diameter itself is returned.
            double dReuslt;
            double dOdiaDefault = pipe.Diameter;
            try
            {
                var doc = pipe.Document;
                IList<Parameter> lsittemp = pipe.GetParameters(EvaluationConfigFacade.class_4.method_0(543));
                if (lsittemp == null || lsittemp.Count < 1)
                {
                    return dOdiaDefault;
                }
                ElementId idTemp = lsittemp[0].AsElementId();
                List<MEPSize> mepSetList = (doc.GetElement(idTemp) as Segment).GetSizes() as List<MEPSize>;

                for (int i = 0; i < mepSetList.Count; i++)
                {
                    MEPSize mepSizeTemp = mepSetList[i];
                    if (Math.Abs(mepSizeTemp.NominalDiameter - dOdiaDefault) < 0.001)
                    {
                        dReuslt = mepSizeTemp.OuterDiameter;
                        return dReuslt;
                    }
                }
                return dOdiaDefault;
            }
            catch (Exception)
            {
                dReuslt = dOdiaDefault;
            }
            return dReuslt;
        }
        /// <summary>
        /// 得到点在管线上的投影
        /// </summary>
        /// <param name="pipe"></param>
        /// <param name="selectPt"></param>
        /// <param name="dDistToStart"></param>
        /// <returns></returns>
        public static XYZ GetProjectPtOnPipe(Element pipe, XYZ selectPt, ref double dDistToStart)
        {
            // Projects selectPt onto the location Line and writes the projected point's distance
            // from endpoint 0 into dDistToStart. Because the line is bound, the result is clamped
            // to the segment. For non-line curves or a failed projection, selectPt is returned and
            // dDistToStart is left unchanged.
            if (GetCurve(pipe) is Line lineLocation)
            {
                IntersectionResult intersectionResult = lineLocation.Project(selectPt);
                if (intersectionResult == null || intersectionResult.XYZPoint == null)
                {
                    return selectPt;
                }
                XYZ projectPt = intersectionResult.XYZPoint;
                dDistToStart = projectPt.DistanceTo(lineLocation.GetEndPoint(0));
                return projectPt;
            }
            else
            {
                return selectPt;
            }

        }
        /// <summary>
        /// Returns a horizontal vector perpendicular in plan to vector, turned 90° counterclockwise
        /// about +Z from the vector's XY direction. Axis-aligned inputs give unit vectors. Other
        /// inputs give (±llm, ±1, 0), which is perpendicular but not of unit length. Example:
        /// (1,1,0) gives (-1,1,0), and (0,-1,0) gives (1,0,0).
        /// </summary>
        public static XYZ GetVertical(XYZ vector)
        {
            double dTol = MathTool.mmToRevit(0.001);
            vector = vector.Normalize();
            // A vector with no plan component, pointing purely along ±Z, also lands here and
            // yields (1,0,0).
            if (Math.Abs(vector.X) < dTol) //x方向是0
            {
                if (vector.Y >= dTol)
                {
                    return new XYZ(-1, 0, 0);
                }
                return new XYZ(1, 0, 0);
            }
            if (Math.Abs(vector.Y) < dTol)
            {
                if (vector.X <= dTol)
                {
                    return new XYZ(0, -1, 0);
                }
                return new XYZ(0, 1, 0);
            }


            // This branch is reached only when both X and Y exceed the tiny tolerance, so only
            // near-vertical vectors with a small plan component take it.
            if (Math.Abs(Math.Abs(vector.Z) - 1) < 0.001)
            {
                return new XYZ(0, 1, 0);
            }

            // llm is the slope |Y/X|, and each quadrant pairs it with signs that make the dot
            // product with (X,Y) zero. Example in the first quadrant: (X,Y)=(0.6,0.8) gives llm
            // 4/3 and (-4/3,1,0), whose dot product is -0.8+0.8=0.
            double llm = Math.Abs(vector.Y / vector.X);

            if (vector.X > 0 && vector.Y > 0)//一想限
            {
                return new XYZ(-llm, 1, 0);
            }
            if (vector.X > 0 && vector.Y < 0) //四象限
            {
                return new XYZ(llm, 1, 0);
            }
            if (vector.X < 0 && vector.Y < 0) //三象限
            {
                return new XYZ(llm, -1, 0);
            }
            return new XYZ(-llm, -1, 0); //二象限
        }
        /// <summary>
        /// 得到一个投影坐标系
        /// </summary>
        /// <param name="pipe"></param>
        /// <param name="ptOnPipe"></param>
        /// <returns></returns>
        public static Transform GetWorkPlaneTransform(Element pipe, XYZ ptOnPipe, bool bSupportSlop = false)
        {
            // Returns a transform that maps world points into a frame at ptOnPipe. For vertical
            // curves the frame is world-aligned, so only the origin shifts. For horizontal curves,
            // or sloped ones when bSupportSlop is true, the frame's X runs horizontally across the
            // curve, Y is world Z, and Z is the plan direction from endpoint 1 to endpoint 0.
            // Other curves return null. The inverse is returned, so applying it gives local
            // coordinates: across, height, along.
            Transform basePl = Transform.Identity;
            if (IsVerticalPipe(pipe))
            {
                basePl.Origin = ptOnPipe;
                return basePl.Inverse;
            }
            if (!IsHorizontalPipe(pipe) && !bSupportSlop)
            {
                return null;
            }
            Line lineLocation = GetCurve(pipe) as Line;
            // Flattening to Z=0 keeps the frame level for sloped curves. Example: a curve from
            // (10,0,0) to (0,0,0) gives an along direction of (1,0,0) and an across direction of
            // Z×X=(0,1,0); the world point ptOnPipe+(0,2,3) then maps to (2,3,0).
            XYZ vecX = (lineLocation.GetEndPoint(0) - lineLocation.GetEndPoint(1)).Normalize();
            vecX = new XYZ(vecX.X, vecX.Y, 0);
            vecX = vecX.Normalize();
            XYZ vecZ = XYZ.BasisZ;
            XYZ yy = vecZ.CrossProduct(vecX);
            basePl.Origin = ptOnPipe;

            basePl.set_Basis(0, yy);
            basePl.set_Basis(1, vecZ);
            basePl.set_Basis(2, vecX);
            return basePl.Inverse;

        }
        /// <summary>
        /// 配件是否连接到了风管
        /// </summary>
        /// <param name="familyInstance"></param>
        /// <param name="duct"></param>
        /// <returns></returns>
        public static bool IsConnectToDuct(FamilyInstance familyInstance, Duct duct)
        {
            // Returns true when the instance is hosted by the duct, or when one of its connected
            // connectors lists the duct among its references. It is also true when one of the
            // duct's connectors has a partner owned by the instance, with distance ignored. Any
            // exception returns false.
            try
            {
                if (familyInstance.Host == null || !familyInstance.Host.Id.Equals(duct.Id))
                {
                    ConnectorSetIterator conInFit = familyInstance.MEPModel.ConnectorManager.Connectors.ForwardIterator();
                    while (conInFit.MoveNext())
                    {
                        Connector conTemp = conInFit.Current as Connector;
                        if (conTemp.IsConnected)
                        {
                            ConnectorSetIterator refConnectIout = conTemp.AllRefs.ForwardIterator();
                            while (refConnectIout.MoveNext())
                            {
                                Connector conSer = refConnectIout.Current as Connector;
                                if (conSer != null)
                                {
                                    if (conSer.Owner is Duct &&
                                    conSer.Owner.UniqueId != conTemp.Owner.UniqueId &&
                                   duct.Id.Equals(conSer.Owner.Id))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }


                    ConnectorSetIterator ductConnect = duct.ConnectorManager.Connectors.ForwardIterator();
                    while (ductConnect.MoveNext())
                    {
                        Connector ductTemp = ductConnect.Current as Connector;

                        Connector primary = FindRefConnector(ductTemp, true);
                        if (primary != null && primary.Owner.Id.Equals(familyInstance.Id))//通过
                        {
                            return true;
                        }
                    }

                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 判断线是否在一个平面上
        /// </summary>
        /// <param name="pipe"></param>
        /// <returns></returns>
        public static bool IsHorizontalPipe(Element pipe)
        {
            // True when the two endpoint heights differ by less than 1 mm, via MathTool.mmToRevit;
            // non-curves give false. The element must have a location curve.
            if (!(pipe is MEPCurve))
            {
                return false;
            }
            Curve curve = GetCurve(pipe);
            return Math.Abs(curve.GetEndPoint(1).Z - curve.GetEndPoint(0).Z) < MathTool.mmToRevit(1);
        }
        /// <summary>
        /// 判断管道链结关系(抽取管道配件所有链结管道
        /// </summary>
        /// <param name="ele1"></param>
        /// <param name="ele2"></param>
        /// <returns></returns>
        public static bool IsLinkPipes(Element ele1, Element ele2, bool bNeedPanParallel = true)
        {
            // Two straight curves are linked when ele2 is among the curves reached from either end
            // of ele1 through fittings, using FineLinkPipe. With bNeedPanParallel true they must
            // also be parallel, with unit directions equal or opposite within 0.001. Curves joined
            // directly, with no fitting between them, are not found this way.
            if (!(ele1 is MEPCurve) || !(ele2 is MEPCurve))
            {
                return false;
            }

            Line line1 = ((ele1.Location as LocationCurve).Curve as Line);
            XYZ dir1 = line1.Direction.Normalize();

            Line line2 = ((ele2.Location as LocationCurve).Curve as Line);
            XYZ dir2 = (line2.Direction).Normalize();
            if (bNeedPanParallel && dir1.DistanceTo(dir2) > 0.001 && dir1.DistanceTo(-dir2) > 0.001)
            {
                return false;
            }

            var listConnectPipe = FineLinkPipe(ele1, line1.GetEndPoint(0));
            listConnectPipe.AddRange(FineLinkPipe(ele1, line1.GetEndPoint(1)));

            if (listConnectPipe.FindIndex(mep => mep.Id.Equals(ele2.Id)) == -1)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// judge two lines is parallel
        /// </summary>
        /// <param name="vec1"></param>
        /// <param name="vec2"></param>
        /// <returns></returns>
        public static bool IsParallel(XYZ vec1, XYZ vec2)
        {
            // A sine below 0.01 accepts angles within about 0.57° of 0° or of 180°, so opposite
            // directions count as parallel.
            double angle = vec1.AngleTo(vec2);
            return Math.Sin(angle) < 0.01;
        }

        /// <summary>
        /// judge two lines is Perpendicular
        /// </summary>
        /// <param name="pipeLine1"></param>
        /// <param name="pipeLine2"></param>
        /// <returns></returns>
        public static bool IsPerpendicular(Line pipeLine1, Line pipeLine2)
        {
            return IsPerpendicular(pipeLine1.Direction, pipeLine2.Direction);
        }
        /// <summary>
        /// judge two lines is Perpendicular
        /// </summary>
        /// <param name="vec1"></param>
        /// <param name="vec2"></param>
        /// <returns></returns>
        public static bool IsPerpendicular(XYZ vec1, XYZ vec2)
        {
            // Accepts angles within 1° of 90°. Example: 89.5° passes, 88.9° does not.
            double dAngle = vec1.AngleTo(vec2) * 180 / Math.PI;
            return Math.Abs(90 - dAngle) < 1;
        }
        /// <summary>
        /// g管线是否共线
        /// </summary>
        /// <param name="pipeLine1"></param>
        /// <param name="pipeLine2"></param>
        /// <returns></returns>
        public static bool IsPipeColline(Line pipeLine1, Line pipeLine2)
        {

            // Collinear here means parallel, with pipeLine2's start within 2 mm of the unbounded
            // line through pipeLine1; the distance goes through MathTool.RevitTomm before the
            // comparison. Only that one point is tested, and the segments need not touch or
            // overlap.
            if (!IsPipeParallel(pipeLine1, pipeLine2))
            {
                return false;
            }
            //执行点到直线的距离公式
            return (MathTool.RevitTomm((Line.CreateUnbound(pipeLine1.Origin, pipeLine1.Direction)).Distance(pipeLine2.GetEndPoint(0)))) < 2.0;
        }
        /// <summary>
        /// 求两条线段的交点
        /// </summary>
        /// <param name="pipeLine1"></param>
        /// <param name="pipeLine2"></param>
        /// <param name="interPt"></param>
        /// <param name="bExtendBoth">是否延长两条线</param>
        /// <returns></returns>
        public static bool IsPipeIntersect(Line pipeLine1, Line pipeLine2, out XYZ interPt, bool bExtendBoth = true
            , double dTolmm = 1)
        {
            IntersectionResultArray results = null;
            IntersectionResultArray hostIntersectResult = null;
            interPt = new XYZ(0, 0, 0);
            var line1EndPt0 = pipeLine1.GetEndPoint(0);
            var line1EndPt1 = pipeLine1.GetEndPoint(1);

            var line2EndPt0 = pipeLine2.GetEndPoint(0);
            var line2EndPt1 = pipeLine2.GetEndPoint(1);
            if (bExtendBoth)
            {
                if ((Line.CreateUnbound(pipeLine1.Origin
                    , pipeLine1.Direction)) //带方向的可以执行相交关系
                    .Intersect(Line.CreateUnbound(pipeLine2.Origin
                    , pipeLine2.Direction)
                    , out hostIntersectResult) == SetComparisonResult.Overlap
                    && hostIntersectResult != null && hostIntersectResult.Size > 0)
                {
                    interPt = hostIntersectResult[0].XYZPoint;
                    if (MathTool.RevitTomm(interPt.DistanceTo(line1EndPt0)) < dTolmm) //修改端点位置
                    {
                        interPt = line1EndPt0;
                    }
                    else if (MathTool.RevitTomm(interPt.DistanceTo(line1EndPt1)) < dTolmm)
                    {
                        interPt = line1EndPt1;
                    }
                    else if (MathTool.RevitTomm(interPt.DistanceTo(line2EndPt0)) < dTolmm)
                    {
                        interPt = line2EndPt0;
                    }
                    else if (MathTool.RevitTomm(interPt.DistanceTo(line2EndPt1)) < dTolmm)
                    {
                        interPt = line2EndPt1;
                    }
                    return true;
                }
            }
            else
            {
                if (pipeLine1.Intersect(pipeLine2, out results) == SetComparisonResult.Overlap //这相交应该只是两个点的关系 线没有
                    && results != null && results.Size > 0)
                {
                    interPt = results[0].XYZPoint;
                    if (MathTool.RevitTomm(interPt.DistanceTo(line1EndPt0)) < dTolmm) //修改端点位置
                    {
                        interPt = line1EndPt0;
                    }
                    else if (MathTool.RevitTomm(interPt.DistanceTo(line1EndPt1)) < dTolmm)
                    {
                        interPt = line1EndPt1;
                    }
                    else if (MathTool.RevitTomm(interPt.DistanceTo(line2EndPt0)) < dTolmm)
                    {
                        interPt = line2EndPt0;
                    }
                    else if (MathTool.RevitTomm(interPt.DistanceTo(line2EndPt1)) < dTolmm)
                    {
                        interPt = line2EndPt1;
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// judge two lines is overlap,have over no one in other
        /// </summary>
        /// <param name="pipeLine1"></param>
        /// <param name="pipeLine2"></param>
        /// <returns></returns>

        public static bool IsPipeOverLap(Line pipeLine1, Line pipeLine2)
        {
            // Two collinear segments overlap when their lengths add up to more than the largest
            // distance between any two of their endpoints, by over 0.001 feet. Example along X:
            // 0–10 and 8–15 give 10+7-15=2, so they overlap. 0–10 and 10–15 give 0, so segments
            // that only touch do not overlap.
            if (IsPipeColline(pipeLine1, pipeLine2))
            {
                XYZ ptStart1 = pipeLine1.GetEndPoint(0);
                XYZ ptEnd1 = pipeLine1.GetEndPoint(1);
                XYZ ptStart2 = pipeLine2.GetEndPoint(0);
                XYZ ptEnd2 = pipeLine2.GetEndPoint(1);
                double dLenSE1 = ptStart1.DistanceTo(ptEnd1);
                double dLenSS2 = ptStart1.DistanceTo(ptStart2);
                double dLenSE2 = ptStart1.DistanceTo(ptEnd2);
                double dLenES2 = ptEnd1.DistanceTo(ptStart2);
                double dLenEE2 = ptEnd1.DistanceTo(ptEnd2);
                double dLenSSE2 = ptStart2.DistanceTo(ptEnd2);
                double dmaxLen = Math.Max(Math.Max(Math.Max(dLenSE1, dLenSS2)
                    , Math.Max(dLenSE2, dLenES2)), Math.Max(dLenEE2, dLenSSE2));
                if ((pipeLine1.Length + pipeLine2.Length - dmaxLen) > 0.001)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// is the two line parallel
        /// </summary>
        /// <param name="pipeLine1"></param>
        /// <param name="pipeLine2"></param>
        /// <returns></returns>
        public static bool IsPipeParallel(Line pipeLine1, Line pipeLine2)
        {
            // Null lines are never parallel; otherwise the same sine test as IsParallel applies.
            if (pipeLine1 == null || pipeLine2 == null)
            {
                return false;
            }

            double angle = pipeLine1.Direction.AngleTo(pipeLine2.Direction);

            return Math.Sin(angle) < 0.01;
        }


        /// <summary>
        /// is the pipes intersect on one point
        /// </summary>
        /// <param name="pipes"></param>
        /// <param name="interPt"></param>
        /// <returns></returns>
        public static bool IsPipesIntersectOnOnePt(List<MEPCurve> pipes
            , out XYZ interPt, bool bExtend=true, double dmmTol = 1)
        {
            // Takes the first curve among pipes[1..] whose line meets pipes[0]'s line and uses
            // that point. It then requires every curve, pipes[0] included, to pass within dmmTol
            // of the point: the unbounded line when bExtend is true, the segment otherwise. Needs
            // at least two curves; any curve without a Line location returns false.
            interPt = null;

            if (pipes.Count < 2)
            {
                return false;
            }

            if (!(GetCurve(pipes[0]) is Line lineLeft))
            {
                return false;
            }
            for (int i = 1; i < pipes.Count; ++i)
            {
                if (!(GetCurve(pipes[i]) is Line lineRight))
                {
                    return false;
                }
                if (IsPipeIntersect(lineLeft, lineRight, out interPt, bExtend, dmmTol))
                {
                    break;
                }
            }
            if (interPt == null)
            {
                return false;
            }
            // Example: for three horizontal pipes meeting at a tee, the first two meet at the tee
            // centre and the third's axis passes through it, so the method returns true with that
            // point.
            foreach (MEPCurve mepTemp in pipes)
            {
                if (!(GetCurve(mepTemp) is Line lineRight))
                {
                    return false;
                }
                if (!bExtend)
                {
                    if (lineRight.Distance(interPt) <= MathTool.mmToRevit(dmmTol))
                    {
                        continue;
                    }
                    return false;
                }
                else if (!(Line.CreateUnbound(lineRight.Origin, lineRight.Direction).Distance(interPt) <= MathTool.mmToRevit(dmmTol)))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 判断是否为相同mep
        /// </summary>
        /// <param name="mep1"></param>
        /// <param name="mep2"></param>
        /// <returns></returns>
        public static bool IsSameMep(MEPCurve mep1, MEPCurve mep2)
        {
            // Compares two curves by type and sizes, plus extra ids by kind: pipes also by system
            // classification and insulation type, ducts by lining type, cable trays by type and
            // sizes only. Missing sizes count as 0, so a round and a rectangular curve differ in
            // their size fields. If mep2 is none of the three kinds, true is returned without
            // comparing anything.
            ElementId typeIdSource = null;
            double? dDiameter1 = 0;
            double? dWidth1 = 0;
            double? dHeight1 = 0;
            ElementId sysIdSource = null;
            ElementId insIdSource = null;
            GetMepSize(mep1, out dDiameter1, out dWidth1, out dHeight1);
            dDiameter1 = dDiameter1 == null ? 0 : dDiameter1;
            dWidth1 = dWidth1 == null ? 0 : dWidth1;
            dHeight1 = dHeight1 == null ? 0 : dHeight1;
            if (mep1 is Pipe)
            {
                var tempPipe = mep1 as Pipe;
                typeIdSource = tempPipe.PipeType.Id;
                // mep1's ids are read once up front. When mep1 is a different kind from mep2,
                // these ids are null or belong to another type, and the comparisons below fail.
                sysIdSource = (ElementId)RevitParameterOperator.GetElementParamterValue(tempPipe, BuiltInParameter.RBS_SYSTEM_CLASSIFICATION_PARAM);
                insIdSource = (ElementId)RevitParameterOperator.GetElementParamterValue(tempPipe, BuiltInParameter.RBS_REFERENCE_INSULATION_TYPE);
            }
            else if (mep1 is Duct)
            {
                var tempDuct = mep1 as Duct;
                typeIdSource = ((Duct)mep1).DuctType.Id;
                insIdSource = (ElementId)RevitParameterOperator.GetElementParamterValue(tempDuct, BuiltInParameter.RBS_REFERENCE_LINING_TYPE);
            }
            else if (mep1 is CableTray)
            {
                typeIdSource = ((CableTray)mep1).GetTypeId();
            }


            MEPCurve mepSel = mep2;
            double? dDiameter2 = 0;
            double? dWidth2 = 0;
            double? dHeight2 = 0;
            GetMepSize(mepSel, out dDiameter2, out dWidth2, out dHeight2);
            dDiameter2 = dDiameter2 == null ? 0 : dDiameter2;
            dWidth2 = dWidth2 == null ? 0 : dWidth2;
            dHeight2 = dHeight2 == null ? 0 : dHeight2;
            double dbtest = (double)RevitParameterOperator.GetElementParamterValue(mepSel, BuiltInParameter.CURVE_ELEM_LENGTH);

            if (mepSel is Pipe)
            {
                Pipe curPipe = mepSel as Pipe;
                ElementId sysIdTemp2 = (ElementId)RevitParameterOperator.GetElementParamterValue(curPipe, BuiltInParameter.RBS_SYSTEM_CLASSIFICATION_PARAM);
                ElementId insIdTemp2 = (ElementId)RevitParameterOperator.GetElementParamterValue(curPipe, BuiltInParameter.RBS_REFERENCE_INSULATION_TYPE);
                if (!curPipe.PipeType.Id.Equals(typeIdSource) || (Math.Abs((double)dDiameter2 - (double)dDiameter1) > 0.001)
                    || (Math.Abs((double)dWidth2 - (double)dWidth1) > 0.001)
                    || (Math.Abs((double)dHeight2 - (double)dHeight1) > 0.001))
                {
                    return false;

                }
                if (!sysIdTemp2.Equals(sysIdSource) || !insIdTemp2.Equals(insIdSource))
                {
                    return false;
                }
            }
            else if (mepSel is Duct)
            {
                Duct curPipe = mepSel as Duct;
                ElementId insIdTemp2 = (ElementId)RevitParameterOperator.GetElementParamterValue(curPipe, BuiltInParameter.RBS_REFERENCE_LINING_TYPE);
                if (!curPipe.DuctType.Id.Equals(typeIdSource) || (Math.Abs((double)dDiameter2 - (double)dDiameter1) > 0.001)
                    || (Math.Abs((double)dWidth2 - (double)dWidth1) > 0.001)
                    || (Math.Abs((double)dHeight2 - (double)dHeight1) > 0.001))
                {
                    return false;

                }
                if (!insIdTemp2.Equals(insIdSource))
                {
                    return false;
                }
            }
            else if (mepSel is CableTray)
            {
                if (!mepSel.GetTypeId().Equals(typeIdSource) || (Math.Abs((double)dDiameter2 - (double)dDiameter1) > 0.001)
                    || (Math.Abs((double)dWidth2 - (double)dWidth1) > 0.001)
                    || (Math.Abs((double)dHeight2 - (double)dHeight1) > 0.001))
                {
                    return false;

                }
            }
            return true;
        }
        /// <summary>
        /// 判断是否相同的配件 isConnect2
        /// </summary>
        /// <param name="conTemp1"></param>
        /// <param name="conTemp2"></param>
        /// <returns></returns>
        public static bool IsSameSizeConnects(Connector conTemp1, Connector conTemp2)
        {
            // Returns true only for two rectangular connectors whose widths and heights agree
            // within a tiny tolerance. Every other case is false, including round connectors of
            // equal radius and connectors with Invalid shape. CreatConnection treats false as the
            // signal to add a union fitting.
            if (conTemp1.Shape != ConnectorProfileType.Invalid && conTemp2.Shape != ConnectorProfileType.Invalid && conTemp1.Shape == conTemp2.Shape)//尽量有确定形状
            {
                double dmmTol = MathTool.mmToRevit(0.001);
                switch (conTemp1.Shape)
                {
                    case ConnectorProfileType.Rectangular:
                        if (Math.Abs(conTemp1.Width - conTemp2.Width) < dmmTol && Math.Abs(conTemp1.Height - conTemp2.Height) < dmmTol)
                        {
                            return true;
                        }
                        break;
                    default:
                        break;
                }
            }
            return false;
        }
        /// <summary>
        /// 分离出的三通
        /// </summary>
        /// <param name="familyInstance"></param>
        /// <returns></returns>
        public static bool IsSpecialFit(FamilyInstance familyInstance)
        {
            // True when the fitting has no connectors, or when any connector's radius differs from
            // the first connector's by more than 0.001 feet. Example: radii 0.25, 0.25 and 0.2
            // return true; three radii of 0.25 return false.
            ConnectorSet allconnectorcs = familyInstance.MEPModel.ConnectorManager.Connectors;
            if (allconnectorcs.Size < 1)
            {
                return true;
            }
            double dRSplit = -1;
            foreach (Connector connectorTemp in allconnectorcs)
            {
                if (connectorTemp != null)
                {
                    dRSplit = connectorTemp.Radius;
                    break;
                }
            }
            foreach (Connector COnnectTemp in allconnectorcs)
            {
                if (COnnectTemp == null || Math.Abs(COnnectTemp.Radius - dRSplit) > 0.001)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// judge  the line is vertical
        /// </summary>
        /// <param name="line"></param>
        /// <param name="zDir"></param>
        /// <returns></returns>
        public static bool IsVertical(Line line, XYZ zDir = null)
        {
            // Same sine test as IsParallel, against world Z or against zDir when one is given;
            // lines pointing downward count as vertical too.
            XYZ direction = line.Direction;
            return zDir == null
                ? Math.Sin(direction.AngleTo(XYZ.BasisZ)) < 0.01
                : (Math.Sin(direction.AngleTo(zDir)) < 0.01);

        }
        /// <summary>
        /// judge the pipe is a vertical pipe
        /// </summary>
        /// <param name="pipe"></param>
        /// <returns></returns>
        public static bool IsVerticalPipe(Element pipe)
        {
            // Non-curves are not vertical; for curves, the chord direction from GetPipeDirection
            // is tested against Z.
            if (!(pipe is MEPCurve))
            {
                return false;
            }
            //judge two lines is parallel
            return Math.Sin((GetPipeDirection(pipe)).AngleTo(XYZ.BasisZ)) < 0.01;
        }
        /// <summary>
        /// 两个管线大小关系
        /// </summary>
        /// <param name="ele1"></param>
        /// <param name="ele2"></param>
        /// <returns></returns>
        public static int MepSizeRelation(Element ele1, Element ele2)
        {
            // Returns 1 when ele1 is larger, -1 when smaller, 0 when equal within 0.001 feet, and
            // -2 when one has a diameter and the other does not. Round curves compare diameters;
            // others compare width first and look at height only when widths are equal. Example:
            // widths 2 and 2 with heights 1.5 and 1 give 1; widths 2 and 3 give -1 whatever the
            // heights.
            double? dDiameter1 = null;
            double? dWidth1 = null;
            double? dHeight1 = null;
            GetMepSize(ele1 as MEPCurve, out dDiameter1, out dWidth1, out dHeight1);

            double? dDiameter2 = null;
            double? dWidth2 = null;
            double? dHeight2 = null;
            GetMepSize(ele2 as MEPCurve, out dDiameter2, out dWidth2, out dHeight2);
            if ((!dDiameter1.HasValue && dDiameter2.HasValue) ||
                (!dDiameter2.HasValue && dDiameter1.HasValue))
            {
                //-2表示不具备比较基础或比较出错
                return -2;
            }
            if (dDiameter1.HasValue&& dDiameter2.HasValue)
            {
                double dRelation = dDiameter1.Value - dDiameter2.Value;
                if (dRelation > 0.001)
                {
                    return 1;
                }
                if (dRelation < -0.001)
                {
                    return -1;
                }
                return 0;
            }

            double dRelationWidth = dWidth1.Value - dWidth2.Value;
            double dRelationHeight = dHeight1.Value - dHeight2.Value;
            if (Math.Abs(dRelationWidth) < 0.001 && Math.Abs(dRelationHeight)< 0.001)
            {
                return 0;
            }

            if (dRelationWidth > 0.001)
            {
                return 1;
            }
            if (dRelationWidth < -0.001)
            {
                return -1;
            }
            if (dRelationHeight > 0.001)
            {
                return 1;
            }
            if (dRelationHeight < -0.001)
            {
                return -1;
            }
            return 0;
        }
        /// <summary>
        /// 打断时,处理短的那部分管线
        /// </summary>
        /// <param name="pipe"></param>
        /// <param name="interPt"></param>
        public static void ProcessShortPipe(MEPCurve pipe, XYZ interPt)
        {
            // Acts when the end nearer interPt is joined and the far end is free. The curve is
            // flipped about that joined end: it keeps its length but now extends the other way,
            // and the neighbour moves to the connector that now sits at the joined point. Example:
            // a curve from (0,0,0) to (2,0,0) joined at (0,0,0), with interPt (-1,0,0), becomes
            // (-2,0,0) to (0,0,0), still joined at (0,0,0). Curves joined at both ends or at
            // neither are left alone.
            if (pipe == null || !(pipe is MEPCurve))
            {
                return;
            }
            LocationCurve loc = (pipe.Location as LocationCurve);
            Curve locLine = loc.Curve;
            XYZ xyzSt = loc.Curve.GetEndPoint(0);
            XYZ xyzEd = loc.Curve.GetEndPoint(1);
            Connector StartConnector = FindConnector(pipe, xyzSt);
            Connector EndConnector = FindConnector(pipe, xyzEd);
            XYZ direction = (xyzEd - xyzSt).Normalize(); //方向
            double dOriLenth = locLine.Length;

            if (xyzSt.DistanceTo(interPt) < xyzEd.DistanceTo(interPt))//起点距离交点比较近
            {
                if (StartConnector.IsConnected //起点链结
                    && !EndConnector.IsConnected)//尾点未链接
                {
                    try
                    {
                        Connector furtherConnect = FindRefConnector(StartConnector);
                        // The new line ends where the old start was, so the end connector that
                        // takes over the join sits at the same spot as before.
                        Line lineNew = Line.CreateBound(xyzSt - direction * dOriLenth
                            , xyzSt);
                        loc.Curve = lineNew;

                        StartConnector.DisconnectFrom(furtherConnect);
                        furtherConnect.ConnectTo(EndConnector); //连结到原来的结尾处
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            else
            {
                if (!StartConnector.IsConnected //起点未链接
                    && EndConnector.IsConnected)//尾点链接
                {
                    try
                    {
                        Connector furtherConnect = FindRefConnector(EndConnector);
                        // Mirror case: the curve now starts at the old end point and runs onward
                        // from it, and the neighbour joins the start connector, which sits where
                        // the old end was.
                        Line lineNew = Line.CreateBound(xyzEd
                           , xyzEd + direction * dOriLenth); //平移原来的去
                        loc.Curve = lineNew;
                        EndConnector.DisconnectFrom(furtherConnect);
                        furtherConnect.ConnectTo(StartConnector);//连结到原来的起点处
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }

        /// <summary>
        /// 陪件重建,带管线连接的.打断可能平移管线
        /// </summary>
        /// <param name="fitting"></param>
        /// <returns></returns>

        public static FamilyInstance RegenerateFitiing(FamilyInstance fitting)
        {
            // Rebuilds the fittings around fitting as one new fitting where its connected curves
            // meet. It opens its own transaction, so it must be called with none open. All
            // connected fittings are deleted, each curve's near end is moved to the intersection,
            // and AutoConnectProcess.CreateFitting_IntersectOnOnePt makes the replacement. Returns
            // the new fitting after commit. Returns null when no common point exists, creation
            // yields null, or anything throws; in the latter two cases the work is rolled back.
            if (fitting == null || !fitting.IsValidObject)
            {
                return null;
            }
            List<MEPCurve> pipesLkedTo = new List<MEPCurve>();
            List<FamilyInstance> connFits = new List<FamilyInstance>();
            FindFitConnectPipesAndFits(fitting, ref pipesLkedTo, ref connFits);
            XYZ intersectPt = null;

            // Extended axes are used, so curves that stop short of the fitting centre still meet
            // at one point within 1 mm.
            if (!IsPipesIntersectOnOnePt(pipesLkedTo, out intersectPt, true))//获取交点通过外延
            {
                return null;
            }
            Document doc = fitting.Document;
            if (doc == null)
            {
                return null;
            }
            // The transaction name comes from EvaluationConfigFacade. Failures are routed to
            // MyFailuresPreprocessor, and SetClearAfterRollback(true) discards failures raised
            // during an attempt that is rolled back.
            using (Transaction transaction = new Transaction(doc, EvaluationConfigFacade.class_4.method_0(551)))
            {
                try
                {
                    FailureHandlingOptions failOpt = transaction.GetFailureHandlingOptions();
                    failOpt.SetFailuresPreprocessor(new MyFailuresPreprocessor());
                    _ = failOpt.SetClearAfterRollback(true);
                    transaction.SetFailureHandlingOptions(failOpt);
                    _ = transaction.Start();
                    //先删除所有连接的fitting
                    List<ElementId> fittingIds = new List<ElementId>();
                    foreach (FamilyInstance itemTemp in connFits)
                    {
                        fittingIds.Add(itemTemp.Id);
                    }
                    // All fittings are removed in one Delete call before any curve is moved, which
                    // frees the curves' ends to be reshaped.
                    _ = doc.Delete(fittingIds);
                    //优化管线,是否需要打断
                    foreach (MEPCurve pipeTemp in pipesLkedTo)
                    {
                        LocationCurve loc = pipeTemp.Location as LocationCurve;
                        XYZ xyzSt = loc.Curve.GetEndPoint(0);
                        XYZ xyzEd = loc.Curve.GetEndPoint(1);
                        // ProcessShortPipe may flip a curve that hangs off one side and move its
                        // join. The line set just below, however, is built from the endpoints read
                        // before that call.
                        ProcessShortPipe(pipeTemp, intersectPt);

                        // The endpoint nearer the intersection is replaced by it and the far
                        // endpoint is kept. Example: a curve from (0,0,0) to (5,0,0) with
                        // intersection (6,0,0) becomes (0,0,0) to (6,0,0).
                        if (xyzSt.DistanceTo(intersectPt) >= xyzEd.DistanceTo(intersectPt))//谁距离近,使用对方
                        {
                            loc.Curve = Line.CreateBound(xyzSt
                                , intersectPt);
                        }
                        else
                        {
                            loc.Curve = Line.CreateBound(intersectPt, xyzEd);
                        }
                    }
                    FamilyInstance familyinst = AutoConnectProcess.CreateFitting_IntersectOnOnePt(pipesLkedTo
                             , intersectPt);

                    // A null fitting rolls everything back, restoring the deleted fittings and the
                    // curves' original lines.
                    if (familyinst != null)
                    {
                        _ = transaction.Commit();
                        return familyinst;
                    }
                    else
                    {
                        _ = transaction.RollBack();
                        return null;
                    }

                }
                catch (Exception)
                {
                    _ = transaction.RollBack();
                    return null;
                }
            }
        }
        /// <summary>
        /// 旋转到正确方向 and revit bug1097871
        /// </summary>
        /// <param name="mepCurve"></param>
        /// <param name="fitting"></param>
        /// <param name="InCon"></param>
        /// <param name="OutCon"></param>
        /// <returns></returns>
        public static bool RotateFitting(MEPCurve mepCurve
            , FamilyInstance fitting
            , out Connector InCon
            , out Connector OutCon)
        {
            // Turns a fitting so its connectors line up with the connector of mepCurve nearest
            // endpoint 1, using two rotations about the midpoint of the fitting's in and out
            // connectors. First, OutCon's Z axis is aligned with the base connector's Z axis. Then
            // the fitting is spun about InCon's Z axis until InCon's X axis matches the base
            // connector's. Returns false if anything throws, for example when GetInAndOutConnect
            // leaves a connector null; needs an open transaction.
            InCon = null;
            OutCon = null;
            try
            {
                Curve curveBase = (mepCurve.Location as LocationCurve).Curve;
                Connector connectorBase = FindConnector_Nearest(mepCurve, curveBase.GetEndPoint(1));
                GetInAndOutConnect(fitting
                    , out InCon
                    , out OutCon);

                XYZ centerOfRotateLine = (OutCon.Origin + InCon.Origin) / 2;
                XYZ dir = OutCon.CoordinateSystem.BasisY; //y方向
                Line axis0 = null;
                double dAngle0 = 0;
                // The first turn has three cases. Equal axes (within 0.01) need no turn. Opposite
                // axes, whose sum is shorter than 0.01, need π about OutCon's Y axis, since their
                // cross product would vanish. Otherwise the turn axis is the normalized cross
                // product and the angle is measured about it; for example, OutCon Z (1,0,0) and
                // base Z (0,1,0) give axis (0,0,1) and angle π/2.
                if (OutCon.CoordinateSystem.BasisZ.DistanceTo(connectorBase.CoordinateSystem.BasisZ) < 0.01)
                {
                    dAngle0 = 0;
                }
                else
                {
                    if ((OutCon.CoordinateSystem.BasisZ + connectorBase.CoordinateSystem.BasisZ).GetLength() < 0.01)
                    {
                        dAngle0 = Math.PI;
                    }
                    else
                    {
                        dir = (OutCon.CoordinateSystem.BasisZ).CrossProduct(connectorBase.CoordinateSystem.BasisZ)
                            .Normalize();//方向
                        dAngle0 = OutCon.CoordinateSystem.BasisZ.AngleOnPlaneTo(connectorBase.CoordinateSystem.BasisZ, dir);
                    }
                }

                // The axis is a bound line of length 2 through the midpoint; Rotate uses only its
                // position and direction.
                axis0 = Line.CreateBound(centerOfRotateLine - dir, centerOfRotateLine + dir);
                if (Math.Abs(dAngle0) > 0.01)
                {
                    _ = fitting.Location.Rotate(axis0, dAngle0);
                }

                // The midpoint and InCon's axes are read again after the first rotation, so the
                // second turn starts from the fitting's new pose.
                centerOfRotateLine = (OutCon.Origin + InCon.Origin) / 2;
                dir = InCon.CoordinateSystem.BasisZ;
                axis0 = Line.CreateBound(centerOfRotateLine - dir, centerOfRotateLine + dir);
                dAngle0 = InCon.CoordinateSystem.BasisX.AngleOnPlaneTo(connectorBase.CoordinateSystem.BasisX,
                    dir);
                if (Math.Abs(dAngle0) > 0.01)
                {
                    _ = fitting.Location.Rotate(axis0, dAngle0);
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }
        /// <summary>
        /// 设置连接接头的大小
        /// </summary>
        /// <param name="sourConnect"></param>
        /// <param name="DestConnect"></param>
        public static void SetConnectSize(Connector sourConnect, Connector DestConnect)
        {
            // Copies width and height from sourConnect onto DestConnect where they differ by at
            // least a tiny tolerance. An exception ends the method silently, so height is not set
            // when setting the width fails.
            try
            {
                double dTol = MathTool.mmToRevit(0.001);
                if (Math.Abs(DestConnect.Width - sourConnect.Width) >= dTol)
                {
                    DestConnect.Width = sourConnect.Width;
                }
                if (Math.Abs(DestConnect.Height - sourConnect.Height) >= dTol)
                {
                    DestConnect.Height = sourConnect.Height;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 设置管道的位置
        /// </summary>
        /// <param name="mepCurve"></param>
        /// <param name="Spt"></param>
        /// <param name="Ept"></param>
        /// <returns></returns>
        public static bool SetMEPCurveLoction(MEPCurve mepCurve
            , XYZ Spt
            , XYZ Ept)
        {

            // Replaces the curve's location with the line from Spt to Ept and returns true.
            // Returns false when the line cannot be built, for example when the points are too
            // close together, or when the element has no location curve.
            Line newLocLine = null;
            try
            {
                newLocLine = Line.CreateBound(Spt, Ept);
                LocationCurve loc = (mepCurve.Location as LocationCurve);
                loc.Curve = newLocLine;
            }
            catch (Exception)
            {

                return false;
            }
            return true;
        }
        /// <summary>
        /// 转换到2d投影平面上
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public static Line To2dLine(Line line)
        {
            // Moves both endpoints to Z=0. Returns null for a null line, and also for a vertical
            // line, whose flattened endpoints coincide and cannot form a line.
            if (line == null)
            {
                return null;
            }
            try
            {

                XYZ stPt = line.GetEndPoint(0);
                XYZ edPt = line.GetEndPoint(1);
                Line lineNew = Line.CreateBound(new XYZ(stPt.X, stPt.Y, 0), new XYZ(edPt.X, edPt.Y, 0));
                return lineNew;
            }
            catch (Exception)
            {

                return null;
            }

        }
        /// <summary>
        /// 合并线段
        /// </summary>
        /// <param name="line1"></param>
        /// <param name="line2"></param>
        /// <returns></returns>
        public static Line UniteLine(Line line1, Line line2)
        {
            // Merges two collinear segments into one segment spanning both; non-collinear input
            // returns null. Gaps are not checked, so two separate segments on one axis merge
            // across the gap between them.
            if (!IsPipeColline(line1, line2))
            {
                return null;
            }
            XYZ pt10 = line1.GetEndPoint(0);
            XYZ pt11 = line1.GetEndPoint(1);
            XYZ pt20 = line2.GetEndPoint(0);
            XYZ pt21 = line2.GetEndPoint(1);
            List<XYZ> listpt = new List<XYZ>() { pt10, pt11, pt20, pt21 };
            // Despite its name, this is a point far behind line1's start along its direction, not
            // a direction; sorting the four endpoints by distance from it orders them along the
            // line. Example on X: line1 0–5 and line2 8–10 give the point x=-1000000, the order 0,
            // 5, 8, 10, and the result 0–10.
            XYZ direction = pt10 - (line1.Direction) * 1000000.0;
            listpt.Sort((p1, p2) => (p1.DistanceTo(direction)).CompareTo(p2.DistanceTo(direction)));

            return Line.CreateBound(listpt[0], listpt[3]);
        }
        #endregion 管线相关

    }
}
