/*
 * Static helpers that measure wall openings for windows, doors and opening elements: their
 * vertical extent, their two side points on a wall's location curve, and their top and bottom Z
 * values, plus a power-of-two count for splitting a length. Each method stands alone and shares no
 * state. The side-point and Z methods return false instead of throwing when an element lacks the
 * expected data or a Revit call fails, so callers must check the bool before using the out values.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Sollanix.ModBIM.CivilModel.AutoCreation;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
namespace Sollanix.ModBIM.CivilModel.Utils
{
    public class WallTool
    {
        /// <summary>
        /// 获得洞口高度
        /// </summary>
        /// <param name="windoor"></param>
        /// <param name="dMinZval"></param>
        /// <param name="dMaxZval"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetHoleHeight(Element windoor, out double dMinZval, out double dMaxZval)
        {
            // The height comes from the element's geometry bounding box, so it spans the whole
            // solid of the family rather than its head and sill parameters; a box from Z 0 to 7
            // gives 7, with dMinZval 0 and dMaxZval 7.
            BoundingBoxXYZ box = HMRevitAlgorithm.GetBoundingBox_ByGeometry(windoor);
            dMaxZval = box.Max.Z;
            dMinZval = box.Min.Z;
            return dMaxZval - dMinZval;
        }

        /// <summary>
        /// 得到洞口左右点
        /// </summary>
        /// <param name="curvw"></param>
        /// <param name="windoor"></param>
        /// <param name="leftPt"></param>
        /// <param name="rightPt"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetHoleLeftAndRightPtOnWallLoc(Curve curvw, Element windoor, out XYZ leftPt, out XYZ rightPt)
        {
            // Both outs start as null so an early false return leaves nothing stale; after an
            // exception, a point already set before the failure stays set, so only the bool can be
            // trusted.
            leftPt = null;
            rightPt = null;
            try
            {
                // -1 marks the width as unknown; only family instances get a width before the
                // check below, so other non-opening elements always fall through to the wall-based
                // width.
                double windoorWidth = -1;
                XYZ windoorCenter = null; // 找到门窗的位置
                // 判断是否是门窗族；
                if (!(windoor is FamilyInstance))
                {
                    Autodesk.Revit.DB.Opening opening = windoor as Autodesk.Revit.DB.Opening;
                    if (opening != null) // 说明是 洞口族
                    {
                        // BoundaryRect gives two opposite corners of the opening rectangle; both
                        // side points take a corner's X and Y and the mean of the two Z values, so
                        // corners at Z 2 and 8 put each point at Z 5.
                        XYZ leftDownPt = opening.BoundaryRect[0];
                        XYZ rightUpPt = opening.BoundaryRect[1];
                        // 判断是那个点大
                        if (MathCalcFunc.CompareValue(leftDownPt.Z, rightUpPt.Z, 0.01) > 0)
                        {
                            // The tolerance comparison of the corner Z values, within 0.01,
                            // decides which corner supplies the left point and which the right.
                            leftPt = new XYZ(rightUpPt.X, rightUpPt.Y, (rightUpPt.Z + leftDownPt.Z) / 2);
                            rightPt = new XYZ(leftDownPt.X, leftDownPt.Y, (rightUpPt.Z + leftDownPt.Z) / 2);
                        }
                        else
                        {
                            rightPt = new XYZ(rightUpPt.X, rightUpPt.Y, (rightUpPt.Z + leftDownPt.Z) / 2);
                            leftPt = new XYZ(leftDownPt.X, leftDownPt.Y, (rightUpPt.Z + leftDownPt.Z) / 2);
                        }
                        // Opening points are returned as they are, without the Get2DPoint
                        // projection used on the line and arc paths below.
                        return true;
                    }
                    else
                    {
                        BoundingBoxXYZ box = HMRevitAlgorithm.GetBoundingBox_ByGeometry(windoor);
                        // Elements that are neither family instances nor openings use the midpoint
                        // of their geometry bounding box as the center.
                        windoorCenter = (box.Max + box.Min) / 2.0;
                    }
                }
                else
                {
                    windoorWidth = ElementGeometryTool.GetWindowDoorWidth(windoor as FamilyInstance);
                    // A family instance's center is its location point; this cast assumes a
                    // point-based placement, and anything else ends in the catch.
                    windoorCenter = ((windoor.Location as LocationPoint).Point);
                }
                // A width below 0.001 is treated as missing and recomputed from the wall curve and
                // the element; if that also fails, no points can be placed.
                if (windoorWidth < 0.001) // 判断window是否正常
                {
                    windoorWidth = ElementGeometryTool.GetWindowDoorWidth(curvw, windoor);
                    if (windoorWidth < 0.001)
                        return false;
                }
                if (curvw is Line)
                {
                    // On a straight wall the sides lie half the width either way along the
                    // normalized direction: center (10,0,3), direction (1,0,0) and width 4 give
                    // left (8,0,3) and right (12,0,3) before Get2DPoint, so left is always on the
                    // line-start side.
                    XYZ direc = ((curvw as Line).Direction).Normalize();
                    leftPt = AutoCreateFloor.Get2DPoint(windoorCenter - direc * windoorWidth / 2);
                    rightPt = AutoCreateFloor.Get2DPoint(windoorCenter + direc * windoorWidth / 2);
                    return true;
                }
                else if (curvw is Arc)
                {
                    // On an arc wall the side points are found along the arc: an arc from the
                    // wall's start to the center is extended at its end by half the width and its
                    // end becomes the right point; then an arc from the center to that right point
                    // is extended at its start by half the width and its start becomes the left
                    // point.
                    Arc arc = ParamsHelper.SafeCreateArcAtArc(AutoCreateFloor.Get2DCurve(curvw) as Arc, AutoCreateFloor.Get2DPoint(curvw.GetEndPoint(0)),
                                                              AutoCreateFloor.Get2DPoint(windoorCenter));
                    arc = ElementGeometryTool.GetExtensionCurve(arc, 0, windoorWidth / 2) as Arc;
                    rightPt = arc.GetEndPoint(1);
                    arc = ParamsHelper.SafeCreateArcAtArc(arc, AutoCreateFloor.Get2DPoint(windoorCenter), rightPt);
                    arc = ElementGeometryTool.GetExtensionCurve(arc, windoorWidth / 2, 0) as Arc;
                    leftPt = arc.GetEndPoint(0);
                    return true;
                }
                // Curves other than lines and arcs are not handled.
                return false;

            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 得到洞口顶部Z值
        /// </summary>
        /// <param name="document"></param>
        /// <param name="windoor"></param>
        /// <param name="dZva"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetHoleMaxZ(Document document, FamilyInstance windoor, out double dZva)
        {
            // This large negative value stays in dZva whenever false is returned.
            dZva = -1000000000;
            try
            {
                //先判断是门窗
                int categoryid = (int)windoor.Category.Id.IntegerValue;
                // Only windows and doors are measured; any other category returns false.
                if (categoryid.Equals((int)BuiltInCategory.OST_Windows) || categoryid.Equals((int)BuiltInCategory.OST_Doors))
                {
                    // 2020.07.27 修复过门的高度BUG。过门可能无底高度。
                    double height_elevation = 0;  // 为修复门窗无底高度BUG而新增
                    // The host level's elevation is looked up among all levels by id; if no level
                    // matches, the elevation stays 0.
                    ElementId levelid = (ElementId)RevitParameterOperator.GetElementParamterValue(windoor, BuiltInParameter.FAMILY_LEVEL_PARAM); // 得到洞口底部标高
                    List<Level> allLevels = LevelTool.GetAllLevels(document);
                    foreach (Level level in allLevels)
                    {
                        if (level.Id.Equals(levelid))
                            height_elevation = level.Elevation; // 有底高度
                    }
                    // 门窗高度。
                    double height_window = (double)RevitParameterOperator.GetElementParamterValue(windoor, BuiltInParameter.INSTANCE_HEAD_HEIGHT_PARAM);  // 底高度值
                    // The top is the level elevation plus the head height parameter, so level 10
                    // and head height 7 give 17; a head height below 0.001 instead takes the top
                    // from the instance's bounding box in the active view, which is an absolute Z.
                    if (height_window < 0.001) // 没有底高度
                    {
                        dZva = windoor.get_BoundingBox(document.ActiveView).Max.Z; // 顶部高度大于底部高度
                        return true;
                    }
                    else // 有底度
                    {
                        dZva = height_elevation + height_window;
                        return true;
                    }

                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 得到洞口底部Z值
        /// </summary>
        /// <param name="document"></param>
        /// <param name="windoor"></param>
        /// <param name="dZva"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetHoleMinZ(Document document, FamilyInstance windoor, out double dZva)
        {
            // The same negative value is left in dZva on failure.
            dZva = -1000000000;
            try
            {
                int categoryid = (int)windoor.Category.Id.IntegerValue;
                if (categoryid.Equals(BuiltInCategory.OST_Windows) || categoryid.Equals(BuiltInCategory.OST_Doors))
                    return false;
                else
                {
                    // The bottom is the host level's elevation, found by id and left at 0 when no
                    // level matches, plus the sill height parameter: level 10 and sill 3 give 13.
                    double height_elevation = 0;
                    ElementId levelid = RevitParameterOperator.GetElementParamterValue(windoor, BuiltInParameter.FAMILY_LEVEL_PARAM) as ElementId; // 得到洞口底部标高
                    List<Level> allLevels = LevelTool.GetAllLevels(document);
                    foreach (Level level in allLevels)
                    {
                        if (level.Id.Equals(levelid))
                            height_elevation = level.Elevation;
                    }
                    // 门窗高度
                    double height_window = (double)RevitParameterOperator.GetElementParamterValue(windoor, BuiltInParameter.INSTANCE_SILL_HEIGHT_PARAM);
                    dZva = height_elevation + height_window;
                    return true;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 得到大于最大孔洞跨度的最小数倍 2的倍数个
        /// </summary>
        /// <param name="unitLen"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetNumSpil(double unitLen, double MaxLen)
        {
            // A zero, negative or tiny length on either side yields 0.
            if (unitLen < 0.001 || MaxLen < 0.001)
                return 0;

            int num = 0;
            int span = 0; // 跨数
            double tol = MathTool.mmToRevit(5);
            // The loop halves MaxLen and doubles the count until a piece is at most unitLen minus
            // a 5 mm tolerance from MathTool.mmToRevit: unitLen 3 and MaxLen 10 go 10, 5, 2.5,
            // giving span 2 and result 4; if MaxLen already fits, the loop never runs and 0 comes
            // back, not 1.
            while (MaxLen > unitLen - tol)
            {
                span += 1;
                num = (int)Math.Pow(2, span);
                MaxLen = MaxLen / 2;
            }

            return num;
        }
    }
}
