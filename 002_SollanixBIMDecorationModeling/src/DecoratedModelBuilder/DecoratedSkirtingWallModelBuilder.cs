/*
 * Builds skirting as thin walls of given types, placed along the room boundary and along curves
 * around the room's columns. InitParams reads seven parameters, converts height, boundary distance
 * and bottom offset from millimetres to feet, and collects the boundary curves, the boundary
 * segments and a 2D point outline of the room. BuildModel finds the columns inside that outline
 * and turns them into base curves. In one transaction it then calls GenerateBoundarySurface and
 * creates a wall on each column curve. The protected overrides supply this builder's offsets,
 * heights and wall-type choices to the base builder, and derived builders reuse skirDist2Bound and
 * skirBtmOffset.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using System;
using System.Collections.Generic;

namespace Sollanix.BIM.Decoration.Modeling.DecoratedModelBuilder
{
    /// <summary>
    /// 生成墙面踢脚线
    /// </summary>
    public class DecoratedSkirtingWallModelBuilder : DecoratedWallColStructWallSurfaceBuilder
    {
        /// <summary>
        /// Wall types from entries 1 and 2; structType is also used for every wall built on a
        /// column curve.
        /// </summary>
        private WallType architWallType = null;
        private WallType structType = null;
        /// <summary>
        /// Skirting height in feet, used as the height of each created wall.
        /// </summary>
        private double skirtingHeight;
        /// <summary>
        /// Gap between the room boundary and the skirting, in feet; shared with derived builders.
        /// </summary>
        protected double skirDist2Bound;
        /// <summary>
        /// Height of the skirting bottom above the level, in feet; used as each wall's base offset.
        /// </summary>
        protected double skirBtmOffset;

        /// <summary>
        /// 生成模型接口:不再进行框选门洞,使用参数进行框选
        /// </summary>
        /// <param name="paramArray">传入参数列表
        ///    [0]：Room--构造房间
        ///    [1]：踢脚线构造墙类型 
        ///    [2]：踢脚线结构墙类型
        ///    [3]：Document--模型文档
        ///    [4]：踢脚线高度
        ///    [5]：踢脚线距边界距离
        ///    [6]：踢脚线底部偏移
        ///    </param>
        /// <returns>成功：true，反之：false</returns>
        public override void BuildModel(Object[] paramArray)
        {
            // Returns before any transaction is opened when the array is malformed.
            if (!InitParams(paramArray)) return;
            List<Curve> structBasicCurveList = new List<Curve>();
            List<Element> columnList = new List<Element>();
            //1.获取室内已知结构柱列表
            HyRoomUtils.GetColumnsInsideRoom(room, this.roomBoundPoint2DList, columnList);
            //2.获取室内柱列表的附近实体的轮廓线列表,用于墙洞的框选
            GetRoomInsidedColumnBasicList(columnList, structBasicCurveList);
            //3.开启事务--开始创建装饰模型
            Transaction transaction = new Transaction(document);
            FailureHandlingOptions opts = transaction.GetFailureHandlingOptions();
            opts.SetFailuresPreprocessor(new WarningDiscard());
            // Warnings are discarded so they do not block the commit.
            transaction.SetFailureHandlingOptions(opts);
            try
            {
                transaction.Start("创建装饰模型");
                //1.按照房间轮廓生成装饰墙
                this.GenerateBoundarySurface(null);
                //2.按照柱子的轮廓按生成装饰墙
                if (structBasicCurveList.Count > 0)
                {
                    // Column curves are built with structType, whatever the column's kind.
                    this.GenerateDecoratedModel(this.structType, structBasicCurveList);
                }
                transaction.Commit();
            }
            catch (Exception ex)
            {
                // Any exception rolls back both the boundary walls and the column walls.
                transaction.RollBack();
            }
        }

        /// <summary>
        /// 初始化生成模型参数信息
        /// </summary>
        /// <param name="paramArray">传入参数列表
        ///    [0]：Room--构造房间
        ///    [1]：踢脚线构造墙类型 
        ///    [2]：踢脚线结构墙类型
        ///    [3]：Document--模型文档
        ///    [4]：踢脚线高度
        ///    [5]：踢脚线距边界距离
        ///    [6]：踢脚线底部偏移
        ///    </param>
        /// <returns>成功：true，反之：false</returns>
        protected override bool InitParams(Object[] paramArray)
        {
            try
            {
                // Seven entries are required; a non-double in the numeric slots throws and returns
                // false.
                if (paramArray.Length != 7) return false;

                this.room = paramArray[0] as Room;
                this.architWallType = paramArray[1] as WallType;
                this.structType = paramArray[2] as WallType;
                this.document = paramArray[3] as Document;
                // E.g. a 100 mm height becomes 100 / 304.8 ≈ 0.328 ft.
                this.skirtingHeight = (double)paramArray[4] / 304.8;
                this.skirDist2Bound = (double)paramArray[5] / 304.8;
                this.skirBtmOffset = (double)paramArray[6] / 304.8;
                this.baseLevel = room.GetLevel();

                this.roomBoundSegList = new List<BoundarySegment>();
                // Unlike the sweep builder, this fills roomBoundSegList together with the curves.
                this.roomBoundList = room.GetBoundaryCurves(this.roomBoundSegList);
                this.roomBoundPoint2DList = new List<HyPoint2D>();
                for (int i = 0; i < this.roomBoundList.Count; i++)
                {
                    IList<XYZ> points = roomBoundList[i].Tessellate();
                    // Skipping index 0 keeps shared curve endpoints from appearing twice in the
                    // outline.
                    for (int j = 1; j < points.Count; j++)
                    {
                        this.roomBoundPoint2DList.Add(new HyPoint2D(points[j].X, points[j].Y));
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 生成装饰模型
        /// </summary>
        /// <param name="skirtType">墙踢脚线类型</param>
        /// <param name="basicList">基础曲线列表</param>
        protected void GenerateDecoratedModel(WallType skirtType, List<Curve> basicList)
        {
            foreach (Curve curve in basicList)
            {
                //1.生成墙
                try
                {
                    // Height is skirtingHeight and base offset is skirBtmOffset; the wall is
                    // neither flipped nor structural.
                    Wall wall = Wall.Create(document, curve, skirtType.Id, baseLevel.Id, skirtingHeight, skirBtmOffset, false, false);
                    if (wall != null)
                    {
                        // Each new wall goes to HyRoomUtils.CancelRoomBounding; a failure on one
                        // curve skips only that curve.
                        HyRoomUtils.CancelRoomBounding(wall);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// 返回指定图元的基础轮廓偏移距离
        /// </summary>
        /// <param name="element">指定图元</param>
        /// <returns>偏移距离</returns>
        protected override double GetBasicCurveMaxParalleDist(Element element)
        {
            if (element is Wall)
            {
                // Walls add half their width to the gap, e.g. a 200 mm wall with a 10 mm gap gives
                // 110 mm (in feet); other elements use the gap alone.
                return ((element as Wall).Width * 0.5) + this.skirDist2Bound;
            }
            else
            {
                return this.skirDist2Bound;
            }
        }

        /// <summary>
        /// 检查是否按指定图元生成
        /// </summary>
        /// <param name="element">指定图元</param>
        /// <returns>始终返回true</returns>
        protected override bool CheckGenerateByCurve(Element element)
        {
            return true;
        }

        /// <summary>
        /// 获取指定墙洞的框选墙类型
        /// </summary>
        /// <param name="plasterElement">指定墙洞</param>
        /// <returns>框选墙类型</returns>
        protected override WallType GetSurfaceType(Element plasterElement)
        {
            if (plasterElement is Wall drtWall)
            {
                // Stacked walls fall through to null, as do elements with no category or a
                // category other than columns.
                if (drtWall.WallType.Kind != WallKind.Stacked)
                {
                    if (!CheckIsStructualWall(drtWall))
                    {
                        return this.structType;
                    }
                    else
                    {
                        return this.architWallType;
                    }
                }
            }
            else
            {
                if (plasterElement.Category != null)
                {
                    BuiltInCategory category = (BuiltInCategory)(plasterElement.Category.Id.IntegerValue);
                    // Architectural and structural columns both use structType.
                    if (category == BuiltInCategory.OST_Columns || category == BuiltInCategory.OST_StructuralColumns)
                    {
                        return this.structType;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 获取室内已知结构柱的对应两边边
        /// </summary>
        /// <param name="columnList">结构柱列表</param>
        /// <param name="structBasicCurveList">结构柱对应两边边列表</param>
        protected void GetRoomInsidedColumnBasicList(List<Element> columnList, List<Curve> structBasicCurveList)
        {
            foreach (var item in columnList)
            {
                // Each column appends its curves to the shared list.
                this.ParseColumnBasicCurves(item, structBasicCurveList);
            }
        }

        /// <summary>
        /// 返回指定框选图元的偏移距离
        /// </summary>
        /// <param name="surfaceType">指定框选图元的类型</param>
        /// <returns>偏移距离</returns>
        protected override double GetSurfaceHorOffsetDist(WallType surfaceType)
        {
            // Half the skirting type's width plus the gap, e.g. a 20 mm type with a 5 mm gap gives
            // 15 mm, expressed in feet.
            return surfaceType.Width * 0.5 + this.skirDist2Bound;
        }

        protected override double GetSurfaceVerOffsetDist(WallType surfaceType)
        {
            // The vertical offset is the skirting bottom offset, whatever the type.
            return this.skirBtmOffset;
        }

        protected override double GetSurfaceHeight2RoomGround()
        {
            // Top of the skirting above the room floor, e.g. a 0.1 ft offset plus a 0.328 ft
            // height gives 0.428 ft.
            return this.skirBtmOffset + this.skirtingHeight;
        }
    }
}
