// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.SolidCurveIntersection, the pieces of a curve inside or outside a solid.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class SolidCurveIntersection
    {
        private readonly Curve curve;
        private readonly List<double[]> pieces;

        internal SolidCurveIntersection(Curve curve, List<double[]> pieces)
        {
            this.curve = curve;
            this.pieces = pieces;
        }

        public int SegmentCount => pieces.Count;

        public Curve GetCurveSegment(int index)
        {
            Curve piece = curve.Clone();
            piece.MakeBound(pieces[index][0], pieces[index][1]);
            return piece;
        }
    }
}
