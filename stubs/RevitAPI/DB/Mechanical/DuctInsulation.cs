// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Mechanical.DuctInsulation.
namespace Autodesk.Revit.DB.Mechanical
{
    public class DuctInsulation : InsulationLiningBase
    {
        public DuctInsulation(Document document) : base(document) { }

        public static DuctInsulation Create(Document document, ElementId ductOrContentElementId, ElementId ductInsulationTypeId, double thickness) =>
            Make(document, new DuctInsulation(document), ductOrContentElementId, ductInsulationTypeId, thickness, BuiltInCategory.OST_DuctInsulations);
    }
}
