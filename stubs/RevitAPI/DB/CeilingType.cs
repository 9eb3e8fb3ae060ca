// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.CeilingType.
namespace Autodesk.Revit.DB
{
    public class CeilingType : HostObjAttributes
    {
        public CeilingType(Document document) : base(document) { }
    }
}
