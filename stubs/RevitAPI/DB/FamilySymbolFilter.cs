// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.FamilySymbolFilter, passing the symbols of a family.
namespace Autodesk.Revit.DB
{
    public class FamilySymbolFilter : ElementFilter
    {
        private readonly ElementId familyId;
        public FamilySymbolFilter(ElementId familyId) { this.familyId = familyId; }
        public override bool PassesFilter(Element element) => element is FamilySymbol s && s.Family?.Id == familyId;
    }
}
