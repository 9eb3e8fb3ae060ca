// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Ceiling.
namespace Autodesk.Revit.DB
{
    public class Ceiling : HostObject
    {
        public Ceiling(Document document) : base(document) { }
    }
}
