// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.GridType.
namespace Autodesk.Revit.DB
{
    public class GridType : ElementType
    {
        public GridType(Document document) : base(document) { }
    }
}
