// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.BeamSystem.
namespace Autodesk.Revit.DB
{
    public class BeamSystem : Element
    {
        public BeamSystem(Document document) : base(document) { }
    }
}
