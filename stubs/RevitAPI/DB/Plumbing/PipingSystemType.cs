// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Plumbing.PipingSystemType.
namespace Autodesk.Revit.DB.Plumbing
{
    public class PipingSystemType : MEPSystemType
    {
        public PipingSystemType(Document document) : base(document) { }
    }
}
