// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Architecture.TopographySurface.
namespace Autodesk.Revit.DB.Architecture
{
    public class TopographySurface : Element
    {
        public TopographySurface(Document document) : base(document) { }
    }
}
