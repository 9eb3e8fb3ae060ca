/*
 * Creates walls along a set of curves on the current level. StartGengrate caches the parameters,
 * resolves the current level and the one above it, and reuses or creates a wall type with the
 * requested core width. It then opens one transaction, rewrites every curve in place through
 * AdjustLocationCurveByCompound, and builds one wall per curve that is still non-null, with
 * SetWallLayoutParameters fixing each wall's base and top. AdjustLocationCurveByCompound maps each
 * curve through InstanceBuilder._DwgTrans and shifts it sideways so the wall's core, rather than
 * its full thickness, is centred on the given curve. Curves that fail to convert become null and
 * are skipped. The return value counts the non-null curves whose creation did not throw.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB.Structure;

using Sollanix.QUAMEVIK.ToolKit.Revit;

using Sollanix.ModBIM.CivilModel.Utils;
using Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam;

namespace Sollanix.ModBIM.CivilModel.StructureAPI.Modeling
{
    public class WallModeling : BaseModeling
    {
        bool isStructural;
        /// <summary>
        /// Shares the array object of param._Curve, so rewriting its entries in
        /// AdjustLocationCurveByCompound also changes the caller's curves.
        /// </summary>
        Curve[] locationCurveArray;
        /// <summary>
        /// Added above the upper level, and used only when an upper level distinct from the base
        /// level exists.
        /// </summary>
        double topOffset;
        /// <summary>
        /// Width given to the first core layer of a newly created wall type. It is not applied to a
        /// type reused by name.
        /// </summary>
        double width;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="uiapp"></param>
        /// <param name="param"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int StartGengrate(
            UIApplication uiapp,
            WallsParam param,
            int count
            )
        {

            //参数缓存
            this._uiapp = uiapp;
            this._counts = count;
            _Name = param._Name;
            _SysmbolName = param._SymbolName;
            this.locationCurveArray = param._Curve;
            this.topOffset = param._TopOffset;
            this.width = param._Width;
            this.isStructural = param._Structural;
            Document _docment = _uiapp.ActiveUIDocument.Document;
            bool bUseSameName = param._bUseSameNameFamilySymbol;

            _baseLevel = LevelTool.GetCurrentLevel(_docment);
            _baseLevelUp = LevelTool.GetUpLevel(_docment, _baseLevel, MathTool.mmToRevit(100));    // +1F，注意以后种子文件修改异常    
            // With no upper level, the base level stands in. SetWallLayoutParameters then gives
            // the wall a fixed height instead of a top constraint.
            _baseLevelUp = _baseLevelUp == null ? _baseLevel : _baseLevelUp;//顶在屋面处理
            WallType wallType = null;
            //旧板墙族需要使用新的接口进行建模，新板墙使用统一接口即可
            if (bUseSameName)
            {
                // Reuse is by exact name only, so an existing type keeps its own layer widths even
                // when they differ from width.
                wallType = GetWallTypeWithSpecialName(_docment, _Name);
            }
            if (wallType == null)
            {
                // CreateWallType opens its own transactions, so it runs here before the main
                // transaction starts; Revit does not allow starting one transaction while another
                // is open.
                wallType = this.CreateWallType(_docment, this.width, _Name, _SysmbolName);
            }


            if (_baseLevel == null || wallType == null)
            {
                //Over
                return 0;
            }

            int iCounts = 0;
            Transaction ts_mainModeling = new Transaction(_uiapp.ActiveUIDocument.Document, "墙建模事务");
            try
            {
                FailureHandlingOptions options_ts1 = ts_mainModeling.GetFailureHandlingOptions();
                options_ts1.SetFailuresPreprocessor(new MyFailuresPreprocessor());
                options_ts1.SetClearAfterRollback(true);
                ts_mainModeling.SetFailureHandlingOptions(options_ts1);

                ts_mainModeling.Start();
                // Curves are rewritten before the loop so that each Wall.Create below receives the
                // mapped and shifted curve. This step iterates _counts, so the array needs at
                // least count entries.
                AdjustLocationCurveByCompound(wallType);
                for (int i = 0; i < _counts; i++)
                {
                    try
                    {
                        // Curves that AdjustLocationCurveByCompound failed to convert are null
                        // here and create no wall.
                        if (locationCurveArray[i] != null)
                        {
                            // The height and offset passed here are overwritten right after
                            // creation. SetWallLayoutParameters sets the base offset to 0 and
                            // either ties the top to the upper level plus topOffset or sets a
                            // fixed height.
                            Wall wall = Wall.Create(_docment, locationCurveArray[i], wallType.Id, _baseLevel.Id, 12.34, topOffset, true, isStructural);
                            if (wall != null)
                            {
                                this.SetWallLayoutParameters(wall);
                                RevitParameterOperator.SetElementParameterValue(wall,
                                    (BuiltInParameter)(-1001122), 1);//设置剪裁标记 
                            }
                            iCounts++;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // A failing curve skips only its own wall; the rest are built in the same
                        // transaction.
                        continue;
                    }
                }//foreach locationCurve

                ts_mainModeling.Commit();
            }
            catch (System.Exception ex)
            {
                // Commits only when Start was reached, which keeps any walls created before the
                // failure.
                if (ts_mainModeling.HasStarted())
                {
                    ts_mainModeling.Commit();
                }
            }

            //Over
            return iCounts;
        }

        /// <summary>
        /// 依据墙层的宽度调整线的位置----移动轴线
        /// </summary>
        /// <param name="wallType"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool AdjustLocationCurveByCompound(WallType wallType)
        {
            bool? bleftCurveOffsetInside = null;                    //左核心偏移位置(0,外;1,内;null,与轴线重合的情况)
            double leftAllWallsWidthOutsideCore = 0.0;                       //左侧墙核心面到轴线的距离
            double rightAllWallsWidthOutCore = 0.0;                     //右侧墙核心面到轴线的距离
            double movedCurveDistance = 0.0;                            //线条移动距离
            try
            {
                //墙芯厚度
                double coreWidth = FamilyTool.GetCoreWidth(wallType);
                // The wall is created centred on its full thickness, so the curve must be shifted
                // by the distance between the wall centre and the core centre for the core to sit
                // on the given curve.
                CompoundStructure cs = wallType.GetCompoundStructure();
                if (cs != null)
                {
                    // A type whose layers are all core skips the branch below, leaving
                    // bleftCurveOffsetInside null so no shift is made.
                    int iFirstCoreLayerIndex = cs.GetFirstCoreLayerIndex();
                    int iLastCoreLayerIndex = cs.GetLastCoreLayerIndex();
                    IList<CompoundStructureLayer> layers = cs.GetLayers();

                    //非对称墙体
                    if (iFirstCoreLayerIndex != 0 || iLastCoreLayerIndex != (layers.Count - 1))
                    {
                        // When the core starts at the first layer, every non-core layer lies on
                        // the right, so only those widths are summed and the shift goes the
                        // opposite way.
                        if (iFirstCoreLayerIndex == 0)
                        {
                            bleftCurveOffsetInside = false;
                            for (int k = iLastCoreLayerIndex + 1; k < layers.Count; k++)
                                rightAllWallsWidthOutCore += layers[k].Width;
                        }
                        else if (iLastCoreLayerIndex != (layers.Count - 1))
                        {
                            //左侧墙
                            int iCount = 0;
                            for (iCount = 0; iCount < iFirstCoreLayerIndex; iCount++)
                            {
                                leftAllWallsWidthOutsideCore += layers[iCount].Width;

                            }
                            //右侧墙
                            for (iCount = iLastCoreLayerIndex + 1; iCount < layers.Count; iCount++)
                            {
                                rightAllWallsWidthOutCore += layers[iCount].Width;

                            }

                            // With layers on both sides, equal totals (within 0.001) leave the
                            // core centred and no shift is made. Otherwise the shift goes toward
                            // the side with the larger total.
                            if (Math.Abs(leftAllWallsWidthOutsideCore - rightAllWallsWidthOutCore) >= 0.001)
                            {
                                bleftCurveOffsetInside = leftAllWallsWidthOutsideCore > rightAllWallsWidthOutCore ? true : false;
                            }
                        }
                        else//全偏移
                        {
                            // When the core ends at the last layer, every non-core layer lies on
                            // the left.
                            bleftCurveOffsetInside = true;
                            for (int k = 0; k < iFirstCoreLayerIndex; k++)
                                leftAllWallsWidthOutsideCore += layers[k].Width;
                        }

                    }
                }


                //移动线条位置
                if (bleftCurveOffsetInside.HasValue)
                {
                    double moveNum = bleftCurveOffsetInside.Value ? leftAllWallsWidthOutsideCore : rightAllWallsWidthOutCore;
                    // Take 20 on the left, a 200 core and 50 on the right, for a width of 270. The
                    // right side is larger, so the shift is 100 + 50 - 135 = 15. With only 20 on
                    // the left and a 200 core (width 220), the shift is 100 + 20 - 110 = 10.
                    movedCurveDistance = coreWidth / 2.0 + moveNum - (wallType.Width / 2.0);
                }
            }
            catch (System.Exception ex)
            {
            }




            // This loop runs even when the layer analysis above threw. Each curve is then shifted
            // only if bleftCurveOffsetInside was set.
            for (int i = 0; i < this._counts; i++)
            {
                try//如果单条线转换出现问题直接跳过
                {


                    XYZ pt1 = this.locationCurveArray[i].GetEndPoint(0);
                    XYZ pt2 = this.locationCurveArray[i].GetEndPoint(1);
                    // Each endpoint is divided by the transform's Scale and then mapped through
                    // the transform.
                    pt1 = InstanceBuilder._DwgTrans.OfPoint(pt1 / InstanceBuilder._DwgTrans.Scale);
                    pt2 = InstanceBuilder._DwgTrans.OfPoint(pt2 / InstanceBuilder._DwgTrans.Scale);

                    // Curves that are neither Line nor Arc keep their original, unmapped geometry.
                    if (this.locationCurveArray[i] is Line)
                    {
                        Line line = Line.CreateBound(pt1, pt2);

                        // Rotating by -π/2 about Z turns the line's direction to its right-hand
                        // side. A line from (0,0,0) to (1,0,0) gives a direction of (0,-1,0), so
                        // it moves toward -Y when bleftCurveOffsetInside is true and toward +Y
                        // when it is false.
                        Transform tranfrom = Transform.CreateRotation(XYZ.BasisZ, System.Math.PI / -2.0);
                        XYZ pt1_r = TransformXyz(pt1, tranfrom);
                        XYZ pt2_r = TransformXyz(pt2, tranfrom);

                        //偏移左右墙长度
                        if (bleftCurveOffsetInside.HasValue)
                        {
                            XYZ direction = (pt2_r - pt1_r).Normalize();
                            if (!bleftCurveOffsetInside.Value)
                            {
                                direction = -direction;
                            }
                            pt1 += direction * movedCurveDistance;
                            pt2 += direction * movedCurveDistance;
                            line = Line.CreateBound(pt1, pt2);
                        }
                        this.locationCurveArray[i] = line;
                    }
                    else if (this.locationCurveArray[i] is Arc)
                    {
                        Arc arc = this.locationCurveArray[i] as Arc;
                        double dStart = arc.GetEndParameter(0);
                        double dEnd = arc.GetEndParameter(1);
                        // The end parameters are raw, not normalized, so their mean gives the
                        // arc's midpoint. That point goes through the same mapping as the
                        // endpoints, and the three points rebuild the arc.
                        XYZ mid = arc.Evaluate(((dStart + dEnd) / 2.0), false);
                        mid = InstanceBuilder._DwgTrans.OfPoint(mid / InstanceBuilder._DwgTrans.Scale);
                        arc = Arc.Create(pt1, pt2, mid);

                        //偏移左右墙长度
                        if (bleftCurveOffsetInside.HasValue)
                        {
                            XYZ centerpoint = arc.Center;
                            double angle1 = centerpoint.AngleTo(pt1);
                            double angle2 = centerpoint.AngleTo(pt2);

                            // Each point moves along its own radius, so the rebuilt arc stays
                            // concentric. These vectors start out pointing toward the centre.
                            XYZ directionMd = (centerpoint - mid).Normalize();
                            XYZ directionP1 = (centerpoint - pt1).Normalize();
                            XYZ directionP2 = (centerpoint - pt2).Normalize();
                            // The turning sense from pt1 through mid to pt2 sets which side is the
                            // outward normal, so the shift direction agrees with the line case.
                            if ((mid - pt1).CrossProduct(pt2 - mid).Z > 0)
                            {
                                directionMd = -directionMd;
                                directionP1 = -directionP1;
                                directionP2 = -directionP2;
                            }

                            // Combined with the flip above, a counterclockwise arc moves away from
                            // its centre when bleftCurveOffsetInside is true, so a radius of 10
                            // with a shift of 1 becomes 11.
                            if (!bleftCurveOffsetInside.Value)
                            {
                                directionMd = -directionMd;
                                directionP1 = -directionP1;
                                directionP2 = -directionP2;
                            }
                            pt1 += directionP1 * movedCurveDistance;
                            pt2 += directionP2 * movedCurveDistance;
                            mid += directionMd * movedCurveDistance;
                            arc = Arc.Create(pt1, pt2, mid);
                        }
                        this.locationCurveArray[i] = arc;
                    }

                }
                catch (System.Exception ex)
                {
                    // A curve that cannot be rebuilt, such as a line too short after mapping, is
                    // set to null so StartGengrate skips it.
                    this.locationCurveArray[i] = null;
                }

            }//end for locationCurveArray

            return true;
        }
        /// <summary>
        /// 创建墙类型
        /// </summary>
        /// <param name="document"></param>
        /// <param name="layerWidth"></param>
        /// <param name="wallName"></param>
        /// <param name="basicTypeName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private WallType CreateWallType(Document document, double layerWidth, string wallName, string basicTypeName)
        {
            //找到basic类型--这里可以改为模板
            FilteredElementCollector wallTypeCollector = new FilteredElementCollector(document);
            wallTypeCollector.OfClass(typeof(WallType));
            // The first type named basicTypeName whose duplication succeeds is used. With no such
            // type, the method returns null.
            foreach (WallType wType in wallTypeCollector)
            {
                if (wType.Name.Equals(basicTypeName))
                {
                    //复制
                    WallType newWallType = null;
                    string generateName = wallName;
                    int tempCount = 0;


                    Transaction ts_ceate = new Transaction(_uiapp.ActiveUIDocument.Document, "墙类型创建事务");
                    try
                    {
                        ts_ceate.Start();

                        //同时最大类型重名问题
                        while (true)
                        {
                            // Duplicate throws ArgumentException when the name is taken, and a
                            // numbered suffix is tried next. If the names wallName and wallName_1
                            // both exist, the new type is named wallName_2.
                            try
                            {
                                newWallType = (wType.Duplicate(generateName)) as WallType;
                                break;
                            }
                            catch (Autodesk.Revit.Exceptions.ArgumentException)
                            {
                                // If the exception occurs while no type has that name, the cause
                                // is something else. The loop then stops with newWallType still
                                // null instead of retrying.
                                if (GetWallTypeWithSpecialName(document, generateName) == null)
                                {
                                    break;
                                }
                                tempCount++;
                                generateName = wallName + "_" + tempCount.ToString();
                            }
                        }

                        ts_ceate.Commit();
                    }
                    catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                    {
                        if (ts_ceate.HasStarted())
                        {
                            ts_ceate.Commit();
                        }
                    }

                    //需要参数更改
                    if (newWallType != null)
                    {
                        //厚度设置
                        CompoundStructure cs = newWallType.GetCompoundStructure();
                        if (cs != null)
                        {
                            int firstcore = cs.GetFirstCoreLayerIndex();
                            int lastcore = cs.GetLastCoreLayerIndex();

                            Transaction ts = new Transaction(_uiapp.ActiveUIDocument.Document, "厚度设置");
                            try
                            {
                                ts.Start();
                                // Widths at or below 1e-6 leave the duplicated layers as they are.
                                if (layerWidth > 0.000001)
                                {
                                    //不能有2个实体墙层----BIMMODEL墙总是这样吗?
                                    for (int i = firstcore; i <= lastcore; i++)
                                    {
                                        // The first core layer takes the full width and any other
                                        // core layers are set to 0, so the core totals layerWidth.
                                        // For example, two core layers of 100 and 100 with a
                                        // layerWidth of 250 become 250 and 0.
                                        if (i != firstcore)
                                        {
                                            cs.SetLayerWidth(i, 0.0);
                                        }
                                        else
                                        {
                                            cs.SetLayerWidth(i, layerWidth);
                                        }

                                    }
                                    newWallType.SetCompoundStructure(cs);
                                }
                                ts.Commit();
                            }
                            catch (System.Exception ex)
                            {
                                if (ts.HasStarted())
                                {
                                    ts.Commit();
                                }
                            }

                        }


                        return newWallType;
                    }


                }
            }

            return null;


        }

        /// <summary>
        /// Returns the first wall type whose name matches exactly (ordinal and case-sensitive), or
        /// null if there is none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private WallType GetWallTypeWithSpecialName(Document document, string wallTypeName)
        {
            //找到目标类型
            FilteredElementCollector wallTypeCollector = new FilteredElementCollector(document);
            wallTypeCollector.OfClass(typeof(WallType));
            foreach (WallType wType in wallTypeCollector)
            {
                if (wType.Name.Equals(wallTypeName))
                {
                    return wType;

                }
            }
            return null;
        }

        /// <summary>
        /// 给墙实例设置布局相关参数信息
        /// </summary>
        /// <param name="wall"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetWallLayoutParameters(Wall wall)
        {
            double toffset = this.topOffset;

            // The base is the current level with zero offset, replacing the offset Wall.Create was
            // given.
            wall.get_Parameter(BuiltInParameter.WALL_BASE_CONSTRAINT).Set(this._baseLevel.Id);
            wall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).Set(0);

            //顶部标高问题：标高跨度为0时，设置顶部标高为高度偏移，默认设置为4米；标高相等时需要设置标高值
            if (this._baseLevel.Id == this._baseLevelUp.Id)
            {
                // 4000 mm converted to Revit's internal feet (about 13.12). In this case topOffset
                // is ignored.
                toffset = UnitUtils.ConvertToInternalUnits(4000, DisplayUnitType.DUT_MILLIMETERS);
                wall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).Set(toffset);
            }
            else
            {
                // Setting the height type to the upper level makes the top follow that level, with
                // topOffset added above it.
                wall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).Set(this._baseLevelUp.Id);
                wall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).Set(toffset);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private XYZ TransformXyz(XYZ xyz, Transform transform)
        {
            //算法修正
            double x = xyz.X, y = xyz.Y, z = xyz.Z;
            // Computes origin plus x, y and z times the basis vectors, which applies the transform
            // to a point. For the -π/2 rotation used above, (1,0,0) becomes (0,-1,0).
            XYZ basisX = transform.BasisX;
            XYZ basisY = transform.BasisY;
            XYZ basisZ = transform.BasisZ;
            XYZ origin = transform.Origin;
            double newX = x * basisX.X + y * basisY.X + z * basisZ.X + origin.X;
            double newY = x * basisX.Y + y * basisY.Y + z * basisZ.Y + origin.Y;
            double newZ = x * basisX.Z + y * basisY.Z + z * basisZ.Z + origin.Z;

            return new XYZ(newX, newY, newZ);
        }
    }
}
