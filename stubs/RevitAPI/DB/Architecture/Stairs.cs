// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Architecture.Stairs.
namespace Autodesk.Revit.DB.Architecture
{
    public class Stairs : Element
    {
        public Stairs(Document document) : base(document) { }
    }
}
