// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Material, a named material with its shading colour.
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Material : Element
    {
        public Material(Document document) : base(document) { }

        public ElementId AppearanceAssetId { get; set; } = ElementId.InvalidElementId;
        public Color Color { get; set; } = new Color(127, 127, 127);

        public Material Duplicate(string name)
        {
            if (Document.Elements.OfType<Material>().Any(m => m.Name == name)) throw new Autodesk.Revit.Exceptions.ArgumentException("The name is already in use.");
            var copy = (Material)CopyInto(Document, Transform.Identity);
            copy.Name = name;
            copy.Color = new Color(Color.Red, Color.Green, Color.Blue);
            return copy;
        }
    }
}
