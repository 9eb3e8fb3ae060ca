// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ElementCategoryFilter.
namespace Autodesk.Revit.DB
{
    public class ElementCategoryFilter : ElementFilter
    {
        private readonly ElementId categoryId;
        private readonly bool inverted;
        public ElementCategoryFilter(BuiltInCategory category) : this(new ElementId(category), false) { }
        public ElementCategoryFilter(BuiltInCategory category, bool inverted) : this(new ElementId(category), inverted) { }
        public ElementCategoryFilter(ElementId categoryId) : this(categoryId, false) { }
        public ElementCategoryFilter(ElementId categoryId, bool inverted) { this.categoryId = categoryId; this.inverted = inverted; }
        public override bool PassesFilter(Element element) => (element.Category?.Id == categoryId) != inverted;
    }
}
