// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Dimension, a dimension along a line between references.
namespace Autodesk.Revit.DB
{
    public class Dimension : Element
    {
        public Dimension(Document document) : base(document) { }

        public View View { get; internal set; }
        public Line Curve { get; internal set; }
        public ReferenceArray References { get; internal set; } = new ReferenceArray();
    }
}
