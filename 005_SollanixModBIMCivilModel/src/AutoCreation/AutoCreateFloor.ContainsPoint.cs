using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Sollanix.ModBIM.CivilModel.AutoCreation
{
    public partial class AutoCreateFloor
    {
        /// <summary>
        /// 获取平面上包含点的其余构件：柱放入竖向列表，梁（及在考虑墙时的墙）放入水平列表
        /// </summary>
        /// <param name="ele">当前梁墙</param>
        /// <param name="point">当前梁墙中线端点（平面点）</param>
        /// <param name="verticalList">包含该点的柱</param>
        /// <param name="horizontalList">包含该点的梁墙</param>
        private void GetContainsPointElements(Element ele, XYZ point, out List<Element> verticalList, out List<Element> horizontalList)
        {
            verticalList = new List<Element>();
            horizontalList = new List<Element>();
            // The end point lies on a plan curve at Z = 0, so the search box spans every height.
            Outline outline = new Outline(new XYZ(point.X - this._1mm, point.Y - this._1mm, -1.0e4), new XYZ(point.X + this._1mm, point.Y + this._1mm, 1.0e4));
            // The collector lists every element whose bounding box reaches a square of twice _1mm
            // around the point, over ±10000 internal units in Z. The test uses boxes only, so an
            // element can be listed where its real geometry misses the point.
            FilteredElementCollector collector = new FilteredElementCollector(this.rvtDocument);
            collector.WhereElementIsNotElementType().WherePasses(new BoundingBoxIntersectsFilter(outline));
            foreach (Element element in collector)
            {
                // This skips the element itself. It also skips elements with no category, because
                // the cast below reads the category id.
                if (element.Id == ele.Id || element.Category == null)
                {
                    continue;
                }
                // Ids that match no BuiltInCategory value fall through both tests and are dropped.
                BuiltInCategory category = (BuiltInCategory)element.Category.Id.IntegerValue;
                if (category == BuiltInCategory.OST_Columns || category == BuiltInCategory.OST_StructuralColumns)
                {
                    verticalList.Add(element);
                }
                else if (category == BuiltInCategory.OST_StructuralFraming || (this.includeWall && element is Wall))
                {
                    horizontalList.Add(element);
                }
            }
        }
    }
}
