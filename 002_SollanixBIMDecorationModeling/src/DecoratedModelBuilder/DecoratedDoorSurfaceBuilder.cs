/*
 * Door variant of the window surface builder with its own initialisation and instance selection;
 * BuildModel defers entirely to the base.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB;
using Sollanix.BIM.Decoration.Modeling.ViewModel.ViewModelItem;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;

namespace Sollanix.BIM.Decoration.Modeling.DecoratedModelBuilder
{
    /// <summary>
    /// 装饰设处理门时的构造类
    /// </summary>
    public class DecoratedDoorSurfaceBuilder : DecoratedWindowSurfaceBuilder
    {
        public override void BuildModel(object[] paramArray)
        {
            base.BuildModel(paramArray);
        }

        /// <summary>
        /// Needs exactly five entries: room, interior and exterior wall types, top floor type and
        /// document. It caches the room's boundary curves, its level and a flattened 2D outline.
        /// Any exception, such as one from a null room, returns false.
        /// </summary>
        protected override bool InitParams(object[] paramArray)
        {
            if (paramArray == null || paramArray.Length != 5)
            {
                return false;
            }

            try
            {
                room = paramArray[0] as Room;
                interSurfaceType = paramArray[1] as WallType;
                exterSurfaceType = paramArray[2] as WallType;
                topSurfaceType = paramArray[3] as FloorType;
                document = paramArray[4] as Document;
                roomBoundList = room.GetBoundaryCurves(null);
                baseLevel = room.GetLevel();
                roomBoundPoint2DList = new List<HyPoint2D>();
                //每段曲线不取第一个点，因为它等于上一段曲线的最后一个点
                for (int i = 0; i < roomBoundList.Count; i++)
                {
                    // Tessellated points are projected to XY; a room bounded by four lines yields
                    // four points, one per corner.
                    var temPoints = roomBoundList[i].Tessellate();
                    for (int j = 1; j < temPoints.Count; j++)
                    {
                        roomBoundPoint2DList.Add(new HyPoint2D(temPoints[j].X, temPoints[j].Y));
                    }
                }
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }

        protected override List<FamilyInstance> GetValidInstances()
        {
            //描述：是否只获取开口到房间里面的门窗
            return room.GetRelatedDoorWindow(true);
        }

    }
}
