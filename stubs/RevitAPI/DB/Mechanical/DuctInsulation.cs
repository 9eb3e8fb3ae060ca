// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Mechanical.DuctInsulation.
namespace Autodesk.Revit.DB.Mechanical
{
    public class DuctInsulation : InsulationLiningBase
    {
        public DuctInsulation(Document document) : base(document) { }
    }
}
