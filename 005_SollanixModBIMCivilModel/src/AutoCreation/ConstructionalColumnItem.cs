/*
 * Holds the data for one constructional column placed along walls: the placed family instance,
 * where and in which direction it sits, its height, the walls it belongs to and whether it is next
 * to an opening. It has no logic, so every property stays null, zero or false until a caller
 * assigns it.
 */
namespace Sollanix.ModBIM.CivilModel.AutoCreation
{
    #region File using reference
    using System.Collections.Generic;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Structure;
    using Autodesk.Revit.DB.Architecture;
    using Autodesk.Revit.UI;
    #endregion

    /// <summary>
    /// Direction is the wall line direction at LayoutPoint, so it should be set together with that
    /// point and the walls in BlongWalls.
    /// </summary>
    public class ConstructionalColumnItem
    {

        /// <summary>
        /// 构造柱
        /// </summary>
        public FamilyInstance ConstructionalColumn { get; set; }

        /// <summary>
        /// 布置点
        /// </summary>
        public XYZ LayoutPoint { get; set; }

        /// <summary>
        /// 属于墙体集合
        /// </summary>
        public List<Wall> BlongWalls { get; set; }

        /// <summary>
        /// 柱长边方向（布置点处的墙线方向）
        /// </summary>
        public XYZ Direction { get; set; }

        /// <summary>
        /// 柱高
        /// </summary>
        public double Height { get; set; }

        /// <summary>
        /// 是否在洞口边
        /// </summary>
        public bool IsBesideHole { get; set; }
    }
}
