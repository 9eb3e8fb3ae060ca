/*
 * Finds the main drawing area inside a sheet's title block frame. Starting from the centre of the
 * sheet outline, GetMainAreaOutLine intersects an infinite horizontal line and then a vertical one
 * with the title block's straight edges. It keeps, through GetAdjacentPoints, the nearest crossing
 * on each side of the centre. The other overload finds the title block, by id or by matching sheet
 * number, and passes it to the first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;

namespace Sollanix.QUAMEVIK.ToolKit.Revit
{
    public class HyViewSheetUtils
    {
        /// <summary>
        /// 获取表框内的主区域范围
        /// </summary>
        /// <param name="viewSheet"></param>
        /// <param name="titleBlock"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Outline GetMainAreaOutLine(ViewSheet viewSheet, FamilyInstance titleBlock)
        {
            // Null means the sheet was null or an exception occurred. When there is no title block
            // or too few crossings, the missing extents stay at the centre, which gives an outline
            // of zero width or height.
            Outline result = null;
            if (viewSheet != null)
            {
                try
                {
                    // Sheet outline U and V serve as X and Y, in step with the title block
                    // geometry once it is moved into sheet coordinates below.
                    XYZ center = new XYZ((viewSheet.Outline.Min.U + viewSheet.Outline.Max.U) * 0.5, (viewSheet.Outline.Min.V + viewSheet.Outline.Max.V) * 0.5, 0);
                    XYZ hLeft = new XYZ(center.X, center.Y, center.Z);
                    XYZ hRight = new XYZ(center.X, center.Y, center.Z);
                    XYZ vBottom = new XYZ(center.X, center.Y, center.Z);
                    XYZ vTop = new XYZ(center.X, center.Y, center.Z);
                    if (titleBlock != null)
                    {
                        Options opt = new Options();
                        opt.ComputeReferences = false;
                        opt.DetailLevel = ViewDetailLevel.Fine;
                        GeometryElement geomElem = titleBlock.GetOriginalGeometry(opt);
                        if (geomElem != null)
                        {
                            geomElem = geomElem.GetTransformed(titleBlock.GetTransform());
                            List<Curve> curves = new List<Curve>();
                            // Only lines lying directly in the geometry element are kept; arcs and
                            // other objects do not count as frame edges.
                            foreach (GeometryObject geomObj in geomElem)
                            {
                                if (geomObj is Line line)
                                {
                                    curves.Add(line);
                                }
                            }
                            // At least four lines are required before probing, as many as a
                            // rectangular frame has sides.
                            if (curves.Count > 3)
                            {
                                Line horzUnboundLine = Line.CreateBound(center, new XYZ(center.X + 1, center.Y, center.Z));
                                horzUnboundLine.MakeUnbound();
                                List<XYZ> horzIntersects = ElementCommonFunc.CalcIntersect(horzUnboundLine, curves);
                                if (horzIntersects != null && horzIntersects.Count > 1 && GetAdjacentPoints(center,horzIntersects,out var ltPoint,out var rbPoint))
                                {
                                    hLeft = new XYZ(ltPoint.X, ltPoint.Y, ltPoint.Z);
                                    hRight = new XYZ(rbPoint.X, rbPoint.Y, rbPoint.Z);
                                    // The vertical probe is moved to the middle of the horizontal
                                    // span found, e.g. crossings at X 0.05 and 1.6 put it at X
                                    // 0.825, so it runs through the main area rather than the
                                    // sheet centre.
                                    center = new XYZ((ltPoint + rbPoint).Multiply(0.5).X, center.Y, center.Z);
                                }

                                Line vertUnboundLine = Line.CreateBound(center, new XYZ(center.X, center.Y + 1, center.Z));
                                vertUnboundLine.MakeUnbound();
                                List<XYZ> vertIntersects = ElementCommonFunc.CalcIntersect(vertUnboundLine, curves);
                                if (vertIntersects != null && vertIntersects.Count > 1 && GetAdjacentPoints(center, vertIntersects, out var bottomPoint, out var topPoint))
                                {
                                    vBottom = new XYZ(bottomPoint.X, bottomPoint.Y, bottomPoint.Z);
                                    vTop = new XYZ(topPoint.X, topPoint.Y, topPoint.Z);
                                }
                            }
                        }
                    }
                    // Min and max are taken per axis, so the order of the adjacent points does not
                    // matter; Z is set to 0.
                    result = new Outline(new XYZ(Math.Min(hLeft.X, hRight.X), Math.Min(vBottom.Y, vTop.Y), 0), new XYZ(Math.Max(hLeft.X, hRight.X), Math.Max(vBottom.Y, vTop.Y), 0));
                }
                catch
                {
                    
                }
            }
            return result;
        }

        /// <summary>
        /// 获取表框内的主区域范围
        /// </summary>
        /// <param name="document"></param>
        /// <param name="viewSheet"></param>
        /// <param name="titleBlockId"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Outline GetMainAreaOutLine(Document document, ViewSheet viewSheet, ElementId titleBlockId)
        {
            // Returns null when document or sheet is null or no title block instance is found.
            if (document != null && viewSheet != null)
            {
                FamilyInstance titleBlock = null;
                // Without an id, the first title block instance whose sheet number equals the
                // sheet's is used, so that parameter is what tells one sheet's title block from
                // another's.
                if (titleBlockId == null)
                {
                    var elements = new FilteredElementCollector(document).OfCategory(BuiltInCategory.OST_TitleBlocks).OfClass(typeof(FamilyInstance)).ToElements();
                    if (elements != null && elements.Count > 0)
                    {
                        var sheetNumberParameter = viewSheet.GetParameterFromElementBuiltInParameter(BuiltInParameter.SHEET_NUMBER);
                        if (sheetNumberParameter != null)
                        {
                            string sheetNumber = sheetNumberParameter.AsString();
                            foreach (var element in elements)
                            {
                                var titleBlockSheetNumParam = element.GetParameterFromElementBuiltInParameter(BuiltInParameter.SHEET_NUMBER);
                                if (titleBlockSheetNumParam != null)
                                {
                                    string titleBlockSheetNumber = titleBlockSheetNumParam.AsString();
                                    if (sheetNumber == titleBlockSheetNumber)
                                    {
                                        titleBlock = element as FamilyInstance;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    
                }
                else
                {
                    // An id that does not resolve to a family instance leads to null.
                    titleBlock = document.GetElement(titleBlockId) as FamilyInstance;
                }
                if (titleBlock != null)
                {
                    return GetMainAreaOutLine(viewSheet, titleBlock);
                }
            }
            return null;
        }

        /// <summary>
        /// 求得相邻的两个点
        /// </summary>
        /// <param name="curXyz"></param>
        /// <param name="pointList"></param>
        /// <param name="preXyz"></param>
        /// <param name="nextXyz"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool GetAdjacentPoints(XYZ curXyz, List<XYZ> pointList, out XYZ preXyz,out XYZ nextXyz)
        {
            // On failure both outputs are XYZ.Zero. curXyz is added to the caller's list, which is
            // then sorted with CompareXyz, and the points just before and after it are returned.
            // The result is false when curXyz sorts first or last, or when fewer than two points
            // are given.
            preXyz = XYZ.Zero;
            nextXyz = XYZ.Zero;
            if (curXyz != null && pointList != null && pointList.Count > 1)
            {
                pointList.Add(curXyz);
                pointList.Sort(HyXYZ.CompareXyz);
                int index = pointList.IndexOf(curXyz);
                if (index > 0 && index < pointList.Count - 1)
                {
                    preXyz = pointList[index - 1];
                    nextXyz = pointList[index + 1];
                    return true;
                }
            }
            return false;
        }
    }
}
