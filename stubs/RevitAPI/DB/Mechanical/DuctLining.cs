// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Mechanical.DuctLining.
namespace Autodesk.Revit.DB.Mechanical
{
    public class DuctLining : InsulationLiningBase
    {
        public DuctLining(Document document) : base(document) { }

        public static DuctLining Create(Document document, ElementId ductOrContentElementId, ElementId ductLiningTypeId, double thickness) =>
            Make(document, new DuctLining(document), ductOrContentElementId, ductLiningTypeId, thickness, BuiltInCategory.OST_DuctLinings);
    }
}
