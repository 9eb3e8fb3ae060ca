// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ElementFilter.
namespace Autodesk.Revit.DB
{
    public abstract class ElementFilter
    {
        public abstract bool PassesFilter(Element element);
    }
}
