// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.SlabEdgeType.
namespace Autodesk.Revit.DB
{
    public class SlabEdgeType : ElementType
    {
        public SlabEdgeType(Document document) : base(document) { }
    }
}
