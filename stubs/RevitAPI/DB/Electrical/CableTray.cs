// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Electrical.CableTray.
namespace Autodesk.Revit.DB.Electrical
{
    public class CableTray : CableTrayConduitBase
    {
        public CableTray(Document document) : base(document) { }
    }
}
