/*
 * Holds the join rules applied when a floor or a pouring belt meets other structure. Each rule
 * collects the elements that intersect the given one within a category filter. It removes any
 * existing geometry join with each of them, then joins the pair again through ElementJoinHelper,
 * and the argument order sets which element cuts. A failure on one neighbour is caught and
 * dropped, so the remaining neighbours are still processed.
 */
using Autodesk.Revit.DB;

namespace Sollanix.ModBIM.CivilModel.ModelFixing
{
    public partial class JoinRules
    {
        /// <summary>
        /// 楼板铸建其余构件的规则：梁、柱扣减楼板
        /// </summary>
        /// <param name="element"></param>
        private static void JoinByFloor(Element element)
        {
            // Walls and foundations are not in this filter, so their joins with the floor stay as
            // they are.
            var elements = GetIntersectElements(element, new ElementMulticategoryFilter(
                new BuiltInCategory[] {
                    BuiltInCategory.OST_StructuralFraming, BuiltInCategory.OST_StructuralColumns, BuiltInCategory.OST_Columns
                }));
            foreach (var e in elements)
            {
                try
                {
                    if (JoinGeometryUtils.AreElementsJoined(element.Document, e, element))
                    {
                        JoinGeometryUtils.UnjoinGeometry(element.Document, e, element);
                    }
                    // The same order as the beam and column rules give a floor.
                    ElementJoinHelper.JoinElementGeometry(element, e);
                }
                catch { }
            }
        }

        /// <summary>
        /// 后浇带铸建其余构件的规则：后浇带扣减与其重叠的墙、梁、板、柱
        /// </summary>
        /// <param name="element"></param>
        private static void JoinByPouringBelt(Element element)
        {
            // A wider set than the floor rule, so walls, floors and foundations are cut as well.
            var elements = GetIntersectElements(element, new ElementMulticategoryFilter(
                new BuiltInCategory[] {
                    BuiltInCategory.OST_Walls, BuiltInCategory.OST_Floors, BuiltInCategory.OST_StructuralFoundation,
                    BuiltInCategory.OST_StructuralFraming, BuiltInCategory.OST_StructuralColumns, BuiltInCategory.OST_Columns
                }));
            foreach (var e in elements)
            {
                try
                {
                    if (JoinGeometryUtils.AreElementsJoined(element.Document, e, element))
                    {
                        JoinGeometryUtils.UnjoinGeometry(element.Document, e, element);
                    }
                    // The belt is passed second, so it ends up cutting its neighbour.
                    ElementJoinHelper.JoinElementGeometry(e, element);
                }
                catch { }
            }
        }
    }
}
