// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.CADLinkType, the type of a linked or imported CAD drawing, and the file it comes from.
namespace Autodesk.Revit.DB
{
    public class CADLinkType : ElementType
    {
        public CADLinkType(Document document) : base(document) { }

        internal ModelPath LinkPath { get; set; }
    }
}
