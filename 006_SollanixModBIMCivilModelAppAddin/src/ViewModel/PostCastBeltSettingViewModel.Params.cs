/*
 * Turns the split lines drawn during the listener session into post-cast belt parameters and finds
 * the walls, beams and floors those lines cross. Drawn lines come from the listener's added
 * element ids. Each line's id is recorded in postCastBeltIdList and its parameters are built by
 * GetParam, and GenerateSplitSides then works on the whole list. The crossing tests filter the
 * ticked categories by the current level and, optionally, by selected type names, then test each
 * element's bounding box against the line in plan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Sollanix.ModBIM.CivilModel.StructureAPI.DataType;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel
{
    /// <summary>
    /// 由绘制的分割线得到后浇带参数与被分割的构件
    /// </summary>
    public partial class PostCastBeltSettingViewModel
    {
        /// <summary>
        /// 本次绘制的每条分割线一组参数，两侧边线已按相邻分割线调整
        /// </summary>
        private List<BuildPostCastBeltParam> GetParams()
        {
            List<BuildPostCastBeltParam> paramList = new List<BuildPostCastBeltParam>();
            // Every drawn curve's id is recorded even when GetParam returns null for it.
            foreach (CurveElement curveElement in GetSplitCurveElements())
            {
                this.postCastBeltIdList.Add(curveElement.Id);
                BuildPostCastBeltParam param = this.GetParam(curveElement.GeometryCurve);
                if (param != null)
                    paramList.Add(param);
            }
            // Runs after the loop so the whole list of parameters is available at once.
            this.GenerateSplitSides(paramList);
            return paramList;
        }

        /// <summary>
        /// 分割线穿过的墙、梁、板（按勾选的构件类别与当前楼层）；onlySelectedTypes为true时只取勾选的类型
        /// </summary>
        private List<Element> GetSplittingElemList(Line splitLine, bool onlySelectedTypes)
        {
            List<Element> elements = new List<Element>();
            // GenLevel is null for views with no associated level, and the level filter is then
            // skipped.
            ElementId levelId = this.rvtDocument.ActiveView.GenLevel?.Id;
            foreach (Element element in GetCheckedElements())
            {
                // Filters by level only when IsCurrentFloor is set and the view has a level.
                if (this.IsCurrentFloor && levelId != null && element.LevelId.IntegerValue != levelId.IntegerValue)
                    continue;
                // Skips elements whose type name is not in needArrangedTypeNames.
                if (onlySelectedTypes && this.needArrangedTypeNames.IndexOf(this.rvtDocument.GetElement(element.GetTypeId()).Name) < 0)
                    continue;
                // Elements without a model bounding box are skipped.
                BoundingBoxXYZ box = element.get_BoundingBox(null);
                if (box != null && CrossesBox(splitLine.GetEndPoint(0), splitLine.GetEndPoint(1), box))
                    elements.Add(element);
            }
            return elements;
        }

        /// <summary>
        /// 所有已绘制分割线穿过的构件
        /// </summary>
        private List<Element> GetPostCastBeltIntersectElementTypes()
        {
            List<Element> elements = new List<Element>();
            foreach (CurveElement curveElement in GetSplitCurveElements())
            {
                Line line = curveElement.GeometryCurve as Line;
                if (line == null)
                    continue;
                foreach (Element element in this.GetSplittingElemList(line, false))
                {
                    // Deduplicates by id, because one element can be crossed by several lines; the
                    // check is a linear scan over the elements collected so far.
                    if (!elements.Any(e => e.Id.IntegerValue == element.Id.IntegerValue))
                        elements.Add(element);
                }
            }
            return elements;
        }

        private IEnumerable<CurveElement> GetSplitCurveElements()
        {
            // Without a listener there are no drawn lines, so an empty sequence is returned.
            if (this.revitListener == null)
                return new List<CurveElement>();
            // OfType drops ids that no longer resolve to elements or that are not curve elements.
            return this.revitListener.GetAddedElementIds(false).Select(id => this.rvtDocument.GetElement(id)).OfType<CurveElement>();
        }

        private IEnumerable<Element> GetCheckedElements()
        {
            List<Element> elements = new List<Element>();
            // Walls and floors are gathered by class, and beams by the structural framing category
            // with element types excluded.
            if (this.IsCheckWall)
                elements.AddRange(new FilteredElementCollector(this.rvtDocument).OfClass(typeof(Wall)).ToElements());
            if (this.IsCheckBeam)
                elements.AddRange(new FilteredElementCollector(this.rvtDocument).OfCategory(BuiltInCategory.OST_StructuralFraming).WhereElementIsNotElementType().ToElements());
            if (this.IsCheckBoard)
                elements.AddRange(new FilteredElementCollector(this.rvtDocument).OfClass(typeof(Floor)).ToElements());
            return elements;
        }

        /// <summary>
        /// 平面上线段与包围盒是否相交
        /// </summary>
        private static bool CrossesBox(XYZ start, XYZ end, BoundingBoxXYZ box)
        {
            // Clips the segment's parameter range [0,1] against the box's X and Y extents,
            // ignoring Z. For example, the segment (0,0)-(10,0) against X 4..6, Y -1..1 gives t in
            // [0.4,0.6] from X; Y is constant at 0, which lies inside the box, so the segment
            // crosses.
            double t0 = 0.0, t1 = 1.0;
            double[] delta = { end.X - start.X, end.Y - start.Y };
            double[] origin = { start.X, start.Y };
            double[] min = { box.Min.X, box.Min.Y };
            double[] max = { box.Max.X, box.Max.Y };
            for (int i = 0; i < 2; i++)
            {
                // A segment parallel to this axis crosses only if its fixed coordinate lies within
                // the box's range on that axis.
                if (Math.Abs(delta[i]) < 1e-9)
                {
                    if (origin[i] < min[i] || origin[i] > max[i])
                        return false;
                    continue;
                }
                double a = (min[i] - origin[i]) / delta[i], b = (max[i] - origin[i]) / delta[i];
                t0 = Math.Max(t0, Math.Min(a, b));
                t1 = Math.Min(t1, Math.Max(a, b));
                // If the allowed parameter range becomes empty, the segment misses the box.
                if (t0 > t1)
                    return false;
            }
            return true;
        }
    }
}
