using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.MEPModel.API.ConfigData;
using Sollanix.ModBIM.MEPModel.API.DataType;
using Sollanix.ModBIM.MEPModel.API.ModelParam;
using Sollanix.ModBIM.MEPModel.Utils;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using System;
using System.Collections.Generic;

namespace Sollanix.ModBIM.MEPModel.API.Modeling
{
    /// <summary>
    /// Builds the ducts of a recognised duct system and links ducts and cable trays with fittings.
    /// </summary>
    public class DuctModeling : CableModeling
    {
        /// <summary>
        /// 开始生成
        /// </summary>
        /// <param name="document">数据库指针</param>
        /// <param name="param">风管系统</param>
        /// <param name="iProgress">进度条</param>
        public int StartGengrate(Document document, DuctSystem param, IProgress<int> iProgress)
        {
            doc = document;
            return CreatDuct(document, param, iProgress);
        }

        /// <summary>
        /// Joins two to four runs with one fitting at the end of the first run nearest the second,
        /// nFittingDist millimetres clear of the runs' crossing.
        /// </summary>
        public static FamilyInstance CreateNewFitting_Directly(Document document, List<MEPCurve> mepCurves, double nFittingDist)
        {
            return CivilModel.Utils.AutoConnectProcess.CreateNewFitting_Directly(document, mepCurves, nFittingDist);
        }

        /// <summary>
        /// Joins runs that end at one point, or two facing runs, with a fitting right at their ends.
        /// </summary>
        public static FamilyInstance CreateNewFitting(Document document, List<MEPCurve> mepCurves)
        {
            return CreateNewFitting_Directly(document, mepCurves, 0);
        }

        /// <summary>
        /// Links the runs of one system: each entry of listArr names, by drawing sign, the runs
        /// that meet. Ducts are then set to the alignment of the duct settings; cable trays stay
        /// on their centre line.
        /// </summary>
        public static void AllDuctLink(Document document, List<Tuple<int, MEPCurve>> allPipe, List<List<int>> listArr, ref int count, IProgress<int> iProgress, BaseType baseType)
        {
            int alignType = baseType == BaseType.TransDuct ? DuctTransConfig.Intance().AlignType : 2;
            new DuctModeling().AllLinkControl(document, allPipe, listArr, alignType, ref count);
            for (int i = 0; i < listArr.Count; i++)
            {
                iProgress.Report(1);
            }
        }

        /// <summary>
        /// 找风管类型, 名字为 "符号名-类型名"
        /// </summary>
        protected DuctType GetDuctType(Document document, string name)
        {
            FilteredElementCollector ductTypeCollector = new FilteredElementCollector(document);
            ductTypeCollector.OfClass(typeof(DuctType));
            foreach (DuctType item in ductTypeCollector)
            {
                if ((item.get_Parameter(BuiltInParameter.SYMBOL_NAME_PARAM).AsString() + "-" + item.Name).Equals(name))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// 找风系统类型
        /// </summary>
        protected MechanicalSystemType GetDuctSystemType(Document document, string name)
        {
            FilteredElementCollector systemTypeCollector = new FilteredElementCollector(document);
            systemTypeCollector.OfClass(typeof(MechanicalSystemType));
            foreach (MechanicalSystemType item in systemTypeCollector)
            {
                if (item.Name.Equals(name))
                {
                    return item;
                }
            }
            return null;
        }

        private int CreatDuct(Document document, DuctSystem ductSystem, IProgress<int> iProgress)
        {
            DuctType ductType = GetDuctType(document, ductSystem._SymbolName);
            MechanicalSystemType systemType = GetDuctSystemType(document, ductSystem._SystemTypeName);
            Level level = LevelTool.GetCurrentLevel(document);
            if (ductType == null || systemType == null || level == null)
            {
                return 0;
            }

            int count = 0;
            List<Tuple<int, MEPCurve>> allDuct = new List<Tuple<int, MEPCurve>>();
            Transaction trans = new Transaction(document, "30 创建风管");
            try
            {
                FailureHandlingOptions failOpt = trans.GetFailureHandlingOptions();
                failOpt.SetFailuresPreprocessor(new MyFailuresPreprocessor());
                failOpt.SetClearAfterRollback(true);
                trans.SetFailureHandlingOptions(failOpt);
                trans.Start();
                foreach (InstanceParam param in ductSystem._MyDuctInstanceParam)
                {
                    iProgress.Report(1);
                    ThreadingProgressHelper.ProcessMessages();
                    try
                    {
                        // Like trays, segments shorter than 0.1 in drawing units are skipped.
                        if (param._StartPoint.DistanceTo(param._EndPoint) < 0.1)
                        {
                            continue;
                        }
                        XYZ start = InstanceBuilder._DwgTrans.OfPoint(param._StartPoint);
                        XYZ end = InstanceBuilder._DwgTrans.OfPoint(param._EndPoint);
                        Duct duct = Duct.Create(document, systemType.Id, ductType.Id, level.Id, start, end);
                        duct.get_Parameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM).Set(MathTool.mmToRevit(param._Width));
                        duct.get_Parameter(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM).Set(MathTool.mmToRevit(param._Hight));
                        duct.get_Parameter(BuiltInParameter.RBS_OFFSET_PARAM).Set(MathTool.mmToRevit(ductSystem._Offset));
                        allDuct.Add(new Tuple<int, MEPCurve>(param._nDuctSign, duct));
                        count++;
                    }
                    catch (Exception)
                    {
                    }
                }
                trans.Commit();
            }
            catch (Exception)
            {
                if (trans.HasStarted() && !trans.HasEnded())
                {
                    trans.Commit();
                }
            }

            AllDuctLink(document, allDuct, ductSystem._IntListArr, ref count, iProgress, BaseType.TransDuct);
            return count;
        }
    }
}
