// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.MEPSystem, the system (of a system type) MEP runs belong to.
namespace Autodesk.Revit.DB
{
    public class MEPSystem : Element
    {
        public MEPSystem(Document document) : base(document) { }
    }
}
