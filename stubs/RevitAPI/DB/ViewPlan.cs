// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ViewPlan, a plan of a level; its kind follows its view family type.
namespace Autodesk.Revit.DB
{
    public class ViewPlan : View
    {
        public ViewPlan(Document document) : base(document) { }

        public static ViewPlan Create(Document document, ElementId viewFamilyTypeId, ElementId levelId)
        {
            var level = document.GetElement(levelId) as Level
                ?? throw new Autodesk.Revit.Exceptions.ArgumentException("The level id is not a level.");
            // A type id that is not a view family type gives a floor plan in this stub, where
            // Revit throws an ArgumentException.
            ViewFamily family = (document.GetElement(viewFamilyTypeId) as ViewFamilyType)?.ViewFamily ?? ViewFamily.FloorPlan;
            ViewType type = family == ViewFamily.CeilingPlan ? ViewType.CeilingPlan
                : family == ViewFamily.StructuralPlan ? ViewType.EngineeringPlan
                : family == ViewFamily.AreaPlan ? ViewType.AreaPlan : ViewType.FloorPlan;
            var view = Add(document, new ViewPlan(document) { GenLevel = level, LevelId = levelId }, type, viewFamilyTypeId, level.Name);
            view.Name = level.Name;
            view.ViewDirection = type == ViewType.CeilingPlan ? -XYZ.BasisZ : XYZ.BasisZ;
            view.Origin = new XYZ(0, 0, level.Elevation);
            return view;
        }
    }
}
