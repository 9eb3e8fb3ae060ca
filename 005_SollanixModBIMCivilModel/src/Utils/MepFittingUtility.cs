/*
 * Chooses and configures Revit MEP fittings. It picks a fitting family symbol for a pipe, duct or
 * cable tray, using routing preference rules or the type's default fittings. It empties and
 * refills a pipe type's routing rule groups. It also works out which size parameters of a tee,
 * cross or elbow should be set from the pipes connected to it. Connector metadata for each fitting
 * family is read once by opening the family document, then kept in the static cache keyed by the
 * family's UniqueId; the fitting and sprinkler lookups share that cache. GetFittingNewSize only
 * reads the cache, so CachePipeFittingConnectorInfos or GetPipeFittingConnectorParamterInfo must
 * run for a family before its instances are sized. Several public methods catch exceptions and
 * answer with null, false or a partial list instead of throwing.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Electrical;

namespace Sollanix.ModBIM.CivilModel.Utils
{
    /// <summary>
    /// 管道类构件计算方法类
    /// </summary>
    public class MepFittingUtility
    {
        /// <summary>
        /// 连接件信息缓存
        /// </summary>
        public static Dictionary<String, ConnectorParamterInfo> _familyConnectorParamterInfoCache = new Dictionary<string, ConnectorParamterInfo>();

        /// <summary>
        /// 类型路由规则集新增管道规则信息
        /// </summary>
        /// <param name="pType">当前管道类型</param>
        /// <param name="fitRuleGroupType">规则类型</param>
        /// <param name="fittingSymbol">规则构件类型</param>
        /// <returns></returns>
        public static bool AddPipeTypeRoutingPreferenceRule(PipeType pType, RoutingPreferenceRuleGroupType fitRuleGroupType, FamilySymbol fittingSymbol)
        {
            // 类型判断
            if (GetRoutingGroupType(fittingSymbol) != fitRuleGroupType)
                return false;

            // Reached only when the symbol's part type maps to the requested group. Only Elbow,
            // Transition, Tee and Cross map to a group, so a wye or tap symbol offered as
            // Junctions has already returned false. The new rule uses PrimarySizeCriterion.All(),
            // so it applies to every pipe size, and any exception while creating or adding it is
            // reported as false.
            try
            {
                // 创建规则
                RoutingPreferenceRule routePreRule = new RoutingPreferenceRule(fittingSymbol.Id, string.Empty);
                // 添加大小规则
                routePreRule.AddCriterion(PrimarySizeCriterion.All());
                // 添加构件类型
                pType.RoutingPreferenceManager.AddRule(fitRuleGroupType, routePreRule);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 缓存管道连接件信息
        /// </summary>
        /// <param name="curDoc"></param>
        /// <param name="fittings"></param>
        /// <returns></returns>
        public static void CachePipeFittingConnectorInfos(Document curDoc, List<FamilyInstance> fittings)
        {
            // Each call opens the family document only if that family is not yet cached, so many
            // instances of one family cost a single EditFamily.
            foreach (FamilyInstance oFit in fittings)
            {
                // Null or deleted instances are skipped instead of stopping the loop.
                if (oFit is null || !oFit.IsValidObject)
                    continue;

                // The returned info is discarded; the call is made only to fill
                // _familyConnectorParamterInfoCache.
                GetPipeFittingConnectorParamterInfo(curDoc, oFit);
            }
        }

        /// <summary>
        /// 根据构件族查找但歌连接件属性缓存
        /// </summary>
        /// <param name="fitting"></param>
        /// <returns></returns>
        public static ConnectorParamterInfo FindConnectorParamterInfoFromCache(FamilyInstance fitting)
        {
            // The key is the family's UniqueId, so every instance of every type of one family
            // shares one entry.
            string uniqueID = fitting.Symbol.Family.UniqueId;
            // Unlike GetPipeFittingConnectorParamterInfo, this never opens the family, so an
            // uncached family simply gives null.
            if (!_familyConnectorParamterInfoCache.ContainsKey(uniqueID))
                return null;
         
            return _familyConnectorParamterInfoCache[uniqueID];
        }

        /// <summary>
        /// 获取桥架默认构件（默认全部采用类型默认配置）
        /// </summary>
        /// <param name="cableTray"></param>
        /// <param name="fittingType"></param>
        /// <returns></returns>
        public static FamilySymbol GetCableTraySuitableFitting(Document curDoc, CableTray cableTray, RoutingPreferenceRuleGroupType fittingType)
        {
            // 获取桥架类型
            if (cableTray != null)
            {
                // Cable tray fittings come from the tray type's default fitting properties, not
                // from routing preference rules, so tray size plays no part.
                CableTrayType cableTrayType = curDoc.GetElement(cableTray.GetTypeId()) as CableTrayType;
                if (cableTrayType is null)
                    return null;

                // 判断桥架连接件是否为四通
                if (fittingType == RoutingPreferenceRuleGroupType.Crosses)
                    return cableTrayType.Cross;

                // 判断桥架连接件是否为弯头
                if (fittingType == RoutingPreferenceRuleGroupType.Elbows)
                    return cableTrayType.Elbow;

                // 判断桥架连接件是否为三通
                if (fittingType == RoutingPreferenceRuleGroupType.Junctions)
                    return cableTrayType.Tee;

                // 判断桥架连接件是否为变径
                if (fittingType == RoutingPreferenceRuleGroupType.Transitions)
                    return cableTrayType.Transition;

                // 判断桥架连接件是否为活接头
                if (fittingType == RoutingPreferenceRuleGroupType.Unions)
                    return cableTrayType.Union;
            }

            // Reached for a null tray, or for any group other than Crosses, Elbows, Junctions,
            // Transitions or Unions.
            return null;
        }

        /// <summary>
        /// 获取风管连接件
        /// 根据风管的类型，遍历风管路由大小规则集，筛选出风管大小适用的管件类型FamilySymbol用
        /// </summary>
        /// <param name="duct"></param>
        /// <param name="fittingType"></param>
        /// <returns></returns>
        public static FamilySymbol GetDuctSuitableFitting(Document curDoc, Duct duct, RoutingPreferenceRuleGroupType fittingType, bool TeeWhenGetJunction)
        {
            // 获取风管类型
            if (duct != null)
            {
                // Rules are scanned in the order the duct type stores them and the first usable
                // symbol wins. Unlike the pipe lookup, no size criterion is checked.
                var ductType = duct.DuctType;

                // 遍历风管路由大小规则集
                int iRuleNums = ductType.RoutingPreferenceManager.GetNumberOfRules(fittingType);
                for (int i = 0; i < iRuleNums; ++i)
                {
                    RoutingPreferenceRule RoutePreRule = ductType.RoutingPreferenceManager.GetRule(fittingType, i);
                    // A missing rule ends the whole search with null instead of moving on to the
                    // next index.
                    if (RoutePreRule is null)
                        return null;

                    FamilySymbol fs = curDoc.GetElement(RoutePreRule.MEPPartId) as FamilySymbol;
                    // Rules whose part id does not resolve to a FamilySymbol in this document are
                    // skipped.
                    if (fs is null)
                        continue;

                    // For every group except Junctions, the first resolvable symbol is returned.
                    if (fittingType != RoutingPreferenceRuleGroupType.Junctions)
                        return fs;
                    else
                    {
                        PartType fitType = (PartType)(int)RevitParameterOperator.GetElementParamterValue(fs.Family, BuiltInParameter.FAMILY_CONTENT_PART_TYPE);
                        // TeeWhenGetJunction picks the kind of junction. True accepts Tee or Wye
                        // families; false accepts perpendicular or adjustable taps. Any other part
                        // type falls through to the next rule.
                        if (TeeWhenGetJunction)
                        {
                            // 获取三通或斜三通
                            if (fitType == PartType.Tee || fitType == PartType.Wye)
                                return fs;
                        }
                        else
                        {
                            // 获取垂直分接或可调分接
                            if (fitType == PartType.TapPerpendicular || fitType == PartType.TapAdjustable)
                                return fs;
                        }

                    }
                }
            }

            // Null when the duct is null, the group has no rules, or no rule gives a symbol that
            // passes the junction filter.
            return null;
        }

        /// <summary>
        /// 获取管道构建所属分类类型
        /// </summary>
        /// <param name="fittingSymbol"></param>
        /// <returns></returns>
        public static PartType GetFittingFamilyPartType(FamilySymbol fittingSymbol)
        {
            // The part type is read from the family, not the symbol, so all types of one family
            // give the same answer.
            return (PartType)RevitParameterOperator.GetElementParamterValue(fittingSymbol.Family, BuiltInParameter.FAMILY_CONTENT_PART_TYPE);
        }

        /// <summary>
        ///  得到主管和支管通径
        /// 需要创建于族文档之后
        /// 获取的直径实际为半径
        /// </summary>
        /// <param name="fitting"></param>
        /// <returns></returns>
        public static List<Tuple<FamilyInstance,string,double>> GetFittingNewSize(Document curDoc, FamilyInstance fitting)
        {
            // Every exit sets retData to the same list, so each early return hands back whatever
            // entries were added up to that point, possibly none.
            List<Tuple<FamilyInstance,string,double>> retData = null;
            List<Tuple<FamilyInstance, string, double>> paramters = new List<Tuple<FamilyInstance, string, double>>();

            // 此方法缺少分类、规格、类型冗余数据
            try
            {
                // 判断构建有效性
                if (fitting is null || !fitting.IsValidObject)
                {
                    retData = paramters;
                    return retData;
                }

                // 判断构件类型是否有效
                PartType fitType = GetFittingFamilyPartType(fitting.Symbol);

                // 只需要处理三通、四通和弯头
                if (!(fitType == PartType.Tee || fitType == PartType.Cross || fitType == PartType.Elbow))
                {
                    retData = paramters;
                    return retData ;
                }

                // 获取接口集合
                ConnectorSet connectorSet = fitting.MEPModel.ConnectorManager.Connectors;
                // Only fittings with 2 to 4 connectors are handled, the range of elbows, tees and
                // crosses.
                if (connectorSet is null || connectorSet.Size <2 || connectorSet.Size > 4)
                {
                    retData = paramters;
                    return retData;
                }

                // 获取接口集合
                List<Connector> allConnectors = new List<Connector>();
                foreach (Connector connector in connectorSet)
                {
                    allConnectors.Add(connector);
                }

                // 找主接口并移除，剩后面的支管
                Connector mainCon;
                // mainCon is the first connector whose MEP connector info is flagged primary. It
                // stays in allConnectors for the pipe search below.
                GetMainConnector(allConnectors, out mainCon);

                // 获取最大的支管管径（暂时不考虑存在没有关联管道的接口）                
                Connector linkCon2;
                // The largest Pipe over all connectors, the primary one included, supplies the
                // main size. Without any connected Pipe an empty list is returned.
                Pipe pipe = GetMaxRadiusPipe(allConnectors, out linkCon2);
                if (pipe is null)
                {
                    retData = paramters;
                    return retData;
                }

                // 根据当前构建的二级族名的具体值，确认对应的参数是半径还是直径
                ConnectorParamterInfo paramInfo = FindConnectorParamterInfoFromCache(fitting);
                if (paramInfo is null || !paramInfo.IsValid())
                {
                    retData = paramters;
                    return retData;
                }

                // 根据不同族类型情况，采用不同的添加策略（弯头的接口顺序已经确认，直接根据规则设置主管支管大小到构建的大小参数）
                HWConnectorType conType = paramInfo.GetConnectorType();
                // For equal-diameter elbows, tees and crosses only one entry is produced, for the
                // main parameter, and the branch logic below is not reached.
                switch (conType)
                {
                    // 等径弯头，弯头路由规则集只有管径一个
                    case HWConnectorType.EqualDiameterElbow:
                    case HWConnectorType.EqualDiameterTee:
                        paramters.Add(new Tuple<FamilyInstance, string, double>(fitting, paramInfo._mainName, 
                            (paramInfo._bIsRadiusParam ? pipe.Diameter / 2 : pipe.Diameter)));
                        retData = paramters;
                        return retData;
                    case HWConnectorType.EqualDiameterCross:
                        paramters.Add(new Tuple<FamilyInstance, string, double>(fitting, paramInfo._mainName,
                            (paramInfo._bIsRadiusParam ? pipe.Diameter / 2 : pipe.Diameter)));
                        retData = paramters;
                        return retData;
                    default:
                        break;
                }
                // Value example: a largest pipe of diameter 0.5 gives 0.25 when the family's size
                // parameters are radii (_bIsRadiusParam) and 0.5 otherwise. The same halving
                // applies to every entry added below.
                paramters.Add(new Tuple<FamilyInstance, string, double>(fitting, paramInfo._mainName,
                    (paramInfo._bIsRadiusParam ? pipe.Diameter / 2 : pipe.Diameter)));

                // 移除主接口
                allConnectors.Remove(mainCon);

                // 得到一条支线接口
                Connector branchCon = null;
                // With one connector left, as in an elbow, that connector is the branch. With two
                // or three left, the branch is the first connector whose Z axis
                // MEPCurveCommon.IsParallel reports as parallel to the main connector's.
                if (allConnectors.Count != 1)
                {
                    XYZ basisZ = mainCon.CoordinateSystem.BasisZ;
                    branchCon = allConnectors.Find(connector => MEPCurveCommon.IsParallel(basisZ, connector.CoordinateSystem.BasisZ));
                }
                else
                    branchCon = allConnectors[0];

                // 设置第一个支管大小
                if (branchCon !=null)
                {
                    // 得到第二个支管
                    allConnectors.Remove(branchCon);

                    // 给第一支管设置
                    Pipe branchPipe;
                    // When the family uses the same parameter name for main and secondary sizes,
                    // no separate secondary entry is written. Otherwise a branch connector without
                    // a connected Pipe ends here, returning only the main entry.
                    if (!paramInfo._secondaryName.Equals(paramInfo._mainName))
                    {
                        branchPipe = MEPCurveCommon.FindFittingConnectMep(branchCon) as Pipe;
                        if (branchPipe !=null)
                            paramters.Add(new Tuple<FamilyInstance, string, double>(fitting, paramInfo._secondaryName,
                                (paramInfo._bIsRadiusParam ? branchPipe.Diameter / 2 : branchPipe.Diameter)));
                        else
                        {
                            retData = paramters;
                            return retData; 
                        }

                    }

                    // 继续按照剩余接口旋转方向顺序设置支管大小
                    Connector linkCon = null;
                    Pipe linkPipe = null;
                    Connector linkCon1 = null;
                    Pipe linkPipe1 = null;
                    // The remaining connectors are matched by position to _otherNames: the first
                    // to _otherNames[0], the second to _otherNames[1].
                    if (allConnectors.Count >=1 )
                    {
                        linkCon = allConnectors[0];
                        linkPipe = MEPCurveCommon.FindFittingConnectMep(linkCon) as Pipe;
                    }
                    if (allConnectors.Count == 2)
                    {
                        linkCon1 = allConnectors[1];
                        linkPipe1 = MEPCurveCommon.FindFittingConnectMep(linkCon1) as Pipe;
                    }
                    if (linkCon !=null && linkPipe!=null && paramInfo._otherNames.Count >0)
                        paramters.Add(new Tuple<FamilyInstance, string, double>(fitting, paramInfo._otherNames[0],
                                (paramInfo._bIsRadiusParam ? linkPipe.Diameter / 2 : linkPipe.Diameter)));

                    // If both remaining connectors map to the same parameter name, only the larger
                    // pipe is kept. For example, with pipes of 0.25 and then 0.33 the 0.25 entry
                    // is removed and 0.33 written. With 0.33 then 0.25, the first entry stays.
                    // With different names both entries are written.
                    if (linkCon1 != null && linkPipe1 != null && paramInfo._otherNames.Count > 1 &&
                        (!paramInfo._otherNames[0].Equals(paramInfo._otherNames[1]) || linkPipe1.Diameter > linkPipe.Diameter))
                    {
                        if (paramInfo._otherNames[0].Equals(paramInfo._otherNames[1]))
                            paramters.RemoveAt(paramters.Count - 1);
                        paramters.Add(new Tuple<FamilyInstance, string, double>(fitting, paramInfo._otherNames[1],
                                (paramInfo._bIsRadiusParam ? linkPipe1.Diameter / 2 : linkPipe1.Diameter)));
                    }

                    // Normal exit: falls through to the final return with every collected entry.
                    retData = paramters;
                }
                else
                {
                    retData = paramters;
                    return retData;
                }
            }
            catch (Exception)
            {
                // Any exception, such as one from a Revit API call, yields the entries gathered
                // before it.
                retData = paramters;
                return retData;
            }

            return retData;
        }

        /// <summary>
        /// 获取主接口
        /// 等于此时还有修改主接口（满足等径弯和等径四通）
        /// </summary>
        /// <param name="allConnectors"></param>
        /// <param name="mainCon"></param>
        public static void GetMainConnector(List<Connector> allConnectors, out Connector mainCon)
        {
            // Find returns the first primary connector or null and leaves the list unchanged.
            mainCon = allConnectors.Find(connector => connector.GetMEPConnectorInfo().IsPrimary);
        }

        /// <summary>
        /// 获取最大半径支管
        /// 即通过未主管的接口关联的管道直径判断
        /// </summary>
        /// <param name="allConnectors"></param>
        /// <param name="linkCon"></param>
        /// <returns></returns>
        public static Pipe GetMaxRadiusPipe(List<Connector> allConnectors, out Connector linkCon)
        {
            // 初始化接口
            linkCon = null;
            // Null or empty input gives null, with linkCon also null.
            if (allConnectors is null || allConnectors.Count == 0)
                return null;

            // 得到最大的支管管径（暂时不考虑存在没有关联管道的接口）
            double fMaxDiameter = -1000000000;
            Pipe linkPipe = null;
            // The start value -1000000000 is below any real diameter, so the first connected Pipe
            // always becomes the maximum. Later pipes replace it only when strictly larger, so a
            // tie keeps the earliest connector.
            for (int k = 0; k < allConnectors.Count; ++k)
            {
                MEPCurve linkMEP = MEPCurveCommon.FindFittingConnectMep(allConnectors[k]);

                // 检查是否存在链接的管道
                Pipe pipe = null;
                // Connectors with nothing attached, or attached to a duct, tray or other non-Pipe
                // curve, are skipped.
                if (!(linkMEP is null))
                {
                    pipe = linkMEP as Pipe;
                    if (pipe is null)
                        continue;

                    // 属性记录
                    if (pipe.Diameter > fMaxDiameter)
                    {
                        fMaxDiameter = pipe.Diameter;
                        linkCon = allConnectors[k];
                        linkPipe = pipe;
                    }
                }
            }

            // Null when no connector leads to a Pipe; linkCon is then null as well.
            return linkPipe;
        }

        /// <summary>
        /// 找出三通弯头四通上连接的管道最大值（管件一个接口应该不会有一个以上的管道）
        /// </summary>
        /// <param name="fitting"></param>
        /// <returns></returns>
        public static Pipe GetMaxRadiusPipe(FamilyInstance fitting)
        {
            try
            {
                List<MEPCurve> connectPipes = new List<MEPCurve>();
                List<FamilyInstance> connectFittings = new List<FamilyInstance>();

                // MEPCurveCommon collects the curves and fittings connected to this fitting; only
                // the curves are used here.
                MEPCurveCommon.FindFitConnectPipesAndFits(fitting,ref connectPipes,ref connectFittings);
                if (connectPipes.Count == 0)
                    return null;


                // Same strictly-greater scan as the connector overload: non-Pipe curves are
                // skipped and the first of equal diameters wins.
                double fMaxDiameter = -1000000000;
                Pipe linkPipe = null;
                foreach (MEPCurve linkCurve in connectPipes)
                {
                    Pipe pipe = linkCurve as Pipe;
                    // 属性记录
                    if (pipe is null)
                        continue;
                    if (pipe.Diameter > fMaxDiameter)
                    {
                        fMaxDiameter = pipe.Diameter;
                        linkPipe = pipe;
                    }
                }

                return linkPipe;
            }
            catch (Exception)
            {
                // Any exception during collection or the scan is reported as no pipe.
                return null;
            }
        }

        /// <summary>
        /// 查找构件相连管道和构件大小选择合适的构件类型
        /// </summary>
        /// <param name="element"></param>
        /// <param name="fittingType"></param>
        /// <returns></returns>
        public static FamilySymbol GetMepSuitableFitting(Document curDoc, Element element, RoutingPreferenceRuleGroupType fittingType,bool TeeWhenGetJunction = true)
        {
            FamilySymbol symbol;
            // Dispatch is by runtime type. TeeWhenGetJunction matters only for pipes and ducts.
            // Any other element, or an exception inside a lookup, gives null.
            try
            {
                // 如果为管道
                if (element is Pipe)
                    symbol = GetPipeSuitableFitting(curDoc, element as Pipe, fittingType, TeeWhenGetJunction);
                else if (element is Duct)
                    symbol = GetDuctSuitableFitting(curDoc, element as Duct, fittingType, TeeWhenGetJunction);
                else if (element is CableTray)
                    symbol = GetCableTraySuitableFitting(curDoc, element as CableTray, fittingType);
                else
                    return null;
            }
            catch (Exception)
            {
                return null;
            }

            return symbol;
        }

        /// <summary>
        ///  获取连接件更多属性信息
        ///  调整后，管道连接件族内连接件参数名称改为更多信息表述
        /// </summary>
        /// <param name="fitting"></param>
        /// <returns></returns>
        public static ConnectorParamterInfo GetPipeFittingConnectorParamterInfo(Document curDoc, FamilyInstance fitting)
        {
            // A cached family is returned without being reopened. Entries are added only further
            // down or by GetSprinklerFamilyInfo, both keyed by family UniqueId.
            string uniqueID = fitting.Symbol.Family.UniqueId;
            if (_familyConnectorParamterInfoCache.ContainsKey(uniqueID))
                return _familyConnectorParamterInfoCache[uniqueID];

            // EditFamily opens a separate family document. Every path after the try below, early
            // returns included, reaches the finally block that closes it.
            Document familyDoc = curDoc.EditFamily(fitting.Symbol.Family);
            if (familyDoc is null)
                return null;

            try
            {
                // 构造返回对象，连接件个数
                ConnectorParamterInfo paraInfo = new ConnectorParamterInfo();


                // 获取连接件信息
                FilteredElementCollector collector = new FilteredElementCollector(familyDoc);
                // All ConnectorElement instances in the family are collected, and their count
                // becomes _iConnectorNum.
                collector.OfClass(typeof(ConnectorElement));

                List<ConnectorElement> allConnectorEles = new List<ConnectorElement>();
                foreach (Element oEle in collector)
                {
                    allConnectorEles.Add(oEle as ConnectorElement);
                }

                paraInfo._iConnectorNum = allConnectorEles.Count;

                // 如果连接件不符合要求，则退出
                ConnectorElement mainCon = allConnectorEles.Find(con => con.IsPrimary);
                // A family without a primary connector is not cached, so later calls open it
                // again.
                if (mainCon is null)
                    return null;

                // 查找主连接件大小参数
                allConnectorEles.Remove(mainCon);
                // Size parameters are looked up through the connector's radius first. If the
                // primary connector's radius is not tied to a family parameter, _bIsRadiusParam is
                // set to false and diameter is used, and that choice is reused for every branch
                // connector.
                FamilyParameter mainConFamPara = GetFamilyParamterFromConnector(familyDoc, mainCon);
                if (mainConFamPara is null)
                {
                    paraInfo._bIsRadiusParam = false;
                    mainConFamPara = GetFamilyParamterFromConnector(familyDoc,mainCon, false);
                }
                // _mainName is left unset when neither radius nor diameter is associated; the info
                // is still built and may still be cached.
                if (mainConFamPara != null)
                    paraInfo._mainName = mainConFamPara.Definition.Name;

                // 判断支管名称需要改变
                // 寻找另外找到一条管道分支（获取主接口的旋转方向）
                // 支管次序如果有规范，则直接转换为数据根据规则集进行获取
                ConnectorElement branchCon = null;
                // One remaining connector, as in an elbow, is the branch directly. Otherwise the
                // branch is the first connector whose direction lies within about 5.7 degrees of
                // the main direction or its reverse, because |sin(angle)| < 0.1 only near 0 or 180
                // degrees. For example, 3 or 177 degrees gives 0.052, while 90 gives 1.
                if (allConnectorEles.Count != 1)
                {
                    XYZ basicZ = mainCon.Direction;
                    foreach (ConnectorElement con in allConnectorEles)
                        if (Math.Abs(Math.Sin(con.Direction.AngleTo(basicZ))) < 0.1)
                        {
                            branchCon = con;
                            break;
                        }
                }
                else
                    branchCon = allConnectorEles[0];

                // 根据接口名称顺寻进行获取
                if (branchCon != null)
                {
                    // The branch found here supplies _secondaryName and the other connectors
                    // supply _otherNames in collector order. GetFittingNewSize uses them the same
                    // way: secondary for the parallel branch, _otherNames by position for the
                    // rest.
                    allConnectorEles.Remove(branchCon);
                    FamilyParameter firstBranchConFamPara = GetFamilyParamterFromConnector(familyDoc, branchCon, paraInfo._bIsRadiusParam);
                    if (firstBranchConFamPara != null)
                        paraInfo._secondaryName = firstBranchConFamPara.Definition.Name;

                    // Connectors whose size is not tied to a family parameter add no name, so
                    // _otherNames can be shorter than the number of remaining connectors.
                    foreach (ConnectorElement con in allConnectorEles)
                    {
                        FamilyParameter branchConFamPara = GetFamilyParamterFromConnector(familyDoc, con, paraInfo._bIsRadiusParam);
                        if (branchConFamPara != null)
                            paraInfo._otherNames.Add(branchConFamPara.Definition.Name);
                    }

                    // 将构建加入缓存
                     if (paraInfo !=null)
                            _familyConnectorParamterInfoCache.Add(uniqueID, paraInfo);

                    // The info is cached only on this path, that is, when a branch connector was
                    // found.
                    return paraInfo;
                }

                // No branch connector was found, so null is returned and nothing is cached.
                return null;
            }
            catch (Exception)
            {
            }
            finally
            {
                // Closing with false discards the family document without saving, whether the
                // method succeeded, returned early or swallowed an exception.
                familyDoc.Close(false);
            }

            // Reached only after an exception was swallowed.
            return null;
        }

        /// <summary>
        /// 获取当前弯头可以修改的构件族类型
        /// 主条件：大小完全一致
        /// </summary>
        /// <param name="fitting"></param>
        /// <returns></returns>
        public static Tuple<FamilyInstance, FamilySymbol> GetPipeFittingSuitableSymbol(Document curDoc, FamilyInstance fitting)
        {
            try
            {
                if (fitting is null || !fitting.IsValidObject)
                    return null;

                PartType fitType = GetFittingFamilyPartType(fitting.Symbol);
                // Only tees, crosses, elbows and transitions are evaluated; other part types fall
                // through to the null at the end.
                if (fitType == PartType.Tee || fitType == PartType.Cross || fitType == PartType.Elbow || fitType == PartType.Transition)
                {
                    // 得到最大支管
                    Pipe newPipe = GetMaxRadiusPipe(fitting);
                    // The replacement symbol is chosen from the type and diameter of the largest
                    // connected Pipe.
                    if (newPipe is null)
                        return null;

                    // 检测族类型
                    FamilySymbol targetFittingSymbol = null;
                    // Tees search the Junctions group with the default TeeWhenGetJunction, so only
                    // Tee or Wye families qualify.
                    if (fitType == PartType.Tee)
                        targetFittingSymbol = GetPipeSuitableFitting(curDoc, newPipe, RoutingPreferenceRuleGroupType.Junctions);
                    else if (fitType == PartType.Transition)
                        targetFittingSymbol = GetPipeSuitableFitting(curDoc, newPipe, RoutingPreferenceRuleGroupType.Transitions);
                    else if (fitType == PartType.Elbow)
                        targetFittingSymbol = GetPipeSuitableFitting(curDoc, newPipe, RoutingPreferenceRuleGroupType.Elbows);
                    else if (fitType == PartType.Cross)
                        targetFittingSymbol = GetPipeSuitableFitting(curDoc, newPipe, RoutingPreferenceRuleGroupType.Crosses);


                    // 检查适合的大小是否为当前类型
                    if (targetFittingSymbol is null || fitting.Symbol.Id == targetFittingSymbol.Id)
                        return null;

                    // A pair is returned only when a different symbol fits. Null means the current
                    // type already matches or nothing could be determined.
                    return new Tuple<FamilyInstance, FamilySymbol>(fitting, targetFittingSymbol);
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// 根据分支线大小过去管件族大小
        /// </summary>
        /// <param name="fittingType">当前需要获取类型</param>
        /// <param name="TeeWhenGetJunction">获取支管三通的时候按照优先级排序</param>
        /// <returns></returns>
        public static FamilySymbol GetPipeSuitableFitting(Document curDoc, Pipe pipe, RoutingPreferenceRuleGroupType fittingType,bool TeeWhenGetJunction = true)
        {
            if (pipe != null)
            {
                // Rules come from the pipe's own type and are scanned in stored order. The first
                // rule whose symbol passes the filters and whose size range contains the pipe
                // diameter wins.
                PipeType oPipeType = pipe.PipeType;

                // 遍历管道路由大小规则集
                int iRuleNums = oPipeType.RoutingPreferenceManager.GetNumberOfRules(fittingType);
                for (int i = 0; i < iRuleNums; ++i)
                {
                    RoutingPreferenceRule RoutePreRule = oPipeType.RoutingPreferenceManager.GetRule(fittingType, i);
                    // A missing rule stops the search with null instead of trying later indices.
                    if (RoutePreRule is null)
                        return null;

                    FamilySymbol fs = curDoc.GetElement(RoutePreRule.MEPPartId) as FamilySymbol;
                    if (fs is null)
                        continue;

                    // 获取对应族类型
                    if (TeeWhenGetJunction && fittingType == RoutingPreferenceRuleGroupType.Junctions)
                    {
                        // With TeeWhenGetJunction true, junction rules for taps or other non-tee,
                        // non-wye families are skipped. When it is false, any junction family is
                        // allowed.
                        PartType fitType = GetFittingFamilyPartType(fs);
                        // 获取三通或斜三通
                        if (!(fitType == PartType.Tee || fitType == PartType.Wye))
                            continue;
                    }

                    // 遍历大小规则
                    int iCriNums = RoutePreRule.NumberOfCriteria;
                    // A rule may hold several criteria. Only PrimarySizeCriterion ones are
                    // checked, and any single match is enough.
                    for (int j = 0; j < iCriNums; ++j)
                    {
                        PrimarySizeCriterion cri = RoutePreRule.GetCriterion(j) as PrimarySizeCriterion;
                        // Both bounds are widened by 0.001 in Revit internal units. With a range
                        // of 0.5 to 1.0, a diameter of 1.0005 still matches but 1.002 does not.
                        if (cri!=null && pipe.Diameter > (cri.MinimumSize- 0.001) && pipe.Diameter < (cri.MaximumSize + 0.001))
                            return fs;
                    }
                }
            }

            // Null when the pipe is null or no rule's size range covers its diameter.
            return null;
        }

        /// <summary>
        /// 获取某类执行的路由类型
        /// </summary>
        /// <param name="fittingSymbol"></param>
        /// <returns></returns>
        public static RoutingPreferenceRuleGroupType GetRoutingGroupType(FamilySymbol fittingSymbol)
        {
            RoutingPreferenceRuleGroupType groupType = RoutingPreferenceRuleGroupType.Undefined;
            PartType fitType = GetFittingFamilyPartType(fittingSymbol);
            // Only Elbow, Transition, Tee and Cross have a group. Wye, taps, unions and every
            // other part type give Undefined.
            switch (fitType)
            {
                case PartType.Elbow:
                    return RoutingPreferenceRuleGroupType.Elbows;
                case PartType.Transition:
                    return RoutingPreferenceRuleGroupType.Transitions;
                case PartType.Tee:
                    return RoutingPreferenceRuleGroupType.Junctions;
                case PartType.Cross:
                    return RoutingPreferenceRuleGroupType.Crosses;
                default:
                    return groupType;
            }
        }

        /// <summary>
        /// 获取某类执行的路由类型
        /// </summary>
        /// <param name="mepCurves"></param>
        /// <returns></returns>
        public static RoutingPreferenceRuleGroupType GetRoutingGroupType(List<MEPCurve> mepCurves)
        {
            // 初始化返回的类型
            RoutingPreferenceRuleGroupType groupType = RoutingPreferenceRuleGroupType.Undefined;
            int iLinkMepNums = mepCurves.Count;
            // The group comes from how many curves meet. Two curves that
            // MEPCurveCommon.IsPipeParallel reports as parallel mean a transition, and two
            // non-parallel curves mean an elbow. Three mean a junction and four a cross; any other
            // count, including 0 or 1, gives Undefined.
            switch (iLinkMepNums)
            {
                case 2:
                    {
                        Line line = MEPCurveCommon.GetCurve(mepCurves[0]) as Line;
                        Line line1 = MEPCurveCommon.GetCurve(mepCurves[1]) as Line;

                        if (MEPCurveCommon.IsPipeParallel(line, line1))
                            return RoutingPreferenceRuleGroupType.Transitions;
                        else
                            return RoutingPreferenceRuleGroupType.Elbows;
                    }
                case 3:
                    return RoutingPreferenceRuleGroupType.Junctions;
                case 4:
                    return RoutingPreferenceRuleGroupType.Crosses;
                default:
                    break;
            }

            return groupType;
        }

        /// <summary>
        /// 获取喷淋族相关信息
        /// </summary>
        /// <param name="curDoc"></param>
        /// <param name="family"></param>
        /// <returns></returns>
        public static ConnectorParamterInfo GetSprinklerFamilyInfo(Document curDoc, Family family)
        {
            // 如果缓存中存在，则直接返回
            string uniqueID = family.UniqueId;
            // This shares the cache with the pipe fittings, so a family already read as a fitting
            // returns that entry unchanged.
            if (_familyConnectorParamterInfoCache.ContainsKey(uniqueID))
                return _familyConnectorParamterInfoCache[uniqueID];

            Document familyDoc = curDoc.EditFamily(family);
            if (familyDoc is null || (!familyDoc.IsFamilyDocument))
            {
                familyDoc.Close(false);
                return null;
            }

            // 获取连接件信息
            FilteredElementCollector collector = new FilteredElementCollector(familyDoc);
            // Sprinkler families must have exactly one connector. Any other count closes the
            // family and returns null without caching, so such a family is reopened on every call.
            List<Element> connectElements = collector.OfClass(typeof(ConnectorElement)).ToElements().ToList();
            if (connectElements.Count != 1)
            {
                familyDoc.Close(false);
                return null;
            }

            // The single connector's coordinate system, taken from the family document, is stored
            // with a connector count of 1.
            Transform tran = (connectElements[0] as ConnectorElement).CoordinateSystem;
            ConnectorParamterInfo familyInfo = new ConnectorParamterInfo(1, tran);
            _familyConnectorParamterInfoCache.Add(uniqueID, familyInfo);

            // 关闭文档
            familyDoc.Close(false);
            // The family document is closed without saving before the cached info is returned.
            return familyInfo;
        }

        /// <summary>
        /// 移除显示等类型的管道路由规则
        /// </summary>
        /// <param name="pType"></param>
        /// <param name="fitRuleGroupType"></param>
        /// <returns></returns>
        public static bool RemovePipeTypeRoutingPreferenceRule(PipeType pType, RoutingPreferenceRuleGroupType fitRuleGroupType, out List<RoutingPreferenceRule> oldRules)
        {
            // oldRules is created before the try, so after a failure it still holds the rules read
            // up to that point.
            oldRules = new List<RoutingPreferenceRule>();
            try
            {
                // 遍历此弯头类型下的所有规则
                int iRuleNums = pType.RoutingPreferenceManager.GetNumberOfRules(fitRuleGroupType);
                // Rules are copied before any removal, so the returned list can be passed back to
                // SetPipeTypeRoutingPreferenceRule to restore the group.
                for (int i = 0; i < iRuleNums; ++i)
                {
                    RoutingPreferenceRule rule = pType.RoutingPreferenceManager.GetRule(fitRuleGroupType, i);
                    if (rule is null)
                        continue;
                    oldRules.Add(rule);
                }

                // 移除该弯头子类下所有已添加的规则
                for (int i= iRuleNums - 1; i >=0; --i)
                {
                    // Removal runs from the last index down, so each RemoveRule leaves the lower
                    // indices pointing at rules not yet removed. With three rules, ascending
                    // removal would shift rule 2 into index 1 and then find no rule at index 2.
                    pType.RoutingPreferenceManager.RemoveRule(fitRuleGroupType, i);
                }
            }
            catch (Exception )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 设置管道类型路由规则集
        /// </summary>
        /// <param name="pType"></param>
        /// <param name="fitRuleGroupType"></param>
        /// <param name="rules"></param>
        /// <returns></returns>
        public static bool SetPipeTypeRoutingPreferenceRule(PipeType pType,RoutingPreferenceRuleGroupType fitRuleGroupType, List<RoutingPreferenceRule> rules)
        {
            try
            {
                // 移除该弯头子类下所有已添加的规则
                List<RoutingPreferenceRule> oldRules = null;
                // The group is emptied first so the list replaces it instead of extending it. The
                // removed rules and the success flag are not used, and a null list leaves the
                // group empty.
                RemovePipeTypeRoutingPreferenceRule(pType, fitRuleGroupType, out oldRules);


                // 逐条添加规则
                if (rules != null)
                    foreach (RoutingPreferenceRule rule in rules)
                    {
                        // Rules are added in list order. An exception partway leaves only the
                        // rules added so far and returns false.
                        pType.RoutingPreferenceManager.AddRule(fitRuleGroupType, rule);
                    }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 获取连接件大小关联的族参数
        /// </summary>
        /// <param name="familyDoc"></param>
        /// <param name="connector"></param>
        /// <param name="isRadius">是否按半径参数获取</param>
        /// <returns></returns>
        private static FamilyParameter GetFamilyParamterFromConnector(Document familyDoc, ConnectorElement connector, bool isRadius = true)
        {
            // isRadius chooses between the connector's CONNECTOR_RADIUS and CONNECTOR_DIAMETER
            // built-in parameters.
            Parameter sizeParam = isRadius
                ? RevitParameterOperator.GetParameter(connector, BuiltInParameter.CONNECTOR_RADIUS)
                : RevitParameterOperator.GetParameter(connector, BuiltInParameter.CONNECTOR_DIAMETER);
            if (sizeParam is null)
                return null;

            // Gives the family parameter that drives that connector size, or null when the size is
            // not associated with one.
            return familyDoc.FamilyManager.GetAssociatedFamilyParameter(sizeParam);
        }
    
    }
}
