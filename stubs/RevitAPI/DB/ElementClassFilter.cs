// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ElementClassFilter.
using System;

namespace Autodesk.Revit.DB
{
    public class ElementClassFilter : ElementFilter
    {
        private readonly Type type;
        private readonly bool inverted;
        public ElementClassFilter(Type type) : this(type, false) { }
        public ElementClassFilter(Type type, bool inverted) { this.type = type; this.inverted = inverted; }
        public override bool PassesFilter(Element element) => type.IsInstanceOfType(element) != inverted;
    }
}
