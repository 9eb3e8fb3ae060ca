// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Edge, a boundary curve shared by the faces on either side;
// its curve runs along the first face's loop.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class Edge : GeometryObject
    {
        private readonly Curve curve;
        internal Face Face0 { get; }
        internal Face Face1 { get; set; }

        internal Edge(Curve curve, Face face0)
        {
            this.curve = curve;
            Face0 = face0;
        }

        public Reference Reference { get; internal set; }

        public Curve AsCurve() => curve.Clone();
        public Curve AsCurveFollowingFace(Face faceForDir) => faceForDir == Face1 ? curve.CreateReversed() : curve.Clone();
        public Face GetFace(int index) => index == 0 ? Face0 : index == 1 ? Face1 : null;
        public IList<XYZ> Tessellate() => curve.Tessellate();

        internal override IEnumerable<XYZ> Points() => curve.Polyline();
        internal override GeometryObject TransformedBy(Transform transform) => new Edge(curve.CreateTransformed(transform), Face0);
    }
}
