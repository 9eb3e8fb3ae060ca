/*
 * Places reserved-opening family instances wherever selected pipes, ducts and cable trays pass
 * through beams, floors, structural foundations and walls, as chosen in ReservedHoleSettingData.
 * Process first loads the needed template families in one transaction. It then gathers candidate
 * hosts whose bounding boxes meet the combined box of the selection, and runs pipes, ducts and
 * cable trays each in a separate transaction. For each run, a Process* method tests every
 * candidate against the run's location curve with a solid intersection, finds crossing points
 * suited to the host kind, and passes them to an Arrage* method. That method sizes the hole in
 * millimetres, converts it to internal units, creates and sets up the instance, and removes older
 * holes at the same spot. GenerateCount, shared by every placement method, tallies the instances
 * created during one Process call.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using DevExpress.Xpf.Core;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.CivilModel.ModelFixing;
using Sollanix.ModBIM.CivilModel.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using static Sollanix.QUAMEVIK.ToolKit.Revit.MathTool;

namespace Sollanix.ModBIM.CivilModel.AutoCreation
{

    /// <summary>
    /// Holds the state for one run: the UI application and its active document, the user's
    /// selection and settings, and a hole counter. Nothing in the model is read or changed until
    /// Process is called.
    /// </summary>
    public class ReservedHoleCreator
    {
        /// <summary>
        /// Kept beyond the constructor because Process refreshes the active view through it once
        /// all three passes have finished.
        /// </summary>
        private UIApplication uiapplication;
        /// <summary>
        /// Taken from the active UI document at construction. Every transaction, collector,
        /// instance creation and deletion in this class works on this one document.
        /// </summary>
        private Document document;
        /// <summary>
        /// The user's selection. Process sorts it into pipes, ducts and cable trays and drops every
        /// other kind. GetBeReservedHoleElements still reads the bounding box of every element in
        /// it, whatever its kind.
        /// </summary>
        private List<Element> curveElements;
        /// <summary>
        /// Supplies every switch and size used here: which host categories to check, round or
        /// square pipe holes, casing on or off, extension lengths, casing distances and the
        /// automatic pipe-size lookup.
        /// </summary>
        private ReservedHoleSettingData reservedHoleSettingData;
        /// <summary>
        /// Incremented once for each hole instance created by any Arrage* method, and returned by
        /// Process. Instances later removed by DeleteOverlapHoleElement are not subtracted from it.
        /// </summary>
        private int GenerateCount;
        /// <summary>
        /// Used in the same millimetre arithmetic as the hole sizes. Every placement subtracts
        /// twice the sum of this value and the casing distance from the outer hole size, one amount
        /// for each side, before converting to internal units.
        /// </summary>
        private static readonly double DefaultCasingThinkness = 20;

        /// <summary>
        /// Every size formula in this class reads this property rather than the field, so changing
        /// the default changes all hole sizes at once.
        /// </summary>
        public static double CasingThinkness
        {
            get { return DefaultCasingThinkness; }
        }

        /// <summary>
        /// Only stores its inputs. uiapp must have an active UI document, because the target
        /// document is taken from it here, and selEles is kept by reference as the run list.
        /// </summary>
        public ReservedHoleCreator(UIApplication uiapp, ReservedHoleSettingData userDefineUI, List<Element> selEles)
        {
            this.uiapplication = uiapp;
            this.document = uiapplication.ActiveUIDocument.Document;
            this.reservedHoleSettingData = userDefineUI;
            this.curveElements = selEles;
        }

        /// <summary>
        /// Returns the number of hole instances created. The order matters: templates are loaded
        /// before any placement looks up a symbol, and candidate hosts are collected once, before
        /// the first hole is placed, then shared by all three passes.
        /// </summary>
        public int Process()
        {
            // Reset so that the returned count covers only this call.
            GenerateCount = 0;

            //..加载族模板
            LoadFamilyTemplateBySetting();

            //..所有要开洞的的元素
            List<Element> roughReservedHoleElements = GetBeReservedHoleElements();

            // Each run kind is collected into its own list so that it can be handled in a separate
            // transaction below. Selected elements of any other type get no holes.
            List<Element> pipeList = new List<Element>();
            List<Element> ductList = new List<Element>();
            List<Element> cableTrayList = new List<Element>();
            //..预开洞的点
            foreach (var item in curveElements)
            {
                if (item is Pipe)
                {
                    Pipe pipe = item as Pipe;
                    pipeList.Add(pipe);
                }
                else if (item is Duct)
                {
                    Duct duct = item as Duct;
                    ductList.Add(duct);
                }
                else if (item is CableTray)
                {
                    CableTray cableTray = item as CableTray;
                    cableTrayList.Add(cableTray);
                }
            }

            //载入操作
            ThreadingProgressHelper.ShowProgressWindow();
            // The bar's total is the full selection count, while one step is reported per pipe,
            // duct or tray as it is processed.
            var processer = ThreadingProgressHelper.CreateProgressBar("预留开洞", this.curveElements.Count);
            //Pipe-处理
            var transPipe = new Transaction(this.document, "Transaction:用户预留开洞-Pipe");
            // Each run kind has its own transaction. Holes placed in the pipe pass stay committed
            // even if the duct or tray pass fails later.
            try
            {
                transPipe.Start();
                foreach (var el in pipeList)
                {
                    // Reported before the element is processed, so the step counts even when that
                    // element throws and is skipped.
                    processer.Report(1);
                    ThreadingProgressHelper.ProcessMessages();
                    Pipe pipe = el as Pipe;
                    try
                    {
                        // Called with the shared host list, so every pipe is tested against the
                        // same candidates. Any hole it creates lands in transPipe.
                        ProcessPipe(pipe, roughReservedHoleElements);
                    }
                    catch (Exception)
                    {
                        // One that fails is skipped, and the rest still get their holes.
                    }
                }
                transPipe.Commit();
            }
            catch (Exception e)
            {
                // Holes already placed still commit.
                if (transPipe.HasStarted())
                {
                    transPipe.Commit();
                }
            }

            //Duct-处理
            var transDuct = new Transaction(this.document, "Transaction:用户预留开洞-Duct");
            try
            {
                // Follows the same pattern as the pipe pass. Pipe holes are already committed
                // here, so DeleteOverlapHoleElement can remove one of them when a duct hole is
                // placed at the same spot and its family name matches that method's filter.
                transDuct.Start();
                foreach (var el in ductList)
                {
                    processer.Report(1);
                    ThreadingProgressHelper.ProcessMessages();

                    Duct duct = el as Duct;
                    try
                    {
                        // ProcessDuct routes every host to the duct-or-tray placement methods,
                        // which read the duct settings because the element is a Duct.
                        ProcessDuct(duct, roughReservedHoleElements);
                    }
                    catch (Exception)
                    {
                        // One that fails is skipped, and the rest still get their holes.
                    }
                }
                transDuct.Commit();
            }
            catch (Exception e)
            {
                if (transDuct.HasStarted())
                {
                    transDuct.Commit();
                }
            }

            //CableTray-处理
            var transCableTray = new Transaction(this.document, "Transaction:用户预留开洞-CableTray");
            try
            {
                // Last pass. Cable trays reach the same placement methods as ducts, but take the
                // tray settings because they are not Ducts.
                transCableTray.Start();
                foreach (var el in cableTrayList)
                {
                    processer.Report(1);
                    ThreadingProgressHelper.ProcessMessages();

                    CableTray cableTray = el as CableTray;
                    try
                    {
                        ProcessCableTray(cableTray, roughReservedHoleElements);
                    }
                    catch (Exception)
                    {
                        // One that fails is skipped, and the rest still get their holes.
                    }
                }
                transCableTray.Commit();
            }
            catch (Exception e)
            {
                if (transCableTray.HasStarted())
                {
                    transCableTray.Commit();
                }
            }

            // Closed only after all three passes have committed. The view refresh and the message
            // below follow however many holes were made.
            ThreadingProgressHelper.CloseProgressWindow();
            //=====
            uiapplication.ActiveUIDocument.RefreshActiveView();
            // Shown even when GenerateCount is 0.
            DXMessageBox.Show("成功生成开洞", "提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);

            return GenerateCount;
        }

        /// <summary>
        ///..开洞(Beam-处理管线风管桥架)
        /// </summary>
        /// <param name="beam">体生成洞的元素</param>
        /// <param name="element">管线风管桥架元素</param>
        /// <param name="arrangePoints">洞中心位置在管线风管桥架上的点集合 每组值前Item1为洞起点 Item2为洞结束</param>
        private void ArrageBeamDuctOrBridgeHole(FamilyInstance beam, Element element, List<Tuple<XYZ, XYZ>> arrangePoints)
        {
            // Each tuple is one segment of the run that lies inside the beam, and one hole
            // instance is drawn along each segment, lengthened when the run crosses the beam at a
            // slant. Any exception ends the method for this beam without a message, and holes
            // already created for earlier segments stay in place.
            try
            {
                //1.族开始
                String modelFileName = "壳体-方圆";
                string CasingTemplateName = string.Empty;
                int extentedLength;
                bool AddCasing;
                double casingThinkness;
                // Only Duct is tested, so any other element, including the CableTray passed by
                // ProcessCableTray, takes the tray settings.
                if (element is Duct)
                {
                    CasingTemplateName = "墙上开洞-风管";
                    AddCasing = reservedHoleSettingData.IsAddDuctCasing;
                    extentedLength = reservedHoleSettingData.DuctExtentedLength;
                    casingThinkness = reservedHoleSettingData.DuctHoleDistance;
                }
                else
                {
                    CasingTemplateName = "墙上开洞-桥架";
                    AddCasing = reservedHoleSettingData.IsAddBridgeCasing;
                    extentedLength = reservedHoleSettingData.BridgeExtentedLength;
                    casingThinkness = reservedHoleSettingData.BridgeHoleDistance;
                }

                // A null symbol means the template could not be found, and this beam gets no holes
                // from this run.
                FamilySymbol familySymbol=Utils.FamilyTool.GetFamilySymbol(document, modelFileName, "方圆形开洞", CasingTemplateName);
                if (familySymbol != null)
                {
                    double casingValue = 0;
                    // With casing off, only CasingThinkness is subtracted in the size formulas
                    // below. With casing on, the casing distance from the settings is added to it.
                    if (AddCasing)
                    {
                        casingValue = casingThinkness;
                    }
                    //2.管线/风管尺寸&Rotate
                    double width;
                    double height;
                    double holediameter=0d;
                    double holeWidth;

                    // The presence of this parameter chooses the branch. When the element has it,
                    // that single size gives a square cut; otherwise its "高度" and "宽度" values give
                    // a rectangle.
                    Parameter rectangleSize = element.GetParameter("绘制尺寸");
                    double tag_RectRotate;
                    double level_exist = RevitParameterOperator.Get_ParameterAsDouble(element, BuiltInParameter.RBS_OFFSET_PARAM);

                    Level elelvel = element.GetLevel();
                    Level beamlVel = beam.GetLevel();

                    // The run's offset is measured from its own level. Adding that level's
                    // elevation and subtracting the beam level's elevation rebases it onto the
                    // beam's level, where the hole is created. Example in internal units: run
                    // level at 10, offset 2, beam level at 8 gives 10 + 2 - 8 = 4. If either level
                    // is missing, the raw offset is kept.
                    if (elelvel != null && beamlVel != null)
                    {
                        level_exist = elelvel.Elevation + level_exist - beamlVel.Elevation;
                    }

                    Curve curve;
                    LocationCurve locCurve;
                    BoundingBoxXYZ bbxyz;

                    double EXTENSION;
                    if (rectangleSize != null)//矩形
                    {
                        // The size is rounded to a tenth of a millimetre before the extension is
                        // added. Example: a size of 400 mm plus an extension of 100 gives 500.
                        // With casing on and a casing distance of 50, the cut becomes 500 - 2 ×
                        // (50 + 20) = 360 mm, which is converted to internal units for both width
                        // and height.
                        double rectSize = Math.Round(MathTool.RevitTomm(element.GetParameterByNameAsDouble("绘制尺寸")), 1) + extentedLength;
                        holediameter = rectSize;
                        holeWidth = rectSize;

                        width = (MathTool.mmToRevit(rectSize - 2 * (casingValue + CasingThinkness)));
                        height = width;
                        tag_RectRotate = MathTool.mmToRevit(casingValue);
                    }
                    else
                    {

                        // In this branch holediameter keeps the height and holeWidth keeps the
                        // width, both in mm with the extension added but before casing is taken
                        // off. They drive the slant extension and the vertical fit check below.
                        double h = element.GetParameterByNameAsDouble("高度");
                        double w = element.GetParameterByNameAsDouble("宽度");

                        double revitTowm = Math.Round(MathTool.RevitTomm(h), 1);
                        double revitTowd = Math.Round(MathTool.RevitTomm(w), 1);
                        height = revitTowm + extentedLength;
                        width = revitTowd + extentedLength;

                        holediameter = height;
                        holeWidth = width;

                        height = (MathTool.mmToRevit(height - 2 * (casingValue + CasingThinkness)));
                        width = (MathTool.mmToRevit(width - 2 * (casingValue + CasingThinkness)));

                        tag_RectRotate = MathTool.mmToRevit(casingValue);
                    }
                    curve = null;
                    // The beam's location curve gives its axis. The bounding box is taken in the
                    // active view and used only for the vertical fit check.
                    locCurve = ElementCommonFunc.GetLocation(beam, ref curve) as LocationCurve;
                    bbxyz = beam.get_BoundingBox(document.ActiveView);

                    // Half the outer hole width in internal units. A hole is placed only if its
                    // centre, moved up and down by this amount, stays inside the beam's box.
                    EXTENSION = MathTool.mmToRevit(holeWidth) / 2;

                    // If the deductions leave a size of zero or less, or the beam has no location
                    // curve, this beam gets no holes.
                    if (width > 0 && height > 0 && locCurve != null && locCurve.Curve != null)
                    {
                        curve = locCurve.Curve;
                        XYZ beamAixs = curve.GetEndPoint(1) - curve.GetEndPoint(0);
                        foreach (var pt in arrangePoints)
                        {
                            Curve CuttingTargetCurve = Line.CreateBound(pt.Item1, pt.Item2);

                            XYZ cuttingAixs = pt.Item2 - pt.Item1;

                            // AngleTo returns 0 to π. Folding anything above π/2 makes the result
                            // independent of which way the beam and the run were drawn; for
                            // example, 120° becomes 60°.
                            double angleBetweenBeamAndCutingAxis = beamAixs.AngleTo(cuttingAixs);
                            //保证夹角小于90
                            if (angleBetweenBeamAndCutingAxis > 0.5 * Math.PI)
                            {
                                angleBetweenBeamAndCutingAxis = Math.PI - angleBetweenBeamAndCutingAxis;
                            }
                            //开洞中心点处于梁端点
                            if (angleBetweenBeamAndCutingAxis > 0 && angleBetweenBeamAndCutingAxis < 0.5 * Math.PI && curve is Line)
                            {
                                double extendAxisLength = MathTool.mmToRevit(holediameter / 2) / Math.Tan(angleBetweenBeamAndCutingAxis);
                                CuttingTargetCurve = CuttingTargetCurve.GetExtensionCurve(extendAxisLength, extendAxisLength);
                            }
                            //孔心
                            XYZ centerP = (pt.Item1 + pt.Item2) / 2;

                            // Segments whose hole would reach above the top or below the bottom of
                            // the beam's box are skipped without a hole.
                            if (centerP.Z + EXTENSION <= bbxyz.Max.Z && centerP.Z - EXTENSION >= bbxyz.Min.Z)
                            {
                                // Created along the cutting line on the beam's level, so the
                                // instance spans the extended segment. It is not hosted on the
                                // beam, so the void cut below is what opens the beam.
                                FamilyInstance holeinstance = document.Create.NewFamilyInstance(CuttingTargetCurve, familySymbol, beam.GetLevel(), StructuralType.NonStructural);
                                if (holeinstance != null)
                                {
                                    // The new instance is counted before older holes nearby are
                                    // removed. DeleteOverlapHoleElement searches a cube with a
                                    // half-side of half the hole height, and skips this instance
                                    // by its id.
                                    GenerateCount++;
                                    //如果有块孔时删除
                                    DeleteOverlapHoleElement(holeinstance, centerP, MathTool.mmToRevit(holediameter / 2));
                                    //..矩形
                                    RevitParameterOperator.SetElementParameterValue(holeinstance, "长度", height);
                                    RevitParameterOperator.SetElementParameterValue(holeinstance, "宽度", width);
                                    RevitParameterOperator.SetElementParameterValue(holeinstance, BuiltInParameter.INSTANCE_ELEVATION_PARAM, level_exist);
                                    RevitParameterOperator.SetElementParameterValue(holeinstance, "矩形高度旋校正", tag_RectRotate);
                                    RevitParameterOperator.SetElementParameterValue(holeinstance, "壳体开关", AddCasing ? 1 : 0);

                                    //..开洞
                                    if (InstanceVoidCutUtils.CanBeCutWithVoid(beam))
                                    {
                                        InstanceVoidCutUtils.AddInstanceVoidCut(document, beam, holeinstance);
                                    }
                                }
                            }
                        }
                    }

                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        ///..开洞(Beam-处理管线)
        /// </summary>
        /// <param name="beam">体生成洞的元素</param>
        /// <param name="pipeElement">管线元素</param>
        /// <param name="arrangePoints">洞中心位置在管线风管桥架上的点集合 每组值前Item1为洞起点 Item2为洞结束</param>
        private void ArrageBeamPipeHole(FamilyInstance beam, Pipe pipeElement, List<Tuple<XYZ, XYZ>> arrangePoints)
        {
            // Pipe version of the beam placement: one hole per inside segment, with the template
            // and parameters chosen by IsCircleShape. Unlike the duct and tray version, the slant
            // extension is applied whatever the beam curve type. Any exception ends the work for
            // this beam without a message.
            try
            {
                //1.族开始
                String modelFileName = "壳体-方圆";
                string tName = string.Empty;
                // These template names match the ones LoadFamilyTemplateBySetting loads for beams
                // under the same shape setting.
                if (reservedHoleSettingData.IsCircleShape)
                {
                    tName = "方圆形开洞_梁";
                }
                else
                {
                    tName = "方圆形开洞";
                }
                String CasingTemplateName = "墙上开洞-管线";
                FamilySymbol familySymbol=Utils.FamilyTool.GetFamilySymbol(document, modelFileName, tName, CasingTemplateName);
                if (familySymbol != null)
                {
                    double rectSize = pipeElement.GetParameterByNameAsDouble("管道直径");
                    // Rebased onto the beam's level below in the same way as in the duct and tray
                    // version, and written to the instance's elevation parameter.
                    double level_offSet = RevitParameterOperator.Get_ParameterAsDouble(pipeElement, BuiltInParameter.RBS_OFFSET_PARAM);

                    Level pipeElelvel = pipeElement.GetLevel();
                    Level beamlVel = beam.GetLevel();

                    if (pipeElelvel != null && beamlVel != null)
                    {
                        level_offSet = pipeElelvel.Elevation + level_offSet - beamlVel.Elevation;
                    }
                    double holeSize;
                    // The pipe diameter is converted from internal units to mm and rounded to one
                    // decimal before the size rules below use it.
                    double revitToInt = Math.Round(MathTool.RevitTomm(rectSize), 1);
                    // With automatic sizing, pipes under 300 mm take their outer diameter from the
                    // settings' lookup, and larger pipes add More300SizeExtentedLength; for
                    // example, a 350 mm pipe with an allowance of 100 gives 450. Without automatic
                    // sizing, PipeExtentedLength is added, so a 100 mm pipe with 50 gives 150.
                    if (reservedHoleSettingData.IsAutoCalcPipeSize)
                    {
                        //数据库取
                        if (revitToInt < 300)
                        {
                            holeSize = reservedHoleSettingData.FindHoleOuterDiameterByPipeDiameter(revitToInt);
                        }
                        else
                        {
                            holeSize = revitToInt + reservedHoleSettingData.More300SizeExtentedLength;
                        }
                    }
                    else
                    {
                        holeSize = revitToInt + reservedHoleSettingData.PipeExtentedLength;
                    }
                    double distanceHolePipe;
                    // The casing distance counts only when pipe casing is switched on. Otherwise
                    // only CasingThinkness is taken off below.
                    if (reservedHoleSettingData.IsAddPipeCasing)
                    {
                        distanceHolePipe = reservedHoleSettingData.PipeHoleDistance;
                    }
                    else
                    {
                        distanceHolePipe = 0;
                    }
                    //..实际开洞尺寸
                    double diameter = (MathTool.mmToRevit(holeSize - 2 * (distanceHolePipe + CasingThinkness)));
                    //..实际壳体厚度
                    double distanceHole = MathTool.mmToRevit(distanceHolePipe);
                    Curve curve = null;
                    LocationCurve locCurve = ElementCommonFunc.GetLocation(beam, ref curve) as LocationCurve;
                    BoundingBoxXYZ bbxyz = beam.get_BoundingBox(document.ActiveView);
                    // Half of the full outer size, casing included, used for the vertical fit
                    // check against the beam's box.
                    double EXTENSION = MathTool.mmToRevit(holeSize / 2);
                    if (diameter > 0 && locCurve != null && locCurve.Curve != null)
                    {
                        curve = locCurve.Curve;
                        XYZ beamAixs = curve.GetEndPoint(1) - curve.GetEndPoint(0);
                        foreach (var pt in arrangePoints)
                        {
                            Curve CuttingTargetCurve = Line.CreateBound(pt.Item1, pt.Item2);

                            XYZ cuttingAixs = pt.Item2 - pt.Item1;

                            double angleBetweenBeamAndCutingAxis = beamAixs.AngleTo(cuttingAixs);
                            //保证夹角小于90
                            if (angleBetweenBeamAndCutingAxis > 0.5 * Math.PI)
                            {
                                angleBetweenBeamAndCutingAxis = Math.PI - angleBetweenBeamAndCutingAxis;
                            }
                            //开洞中心点处于梁端点
                            if (angleBetweenBeamAndCutingAxis > 0 && angleBetweenBeamAndCutingAxis < 0.5 * Math.PI)
                            {
                                // Uses the same angle folding and end extension as the duct and
                                // tray version, with half of holeSize as the hole radius.
                                double extendAxisLength = MathTool.mmToRevit(holeSize / 2) / Math.Tan(angleBetweenBeamAndCutingAxis);
                                CuttingTargetCurve = CuttingTargetCurve.GetExtensionCurve(extendAxisLength, extendAxisLength);
                            }

                            //孔心
                            XYZ centerP = (pt.Item1 + pt.Item2) / 2;

                            if (centerP.Z + EXTENSION <= bbxyz.Max.Z && centerP.Z - EXTENSION >= bbxyz.Min.Z)
                            {
                                // The instance is created on the beam's level and is not hosted,
                                // as in the duct and tray version, so the void cut below is what
                                // opens the beam.
                                FamilyInstance holeinstance = document.Create.NewFamilyInstance(CuttingTargetCurve, familySymbol, beam.GetLevel(), StructuralType.NonStructural);
                                if (holeinstance != null)
                                {
                                    GenerateCount++;
                                    //如果有块孔时删除
                                    DeleteOverlapHoleElement(holeinstance, centerP, MathTool.mmToRevit(holeSize / 2));
                                    //..圆形or方形判断
                                    if (reservedHoleSettingData.IsCircleShape)
                                    {
                                        RevitParameterOperator.SetElementParameterValue(holeinstance, "直径", diameter);
                                    }
                                    else
                                    {
                                        RevitParameterOperator.SetElementParameterValue(holeinstance, "长度", diameter);
                                        RevitParameterOperator.SetElementParameterValue(holeinstance, "宽度", diameter);
                                    }
                                    //..标准偏移/矩形偏移
                                    RevitParameterOperator.SetElementParameterValue(holeinstance, BuiltInParameter.INSTANCE_ELEVATION_PARAM, level_offSet);
                                    RevitParameterOperator.SetElementParameterValue(holeinstance, "矩形高度旋校正", distanceHole);
                                    RevitParameterOperator.SetElementParameterValue(holeinstance, "壳体开关", reservedHoleSettingData.IsAddPipeCasing ? 1 : 0);

                                    //..开洞
                                    if (InstanceVoidCutUtils.CanBeCutWithVoid(beam))
                                    {
                                        // Added only when the beam allows void cuts, after all
                                        // parameters have been set on the new instance.
                                        InstanceVoidCutUtils.AddInstanceVoidCut(document, beam, holeinstance);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
            }

        }

        /// <summary>
        ///..开洞(Board-处理管线风管桥架)
        /// </summary>
        /// <param name="floor">要开洞的板</param>
        /// <param name="element">用户选择的元素</param>
        /// <param name="elementCurve">元素曲线</param>
        /// <param name="arrangePoints">洞中心位置信息集合</param>
        private void ArrageBoardDuctOrBridgeHole(Floor floor, Element element, Curve elementCurve, List<XYZ> arrangePoints)
        {
            // Handles only runs whose curve is vertical. The direction must be at right angles to
            // both X and Y within 0.000001 rad, so a sloped or horizontal run through a floor gets
            // no hole here. arrangePoints are the mid-thickness crossing points, and each gets a
            // floor-hosted instance.
            try
            {
                //.处理只竖直向下的开洞
                XYZ startPoint = elementCurve.GetEndPoint(0);
                XYZ EndPoint = elementCurve.GetEndPoint(1);

                // This is the vector from end to start. Its sign does not matter for the
                // right-angle test.
                XYZ midPoint = startPoint - EndPoint;

                XYZ pointX = new XYZ(1, 0, 0);
                XYZ pointY = new XYZ(0, 1, 0);
                if (Math.Abs(midPoint.AngleTo(pointX) - Math.PI / 2) <= 0.000001 && Math.Abs(midPoint.AngleTo(pointY) - Math.PI / 2) <= 0.000001)
                {
                    //1.族开始
                    String modelFileName = "壳体-方圆";
                    string tName = "方圆形开洞_板2";
                    string CasingTemplateName = string.Empty;
                    int extentedLength;
                    bool AddCasing;
                    double casingThinkness;
                    // As in the beam version, only Duct is tested, and every other element takes
                    // the tray settings. Both kinds use the same "方圆形开洞_板2" template.
                    if (element is Duct)
                    {
                        CasingTemplateName = "墙上开洞-风管";
                        AddCasing = reservedHoleSettingData.IsAddDuctCasing;
                        extentedLength = reservedHoleSettingData.DuctExtentedLength;
                        casingThinkness = reservedHoleSettingData.DuctHoleDistance;
                    }
                    else
                    {
                        CasingTemplateName = "墙上开洞-桥架";
                        AddCasing = reservedHoleSettingData.IsAddBridgeCasing;
                        extentedLength = reservedHoleSettingData.BridgeExtentedLength;
                        casingThinkness = reservedHoleSettingData.BridgeHoleDistance;
                    }
                    FamilySymbol familySymbol = Utils.FamilyTool.GetFamilySymbol(document, modelFileName, tName, CasingTemplateName);
                    if (familySymbol != null)
                    {
                        double casingValue = 0;
                        if (AddCasing)
                        {
                            casingValue = casingThinkness;
                        }
                        //2.管线/风管尺寸&Rotate
                        double width;
                        double height;
                        double holeDiameter = 0;
                        Parameter rectangleSize = element.GetParameter("绘制尺寸");
                        double tag_RectRotate;

                        // A single drawn size gives a square cut. Otherwise the height and width
                        // parameters give a rectangle, using the same rounding, extension and
                        // deduction rules as the beam version.
                        if (rectangleSize != null)//矩形
                        {
                            double rectSize = Math.Round(MathTool.RevitTomm(element.GetParameterByNameAsDouble("绘制尺寸")), 1) + extentedLength;

                            width = (MathTool.mmToRevit(rectSize - 2 * (casingValue + CasingThinkness)));
                            height = width;
                            tag_RectRotate = MathTool.mmToRevit(casingValue);
                        }
                        else
                        {
                            double h = element.GetParameterByNameAsDouble("高度");
                            double w = element.GetParameterByNameAsDouble("宽度");
                            double revitToH = Math.Round(MathTool.RevitTomm(h), 1);
                            double revitToW = Math.Round(MathTool.RevitTomm(w), 1);

                            // Each holds the full size in mm plus the extension, and each is
                            // reduced by twice the casing and CasingThinkness below.
                            double halfHeight = revitToH + extentedLength;
                            double halfWidth = revitToW + extentedLength;

                            holeDiameter = halfHeight;

                            height = (MathTool.mmToRevit(halfHeight - 2 * (casingValue + CasingThinkness)));
                            width = (MathTool.mmToRevit(halfWidth - 2 * (casingValue + CasingThinkness)));
                            tag_RectRotate = MathTool.mmToRevit(casingValue);
                        }
                        // A line through the run's two end points, used as the rotation axis.
                        // Because the run is vertical, every crossing point lies on this line, so
                        // the rotation turns each instance in place.
                        Line CuttingTargetCurve = Line.CreateBound(elementCurve.GetEndPoint(0), elementCurve.GetEndPoint(1));

                        // An angle from 0 to π/2 that lines the hole up with the run's
                        // cross-section. It is 0 when no matching edge is found.
                        double temp = CalcRectPipeRotate(element);

                        if (width > 0 && height > 0)
                        {
                            foreach (var pt in arrangePoints)
                            {

                                // Hosted on the floor at the crossing point, on the floor's level.
                                // No elevation parameter is set, unlike the beam case.
                                FamilyInstance holeinstance = document.Create.NewFamilyInstance(pt, familySymbol, floor, floor.GetLevel(), StructuralType.NonStructural);
                                if (holeinstance != null)
                                {
                                    GenerateCount++;
                                    //如果有块孔时删除
                                    DeleteOverlapHoleElement(holeinstance, pt, MathTool.mmToRevit(holeDiameter / 2));
                                    RevitParameterOperator.SetElementParameterValue(holeinstance, "长度", height);
                                    RevitParameterOperator.SetElementParameterValue(holeinstance, "宽度", width);
                                    RevitParameterOperator.SetElementParameterValue(holeinstance, "矩形高度旋校正", tag_RectRotate);
                                    RevitParameterOperator.SetElementParameterValue(holeinstance, "壳体开关", AddCasing ? 1 : 0);
                                    // The rotation is applied only after the size parameters are
                                    // set, turning the instance about the vertical run axis by the
                                    // angle from CalcRectPipeRotate.
                                    holeinstance.Location.Rotate(CuttingTargetCurve, temp);
                                }
                            }
                        }
                    }

                }
            }
            catch (Exception e)
            {
            }

        }

        /// <summary>
        ///..开洞(Board-处理管线)
        /// </summary>
        /// <param name="floor">要开洞的板</param>
        /// <param name="pipeElement">用户选择的元素</param>
        /// <param name="elementCurve">元素曲线</param>
        /// <param name="arrangePoints">洞中心位置信息集合</param>
        private void ArrageBoardPipeHole(Floor floor, Pipe pipeElement, Curve elementCurve, List<XYZ> arrangePoints)
        {
            // Uses the same vertical-only test and floor hosting as the duct and tray version,
            // with the pipe size rules of the beam and wall versions. No rotation is applied, so a
            // square pipe hole keeps its template's orientation.
            try
            {
                //.处理只竖直向下的开洞
                XYZ startPoint = elementCurve.GetEndPoint(0);
                XYZ EndPoint = elementCurve.GetEndPoint(1);

                XYZ midPoint = startPoint - EndPoint;
                XYZ pointX = new XYZ(1, 0, 0);
                XYZ pointY = new XYZ(0, 1, 0);
                if (Math.Abs(midPoint.AngleTo(pointX) - Math.PI / 2) <= 0.000001 && Math.Abs(midPoint.AngleTo(pointY) - Math.PI / 2) <= 0.000001)
                {
                    //族开始
                    String modelFileName = "壳体-方圆";
                    string tName=string.Empty;
                    // The round case uses "方圆形开洞_板", and the square case shares "方圆形开洞_板2" with
                    // ducts and trays. Both match what is loaded for floors.
                    if (reservedHoleSettingData.IsCircleShape)
                    {
                        tName = "方圆形开洞_板";
                    }
                    else
                    {
                        tName = "方圆形开洞_板2";
                    }
                    String CasingTemplateName = "墙上开洞-管线";
                    FamilySymbol familySymbol = Utils.FamilyTool.GetFamilySymbol(document, modelFileName, tName, CasingTemplateName);
                    if (familySymbol != null)
                    {
                        // Read in internal units, converted to mm and rounded to one decimal. The
                        // value is a diameter, although the variable is named rectSize.
                        double rectSize = Math.Round(MathTool.RevitTomm(pipeElement.GetParameterByNameAsDouble("管道直径")), 1);
                        double holeSize;
                        if (reservedHoleSettingData.IsAutoCalcPipeSize)
                        {
                            //数据库取
                            if (rectSize < 300)
                            {
                                holeSize = reservedHoleSettingData.FindHoleOuterDiameterByPipeDiameter(rectSize);
                            }
                            else
                            {
                                holeSize = rectSize + reservedHoleSettingData.More300SizeExtentedLength;
                            }
                        }
                        else
                        {
                            holeSize = rectSize + reservedHoleSettingData.PipeExtentedLength;
                        }
                        double distanceHolePipe;
                        if (reservedHoleSettingData.IsAddPipeCasing)
                        {
                            distanceHolePipe = reservedHoleSettingData.PipeHoleDistance;
                        }
                        else
                        {
                            distanceHolePipe = 0;
                        }
                        //..实际开洞尺寸
                        double diameter = (MathTool.mmToRevit(holeSize - 2 * (distanceHolePipe + CasingThinkness)));
                        //..实际壳体厚度
                        double distanceHole = MathTool.mmToRevit(distanceHolePipe);
                        // If the casing deductions leave nothing, no holes are made in this floor
                        // for this pipe.
                        if (diameter > 0)
                        {
                            foreach (var pt in arrangePoints)
                            {
                                // Floor-hosted at each crossing point. No elevation parameter is
                                // set, so the instance's height comes from the point and the host.
                                FamilyInstance holeinstance = document.Create.NewFamilyInstance(pt, familySymbol, floor, floor.GetLevel(), StructuralType.NonStructural);
                                if (holeinstance != null)
                                {
                                    GenerateCount++;
                                    //如果有块孔时删除
                                    DeleteOverlapHoleElement(holeinstance, pt, MathTool.mmToRevit(holeSize / 2));
                                    //..圆形or方形判断
                                    if (reservedHoleSettingData.IsCircleShape)
                                    {
                                        RevitParameterOperator.SetElementParameterValue(holeinstance, "直径", diameter);
                                    }
                                    else
                                    {
                                        RevitParameterOperator.SetElementParameterValue(holeinstance, "长度", diameter);
                                        RevitParameterOperator.SetElementParameterValue(holeinstance, "宽度", diameter);
                                    }
                                    //..标准偏移/矩形偏移
                                    RevitParameterOperator.SetElementParameterValue(holeinstance, "矩形高度旋校正", distanceHole);
                                    RevitParameterOperator.SetElementParameterValue(holeinstance, "壳体开关", reservedHoleSettingData.IsAddPipeCasing ? 1 : 0);
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
            }

        }

        /// <summary>
        /// Places a wall-hosted square or rectangular hole for a duct or tray at each crossing
        /// point, with the "方形开洞" template whatever the run's shape. Any exception ends the work
        /// for this wall without a message.
        /// </summary>
        private void ArrageWallDuctOrBridgeHole(Wall wall, Element element, List<XYZ> arrangePoints)
        {
            try
            {
                //1.族开始
                String modelFileName = "壳体-方圆";
                string tName = "方形开洞";
                string CasingTemplateName = string.Empty;
                int extentedLength;
                bool AddCasing;
                double casingThinkness;
                if (element is Duct)
                {
                    CasingTemplateName = "墙上开洞-风管";
                    AddCasing = reservedHoleSettingData.IsAddDuctCasing;
                    extentedLength = reservedHoleSettingData.DuctExtentedLength;
                    casingThinkness = reservedHoleSettingData.DuctHoleDistance;
                }
                else
                {
                    CasingTemplateName = "墙上开洞-桥架";
                    AddCasing = reservedHoleSettingData.IsAddBridgeCasing;
                    extentedLength = reservedHoleSettingData.BridgeExtentedLength;
                    casingThinkness = reservedHoleSettingData.BridgeHoleDistance;
                }
                FamilySymbol familySymbol = Utils.FamilyTool.GetFamilySymbol(document, modelFileName, tName, CasingTemplateName);
                if (familySymbol != null)
                {
                    double casingValue = 0;
                    if (AddCasing)
                    {
                        casingValue =casingThinkness;
                    }
                    //2.管线/风管尺寸&Rotate
                    double width;
                    double height;
                    double tag_RectRotate;
                    double holeDiameter = 0;
                    double holeWidth;
                    Parameter rectangleSize = element.GetParameter("绘制尺寸");

                    // A single drawn size gives a square cut. Otherwise the height and width
                    // parameters give a rectangle, using the same rounding, extension and
                    // deduction rules as the beam and floor versions.
                    if (rectangleSize != null)//矩形
                    {
                        double rectSize = Math.Round(MathTool.RevitTomm(element.GetParameterByNameAsDouble("绘制尺寸")), 1) + extentedLength;
                        holeWidth = rectSize;

                        width = (MathTool.mmToRevit(rectSize - 2 * (casingValue + CasingThinkness)));
                        height = width;
                        tag_RectRotate = MathTool.mmToRevit(casingValue);
                    }
                    else
                    {
                        double h = element.GetParameterByNameAsDouble("高度");
                        double w = element.GetParameterByNameAsDouble("宽度");
                        double revitToH = Math.Round(MathTool.RevitTomm(h), 1);
                        double revitToW = Math.Round(MathTool.RevitTomm(w), 1);

                        // holeDiameter holds the height and holeWidth the width, both in mm with
                        // the extension and before casing is taken off.
                        holeDiameter = revitToH + extentedLength;
                        holeWidth = revitToW + extentedLength;

                        height = (MathTool.mmToRevit(holeDiameter - 2 * (casingValue + CasingThinkness)));
                        width = (MathTool.mmToRevit(holeWidth - 2 * (casingValue + CasingThinkness)));
                        tag_RectRotate = MathTool.mmToRevit(casingValue);
                    }
                    // A cut of zero or less in either direction means this wall gets no holes for
                    // the run.
                    if (width > 0 && height > 0)
                    {
                        foreach (var pt in arrangePoints)
                        {
                            // The insertion point is moved down by half of holeWidth at the same X
                            // and Y. For a 500 mm hole, the point sits 250 mm below the crossing
                            // point.
                            double revitToMM = MathTool.mmToRevit(holeWidth) / 2;
                            double w = pt.Z - revitToMM;
                            XYZ ptNew = new XYZ(pt.X, pt.Y, w);
                            // Hosted on the wall at the lowered point, on the wall's level.
                            FamilyInstance holeinstance = document.Create.NewFamilyInstance(ptNew, familySymbol, wall, wall.GetLevel(), StructuralType.NonStructural);
                            if (holeinstance != null)
                            {
                                GenerateCount++;
                                //如果有块孔时删除
                                DeleteOverlapHoleElement(holeinstance, ptNew, MathTool.mmToRevit(holeDiameter / 2));

                                RevitParameterOperator.SetElementParameterValue(holeinstance, "长度", height);
                                RevitParameterOperator.SetElementParameterValue(holeinstance, "宽度", width);
                                RevitParameterOperator.SetElementParameterValue(holeinstance, "矩形高度旋校正", tag_RectRotate);
                                RevitParameterOperator.SetElementParameterValue(holeinstance, "壳体开关", AddCasing ? 1 : 0);
                            }

                        }

                    }
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Pipe version of the wall placement. The round or square template follows IsCircleShape,
        /// and the size rules match those of the beam and floor pipe holes. Any exception ends the
        /// work for this wall without a message.
        /// </summary>
        private void ArrageWallPipeHole(Wall wall, Pipe pipeElement, List<XYZ> arrangePoints)
        {
            try
            {
                //族开始
                String modelFileName = "壳体-方圆";
                string tName=string.Empty;
                if (reservedHoleSettingData.IsCircleShape)
                {
                    tName="圆形开洞";
                }
                else
                {
                    tName="方形开洞";
                }
                String CasingTemplateName = "墙上开洞-管线";
                FamilySymbol familySymbol=Utils.FamilyTool.GetFamilySymbol(document, modelFileName, tName, CasingTemplateName);
                if (familySymbol != null)
                {
                    double rectSize = Math.Round(MathTool.RevitTomm(pipeElement.GetParameterByNameAsDouble("管道直径")), 1);
                    double holeSize;
                    if (reservedHoleSettingData.IsAutoCalcPipeSize)
                    {
                        //数据库取
                        if (rectSize < 300)
                        {
                            holeSize = reservedHoleSettingData.FindHoleOuterDiameterByPipeDiameter(rectSize);
                        }
                        else
                        {
                            holeSize = rectSize + reservedHoleSettingData.More300SizeExtentedLength;
                        }
                    }
                    else
                    {
                        holeSize = rectSize + reservedHoleSettingData.PipeExtentedLength;
                    }
                    double distanceHolePipe;
                    if (reservedHoleSettingData.IsAddPipeCasing)
                    {
                        distanceHolePipe = reservedHoleSettingData.PipeHoleDistance;
                    }
                    else
                    {
                        distanceHolePipe = 0;
                    }
                    //..实际开洞尺寸
                    double diameter = (MathTool.mmToRevit(holeSize - 2 * (distanceHolePipe + CasingThinkness)));
                    //..实际壳体厚度
                    double distanceHole = MathTool.mmToRevit(distanceHolePipe);
                    if (diameter > 0)
                    {
                        foreach (var pt in arrangePoints)
                        {
                            // Lowered by half the full hole size. For a 150 mm hole, the point
                            // sits 75 mm below the crossing point.
                            double w = pt.Z - MathTool.mmToRevit(holeSize) / 2;
                            XYZ ptNew = new XYZ(pt.X, pt.Y, w);
                            FamilyInstance holeinstance = document.Create.NewFamilyInstance(ptNew, familySymbol, wall, wall.GetLevel(), StructuralType.NonStructural);
                            if (holeinstance != null)
                            {
                                GenerateCount++;
                                //如果有块孔时删除
                                DeleteOverlapHoleElement(holeinstance, ptNew, MathTool.mmToRevit(holeSize / 2));

                                //..圆形or方形判断
                                if (reservedHoleSettingData.IsCircleShape)
                                {
                                    RevitParameterOperator.SetElementParameterValue(holeinstance, "直径", diameter);
                                }
                                else
                                {
                                    RevitParameterOperator.SetElementParameterValue(holeinstance, "长度", diameter);
                                    RevitParameterOperator.SetElementParameterValue(holeinstance, "宽度", diameter);
                                }
                                //..标准偏移/矩形偏移
                                RevitParameterOperator.SetElementParameterValue(holeinstance, "矩形高度旋校正", distanceHole);
                                RevitParameterOperator.SetElementParameterValue(holeinstance, "壳体开关", reservedHoleSettingData.IsAddPipeCasing ? 1 : 0);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// 判断某个元素与给定曲线是否存在包络
        /// </summary>
        /// <param name="element"></param>
        /// <param name="curve"></param>
        /// <returns></returns>
        private bool ElementSoildIntersectWithCurve(Element element, Curve curve)
        {
            // The precise check run by every Process* method on each candidate host. It returns
            // true only when at least one piece of the curve lies inside the element's solid.
            bool weatherIntersect = false;

            Solid solid = ElementGeometryTool.GetElementSolid(element);
            SolidCurveIntersectionOptions soidoptions = new SolidCurveIntersectionOptions();
            soidoptions.ResultType = SolidCurveIntersectionMode.CurveSegmentsInside;

            // Elements with no solid are never hosts, so they are skipped without an intersection
            // call.
            if (solid == null)
            {
                return false;
            }
            SolidCurveIntersection interSectionResult = solid.IntersectWithCurve(curve, soidoptions);
            if (interSectionResult != null
                && interSectionResult.SegmentCount > 0)
            {
                weatherIntersect = true;
            }
            return weatherIntersect;
        }

        /// <summary>
        /// 计算方管道的旋转参数
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private double CalcRectPipeRotate(Element element)
        {
            // Finds an edge of the element's top or bottom face whose length matches the "高度"
            // value within 0.00001 internal units, and returns that edge's angle to the X axis.
            // The first matching edge found is used. If there is no face or no match, the result
            // is 0.
            double result = 0;

            double crossSectionSize = element.GetParameterByNameAsDouble("高度");
            Face topOrBottomFace = ElementSoildProcess.GetTopOrBottomFace(ElementGeometryTool.GetElementSolid(element), false);
            if (topOrBottomFace != null)
            {
                foreach (EdgeArray eArray in topOrBottomFace.EdgeLoops)
                {
                    foreach (Edge edge in eArray)
                    {
                        Curve edgeCurve = edge.AsCurve();
                        double deFerenceSize = Math.Abs(edgeCurve.Length - crossSectionSize);
                        if (deFerenceSize.CompareTo(0.00001) <= 0)
                        {
                            XYZ directionVector = edgeCurve.GetEndPoint(0) - edgeCurve.GetEndPoint(1);
                            XYZ reverseDirectionVector = edgeCurve.GetEndPoint(1) - edgeCurve.GetEndPoint(0);

                            XYZ comAxis = new XYZ(1, 0, 0);
                            double angleDirection = directionVector.AngleTo(comAxis);
                            double angleReverse = reverseDirectionVector.AngleTo(comAxis);
                            //保证点在0-90之间
                            result = Math.Min(angleDirection, angleReverse);
                            return result;
                        }
                    }
                }

            }
            return result;
        }

        /// <summary>
        /// 获取梁与管线、风管、桥架交点
        /// </summary>
        /// <param name="beam"></param>
        /// <param name="curve"></param>
        /// <returns></returns>
        private List<Tuple<XYZ, XYZ>> GetBeamReservedHoleTuplePoint(FamilyInstance beam, Curve curve)
        {
            // Returns each segment of the curve that lies inside the beam solid as a start and end
            // point pair, in the order the intersection reports them. These pairs become the
            // cutting lines in the beam placement methods. A null solid or any failure gives an
            // empty list, so the beam gets no holes.
            List<Tuple<XYZ, XYZ>> resultPoints = new List<Tuple<XYZ, XYZ>>();
            try
            {
                //开洞点集
                Solid beamSolid = ElementGeometryTool.GetElementSolid(beam);
                SolidCurveIntersectionOptions soidoptions = new SolidCurveIntersectionOptions();
                soidoptions.ResultType = SolidCurveIntersectionMode.CurveSegmentsInside;//是否找线内部的求交点
                SolidCurveIntersection interSectionResult = beamSolid.IntersectWithCurve(curve, soidoptions);

                if (interSectionResult != null)
                {
                    //注：开洞中心位置以求交结果点为起点 以梁中心线方向为伸展 为族中心确切位置
                    for (int i = 0; i <= interSectionResult.SegmentCount - 1; i++)
                    {
                        Curve curveSegment = interSectionResult.GetCurveSegment(i);
                        XYZ startPoint = curveSegment.GetEndPoint(0);
                        XYZ endPoint = curveSegment.GetEndPoint(1);

                        Tuple<XYZ, XYZ> tempPointTuple = new Tuple<XYZ, XYZ>(startPoint, endPoint);
                        resultPoints.Add(tempPointTuple);
                    }

                }
            }
            catch (Exception e)
            {

            }
            return resultPoints;
        }

        /// <summary>
        /// 获取当前用户勾选的包络元素如梁板墙自身相交元素
        /// </summary>
        /// <returns></returns>
        private List<Element> GetBeReservedHoleElements()
        {
            // Finds candidate hosts cheaply: one box enclosing every selected element, then every
            // non-type element of the checked categories whose box meets it. Hosts far from a
            // particular run can still pass; the solid test in ElementSoildIntersectWithCurve
            // sorts them out later.
            List<Element> result = new List<Element>();
            //..获取获取整体范围
            double minX = double.MaxValue;
            double minY = double.MaxValue;
            double minZ = double.MaxValue;
            double maxX = double.MinValue;
            double maxY = double.MinValue;
            double maxZ = double.MinValue;
            foreach (Element el in curveElements)
            {
                // Passing null gives the element's model box, independent of any view.
                BoundingBoxXYZ boundngBox = el.get_BoundingBox(null);
                minX = Math.Min(minX, boundngBox.Min.X);
                minY = Math.Min(minY, boundngBox.Min.Y);
                minZ = Math.Min(minZ, boundngBox.Min.Z);
                maxX = Math.Max(maxX, boundngBox.Max.X);
                maxY = Math.Max(maxY, boundngBox.Max.Y);
                maxZ = Math.Max(maxZ, boundngBox.Max.Z);
            }

            XYZ minPoint = new XYZ(minX, minY, minZ);
            XYZ maxPoint = new XYZ(maxX, maxY, maxZ);
            Outline newOutline = new Outline(minPoint, maxPoint);
            BoundingBoxIntersectsFilter boundingBoxFilter = new BoundingBoxIntersectsFilter(newOutline);

            FilteredElementCollector collector = new FilteredElementCollector(document);
            List<ElementFilter> categoryFilters = new List<ElementFilter>();
            // A checked beam option means structural framing. A checked board option means both
            // floors and structural foundations. A checked wall option means walls.
            if (reservedHoleSettingData.IsCheckBeam)
            {
                categoryFilters.Add(new ElementCategoryFilter(BuiltInCategory.OST_StructuralFraming));
            }
            if (reservedHoleSettingData.IsCheckBoard)
            {
                categoryFilters.Add(new ElementCategoryFilter(BuiltInCategory.OST_Floors));
                categoryFilters.Add(new ElementCategoryFilter(BuiltInCategory.OST_StructuralFoundation));
            }
            if (reservedHoleSettingData.IsCheckWall)
            {
                categoryFilters.Add(new ElementCategoryFilter(BuiltInCategory.OST_Walls));
            }

            // With no host category checked the result stays empty, and Process places no holes.
            if (categoryFilters.Count > 0)
            {
                // An element must be in one of the checked categories and also meet the combined
                // box.
                LogicalAndFilter CombinedFilter = new LogicalAndFilter(new LogicalOrFilter(categoryFilters), boundingBoxFilter);
                result = collector.WherePasses(CombinedFilter).WhereElementIsNotElementType().ToList();
            }
            return result;
        }

        /// <summary>
        /// 获取板与管线、风管、桥架交点
        /// </summary>
        /// <param name="floor"></param>
        /// <param name="curve"></param>
        /// <returns></returns>
        private List<XYZ> GetBoardReservedHoleLocationPoint(Element floor, Curve curve)
        {
            // Returns the midpoint of each curve segment inside the floor solid. A vertical run
            // inside a slab from Z = 10 to Z = 10.5 gives a point at Z = 10.25, halfway through
            // the slab. A null solid or any failure gives an empty list.
            List<XYZ> resultPoints = new List<XYZ>();
            try
            {
                //开洞点集
                Solid floorSolid = ElementGeometryTool.GetElementSolid(floor);
                SolidCurveIntersectionOptions soidoptions = new SolidCurveIntersectionOptions();
                soidoptions.ResultType = SolidCurveIntersectionMode.CurveSegmentsInside;//是否找线内部的求交点
                SolidCurveIntersection interSectionResult = floorSolid.IntersectWithCurve(curve, soidoptions);

                if (interSectionResult != null)
                {
                    for (int i = 0; i <= interSectionResult.SegmentCount - 1; i++)
                    {
                        Curve curveSegment = interSectionResult.GetCurveSegment(i);
                        XYZ startPoint = curveSegment.GetEndPoint(0);
                        XYZ endPoint = curveSegment.GetEndPoint(1);

                        XYZ tempPoint = new XYZ((startPoint.X + endPoint.X) / 2, (startPoint.Y + endPoint.Y) / 2, (startPoint.Z + endPoint.Z) / 2);
                        resultPoints.Add(tempPoint);
                    }

                }
            }
            catch (Exception e)
            {

            }
            return resultPoints;
        }

        /// <summary>
        /// 获取墙曲线和管道的交点
        /// </summary>
        /// <param name="wall"></param>
        /// <param name="pipeCurve"></param>
        /// <returns></returns>
        private List<XYZ> GetWallReservedHoleLocationPoint(Wall wall, Curve pipeCurve)
        {
            // Finds where the run crosses the wall in two steps. It first intersects the run in
            // plan with the wall's location curve, then lifts each plan crossing back onto the
            // actual run to get its height. Any failure returns whatever points were found so far.
            List<XYZ> resultPoints = new List<XYZ>();
            Curve wallCurve = null;
            try
            {
                LocationCurve locCurve = ElementCommonFunc.GetLocation(wall, ref wallCurve) as LocationCurve;
                if (locCurve != null && locCurve.Curve != null)
                {
                    wallCurve = locCurve.Curve;
                    XYZ wCurveStartPoint = wallCurve.GetEndPoint(0);
                    XYZ aCurveStartPoint = pipeCurve.GetEndPoint(0);
                    XYZ aCurveEndPoint = pipeCurve.GetEndPoint(1);

                    // Both end points are moved to the elevation of the wall curve's start, so the
                    // crossing can be found as a plain intersection between two curves at one
                    // height.
                    XYZ projectstartPoint = new XYZ(aCurveStartPoint.X, aCurveStartPoint.Y, wCurveStartPoint.Z);
                    XYZ projectEndPoint = new XYZ(aCurveEndPoint.X, aCurveEndPoint.Y, wCurveStartPoint.Z);
                    // A vertical run projects to a single point. Line.CreateBound then throws, the
                    // catch returns an empty list, and the wall gets no hole from that run.
                    Line projectCurve = Line.CreateBound(projectstartPoint, projectEndPoint);
                    IntersectionResultArray intersectionResultArray = null;
                    var result = projectCurve.Intersect(wallCurve, out intersectionResultArray);
                    // Only an Overlap result carries crossing points. A run that misses the wall
                    // line in plan gives no points.
                    if (result == SetComparisonResult.Overlap)
                    {
                        if (intersectionResultArray != null)
                        {
                            for (int i = 0; i <= intersectionResultArray.Size - 1; i++)
                            {
                                // An unbounded vertical line through each plan crossing is
                                // intersected with the real run to recover that crossing's height.
                                // A run that meets the wall line twice yields two points.
                                Line line = Line.CreateUnbound(intersectionResultArray[i].XYZPoint, XYZ.BasisZ);
                                IntersectionResultArray intersectionResultCurveArray = null;
                                var curveResult = line.Intersect(pipeCurve, out intersectionResultCurveArray);
                                if (curveResult == SetComparisonResult.Overlap)
                                {
                                    if (intersectionResultCurveArray != null)
                                    {
                                        for (int j = 0; j <= intersectionResultCurveArray.Size - 1; j++)
                                        {
                                            XYZ target = intersectionResultCurveArray[j].XYZPoint;
                                            resultPoints.Add(target);
                                        }
                                    }
                                }

                            }

                        }
                    }
                }

            }
            catch (Exception e)
            {

            }
            return resultPoints;
        }

        //预加载
        private void LoadFamilyTemplateBySetting()
        {
            // Loads, in one transaction, only the hole templates that the checked hosts and the
            // shape setting need. The names loaded here must match the ones the Arrage* methods
            // later look up; for example, round wall pipe holes use "圆形开洞".
            Transaction loadTransaction = new Transaction(this.document, "Transaction:ReservedHoleCreator-载入模板文件");

            FailureHandlingOptions options = loadTransaction.GetFailureHandlingOptions();
            // Failures raised while loading are passed to MyFailuresPreprocessor, and
            // SetClearAfterRollback clears them if the transaction rolls back.
            options.SetFailuresPreprocessor(new MyFailuresPreprocessor());
            options.SetClearAfterRollback(true);
            loadTransaction.SetFailureHandlingOptions(options);
            try
            {

                loadTransaction.Start();
                //各种体的载入

                //Wall

                if (reservedHoleSettingData.IsCheckWall)
                {
                    //pipe
                    if (reservedHoleSettingData.IsCheckPipe && reservedHoleSettingData.IsCircleShape)
                    {

                        FamilyTool.LoadTemplateFamily(this.document, "壳体-方圆", "圆形开洞");


                        if (reservedHoleSettingData.IsCheckDuct || reservedHoleSettingData.IsCheckBridge)
                        {
                            //bridge || duct
                            FamilyTool.LoadTemplateFamily(this.document, "壳体-方圆", "方形开洞");

                        }

                    }
                    else
                    {
                        FamilyTool.LoadTemplateFamily(this.document, "壳体-方圆", "方形开洞");

                    }

                }

                //Beam
                if (reservedHoleSettingData.IsCheckBeam)
                {

                    //pipe
                    if (reservedHoleSettingData.IsCheckPipe && reservedHoleSettingData.IsCircleShape)
                    {

                        FamilyTool.LoadTemplateFamily(this.document, "壳体-方圆", "方圆形开洞_梁");

                        if (reservedHoleSettingData.IsCheckDuct || reservedHoleSettingData.IsCheckBridge)
                        {
                            FamilyTool.LoadTemplateFamily(this.document, "壳体-方圆", "方圆形开洞");

                        }

                    }
                    else
                    {
                        FamilyTool.LoadTemplateFamily(this.document, "壳体-方圆", "方圆形开洞");

                    }
                }

                //Board
                if (reservedHoleSettingData.IsCheckBoard)
                {
                    //pipe
                    if (reservedHoleSettingData.IsCheckPipe && reservedHoleSettingData.IsCircleShape)
                    {

                        FamilyTool.LoadTemplateFamily(this.document, "壳体-方圆", "方圆形开洞_板");

                        if (reservedHoleSettingData.IsCheckDuct || reservedHoleSettingData.IsCheckBridge)
                        {
                            FamilyTool.LoadTemplateFamily(this.document, "壳体-方圆", "方圆形开洞_板2");

                        }

                    }
                    else
                    {
                        FamilyTool.LoadTemplateFamily(this.document, "壳体-方圆", "方圆形开洞_板2");
                    }
                }
                loadTransaction.Commit();
            }
            catch (Exception e)
            {
                // Any exception shows its message and rolls back the whole batch. Process still
                // carries on, and any placement that then finds no symbol skips its host.
                DXMessageBox.Show(e.Message);
                loadTransaction.RollBack();
            }
        }

        /// <summary>
        /// CableTray的数据处理
        /// </summary>
        /// <param name="cableTray"></param>
        /// <param name="roughReservedHoleElements"></param>
        private void ProcessCableTray(CableTray cableTray, List<Element> roughReservedHoleElements)
        {
            //桥架曲线
            Curve cableTrayCurve = (cableTray.Location as LocationCurve).Curve;

            // Tests every candidate host against the tray's location curve. When the curve passes
            // through a host, the host's category chooses the point finder and the placement
            // method. The location is cast to LocationCurve without a check, so the tray must be
            // line-based, or the pass throws for it.
            foreach (Element item in roughReservedHoleElements)
            {
                if (ElementSoildIntersectWithCurve(item, cableTrayCurve))
                {
                    //获取管线类型
                    var cat = (BuiltInCategory)item.Category.Id.IntegerValue;
                    if (cat == BuiltInCategory.OST_Walls)
                    {
                        Wall wall = item as Wall;
                        List<XYZ> targetPointList = GetWallReservedHoleLocationPoint(wall, cableTrayCurve);
                        ArrageWallDuctOrBridgeHole(wall, cableTray, targetPointList);
                    }
                    else if (cat == BuiltInCategory.OST_StructuralFraming)
                    {
                        FamilyInstance beam = item as FamilyInstance;
                        List<Tuple<XYZ, XYZ>> targetPointList = GetBeamReservedHoleTuplePoint(beam, cableTrayCurve);
                        ArrageBeamDuctOrBridgeHole(beam, cableTray, targetPointList);
                    }
                    else if (cat == BuiltInCategory.OST_Floors || cat == BuiltInCategory.OST_StructuralFoundation)
                    {
                        Floor floor = item as Floor;
                        List<XYZ> targetPoints = GetBoardReservedHoleLocationPoint(floor, cableTrayCurve);
                        ArrageBoardDuctOrBridgeHole(floor, cableTray, cableTrayCurve, targetPoints);

                    }
                }
            }
        }

        /// <summary>
        /// Duct的数据处理
        /// </summary>
        /// <param name="duct"></param>
        /// <param name="roughReservedHoleElements"></param>
        private void ProcessDuct(Duct duct, List<Element> roughReservedHoleElements)
        {
            //风管曲线
            Curve ductCurve = (duct.Location as LocationCurve).Curve;

            // Same routing as for cable trays. Ducts go to the duct-or-tray placement methods,
            // which read the duct settings for them.
            foreach (Element item in roughReservedHoleElements)
            {
                if (ElementSoildIntersectWithCurve(item, ductCurve))
                {
                    //获取管线类型
                    var cat = (BuiltInCategory)item.Category.Id.IntegerValue;
                    if (cat == BuiltInCategory.OST_Walls)
                    {
                        Wall wall = item as Wall;
                        List<XYZ> targetPointList = GetWallReservedHoleLocationPoint(wall, ductCurve);
                        ArrageWallDuctOrBridgeHole(wall, duct, targetPointList);
                    }
                    else if (cat == BuiltInCategory.OST_StructuralFraming)
                    {
                        FamilyInstance beam = item as FamilyInstance;
                        List<Tuple<XYZ, XYZ>> targetPointList = GetBeamReservedHoleTuplePoint(beam, ductCurve);
                        ArrageBeamDuctOrBridgeHole(beam, duct, targetPointList);
                    }
                    else if (cat == BuiltInCategory.OST_Floors || cat == BuiltInCategory.OST_StructuralFoundation)
                    {
                        Floor floor = item as Floor;
                        List<XYZ> targetPoints = GetBoardReservedHoleLocationPoint(floor, ductCurve);
                        ArrageBoardDuctOrBridgeHole(floor, duct, ductCurve, targetPoints);

                    }
                }
            }
        }

        /// <summary>
        /// Pipe的数据处理
        /// </summary>
        /// <param name="pipe"></param>
        /// <param name="roughReservedHoleElements"></param>
        private void ProcessPipe(Pipe pipe, List<Element> roughReservedHoleElements)
        {
            //管线曲线
            Curve pipeCurve = (pipe.Location as LocationCurve).Curve;

            // Same routing, except that pipes go to the pipe placement methods, which apply the
            // shape choice and the pipe size rules.
            foreach (Element item in roughReservedHoleElements)
            {
                if (ElementSoildIntersectWithCurve(item, pipeCurve))
                {
                    //获取管线类型
                    var cat = (BuiltInCategory)item.Category.Id.IntegerValue;
                    if (cat == BuiltInCategory.OST_Walls)
                    {
                        Wall wall = item as Wall;
                        List<XYZ> targetPointList = GetWallReservedHoleLocationPoint(wall, pipeCurve);
                        ArrageWallPipeHole(wall, pipe, targetPointList);
                    }
                    else if (cat == BuiltInCategory.OST_StructuralFraming)
                    {
                        FamilyInstance beam = item as FamilyInstance;
                        List<Tuple<XYZ, XYZ>> targetPointList = GetBeamReservedHoleTuplePoint(beam, pipeCurve);
                        ArrageBeamPipeHole(beam, pipe, targetPointList);
                    }
                    else if (cat == BuiltInCategory.OST_Floors || cat == BuiltInCategory.OST_StructuralFoundation)
                    {
                        Floor floor = item as Floor;
                        List<XYZ> targetPoints = GetBoardReservedHoleLocationPoint(floor, pipeCurve);
                        ArrageBoardPipeHole(floor, pipe, pipeCurve, targetPoints);
                    }
                }
            }
        }

        /// <summary>
        /// 按标高值查找标高
        /// </summary>
        /// <param name="sourceLevel"></param>
        /// <returns></returns>
        private Level GetLevelByElevation(Level sourceLevel)
        {
            // Returns the first level in the document whose elevation is within 0.001 internal
            // units of sourceLevel's, which may be sourceLevel itself. If none matches,
            // sourceLevel is returned.
            Level result = sourceLevel;
            var levels = document.GetAllLevels();
            foreach (Level item in levels)
            {
                if (Math.Abs(sourceLevel.Elevation - item.Elevation) < 0.001)
                {
                    result = item;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// 移除相交产生的重复的Hole
        /// </summary>
        /// <param name="element"></param>
        private void DeleteOverlapHoleElement(Element element, XYZ centerPoint, double halfSize)
        {
            //判断vector点的整体范围包络的元素是否有块孔
            BoundingBoxIntersectsFilter boundingBoxfilter = new BoundingBoxIntersectsFilter(new Outline(
                new XYZ(centerPoint.X - halfSize, centerPoint.Y - halfSize, centerPoint.Z - halfSize),
                new XYZ(centerPoint.X + halfSize, centerPoint.Y + halfSize, centerPoint.Z + halfSize)));
            // Searches a cube centred on centerPoint with a half-side of halfSize; a 300 mm hole
            // gives a box reaching 150 mm each way. Every element whose box meets the cube is
            // collected, whatever its category.
            IList<Element> intersects = new FilteredElementCollector(document).WherePasses(boundingBoxfilter).ToElements();

            //针对每一个存在范围包络的情况，判断是否是块孔
            List<ElementId> deleteIds = new List<ElementId>();
            // An element is deleted only when its type's family name contains both quoted
            // substrings and it is not the new instance. The new hole therefore replaces any
            // matching hole already at that spot, including one placed earlier in this run.
            foreach (Element item in intersects)
            {
                ElementType t = element.Document.GetElement(item.GetTypeId()) as ElementType;
                if (t != null && t.FamilyName.Contains("壳体RFA-方"))
                {
                    if (t != null && t.FamilyName.Contains("方圆形开洞"))
                    {
                        if (!item.Id.Equals(element.Id))
                        {
                            deleteIds.Add(item.Id);

                        }
                    }
                }
            }
            // Deletes inside the caller's open transaction. An empty id list removes nothing.
            document.Delete(deleteIds);
        }

    }
}
