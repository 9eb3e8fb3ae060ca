// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.DimensionType.
namespace Autodesk.Revit.DB
{
    public class DimensionType : ElementType
    {
        public DimensionType(Document document) : base(document) { }
    }
}
