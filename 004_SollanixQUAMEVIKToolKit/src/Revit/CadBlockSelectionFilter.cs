/*
 * Restricts an interactive pick to geometry inside imported instances. AllowElement stores the
 * element it accepts in a field, and AllowReference reads that field to resolve and test the
 * picked geometry. With a type list, geometry passes only if its type is or derives from a listed
 * type and is exactly Line or PolyLine. With no list, unbound cyclic arcs and geometry instances
 * with a valid graphics style pass.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;

namespace Sollanix.QUAMEVIK.ToolKit.Revit
{
    /// <summary>
    /// 过滤cad内部块（多段线，直线筛选）
    /// </summary>
    public class CadBlockSelectionFilter : ISelectionFilter
    {
        /// <summary>
        /// Geometry types to accept; an empty list makes AllowReference use its arc and
        /// block-instance rules instead.
        /// </summary>
        public List<Type> m_ListTypeTran;
        private ImportInstance pickedImport;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="TypeTran"></param>
        public CadBlockSelectionFilter(List<Type> TypeTran = null)
        {
            this.m_ListTypeTran = new List<Type>();
            if (TypeTran != null)
            {
                // The caller's list itself is kept, so later changes the caller makes to it change
                // this filter.
                this.m_ListTypeTran = TypeTran;
            }
        }

        /// <param name="elem"></param>
        /// <returns></returns>
        public bool AllowElement(Autodesk.Revit.DB.Element elem)
        {
            // Overwritten on every call, with null for elements that are not imports, so
            // AllowReference sees the element tested most recently.
            this.pickedImport = (elem as ImportInstance);
            return this.pickedImport != null;
        }

        /// <param name="reference"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public bool AllowReference(Autodesk.Revit.DB.Reference reference, XYZ position)
        {
            bool result;
            try
            {
                if (this.pickedImport == null)
                {
                    result = false;
                    return result;
                }
                Autodesk.Revit.DB.Element element = this.pickedImport.Document.GetElement(reference);
                GeometryObject geometryObjectFromReference = element.GetGeometryObjectFromReference(reference);
                if (geometryObjectFromReference == null)
                {
                    result = false;
                    return result;
                }
                if (this.m_ListTypeTran.Count > 0)
                {
                    Type type = geometryObjectFromReference.GetType();
                    // Example: with the list {Curve}, a Line passes this test as a subclass and
                    // then passes the Line check below, giving true; an Arc also passes here but
                    // matches neither check, so it gives false.
                    if (this.m_ListTypeTran.FindIndex(
                        (Type listedType) => listedType.Equals(type)) != -1
                        || this.m_ListTypeTran.FindIndex((Type listedType) 
                        => type.IsSubclassOf(listedType)) != -1)
                    {
                        if (type.Equals(typeof(Line)) && geometryObjectFromReference is Line)
                        {
                            result = true;
                            return result;
                        }
                        if (type.Equals(typeof(PolyLine)) && geometryObjectFromReference is PolyLine)
                        {
                            result = true;
                            return result;
                        }
                    }
                    result = false;
                    return result;
                }
                if (!(geometryObjectFromReference is GeometryInstance))
                {
                    if (geometryObjectFromReference is Arc)
                    {
                        Arc arc = geometryObjectFromReference as Arc;
                        // Only cyclic arcs without bounds are accepted; bounded arcs fall through
                        // to false.
                        if (arc.IsCyclic && !arc.IsBound)
                        {
                            result = true;
                            return result;
                        }
                    }
                    result = false;
                    return result;
                }
                GeometryInstance geometryInstance = geometryObjectFromReference as GeometryInstance;
                int integerValue = geometryInstance.GraphicsStyleId.IntegerValue;
                // Minus one is the integer value of an invalid element id, so only block instances
                // that carry a graphics style are accepted.
                result = integerValue != -1;
                return result;
            }
            catch (Exception)
            {
                // Any exception while resolving or inspecting the reference rejects it, so the
                // exception does not reach the pick operation.
                result = false;
                return result;
            }
        }
    }
}
