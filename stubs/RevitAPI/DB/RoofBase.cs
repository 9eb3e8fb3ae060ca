// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.RoofBase, the base of roofs.
namespace Autodesk.Revit.DB
{
    public class RoofBase : HostObject
    {
        public RoofBase(Document document) : base(document) { }
    }
}
