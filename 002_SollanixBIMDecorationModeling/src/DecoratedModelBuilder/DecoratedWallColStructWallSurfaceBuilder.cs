/*
 * Builds decoration layers for a room's structural walls and columns in two Revit transactions.
 * The first creates the boundary surfaces, handing them a dictionary that maps walls to opening
 * loops, and then the column surfaces. The second transaction cuts the collected loops into the
 * layers. Column outlines come from each column's solid: they are moved to the height of the room
 * boundary and pushed outward by the layer's horizontal offset, and then a surface is raised on
 * each curve. GetSurfaceType returns the configured wall type only for walls that pass
 * CheckIsStructualWall and for column categories.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;

namespace Sollanix.BIM.Decoration.Modeling.DecoratedModelBuilder
{
    /// <summary>
    /// 依照房间边界与门窗，生成建筑结构面层
    /// </summary>
    public class DecoratedWallColStructWallSurfaceBuilder : DecoratedWallBuildingWallSurfaceBuilder
    {
        /// <summary>
        /// 构建装饰模型
        /// </summary>
        public override void BuildModel(params object[] paramArray)
        {
            // If InitParams rejects the arguments, nothing is created and no transaction is
            // opened.
            if (!InitParams(paramArray)) return;
            List<Element> columnList = new List<Element>();
            HyRoomUtils.GetColumnsInsideRoom(room, roomBoundPoint2DList, columnList);
            // The dictionary is handed to the boundary pass and read only after the first commit.
            // Each wall key with at least one loop gets its openings added.
            Dictionary<Wall, List<CurveLoop>> decoratedLayerOpeningDict = new Dictionary<Wall, List<CurveLoop>>();
            Transaction tran = new Transaction(document);
            FailureHandlingOptions failureHandlingOptions = tran.GetFailureHandlingOptions();
            // The failure handling options set up here are reused for the opening transaction
            // below, so both passes process Revit failures the same way.
            WarningDiscard warnDiscard = new WarningDiscard();
            failureHandlingOptions.SetFailuresPreprocessor(warnDiscard);
            tran.SetFailureHandlingOptions(failureHandlingOptions);
            try
            {
                tran.Start("创建装饰模型");
                GenerateBoundarySurface(decoratedLayerOpeningDict);
                GenerateColumnSurface(columnList);
                tran.Commit();
            }
            catch (Exception)
            {
                // Any failure drops every boundary and column surface from this run, and the
                // error is passed on so the opening pass below does not run.
                tran.RollBack();
                throw;
            }

            // Openings go in a second transaction so they are added to surfaces that are already
            // committed. A failure here rolls back only the openings and is not rethrown, which
            // leaves the created surfaces in place.
            Transaction openingTran = new Transaction(document);
            try
            {
                openingTran.SetFailureHandlingOptions(failureHandlingOptions);
                openingTran.Start("添加洞口");
                foreach (KeyValuePair<Wall, List<CurveLoop>> pair in decoratedLayerOpeningDict)
                {
                    if (pair.Value.Count > 0)
                    {
                        AddOpening2Surface(pair.Key, pair.Value);
                    }
                }
                openingTran.Commit();
            }
            catch (Exception)
            {
                openingTran.RollBack();
            }
        }

        /// <summary>
        /// 获取目标类型的装饰层类型
        /// </summary>
        protected override WallType GetSurfaceType(Element plasterElement)
        {
            if (plasterElement is Wall)
            {
                // A wall gets the configured type only when CheckIsStructualWall accepts it. Other
                // walls, and elements without a category, fall through to null.
                if (CheckIsStructualWall((Wall)plasterElement))
                {
                    return this.wallType;
                }
            }
            else if (plasterElement.Category != null)
            {
                // The category's integer id is cast to BuiltInCategory so that both architectural
                // and structural columns match.
                var builtInCategory = (BuiltInCategory)(plasterElement.Category.Id.IntegerValue);
                if (builtInCategory == BuiltInCategory.OST_Columns || builtInCategory == BuiltInCategory.OST_StructuralColumns)
                {
                    return this.wallType;
                }
            }
            return null;
        }

        /// <summary>
        /// 解析柱子的基础曲线(朝向墙面的曲线，不与墙面贴合而是与柱截面一样大，高度与墙相同)
        /// </summary>
        protected bool ParseColumnBasicCurves(Element column, List<Curve> basicCurveList)
        {
            //找到朝向墙面的平面
            Solid solid = BooleanOperation.GetOriginalSolid(column);
            List<PlanarFace> planarFaceList = new List<PlanarFace>();
            ElementCommonFunc.GetPlanarFacesByNormal(solid, new XYZ(0, 0, -1), planarFaceList);
            if (planarFaceList.Count == 0) return false;
            // Only the first face found for the downward normal, and that face's first edge loop,
            // are used as the column outline. A solid without such a face makes the method return
            // false without adding any curves.
            IList<CurveLoop> planarEdgeLoops = planarFaceList[0].GetEdgesAsCurveLoops();
            XYZ originalPointOfOb = ElementCommonFunc.CalculateCenter(planarEdgeLoops[0]);//原始轮廓的中心位置
            // Only the Z difference is used, so the outline keeps its XY position and is moved to
            // the height of the first room boundary curve's start point.
            XYZ wallCenterPoint = roomBoundList[0].GetEndPoint(0);//随便取一个点
            XYZ offCenterDist = new XYZ(0, 0, (wallCenterPoint - originalPointOfOb).Z);//使原始轮廓的Z坐标与墙中心线重合
            var fustrumCurveLoop = planarEdgeLoops[0];
            var wallType = GetSurfaceType(column);
            double surfaceHorOffset = GetSurfaceHorOffsetDist(wallType);
            foreach (var curve in fustrumCurveLoop)
            {
                Curve clone = HyLine.Clone(curve, offCenterDist, false);
                if(clone is Line)
                {
                    var sp = clone.GetEndPoint(0);
                    var ep = clone.GetEndPoint(1);
                    TGLine2D line2d = MathCalcFunc.MakeLine(sp.X, sp.Y, ep.X, ep.Y);
                    HyPoint2D projectPt = new HyPoint2D();
                    // When no perpendicular foot can be found, the moved line is kept without any
                    // horizontal offset.
                    if (MathCalcFunc.CalcPerpendicularPoint(new HyPoint2D(originalPointOfOb.X, originalPointOfOb.Y), line2d, ref projectPt))
                    {
                        // The foot from the outline centre to the edge gives the outward
                        // direction. The edge moves out by surfaceHorOffset, and then each end is
                        // stretched by the same amount. Example: for a 0.4 square column centred
                        // at the origin with an offset of 0.05, the edge from (-0.2,0.2) to
                        // (0.2,0.2) becomes (-0.25,0.25) to (0.25,0.25).
                        XYZ moveDist = new XYZ(projectPt.X - originalPointOfOb.X, projectPt.Y - originalPointOfOb.Y, 0).Normalize() * surfaceHorOffset;
                        sp = sp + moveDist;
                        ep = ep + moveDist;
                        var centerPt = (sp + ep) * 0.5;
                        sp = sp + (sp - centerPt).Normalize() * surfaceHorOffset;//两端拉伸
                        ep = ep + (ep - centerPt).Normalize() * surfaceHorOffset;//两端拉伸
                    
                        clone = Line.CreateBound(sp,ep);
                    }
                }
                else
                {
                    clone = HyLine.ArcExt_Indent(clone as Arc, - surfaceHorOffset);//向中心位置移动surfaceHorOffset
                }
                double surfaceVerOffset= GetSurfaceVerOffsetDist(this.wallType);
                // The vertical shift is applied only when the offset from this.wallType differs
                // from zero by more than 0.001.
                if (MathCalcFunc.CompareValue(surfaceVerOffset, 0, 0.001) != 0)
                {
                    XYZ moveDistZ = XYZ.BasisZ * surfaceVerOffset;//竖直方向移动
                    clone = HyLine.Clone(clone, moveDistZ, false);
                }
                basicCurveList.Add(clone);
            }
            return true;
        }

        /// <summary>
        /// 基于柱截面基础曲线，生成结构柱装饰层
        /// </summary>
        private void GenerateColumnSurface(List<Element> columnList)
        {
            foreach (Element column in columnList)
            {
                List<Curve> curveList = new List<Curve>();
                // A false result leaves curveList empty, so that column gets no surface.
                ParseColumnBasicCurves(column, curveList);

                foreach (var curve in curveList)
                {
                    // Each curve is wrapped separately so one failed surface doesn't stop the
                    // rest. Every surface is decHeight minus btmOffset high.
                    try
                    {
                        GenerateSurfaceByCurve(curve,this.wallType.Id,this.decHeight - this.btmOffset);
                    }
                    catch(Exception)
                    {
                    }
                }
            }
        }

    }
}
