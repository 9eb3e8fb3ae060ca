using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace Sollanix.QUAMEVIK.ToolKit.Revit
{
    /// <summary>
    /// 选择过滤器的创建：按类型、按图元过滤器，或对已有选择过滤器取反
    /// </summary>
    public static class SelFilter
    {
        /// <summary>
        /// Lets through elements of the type or a type derived from it, and picks of a point, edge or
        /// face on them, which Revit offers to AllowReference as well.
        /// </summary>
        public static ISelectionFilter GetElementFilter(Type elementType)
        {
            var filter = new CommSelectionFilter(new List<Type> { elementType });
            filter.SetAllowReference(true);
            return filter;
        }

        /// <summary>
        /// Lets through the elements that pass the element filter.
        /// </summary>
        public static ISelectionFilter GetElementFilter(ElementFilter elementFilter)
        {
            return new CommSelectionFilter(new List<Type> { typeof(Element) })
            {
                ElementFilterDelegate = elementFilter.PassesFilter
            };
        }

        /// <summary>
        /// Lets through what the given filter refuses.
        /// </summary>
        public static ISelectionFilter GetLogicalNotFilter(ISelectionFilter selectionFilter)
        {
            return new LogicalNotFilter(selectionFilter);
        }

        private class LogicalNotFilter : ILogicalCombinationFilter
        {
            private readonly ISelectionFilter filter;

            public LogicalNotFilter(ISelectionFilter filter)
            {
                this.filter = filter;
            }

            public bool ExecuteAll { get; set; }

            public bool AllowElement(Element elem) => !filter.AllowElement(elem);

            public bool AllowReference(Reference reference, XYZ position) => !filter.AllowReference(reference, position);
        }
    }
}
