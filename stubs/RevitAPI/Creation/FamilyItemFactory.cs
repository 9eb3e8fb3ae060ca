// Stand-in for Autodesk RevitAPI: Autodesk.Revit.Creation.FamilyItemFactory, the factory of a family document's forms.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.Creation
{
    public class FamilyItemFactory
    {
        private readonly Autodesk.Revit.DB.Document owner;

        internal FamilyItemFactory(Autodesk.Revit.DB.Document owner) { this.owner = owner; }

        public Extrusion NewExtrusion(bool isSolid, CurveArrArray profile, SketchPlane sketchPlane, double end)
        {
            if (!owner.IsFamilyDocument) throw new Autodesk.Revit.Exceptions.InvalidOperationException("Only a family document makes forms.");
            var sketch = owner.AddElement(new Sketch(owner) { Profile = profile, SketchPlane = sketchPlane });
            var extrusion = new Extrusion(owner) { IsSolid = isSolid, Sketch = sketch, EndOffset = end };
            extrusion.Category = owner.OwnerFamily.FamilyCategory;
            return owner.AddElement(extrusion);
        }

        /// <summary>An alignment lock between two references (kept as a dimension element; the stand-in solves no constraints).</summary>
        public Dimension NewAlignment(View view, Reference reference1, Reference reference2)
        {
            var references = new ReferenceArray();
            references.Append(reference1);
            references.Append(reference2);
            return owner.AddElement(new Dimension(owner) { View = view, References = references });
        }
    }
}
