// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.PolyLine, a chain of points (as CAD imports give).
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class PolyLine : GeometryObject
    {
        private readonly List<XYZ> coordinates;

        private PolyLine(IEnumerable<XYZ> coordinates) { this.coordinates = coordinates.ToList(); }

        public int NumberOfCoordinates => coordinates.Count;
        public XYZ GetCoordinate(int index) => coordinates[index];
        public IList<XYZ> GetCoordinates() => coordinates.ToList();

        internal override IEnumerable<XYZ> Points() => coordinates;
        internal override GeometryObject TransformedBy(Transform transform) => new PolyLine(coordinates.Select(transform.OfPoint));
    }
}
