// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Electrical.Conduit.
namespace Autodesk.Revit.DB.Electrical
{
    public class Conduit : CableTrayConduitBase
    {
        public Conduit(Document document) : base(document) { }
    }
}
