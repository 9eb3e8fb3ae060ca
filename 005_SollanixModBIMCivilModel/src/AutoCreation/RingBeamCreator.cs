using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using DevExpress.Xpf.Core;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using Sollanix.ModBIM.CivilModel.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollanix.ModBIM.CivilModel.AutoCreation
{
    /// <summary>
    ///  圈梁生成
    /// </summary>
    public class RingBeamCreator
    {
        public UIApplication uiapp;

        private RingBeamSettingData ringBeamSettingData;
        List<Wall> wallList = new List<Wall>();


        public RingBeamCreator(UIApplication uiapp, RingBeamSettingData settingData, List<Wall> listSelele)
        {
            this.uiapp = uiapp;
            wallList = listSelele;
            this.ringBeamSettingData = settingData;
        }
        public void process()
        {
            Sollanix.QUAMEVIK.ToolKit.Utils.Common.ThreadingProgressHelper.ShowProgressWindow();
            var progress = Sollanix.QUAMEVIK.ToolKit.Utils.Common.ThreadingProgressHelper.CreateProgressBar(GlobalConsts.Progress_PreConditionTip, wallList.Count);

            int tick = Environment.TickCount;
            int num = 0;
            Document doc = uiapp.ActiveUIDocument.Document;
            List<Element> beamElementList = new List<Element>();

            using (Transaction transaction = new Transaction(doc))
            {
                FailureHandlingOptions failureHandlingOptions = transaction.GetFailureHandlingOptions();
                failureHandlingOptions.SetFailuresPreprocessor(new MyFailuresPreprocessor());
                failureHandlingOptions.SetClearAfterRollback(true);
                transaction.SetFailureHandlingOptions(failureHandlingOptions);
                try
                {
                    transaction.Start(GlobalConsts.op_RingBeam_Create_Start);
                    Utils.FamilyTool.LoadTemplateFamily(doc, GlobalConsts.Category_FamilyInstance, GlobalConsts.FamilyName_Beam);
                    bool isWallTop = true;
                    bool isWallMiddle = ringBeamSettingData.IsSelectWallMiddle;
                    double wallMiddleHeigh = ringBeamSettingData.WallMiddleHeigh * 1000;
                    wallMiddleHeigh = MathTool.mmToRevit(wallMiddleHeigh);
                    bool isHaveWallTop = ringBeamSettingData.IsSelectWallTop;
                    double wallTopHeigh = ringBeamSettingData.WallTopHeigh * 1000;
                    wallTopHeigh = MathTool.mmToRevit(wallTopHeigh);
                    bool[] isWalCal = new bool[wallList.Count];
                    for (int i = 0; i < wallList.Count; i++)
                    {
                        progress.Report(1);
                        ThreadingProgressHelper.ProcessMessages();
                        if (!isWalCal[i])
                        {
                            isWalCal[i] = true;
                            try
                            {
                                Wall wall = wallList[i];
                                if (WallHaveRingBeam(wall)) { continue; }//如果已经检测砌体墙上有该圈梁，跳过
                                Curve curveWall = (wall.Location as LocationCurve).Curve;

                                if (wall != null && curveWall != null)
                                {
                                    object paramterValue01 = RevitParameterOperator.GetElementParamterValue(wall, BuiltInParameter.WALL_KEY_REF_PARAM);
                                    int referenceLine = 0;
                                    if (paramterValue01 != null)
                                    {
                                        referenceLine = (int)paramterValue01;
                                        // Wall实际为对应Wall参数LocationLine的值（1:墙核心层轨迹，除此之外墙较准）
                                        // 为了避免因为Wall参数LocationLine值的不同造成的圈梁白线不规整
                                        if (!isWallTop || referenceLine != 1) //Wall位置线不是墙核心轨迹线
                                        {
                                            List<Curve> curves = new List<Curve>();
                                            object paramterWallWidth = RevitParameterOperator.GetElementParamterValue(wall.WallType, BuiltInParameter.WALL_ATTR_WIDTH_PARAM);
                                            if (paramterWallWidth != null)
                                            {
                                                double wallWidth = MathTool.RevitTomm((double)paramterWallWidth);
                                                if (wallWidth >= 50 && ringBeamSettingData.GetDataByWallWidth(wallWidth, out int a, out int b))
                                                {
                                                    double beamWide = a == -1 ? wallWidth : a;
                                                    double beamHeigh = b;
                                                    BoundingBoxXYZ boundingBox = HMRevitAlgorithm.GetBoundingBox_ByGeometry(wall);
                                                    double boundingBox_Max = boundingBox.Max.Z;
                                                    double boundingBox_Min = boundingBox.Min.Z;
                                                    double wallHeigh = boundingBox_Max - boundingBox_Min;
                                                    XYZ startPoint = curveWall.GetEndPoint(0);
                                                    XYZ endPoint = curveWall.GetEndPoint(1);
                                                    double wallLength = curveWall.Length;
                                                    double beamHeighRevit = MathTool.mmToRevit(beamHeigh);
                                                    if (isHaveWallTop && Sollanix.QUAMEVIK.ToolKit.Utils.Geometry.MathCalcFunc.CompareValue(wallHeigh, wallTopHeigh, 0.001) > 0)
                                                    {
                                                        Curve curveBlock = ParamsHelper.SafeCreateByCurve(curveWall, boundingBox_Max);
                                                        if (curveBlock != null)
                                                        {
                                                            curves.Add(curveBlock);
                                                        }
                                                    }


                                                    if (isWallMiddle && Sollanix.QUAMEVIK.ToolKit.Utils.Geometry.MathCalcFunc.CompareValue(wallHeigh, wallMiddleHeigh, 0.001) > 0)
                                                    {
                                                        //根据墙上门得到重新计算的墙高
                                                        //根据墙高获取底部的排列高度
                                                        curves.AddRange(GetWallMiddleLayoutCurves(wall, wallHeigh, boundingBox_Min, curveWall, beamHeighRevit));
                                                    }
                                                    Level levelElement = doc.GetElement(wall.LevelId) as Level;
                                                    Tuple<Wall, int, List<Curve>> tuple = new Tuple<Wall, int, List<Curve>>(wall, referenceLine, curves);
                                                    List<Curve> ringBeamCurves = new List<Curve>();
                                                    GetRingBeamCurves(tuple, MathTool.mmToRevit(beamHeigh), ref ringBeamCurves);
                                                    num += CreatRingBeam(ringBeamCurves, levelElement, beamHeigh, beamWide, ref beamElementList);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            catch
                            {

                            }
                        }
                    }
                    transaction.Commit();

                }
                catch
                {
                    if (transaction.HasStarted())
                    {
                        transaction.Commit();
                    }
                }
            }
            BusiElementFilter busiSet = new BusiElementFilter(uiapp, null, false);
            busiSet.JoinToNeighbours(beamElementList, StructureAPI.DataType.EleType.Ele_Beam, StructureAPI.DataType.EleType.Ele_Wall, false);
            DXMessageBox.Show(GlobalConsts.TipPrefix_CreateRingBeamCount + num.ToString() + GlobalConsts.Tip_CreateElementCount_Suffix, GlobalConsts.Tip_Title);
            Sollanix.QUAMEVIK.ToolKit.Utils.Common.ThreadingProgressHelper.CloseProgressWindow();
        }
        /// <summary>
        /// 在墙体中间生成圈梁
        /// </summary>
        /// <param name="wall">墙体</param>
        /// <param name="wallHeigh">墙体高度</param>
        /// <param name="boundingBoxMin">墙体最下坐标</param>
        /// <param name="curve">墙体中线</param>
        /// <param name="beamHeighRevit">圈梁的高度（需要判断与洞口是否有重合）</param>
        /// <returns></returns>
        private List<Curve> GetWallMiddleLayoutCurves(Wall wall, double wallHeigh, double boundingBoxMin, Curve curve, double beamHeighRevit)
        {
            List<Curve> curveBeamLists = new List<Curve>();
            double middleHeigh = ringBeamSettingData.WallMiddleHeigh * 1000;
            int num = (int)(MathTool.RevitTomm(wallHeigh) / middleHeigh);

            //新排版算法
            int doorAbaveNum = 0;
            List<FamilyInstance> doorList = ElementGeometryTool.GetWallDoors(wall);
            double max = boundingBoxMin;

            if (doorList.Count > 0)
            {
                foreach (FamilyInstance door in doorList)
                {
                    bool getHole = WallTool.GetHoleMaxZ(uiapp.ActiveUIDocument.Document, door, out double minZ);
                    if (!getHole)
                    {
                        BoundingBoxXYZ boundingBoxXYZ = HMRevitAlgorithm.GetBoundingBox_ByGeometry(door);
                        minZ = boundingBoxXYZ.Max.Z;
                    }
                    max = (MathCalcFunc.CompareValue(max, minZ, 0.01) > 0 ? max : minZ);
                }
                doorAbaveNum = (int)(MathTool.RevitTomm(wallHeigh - (max - boundingBoxMin)) / middleHeigh);
            }
            //门墙非正常排版 = 需要门上画梁 && （重算（墙高-门计算）后需要排版的墙）排版数 == 门上排版数 + 1
            if (doorList.Count != 0 &&  num == doorAbaveNum + 1)
            {
                Curve newCurV = ParamsHelper.SafeCreateByCurve(curve, max + beamHeighRevit);
                curveBeamLists.Add(newCurV);
                curveBeamLists.AddRange(CalculateLayoutCuverList(newCurV, wallHeigh - (max - boundingBoxMin), doorAbaveNum));
            }
            else
            {
                curveBeamLists.AddRange(CalculateLayoutCuverList(curve, wallHeigh, num));
            }
            return curveBeamLists;
        }

        /// <summary>
        /// 根据起始高度以及需要放置的数量排版圈梁，同时增补首尾拐角的圈梁
        /// </summary>
        /// <param name="startCurve">排版的起始线</param>
        /// <param name="layoutHeight">排版的高度</param>
        /// <param name="num">排版的数量</param>
        /// <returns></returns>
        private List<Curve> CalculateLayoutCuverList(Curve startCurve, double layoutHeight, int num)
        {
            List<Curve> newCurveList = new List<Curve>();

            bool isBeamMiddleMultiple = ringBeamSettingData.IsSelectWallMiddleMultiple;
            double middleMultiple = ringBeamSettingData.WallMiddleHeighMultiple;
            double middleMultipleRevitMax = MathTool.mmToRevit(2000);
            double layoutHeightAdd = num == 0 ? layoutHeight : Math.Round(layoutHeight / (num + 1), 3);
            double startCurveHeigh = startCurve.GetEndPoint(0).Z;

            //墙线中点处，补充拐角处的圈梁
            bool isNeedAddMultiple = isBeamMiddleMultiple                                          // 布置拐角圈梁选择的开关开启
                                    && MathCalcFunc.CompareValue(startCurve.Length, middleMultipleRevitMax, 0.01) <= 0                                 // 墙体需要不大于两米
                                    && MathCalcFunc.CompareValue(layoutHeightAdd, middleMultiple * startCurve.Length, 0.001) > 0;

            if (isNeedAddMultiple)
            {
                newCurveList.Add(ParamsHelper.SafeCreateByCurve(startCurve, startCurveHeigh + layoutHeightAdd / 2));
            }
            for (int i = 1; i <= num; i++)
            {
                Curve newCurve = ParamsHelper.SafeCreateByCurve(startCurve, startCurveHeigh + i * layoutHeightAdd);
                newCurveList.Add(newCurve);
                if (isNeedAddMultiple)
                {
                    newCurveList.Add(ParamsHelper.SafeCreateByCurve(startCurve, startCurveHeigh + i * layoutHeightAdd + layoutHeightAdd / 2));
                }
            }
            return newCurveList;
        }
        private int CreatRingBeam(List<Curve> curveList, Level levelElement, double beamHeigh, double beamWide, ref List<Element> beamElementList)
        {
            int num = 0;
            Document doc = uiapp.ActiveUIDocument.Document;
            foreach (Curve curve in curveList)
            {
                if (!IsHave(curve))
                {
                    string nameStr = GlobalConsts.Prefix_FamilyInstance_RingBeam + beamWide.ToString() + "x" + beamHeigh.ToString();
                    FamilySymbol familySymbol = Utils.FamilyTool.FindFamilySymbol(doc, GlobalConsts.Category_FamilyInstance, GlobalConsts.FamilyName_Beam, nameStr, true);
                    if (familySymbol != null)
                    {
                        RevitParameterOperator.SetElementParameterValue(familySymbol, GlobalConsts.Param_BeamWidth, (object)MathTool.mmToRevit(beamWide));
                        RevitParameterOperator.SetElementParameterValue(familySymbol, GlobalConsts.Param_BeamHeight, (object)MathTool.mmToRevit(beamHeigh));
                        FamilyInstance newElement = doc.Create.NewFamilyInstance(curve, familySymbol, levelElement, StructuralType.Beam);
                        beamElementList.Add(newElement);
                        num++;
                    }
                }
            }
            return num;
        }
        private void GetRingBeamCurves(Tuple<Wall, int, List<Curve>> wallTuple, double beamHeigh, ref List<Curve> curvelist)
        {
            Document doc = uiapp.ActiveUIDocument.Document;
            try
            {
                List<Element> wallOpeningList = ElementGeometryTool.GetWallWindoors(wallTuple.Item1);
                foreach (Curve curve in wallTuple.Item3)
                {
                    double curveHeigh = curve.GetEndPoint(0).Z;
                    double beamMaxZ = curveHeigh - beamHeigh;
                    List<HoleInfo> holeInfoList = new List<HoleInfo>();
                    foreach (Element element in wallOpeningList)
                    {
                        HoleInfo holeInfo = new HoleInfo(doc, curve, element);
                        bool result = WallTool.GetHoleMaxZ(uiapp.ActiveUIDocument.Document, element as FamilyInstance, out double holeMaxZ);
                        if (!result)
                        {
                            holeMaxZ = holeInfo.boundingBoxWindoor.Max.Z;
                        }
                        bool result01 = WallTool.GetHoleMinZ(uiapp.ActiveUIDocument.Document, element as FamilyInstance, out double holeMinZ);
                        if (!result01)
                        {
                            holeMinZ = holeInfo.boundingBoxWindoor.Min.Z;
                        }

                        if (Sollanix.QUAMEVIK.ToolKit.Utils.Geometry.MathCalcFunc.CompareValue(beamMaxZ, holeMaxZ, 0.1) == 0)
                        {
                            DeleteInterLintelBeam(element);
                            continue;
                        }
                        else if (Sollanix.QUAMEVIK.ToolKit.Utils.Geometry.MathCalcFunc.CompareValue(curveHeigh, holeMinZ, 0.01) >= 0 &&
                            Sollanix.QUAMEVIK.ToolKit.Utils.Geometry.MathCalcFunc.CompareValue(beamMaxZ, holeMaxZ, 0.01) < 0)
                        {
                            holeInfoList.Add(holeInfo);
                        }
                    }
                    if (holeInfoList.Count == 0)
                    {
                        curvelist.Add(curve);
                    }
                    else
                    {
                        List<Curve> curvListBroken = GetCurvesBrokenWinDoors(curve, holeInfoList, beamHeigh);
                        curvelist.AddRange(curvListBroken);
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// 如果ringBeamCurve存在内部设计的族圈梁且不同一个族（为外部的族）则进行情况
        /// </summary>
        /// <param name="windoorInstance"></param>
        private void DeleteInterLintelBeam(Element windoorInstance)
        {
            List<BuiltInCategory> bics = new List<BuiltInCategory>() { BuiltInCategory.OST_StructuralFraming };
            Transform transform = Transform.Identity;
            double offset = MathTool.mmToRevit(10);
            List<FamilyInstance> familyInstances = 
                ElementGeometryTool.GetRelativeElements_ByBB<FamilyInstance>(uiapp.ActiveUIDocument.Document, windoorInstance, transform, offset, offset, offset, bics);
            foreach (FamilyInstance item in familyInstances)
            {
                if (item.Symbol.Name.Contains(GlobalConsts.Prefix_FamilyInstance_InterLintel_RingBeam))
                {
                    uiapp.ActiveUIDocument.Document.Delete(item.Id);
                }
            }
        }
        /// <summary>
        /// 分割墙体上两个洞口及其墙体线
        /// </summary>
        /// <param name="curve"></param>
        /// <param name="holeInfoList"></param>
        /// <returns></returns>
        private List<Curve> GetCurvesBrokenWinDoors(Curve curve, List<HoleInfo> holeInfoList, double beamHeigh)
        {
            List<Curve> curveList = new List<Curve>();
            XYZ startPt = curve.GetEndPoint(0);

            for (int i = 0; i < holeInfoList.Count; i++)
            {
                HoleInfo item = holeInfoList[i];
                XYZ point = (item?.hole?.Location as LocationPoint)?.Point;
                if (point == null)
                {
                    if (item?.hole is Opening opening01)
                    {
                        point = (opening01.BoundaryRect[0] + opening01.BoundaryRect[1]) / 2;
                        point = curve.Project(point).XYZPoint;
                    }
                }
                else
                {
                    point = curve.Project(point).XYZPoint;
                }
                double distance = 0.0;
                if (curve is Line)
                {
                    distance = point.DistanceTo(startPt);
                }
                else if (curve is Arc arc)
                {
                    var arcCenter = arc.Center;
                    distance = (startPt - arcCenter).AngleOnPlaneTo(point - arcCenter, XYZ.BasisZ);
                }
                else
                {
                    continue;
                }
                holeInfoList[i].value = distance;
            }
            holeInfoList.Sort((info1, info2) => info1.value.CompareTo(info2.value));
            double endPointMaxZ = curve.GetEndPoint(1).Z;
            if (curve is Line)
            {
                for (int num = 0; num < holeInfoList.Count + 1; num++)
                {
                    XYZ endPoint = null;
                    if (num < holeInfoList.Count)
                    {
                        endPoint = holeInfoList[num].leftPt;
                        endPoint = new XYZ(endPoint.X, endPoint.Y, endPointMaxZ);
                    }
                    else
                    {
                        endPoint = curve.GetEndPoint(1);
                    }
                    if (startPt.DistanceTo(endPoint) >= 0.001)
                    {
                        curveList.Add(Line.CreateBound(startPt, endPoint));
                        if (num < holeInfoList.Count)
                        {
                            startPt = holeInfoList[num].rightPt;
                            startPt = new XYZ(startPt.X, startPt.Y, endPointMaxZ);
                        }
                    }
                }
            }
            else if (curve is Arc arc1)
            {
                for (int num = 0; num < holeInfoList.Count + 1; num++)
                {
                    XYZ endPoint = null;
                    if (num < holeInfoList.Count)
                    {
                        endPoint = holeInfoList[num].leftPt;
                        endPoint = new XYZ(endPoint.X, endPoint.Y, endPointMaxZ);
                    }
                    else
                    {
                        endPoint = curve.GetEndPoint(1);
                    }
                    if (startPt.DistanceTo(endPoint) >= 0.001)
                    {
                        Arc arc = ParamsHelper.SafeCreateArcAtArc(arc1, startPt, endPoint);
                        if (arc != null)
                        {
                            curveList.Add(arc);
                        }
                        if (num < holeInfoList.Count)
                        {
                            startPt = holeInfoList[num].rightPt;
                            startPt = new XYZ(startPt.X, startPt.Y, endPointMaxZ);
                        }
                    }
                }
            }
            return curveList;
        }
        private bool IsHave(Curve ringBeamCurve)
        {
            bool result;
            XYZ centerPoint = null;
            if (ringBeamCurve is Line)
            {
                centerPoint = (ringBeamCurve.GetEndPoint(0) + ringBeamCurve.GetEndPoint(1)) / 2;
            }
            else if (ringBeamCurve is Arc arc)
            {
                double startParameter = arc.GetEndParameter(0);
                double endParameter = arc.GetEndParameter(1);
                centerPoint = arc.Evaluate((startParameter + endParameter) / 2, false);
            }
            else
            {
                return true;
            }

            var collector01 = new FilteredElementCollector(uiapp.ActiveUIDocument.Document);
            collector01.OfClass(typeof(FamilyInstance));
            double search_offset01 = MathTool.mmToRevit(50);
            Outline outlineBound = new Outline(new XYZ(centerPoint.X - search_offset01, centerPoint.Y - search_offset01, centerPoint.Z - search_offset01),
                new XYZ(centerPoint.X, centerPoint.Y, centerPoint.Z));
            collector01.WherePasses(new BoundingBoxIntersectsFilter(outlineBound));
            //过滤横墙圈梁的墙定义三个洞口族，目前没有设计到圈梁规则中
            foreach (FamilyInstance ele in collector01)
            {
                if (!ele.Symbol.Name.Contains(GlobalConsts.Prefix_FamilyInstance_InterLintel_RingBeam)
                    && ele.Category.Name.Equals(GlobalConsts.Category_FamilyInstance))
                {
                    Curve ringBeam = (ele.Location as LocationCurve).Curve;
                    if (ringBeam != null)
                    {
                        if (ringBeamCurve.GetType().Equals((ringBeam.GetType())))
                        {
                            if (ringBeamCurve is Line)
                            {
                                XYZ dir01 = (ringBeamCurve as Line).Direction.Normalize();
                                XYZ dir02 = (ringBeam as Line).Direction.Normalize();
                                if (dir01.DistanceTo(dir02) <= 0.001 || dir01.DistanceTo(-dir02) <= 0.001)
                                {
                                    return true;
                                }
                            }
                            else if (ringBeamCurve is Arc)
                            {
                                if ((ringBeamCurve as Arc).Center.DistanceTo((ringBeam as Arc).Center) <= 0.001)
                                {
                                    return true;
                                }
                            }
                        }

                    }
                }
            }
            return false;
        }

        private bool WallHaveRingBeam(Wall wall)
        {
            Curve curve = (wall.Location as LocationCurve).Curve;
            double wallWidth = RevitParameterOperator.GetParameterByNameAsDouble(wall.WallType, "Width");
            List<BuiltInCategory> bics = new List<BuiltInCategory>() { BuiltInCategory.OST_StructuralFraming };
            Transform transform = Transform.Identity;
            List<FamilyInstance> familyInstances = Utils.ElementGeometryTool.GetRelativeElements_ByBB<FamilyInstance>(uiapp.ActiveUIDocument.Document, wall, transform, 0, 0, 0, bics);
            foreach (var item in familyInstances)
            {
                if (item.Symbol.Name.Contains(GlobalConsts.Prefix_FamilyInstance_Common_RingBeam))
                {
                    Curve crv = (item.Location as LocationCurve).Curve;
                    XYZ point = null;
                    if (crv is Line line)
                    {
                        var line1 = line;
                        var line2 = curve as Line;
                        if (line2 == null)
                        {
                            continue;
                        }
                        XYZ xyz1 = new XYZ(line1.Direction.X, line1.Direction.Y, 0);
                        XYZ xyz2 = new XYZ(line2.Direction.X, line2.Direction.Y, 0);
                        if (!(xyz1.Normalize().IsAlmostEqualTo(xyz2.Normalize(), 0.001) || xyz1.Normalize().IsAlmostEqualTo(-xyz2.Normalize(), 0.001)))
                        {
                            continue;
                        }
                        point = (crv.GetEndPoint(0) + crv.GetEndPoint(1)) / 2;
                    }
                    else if (crv is Arc arc)
                    {
                        var arc1 = crv as Arc;
                        var arc2 = curve as Arc;
                        if (arc2 == null)
                        {
                            continue;
                        }
                        XYZ xyz1 = new XYZ(arc1.Center.X, arc1.Center.Y, 0);
                        XYZ xyz2 = new XYZ(arc2.Center.X, arc2.Center.Y, 0);
                        if (!(xyz1.IsAlmostEqualTo(xyz2, 0.001)
                            && Sollanix.QUAMEVIK.ToolKit.Utils.Geometry.MathCalcFunc.CompareValue(arc1.Radius, arc2.Radius, 0.01) == 0))
                        {
                            continue;
                        }
                        point = ElementGeometryTool.GetArcMidpoint(crv as Arc);
                    }
                    if (point != null)
                    {
                        XYZ xyz = new XYZ(point.X, point.Y, 0);
                        XYZ virStart = curve.GetEndPoint(0);
                        XYZ virEnd = curve.GetEndPoint(1);

                        Line virLine = Line.CreateBound(new XYZ(virStart.X, virStart.Y, 0), new XYZ(virEnd.X, virEnd.Y, 0));
                        IntersectionResult result = virLine.Project(xyz);
                        if (result != null)
                        {
                            XYZ distanceXYZ = result.XYZPoint;
                            if (Sollanix.QUAMEVIK.ToolKit.Utils.Geometry.MathCalcFunc.CompareValue(distanceXYZ.DistanceTo(xyz), wallWidth, 0.01) <= 0)
                            {
                                return true;
                            }
                        }
                    }

                }
            }
            return false;
        }
    }
}
