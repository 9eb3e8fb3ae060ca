// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ImportInstance, an imported or linked CAD drawing. The stand-in
// reads no drawings: its geometry is what its maker gives it. A drawing linked centered has its content's center at the
// reference point.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ImportInstance : Instance
    {
        public ImportInstance(Document document) : base(document) { }

        public bool IsLinked { get; set; }
        public IList<GeometryObject> DrawingGeometry { get; } = new List<GeometryObject>();
        internal XYZ CenteredAt { get; set; }

        public override Transform GetTransform()
        {
            BoundingBoxXYZ content = BoundingBoxXYZ.Around(DrawingGeometry.SelectMany(g => g.Points()));
            return CenteredAt == null || content == null ? base.GetTransform() : Transform.CreateTranslation(CenteredAt - (content.Min + content.Max) / 2);
        }

        /// <summary>The stand-in's own: places a block in the drawing, the symbol's geometry by the transform.</summary>
        public void AddBlock(ElementType symbol, IEnumerable<GeometryObject> geometry, Transform transform) =>
            DrawingGeometry.Add(new GeometryInstance(symbol, new GeometryElement(geometry), transform));

        internal override IEnumerable<GeometryObject> BuildGeometry(Options options)
        {
            if (DrawingGeometry.Count == 0) yield break;
            yield return new GeometryInstance(null, new GeometryElement(DrawingGeometry), GetTransform());
        }
    }
}
