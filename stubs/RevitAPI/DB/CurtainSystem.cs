// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.CurtainSystem.
namespace Autodesk.Revit.DB
{
    public class CurtainSystem : HostObject
    {
        public CurtainSystem(Document document) : base(document) { }
    }
}
