// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ImportInstance, an imported or linked CAD drawing. The stand-in
// reads no drawings: its geometry is what its maker gives it.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class ImportInstance : Instance
    {
        public ImportInstance(Document document) : base(document) { }

        public bool IsLinked { get; set; }
        public IList<GeometryObject> DrawingGeometry { get; } = new List<GeometryObject>();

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
