// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.CADLinkType, the type of a linked or imported CAD drawing.
namespace Autodesk.Revit.DB
{
    public class CADLinkType : ElementType
    {
        public CADLinkType(Document document) : base(document) { }
    }
}
