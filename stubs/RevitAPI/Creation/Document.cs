// Stand-in for Autodesk RevitAPI: Autodesk.Revit.Creation.Document, the factory of a document's elements; each call adds
// an element with the given geometry and parameters to the stand-in document.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.Creation
{
    public class Document
    {
        public Document(Autodesk.Revit.DB.Document document) { Owner = document; }
        internal Autodesk.Revit.DB.Document Owner { get; }

        private T Add<T>(T element, BuiltInCategory category) where T : Element
        {
            element.Category = Category.GetCategory(Owner, category);
            return Owner.AddElement(element);
        }

        /// <summary>An opening through a floor, roof or ceiling (the profile's plan) or in a beam or wall.</summary>
        public Opening NewOpening(Element famInstElement, CurveArray profile, bool cutThrough)
        {
            var curves = new CurveArray();
            foreach (Curve c in profile) curves.Append(c);
            return Add(new Opening(Owner) { Host = famInstElement, BoundaryCurves = curves, LevelId = famInstElement.LevelId },
                famInstElement is Wall ? BuiltInCategory.OST_SWallRectOpening : BuiltInCategory.OST_FloorOpening);
        }

        /// <summary>A rectangular opening in a wall, between two corners on its face.</summary>
        public Opening NewOpening(Wall wall, XYZ pntStart, XYZ pntEnd) =>
            Add(new Opening(Owner) { Host = wall, IsRectBoundary = true, BoundaryRect = new[] { pntStart, pntEnd }, LevelId = wall.LevelId },
                BuiltInCategory.OST_SWallRectOpening);
    }
}
