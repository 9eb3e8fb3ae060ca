// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Dimension, a dimension along a line between references; its value
// is the distance along the line between where the referenced geometry meets it.
using System;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Dimension : Element
    {
        public Dimension(Document document) : base(document) { }

        public View View { get; internal set; }
        public Line Curve { get; internal set; }
        public ReferenceArray References { get; internal set; } = new ReferenceArray();
        /// <summary>The measured distance for a dimension between two references; null for a chain of segments.</summary>
        public double? Value
        {
            get
            {
                if (Curve == null || References.Size != 2) return null;
                return Math.Abs(Position(References.get_Item(1)) - Position(References.get_Item(0)));
            }
        }

        /// <summary>Where the referenced geometry meets the dimension line, as a distance along it.</summary>
        internal double Position(Reference reference)
        {
            Line line = Line.CreateUnbound(Curve.Origin, Curve.Direction);
            object target = reference.GeometryObject ?? (object)Document.GetElement(reference.ElementId);
            if (target is Grid grid) target = grid.Curve;
            else if (target is CurveElement ce) target = ce.GeometryCurve;
            XYZ point = target is Curve c ? Meet(c, line)
                : target is PlanarFace f ? line.Origin - f.FaceNormal * (line.Origin - f.Origin).DotProduct(f.FaceNormal)
                : target is Level lv ? new XYZ(line.Origin.X, line.Origin.Y, lv.Elevation)
                : (target as Element)?.Location is LocationPoint lp ? lp.Point : line.Origin;
            return (point - line.Origin).DotProduct(line.Direction);
        }

        private static XYZ Meet(Curve c, Line line)
        {
            Curve flat = c is Line l ? Line.CreateUnbound(new XYZ(l.Origin.X, l.Origin.Y, line.Origin.Z), new XYZ(l.Direction.X, l.Direction.Y, 0)) : c;
            flat.Intersect(line, out IntersectionResultArray hits);
            return hits.IsEmpty ? c.Project(line.Origin).XYZPoint : hits.Items.OrderBy(h => h.XYZPoint.DistanceTo(line.Origin)).First().XYZPoint;
        }
    }
}
