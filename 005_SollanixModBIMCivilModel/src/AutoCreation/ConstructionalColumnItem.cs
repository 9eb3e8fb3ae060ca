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
    /// Records a constructional column, the point where it is placed, and the walls it belongs to.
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
    }
}
