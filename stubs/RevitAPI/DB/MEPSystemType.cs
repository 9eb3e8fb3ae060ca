// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.MEPSystemType, the type of an MEP system.
namespace Autodesk.Revit.DB
{
    public class MEPSystemType : ElementType
    {
        public MEPSystemType(Document document) : base(document) { }
    }
}
