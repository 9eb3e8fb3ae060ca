// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Structure.Truss.
namespace Autodesk.Revit.DB.Structure
{
    public class Truss : Element
    {
        public Truss(Document document) : base(document) { }
    }
}
