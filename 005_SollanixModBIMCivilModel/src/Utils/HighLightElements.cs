/*
 * Temporarily recolors elements in the active view and draws guide lines for selected references,
 * remembering every change so that UnHighLightAll can undo it. HighLight overrides cut and
 * projection line colors and stores each element's view and previous colors in originalColors.
 * HighLightReference creates model curves extended from a referenced line and records them in
 * referenceLines under the selected element's id. UnHighLightAll restores the stored colors,
 * deletes the recorded curves and empties both maps, and only after that can an element be
 * highlighted again. Each method runs in its own transaction on _doc and rolls back on error
 * without rethrowing.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Revit;

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.Utils
{
    public class HighLightElements
    {
        /// <summary>
        /// Blue (0,128,255), set once by the static constructor. HighLight switches to green when
        /// an element's projection line already shows exactly this color.
        /// </summary>
        private static Color defaultHighlightColor;

        public Document _doc;

        /// <summary>
        /// Keyed by element id, each entry holds the view where the override was applied and the
        /// cut and projection line colors found before highlighting. The key also prevents an
        /// element from being highlighted a second time before the colors are restored.
        /// </summary>
        private Dictionary<ElementId, Tuple<View, Color, Color>> originalColors;

        /// <summary>
        /// Keyed by the selected element's id, each entry holds the model curves drawn for its
        /// reference, which UnHighLightAll deletes. An empty list is stored when no curve was made,
        /// and it still blocks later attempts for that element.
        /// </summary>
        private Dictionary<ElementId, List<Element>> referenceLines;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static HighLightElements()
        {
            defaultHighlightColor = new Color(0, 128, 255);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HighLightElements(Document document)
        {
            originalColors = new Dictionary<ElementId, Tuple<View, Color, Color>>();
            referenceLines = new Dictionary<ElementId, List<Element>>();
            _doc = document;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HighLight(List<Element> elements)
        {
            Transaction transaction = new Transaction(_doc, "HighlightElement");
            try
            {
                transaction.Start();
                foreach (Element item in elements)
                {
                    // Null, deleted and already-highlighted elements are skipped, so the first
                    // saved colors are never overwritten with highlight colors.
                    if (item != null && item.IsValidObject && !originalColors.ContainsKey(item.Id))
                    {
                        OverrideGraphicSettings elementOverrides = _doc.ActiveView.GetElementOverrides(item.Id);
                        // The active view is saved with the original colors because the restore is
                        // applied to that view, even if another view is active at restore time.
                        originalColors.Add(item.Id, new Tuple<View, Color, Color>(_doc.ActiveView, elementOverrides.CutLineColor, elementOverrides.ProjectionLineColor));
                        OverrideGraphicSettings overrideGraphicSettings = new OverrideGraphicSettings(elementOverrides);
                        Color highlightColor = HighLightElements.defaultHighlightColor;
                        Color projectionLineColor = elementOverrides.ProjectionLineColor;
                        // When the projection line is already the default blue, green (0,255,0) is
                        // used instead so that the highlight remains visible.
                        if (projectionLineColor != null && projectionLineColor.IsValid && projectionLineColor.Red == 0 && projectionLineColor.Green == 128 && projectionLineColor.Blue == 255)
                        {
                            highlightColor = new Color(0, 255, 0);
                        }
                        overrideGraphicSettings.SetCutLineColor(highlightColor);
                        overrideGraphicSettings.SetProjectionLineColor(highlightColor);
                        _doc.ActiveView.SetElementOverrides(item.Id, overrideGraphicSettings);
                    }
                }
                transaction.Commit();

            }
            catch (Exception exception)
            {
                Exception ex = exception;
                string message = ex.Message;
                // HasEnded guards RollBack so it is only called on a transaction that is still
                // open, such as after a failure between Start and Commit.
                if (!transaction.HasEnded())
                {
                    transaction.RollBack();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HighLightReference(List<SelectElementInfo> selectInfos)
        {
            Transaction transaction = new Transaction(_doc, "HighlightElement");
            try
            {
                transaction.Start();
                foreach (SelectElementInfo item in selectInfos)
                {
                    if (item._element != null && item._element.IsValidObject && !referenceLines.ContainsKey(item._element.Id))
                    {

                        Reference reference = item._reference;
                        if (reference != null)
                        {
                            List<Element> elementList = new List<Element>();
                            try
                            {
                                // If this returns null, no curve is drawn, but an empty list is
                                // still recorded for the element below.
                                Line plane = _doc.GetProjectOnXYOrVertical(reference);
                                if (plane != null)
                                {
                                    Line plane2 = plane;
                                    // The curve lies at the height of the picked point. In a plan
                                    // view that has an associated level, the level's elevation is
                                    // used instead.
                                    double z = item._point.Z;
                                    if (_doc.IsPlanView(false, false) && _doc.ActiveView.GenLevel != null)
                                    {
                                        z = _doc.ActiveView.GenLevel.Elevation;
                                    }
                                    // The model curve needs a horizontal sketch plane through the
                                    // picked point at height z to host it.
                                    Plane plane3 = _doc.Application.Create.NewPlane(XYZ.BasisZ, new XYZ(item._point.X, item._point.Y, z));
                                    SketchPlane sketchPlane = SketchPlane.Create(_doc, plane3);
                                    XYZ endPoint = plane2.GetEndPoint(0);
                                    XYZ endPoint2 = plane2.GetEndPoint(1);
                                    // Each end moves outward by 1.5 times the segment length, so
                                    // the drawn line is four times as long and centered on the
                                    // original. For example, a 2 ft segment becomes 8 ft.
                                    endPoint -= 3.0 * plane2.Direction * plane2.Length / 2.0;
                                    endPoint2 += 3.0 * plane2.Direction * plane2.Length / 2.0;
                                    // Both ends are flattened to z so the line lies in the sketch
                                    // plane. If the ends coincide in XY, CreateBound throws and
                                    // the inner catch absorbs the error.
                                    Line plane4 = Line.CreateBound(new XYZ(endPoint.X, endPoint.Y, z), new XYZ(endPoint2.X, endPoint2.Y, z));
                                    ModelCurve modelCurve = _doc.Create.NewModelCurve(plane4, sketchPlane);
                                    if (modelCurve != null)
                                    {
                                        OverrideGraphicSettings overrideGraphicSettings = new OverrideGraphicSettings(_doc.ActiveView.GetElementOverrides(modelCurve.Id));

                                        // The drawn line is marked with a light blue color and
                                        // weight 2, plus the pattern named "反射" when the document
                                        // has one.
                                        overrideGraphicSettings.SetProjectionLineColor(new Color(149, 209, 233));
                                        overrideGraphicSettings.SetProjectionLineWeight(2);
                                        LinePatternElement patternElementByName = GetPatternElementByName(_doc, "反射");
                                        if (patternElementByName != null)
                                        {
                                            overrideGraphicSettings.SetProjectionLinePatternId(patternElementByName.Id);
                                        }
                                        _doc.ActiveView.SetElementOverrides(modelCurve.Id, overrideGraphicSettings);
                                        elementList.Add(modelCurve);
                                    }

                                }
                            }
                            catch (Exception exception)
                            {
                                // An error while drawing one reference is absorbed here, so the
                                // remaining selections are still processed in the same
                                // transaction.
                                Exception ex = exception;
                                string msg2 = ex.Message;
                            }
                            referenceLines.Add(item._element.Id, elementList);

                        }
                    }
                }
                transaction.Commit();

            }
            catch (Exception exception)
            {
                Exception ex = exception;
                string message = ex.Message;
                if (!transaction.HasEnded())
                {
                    transaction.RollBack();
                }
            }
        }

        /// <summary>
        /// 取消高亮
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnHighLightAll()
        {
            Transaction transaction = new Transaction(_doc, "UnHighlightElements");

            try
            {
                // No transaction is opened when nothing has been recorded.
                if (originalColors.Count >= 1 || referenceLines.Count >= 1)
                {
                    transaction.Start();
                    foreach (KeyValuePair<ElementId, Tuple<View, Color, Color>> item in originalColors)
                    {
                        Element element = _doc.GetElement(item.Key);
                        View item2 = item.Value.Item1;
                        // Elements or views deleted since highlighting are skipped, but their
                        // entries are still cleared in finally.
                        if (element != null && element.IsValidObject && item2 != null && item2.IsValidObject)
                        {

                            // Starting from the view's current overrides keeps any other override
                            // settings, and only the two line colors are put back.
                            OverrideGraphicSettings overrideGraphicSettings = new OverrideGraphicSettings(item2.GetElementOverrides(element.Id));

                            overrideGraphicSettings.SetCutLineColor(item.Value.Item2);
                            overrideGraphicSettings.SetProjectionLineColor(item.Value.Item3);
                            item2.SetElementOverrides(element.Id, overrideGraphicSettings);

                        }
                    }

                    //删除参照绘制的线
                    foreach (KeyValuePair<ElementId, List<Element>> item in referenceLines)
                    {
                        List<Element> list = item.Value;
                        if (list != null)
                        {
                            foreach (Element item4 in list)
                            {
                                if (item4 != null && item4.IsValidObject)
                                {
                                    _doc.Delete(item4.Id);
                                }
                            }
                        }
                    }
                    transaction.Commit();
                }
            }
            catch (Exception exception)
            {
                Exception ex = exception;
                string message = ex.Message;
                if (!transaction.HasEnded())
                {
                    transaction.RollBack();
                }
            }
            finally
            {
                // Clearing in finally empties both maps even when the restore failed. A failed
                // restore is then not retried, and the same elements can be highlighted again.
                originalColors.Clear();
                referenceLines.Clear();
            }
        }

        /// <summary>
        /// Scans every line pattern element in the document and returns the first whose pattern
        /// name exactly equals name, or null if there is none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private LinePatternElement GetPatternElementByName(Document document, string name)
        {
            FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
            filteredElementCollector.OfClass(typeof(LinePatternElement));
            foreach (LinePatternElement item in filteredElementCollector)
            {
                LinePattern linePattern = item.GetLinePattern();
                if (linePattern != null && name == linePattern.Name)
                {
                    return item;
                }
            }
            return null;
        }

    }
}
