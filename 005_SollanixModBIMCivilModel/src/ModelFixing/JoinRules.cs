/*
 * Re-applies Revit geometry joins around one element according to its kind. DoJoin routes by name
 * and then by category to a per-kind routine. Each routine gathers neighbours whose bounding boxes
 * overlap the element and match a category filter, and may first undo an existing join before
 * calling ElementJoinHelper.JoinElementGeometry. Any exception for one neighbour is caught and
 * dropped, so the remaining neighbours are still processed. In the calls shown, the column or the
 * larger beam is always passed as the second argument.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Autodesk.Revit.DB;
using FuzzyString;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using NetTopologySuite.Geometries;

namespace Sollanix.ModBIM.CivilModel.ModelFixing
{
    /// <summary>
    /// 模型铸建连接规则库
    /// </summary>
    public partial class JoinRules
    {
        /// <summary>
        /// 执行铸建
        /// </summary>
        /// <param name="element"></param>
        public static void DoJoin(Element element)
        {
            // The name test runs before any category test, so an element whose name contains "浇带"
            // always goes to JoinByPouringBelt, whatever its category.
            if (element.Name.IndexOf("浇带",StringComparison.OrdinalIgnoreCase)>=0)
            {
                JoinByPouringBelt(element);
                return;
            }

            if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralColumns)
            {
                JoinByColumn(element);
                return;
            }
            if (element.Category.Id.IntegerValue == (int) BuiltInCategory.OST_StructuralFraming)
            {
                JoinByBeam(element);
                return;
            }
            // Structural foundations are handled like floors only when they are Floor objects.
            // Elements of any category not listed here are left unchanged.
            if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Floors || (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFoundation && element as Floor != null))
            {
                JoinByFloor(element);
                return;
            }
            if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Walls)
            {
                JoinByWall(element);
                return;
            }
        }



        /// <summary>
        /// 获取重叠的图元列表
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private static List<Element> GetIntersectElements(Element element, ElementFilter andFilter = null)
        {
            // Passing a null view gives the model bounding box. The filter then keeps elements
            // whose boxes overlap it, which is only a coarse overlap test rather than true solid
            // contact.
            var bb = element.get_BoundingBox(null);
            var outline = new ElementFilter[] { new BoundingBoxIntersectsFilter(new Outline(bb.Min, bb.Max)) };


            var collector = new FilteredElementCollector(element.Document);

            FilteredElementCollector ecltor;
            // With an extra filter, both conditions are combined with a logical AND, so a
            // neighbour must overlap and also match a listed category.
            if (andFilter == null)
            {
                ecltor = collector.WherePasses(outline.First());
            }
            else {
                var andFilters = new ElementFilter[] { outline.First(), andFilter };
                var lfilter = new LogicalAndFilter(andFilters.ToList());
                ecltor = collector.WherePasses(lfilter);
            }

            List<Element> elements = new List<Element>();
            foreach (var el in ecltor)
            {
                // The element itself always overlaps its own box, so it is skipped.
                if (el.Id.Equals(element.Id))
                {
                    continue;
                }
                // Columns are appended while everything else is pushed to the front, so
                // non-columns come first in reverse collector order and columns follow in
                // collector order. For example, the collector sequence wall A, column C, floor B
                // becomes B, A, C.
                if (el.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralColumns || el.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Columns)
                {
                    elements.Add(el);
                }
                else
                {
                    elements.Insert(0, el);
                }
            }
            return elements;
        }

        /// <summary>
        /// 梁铸建其余构件的规则
        /// </summary>
        /// <param name="element"></param>
        private static void JoinByBeam(Element element)
        {
            var elements = GetIntersectElements(element, new ElementMulticategoryFilter(
                new BuiltInCategory[] {
                    BuiltInCategory.OST_Floors , BuiltInCategory.OST_StructuralFraming
                }));

            // The beam's own length is read once and used as the tie-breaker when two beams have
            // equal sections.
            double len = element.GetElementLength();
            foreach (var e in elements)
            {
                try
                {
                    // Any existing join is removed first so the join order chosen below takes
                    // effect.
                    if (JoinGeometryUtils.AreElementsJoined(element.Document, e, element))
                    {
                        JoinGeometryUtils.UnjoinGeometry(element.Document, e, element);
                    }
                    if (e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Floors)
                    {
                        ElementJoinHelper.JoinElementGeometry(e, element);
                    }
                    else
                    {
                        // A positive result means the neighbour's b×h is larger. In every branch
                        // the larger-section beam ends up as the second argument. When sections
                        // are equal, the longer beam goes second, and on equal length the current
                        // beam goes second.
                        int rel = CompareBeamSection(e, element);
                        if (rel > 0)
                        {
                            ElementJoinHelper.JoinElementGeometry(element, e);
                        }
                        else if (rel < 0)
                        {
                            ElementJoinHelper.JoinElementGeometry(e, element);
                        }
                        else
                        {
                            if (e.GetElementLength().CompareTo(len) > 0)
                            {
                                ElementJoinHelper.JoinElementGeometry(element, e);
                            }
                            else
                            {
                                ElementJoinHelper.JoinElementGeometry(e, element);
                            }
                        }
                    }

                }
                catch { }
            }
        }

        /// <summary>
        /// 柱铸建其余构件的规则
        /// </summary>
        /// <param name="element"></param>
        private static void JoinByColumn(Element element)
        {
            var elements = GetIntersectElements(element, new ElementMulticategoryFilter(
                new BuiltInCategory[] {
                    BuiltInCategory.OST_Walls, BuiltInCategory.OST_Floors
                }));
            foreach (var e in elements)
            {
                try
                {
                    if (JoinGeometryUtils.AreElementsJoined(element.Document, e, element))
                    {
                        JoinGeometryUtils.UnjoinGeometry(element.Document, e, element);
                    }
                    ElementJoinHelper.JoinElementGeometry(e, element);
                }
                catch
                { }
            }
        }

        /// <summary>
        /// 墙铸建其余构件的规则
        /// </summary>
        /// <param name="element"></param>
        private static void JoinByWall(Element element)
        {
            var elements = GetIntersectElements(element, new ElementMulticategoryFilter(
               new BuiltInCategory[] {
                    BuiltInCategory.OST_StructuralColumns, BuiltInCategory.OST_Columns
               }));
            // Existing joins are removed first only when this parameter reads 1. With any other
            // value the join call runs directly, even if the wall and column are already joined.
            int wallJoinState = element.GetParameterByNameAsInt("墙连接");
            foreach (var e in elements)
            {
                try
                {
                    if (wallJoinState == 1 && JoinGeometryUtils.AreElementsJoined(element.Document, e, element))
                    {
                        JoinGeometryUtils.UnjoinGeometry(element.Document, e, element);
                    }
                    ElementJoinHelper.JoinElementGeometry(element, e);
                }
                catch { }
            }
        }

        /// <summary>
        /// 比较梁截面
        /// </summary>
        /// <param name="ele1"></param>
        /// <param name="ele2"></param>
        /// <returns></returns>
        private static int CompareBeamSection(Element ele1, Element ele2)
        {
            // Section area is the product of the type parameters "b" and "h". For example, 300×600
            // against 250×500 gives 180000 against 125000, so the result is positive and ele1 is
            // treated as the larger beam.
            double ele1SectionArea = ele1.Document.GetElement(ele1.GetTypeId()).GetParameterByNameAsDouble("b") * ele1.Document.GetElement(ele1.GetTypeId()).GetParameterByNameAsDouble("h");
            double ele2SectionArea = ele2.Document.GetElement(ele2.GetTypeId()).GetParameterByNameAsDouble("b") * ele2.Document.GetElement(ele2.GetTypeId()).GetParameterByNameAsDouble("h");
            return ele1SectionArea.CompareTo(ele2SectionArea);
        }
    }
}
