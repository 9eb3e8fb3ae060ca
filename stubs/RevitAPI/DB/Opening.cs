// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Opening, a hole cut in a host: a rectangle between two corners
// across a wall, or a profile through a floor, roof or ceiling; the host's geometry loses the hole's volume. Its box is
// the box of its boundary.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Opening : Element
    {
        public Opening(Document document) : base(document) { }

        public Element Host { get; internal set; }
        public CurveArray BoundaryCurves { get; internal set; } = new CurveArray();
        public bool IsRectBoundary { get; internal set; }
        /// <summary>For a rectangular opening: its two corners.</summary>
        public IList<XYZ> BoundaryRect { get; internal set; } = new List<XYZ>();

        public override BoundingBoxXYZ get_BoundingBox(View view) =>
            BoundingBoxXYZ.Around(IsRectBoundary ? BoundaryRect : BoundaryCurves.Items.SelectMany(c => c.Tessellate()));

        internal override void TransformBy(Transform transform)
        {
            var curves = new CurveArray();
            foreach (Curve c in BoundaryCurves) curves.Append(c.CreateTransformed(transform));
            BoundaryCurves = curves;
            BoundaryRect = BoundaryRect.Select(transform.OfPoint).ToList();
        }

        /// <summary>The volume the opening takes out of its host.</summary>
        internal Solid CutSolid()
        {
            BoundingBoxXYZ hostBox = Host?.get_BoundingBox(null);
            if (hostBox == null) return null;
            double reach = hostBox.Min.DistanceTo(hostBox.Max) + 1;
            if (IsRectBoundary && Host is Wall wall && BoundaryRect.Count == 2)
            {
                XYZ a = BoundaryRect[0], b = BoundaryRect[1], n = wall.Orientation;
                XYZ along = new XYZ(b.X - a.X, b.Y - a.Y, 0);
                if (along.IsZeroLength() || System.Math.Abs(b.Z - a.Z) < 1e-9) return null;
                XYZ start = a - n * reach;
                var corners = new[] { start, start + along, start + along + new XYZ(0, 0, b.Z - a.Z), start + new XYZ(0, 0, b.Z - a.Z) };
                var loop = CurveLoop.Create(corners.Select((p, i) => (Curve)Line.CreateBound(p, corners[(i + 1) % 4])).ToList());
                return GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { loop }, n, 2 * reach);
            }
            if (BoundaryCurves.IsEmpty) return null;
            double z = hostBox.Min.Z - 1;
            var curves = BoundaryCurves.Items.Select(c => c.CreateTransformed(Transform.CreateTranslation(new XYZ(0, 0, z - c.GetEndPoint(0).Z)))).ToList();
            var profile = CurveLoop.Create(curves);
            return GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { profile }, XYZ.BasisZ, hostBox.Max.Z - z + 1);
        }
    }
}
