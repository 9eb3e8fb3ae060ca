/*
 * Builds basic walls along given curves for the decoration model. CreateWalls first looks for an
 * existing wall type matching name, core thickness and core material, and otherwise duplicates the
 * first basic wall type under that name. It then creates one wall per curve inside a single
 * transaction, setting base and top constraints and offsets on each. Finding or creating the type
 * happens before that transaction starts, because CreateWallType opens its own transaction. The
 * remaining helpers are a ray-casting point-in-loop test, a name-only wall type lookup and a
 * manual point transform.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Sollanix.BIM.Decoration.Modeling.AdditionRoomInfo;
using Sollanix.BIM.Decoration.Modeling.Utils;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using System;
using System.Collections.Generic;
using FamilyTool = Sollanix.ModBIM.CivilModel.Utils.FamilyTool;

namespace Sollanix.BIM.Decoration.Modeling.Modeling
{
    /// <summary>
    /// 墙模型工具
    /// </summary>
    public class WallModeling
    {
        /// <summary>
        ///     绘制墙方法
        /// </summary>
        /// <param name="wallLocationList">传入的线列表</param>
        /// <param name="wallTypeName">墙类型名称</param>
        /// <param name="baseLevel">基准标高</param>
        /// <param name="topLevel">顶部高度</param>
        /// <param name="materialId">墙材料</param>
        /// <param name="bottomOffset">底部偏移值</param>
        /// <param name="topOffset">顶部偏移值</param>
        /// <param name="thickness">墙层厚度</param>
        /// <param name="isStructural">是否是结构层</param>
        public static int CreateWalls(UIApplication uiapp, List<Curve> wallLocationList, string wallTypeName, Level baseLevel, Level topLevel, ElementId materialId, double bottomOffset, double topOffset, double thickness, bool isStructural)
        {
            // A null or empty curve list returns 0 before any document access or type creation.
            if (wallLocationList == null || wallLocationList.Count == 0)
            {
                return 0;
            }
            Document doc = uiapp.ActiveUIDocument.Document;
            WallType wallTypeCreate = null;
            //查询类型名称墙类型，并定义好方法将厚度厚度传入过去，材质传入过去
            wallTypeCreate = GetWallTypeWithSpecialParams(doc, wallTypeName, materialId, thickness);
            if (wallTypeCreate == null)
            {
                wallTypeCreate = CreateWallType(doc, thickness, materialId, wallTypeName);
            }

            // A missing base level, or a type that could be neither found nor created, creates
            // nothing and returns 0.
            if (baseLevel == null || wallTypeCreate == null)
            {
                return 0;
            }
            int sucessCount = 0;
            Transaction transaction = new Transaction(uiapp.ActiveUIDocument.Document, "墙生成");
            try
            {
                FailureHandlingOptions failureHandlingOptions = transaction.GetFailureHandlingOptions();
                // Warnings are discarded by the preprocessor so they do not interrupt the loop of
                // creations.
                failureHandlingOptions.SetFailuresPreprocessor(new Sollanix.QUAMEVIK.ToolKit.Revit.WarningDiscard());
                failureHandlingOptions.SetClearAfterRollback(true);
                transaction.SetFailureHandlingOptions(failureHandlingOptions);
                transaction.Start();
                for (int i = 0; i < wallLocationList.Count; i++)
                {
                    //generate the wall on one location
                    Wall wall = null;
                    try
                    {
                        // The unconnected height given here stops applying once
                        // SetWallLayoutParameters constrains the top to topLevel.
                        wall = Wall.Create(doc, wallLocationList[i], wallTypeCreate.Id, baseLevel.Id, 12.34, topOffset, true, isStructural);
                        if (wall != null)
                        {
                            SetWallLayoutParameters(wall, baseLevel, topLevel, bottomOffset, topOffset);
                            wall.SetElementParameterValue(BuiltInParameter.BUILDING_CURVE_GSTYLE_PLAN_PROJECTION_PARAM, 1);//设置墙的投影样式为中轴线

                            wall.CancelRoomBounding();
                        }
                        // Counts each curve whose creation and setup raised no exception,
                        // including the case where Wall.Create returned null.
                        sucessCount++;
                    }
                    catch (Exception ex)
                    {
                        // A wall that was created but failed during setup is deleted, so only
                        // fully configured walls stay, and it is not counted.
                        if (wall != null && wall.IsValidObject)
                        {
                            doc.Delete(wall.Id);
                        }
                    }
                }
                transaction.Commit();
            }
            catch (Exception ex)
            {
                // An exception outside the per-curve handler still commits, keeping the walls made
                // up to that point.
                if (transaction.HasStarted())
                {
                    transaction.Commit();
                }
            }
            return sucessCount;
        }

        /// <summary>
        /// Uses the first wall type whose Kind is Basic as a template. If the document has none, it
        /// returns null.
        /// </summary>
        public static WallType CreateWallType(Document document, double layerWidth, ElementId materialId, string wallName)
        {
            FilteredElementCollector termCollector = new FilteredElementCollector(document);
            termCollector.OfClass(typeof(WallType));
            foreach (WallType wallType in termCollector)
            {
                if (wallType.Kind.ToString().Equals("Basic"))
                {
                    //基础墙
                    WallType wallTypeCreat = null;
                    string nameCreat = wallName;
                    int k = 0;
                    Transaction transaction = new Transaction(document, "生成墙类型");
                    try
                    {
                        transaction.Start();
                        // Retries the duplicate with numbered names. If wallName is taken, it
                        // tries wallName-1, then wallName-2, and so on until one is accepted.
                        while (true)
                        {
                            try
                            {
                                wallTypeCreat = wallType.Duplicate(nameCreat) as WallType;
                                break;
                            }
                            catch (Autodesk.Revit.Exceptions.ArgumentException ex)
                            {
                                // An invalid name cannot be fixed by adding a suffix, so the loop
                                // stops with no type created.
                                if (!NamingUtils.IsValidName(nameCreat))
                                {
                                    break;
                                }
                                k++;
                                nameCreat = wallName + "-" + k;
                            }
                        }

                        transaction.Commit();
                    }
                    catch (Autodesk.Revit.Exceptions.InvalidOperationException ex)
                    {
                        if (transaction.HasStarted())
                        {
                            transaction.Commit();
                        }
                    }
                    // Null here means duplication failed. The caller then gets null and
                    // CreateWalls returns 0.
                    if (wallTypeCreat == null)
                    {
                        return null;
                    }
                    FamilyTool.SetCompoundStructure(wallTypeCreat, layerWidth, materialId);
                    return wallTypeCreat;
                }

            }

            //如果没有基本墙
            return null;
        }


        /// <summary>
        /// 获取一个符合条件（名称，结构层厚度，结构层材料）的墙类型
        /// </summary>
        /// <param name="document"></param>
        /// <param name="wallTypeName"></param>
        /// <param name="materialId"></param>
        /// <param name="coreWidth"></param>
        /// <returns></returns>
        public static WallType GetWallTypeWithSpecialParams(Document document, string wallTypeName, ElementId materialId, double coreWidth)
        {
            FilteredElementCollector termCollector = new FilteredElementCollector(document);
            termCollector.OfClass(typeof(WallType));
            foreach (WallType wallType in termCollector)
            {
                // Core width is compared with a 0.001 tolerance in document internal units. With
                // coreWidth 0.5, a type whose core is 0.5004 matches and one at 0.502 does not.
                if (wallType.Name.Equals(wallTypeName) &&
                    Math.Abs(FamilyTool.GetCoreWidth(wallType) - coreWidth) < 0.001)
                {
                    List<ElementId> mat = FamilyTool.GetCoreMaterial(wallType);
                    // The core must have exactly one material and it must be the requested one. A
                    // core of two layers is rejected even if one of them matches.
                    if (mat.Count == 1 && mat[0].IntegerValue == materialId.IntegerValue)
                    {
                        return wallType;
                    }
                }

            }
            return null;
        }

        /// <summary>
        /// Ray-casting test: an odd number of crossings between a long ray from the point and the
        /// loop's curves means inside. A point lying on a curve returns true with onSide set.
        /// </summary>
        public static bool CheckPointInside(XYZ pointXyz, CurveArray loop, out bool onSide)
        {
            //使用射线法判断 
            IntersectionResultArray resultArray = null;
            onSide = false;
            try
            {
                // The ray keeps the point's Z, so the test runs in the point's horizontal plane.
                // It is then extended 10000 units along that direction so it passes beyond the
                // loop.
                XYZ target = new XYZ(24, 5, pointXyz.Z);
                XYZ direction = (target - pointXyz).Normalize();
                target = pointXyz + direction * 10000;
                Line line = Line.CreateBound(pointXyz, target);
                if (line != null)
                {
                    int intersectCount = 0;
                    for (int i = 0; i < loop.Size; i++)
                    {
                        Curve curve = loop.get_Item(i);
                        if (curve != null)
                        {
                            //判断点在线上
                            if ((curve is Arc && ((Arc)curve).Center.DistanceTo(pointXyz) < 0.001 ? ((Arc)curve).Radius : curve.Distance(pointXyz)) < 0.01)
                            {
                                onSide = true;
                                return true;
                            }
                            SetComparisonResult setResult = line.Intersect(curve, out resultArray);
                            if (setResult == SetComparisonResult.Overlap && resultArray != null)
                            {
                                foreach (IntersectionResult ir in resultArray)
                                {
                                    XYZ irPoint = ir.XYZPoint;
                                    XYZ p01 = curve.GetEndPoint(0);
                                    XYZ p02 = curve.GetEndPoint(1);
                                    // Each crossing adds 1, and a crossing at the edge's upper-Y
                                    // endpoint adds 1 more. A ray through a vertex therefore
                                    // changes the parity only once, not twice.
                                    XYZ p1 = p02.Y > p01.Y ? p02 : p01;
                                    if (irPoint != null && irPoint.DistanceTo(p1) < 1e-06)
                                    {
                                        intersectCount++;
                                    }
                                    intersectCount++;
                                }
                            }
                        }
                    }
                    // One crossing through an edge interior gives a count of 1, which is inside.
                    // Two such crossings give 2, which is outside.
                    return intersectCount % 2 == 0 ? false : true;
                }

            }
            catch (Exception ex)
            {
                // Any geometry exception reports the point as outside, with onSide left false.
                return false;
            }
            return false;
        }
        /// <summary>
        ///     根据名称获取传入标明的墙类型
        /// </summary>
        /// <page name="document"></page>
        /// <page name="wallTypeName"></page>
        /// <returns></returns>
        private static WallType GetWallTypeWithSpecialName(Document document, string wallTypeName)
        {
            FilteredElementCollector termCollector = new FilteredElementCollector(document);
            termCollector.OfClass(typeof(WallType));
            foreach (WallType wallType in termCollector)
            {
                // Returns the first basic wall type with exactly this name and ignores thickness
                // and material.
                if (wallType.Kind.ToString().Equals("Basic") &&
                    wallType.Name.Equals(wallTypeName))
                {
                    return wallType;
                }
            }
            return null;
        }

        /// <summary>
        ///     根据三个高度的偏移参数设置墙的定位参数
        /// </summary>
        /// <page name="wall"></page>
        /// <page name="baseLevel"></page>
        /// <page name="baseLevelUp"></page>
        /// <page name="baseOffset"></page>
        /// <page name="topOffset"></page>
        /// <page name="realHeight"></page>
        private static void SetWallLayoutParameters(Wall wall, Level baseLevel, Level baseLevelUp, double bottomOffset, double topOffset)
        {
            // The topOffset argument is used as the top offset and the base offset is
            // written last, after the base constraint is fixed, so it applies to the final base
            // level.
            double realHeight = topOffset;
            // The base offset is zeroed while the base level is being set and is written last,
            // once both constraints are in place.
            wall.get_Parameter(BuiltInParameter.WALL_BASE_CONSTRAINT).Set(baseLevel.Id);
            wall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).Set(0);
            wall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).Set(baseLevelUp.Id);
            wall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).Set(realHeight);
            wall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).Set(bottomOffset);
        }
        /// <summary>
        ///     按变换转换点的坐标
        /// </summary>
        /// <page name="xyz"></page>
        /// <page name="transform"></page>
        /// <returns></returns>
        private XYZ TransformXyz(XYZ xyz, Transform transform)
        {
            double x = xyz.X;
            double y = xyz.Y;
            double z = xyz.Z;

            XYZ basisX = transform.BasisX;
            XYZ basisY = transform.BasisY;
            XYZ basisZ = transform.BasisZ;
            XYZ origin = transform.Origin;

            // Computes origin + x·BasisX + y·BasisY + z·BasisZ, which maps the point as
            // Transform.OfPoint does. With identity bases and origin (1,0,0), the point (2,3,4)
            // becomes (3,3,4).
            double x2 = x * basisX.X + y * basisY.X + z * basisZ.X + origin.X;
            double y2 = x * basisX.Y + y * basisY.Y + z * basisZ.Y + origin.Y;
            double z2 = x * basisX.Z + y * basisY.Z + z * basisZ.Z + origin.Z;

            return new XYZ(x2, y2, z2);
        }
    }
}
