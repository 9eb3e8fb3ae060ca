// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Mechanical.DuctLining.
namespace Autodesk.Revit.DB.Mechanical
{
    public class DuctLining : InsulationLiningBase
    {
        public DuctLining(Document document) : base(document) { }
    }
}
