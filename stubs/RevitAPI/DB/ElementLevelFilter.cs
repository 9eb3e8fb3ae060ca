// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ElementLevelFilter, passing the elements of a level.
namespace Autodesk.Revit.DB
{
    public class ElementLevelFilter : ElementFilter
    {
        private readonly ElementId levelId;
        private readonly bool inverted;
        public ElementLevelFilter(ElementId levelId) : this(levelId, false) { }
        public ElementLevelFilter(ElementId levelId, bool inverted) { this.levelId = levelId; this.inverted = inverted; }
        public override bool PassesFilter(Element element) => (element.LevelId == levelId) != inverted;
    }
}
