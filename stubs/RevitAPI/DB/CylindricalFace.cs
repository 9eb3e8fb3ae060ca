// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.CylindricalFace, the side face an arc sweeps along its axis;
// U is the arc's angle, V the distance along Axis.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class CylindricalFace : Face
    {
        private readonly Arc baseArc;
        private readonly double height;
        /// <summary>+1 when the outward normal points away from the axis, -1 toward it.</summary>
        private readonly int side;

        internal CylindricalFace(Arc baseArc, XYZ axis, double height, int side)
        {
            this.baseArc = baseArc;
            this.height = height;
            this.side = side;
            Axis = axis.Normalize();
            Origin = baseArc.Center;
            XYZ h = Axis * height;
            XYZ p0 = baseArc.GetEndPoint(0), p1 = baseArc.GetEndPoint(1);
            Curve top = baseArc.CreateTransformed(Transform.CreateTranslation(h)).CreateReversed();
            var loop = new List<Curve> { baseArc, Line.CreateBound(p1, p1 + h), top, Line.CreateBound(p0 + h, p0) };
            if (Winding < 0) loop = loop.Select(c => c.CreateReversed()).Reverse().ToList();
            Loops.Add(loop);
        }

        /// <summary>+1 when the arc runs counterclockwise about the outward side's view (the loop then needs no reversal).</summary>
        private int Winding => side * Math.Sign(baseArc.Normal.DotProduct(Axis));

        public XYZ Origin { get; }
        public XYZ Axis { get; }

        public override double Area => baseArc.Length * height;

        internal override double VolumeTerm()
        {
            // p·n = (C + r·radial + v·axis)·radial·side, integrated over the angle range and the height.
            double u0 = baseArc.GetEndParameter(0), u1 = baseArc.GetEndParameter(1), r = baseArc.Radius;
            XYZ radialSum = baseArc.XDirection * (Math.Sin(u1) - Math.Sin(u0)) + baseArc.YDirection * (Math.Cos(u0) - Math.Cos(u1));
            return side * height * r * (Origin.DotProduct(radialSum) + r * (u1 - u0)) / 3;
        }

        public override XYZ Evaluate(UV @params) =>
            Origin + (baseArc.XDirection * Math.Cos(@params.U) + baseArc.YDirection * Math.Sin(@params.U)) * baseArc.Radius + Axis * @params.V;

        public override XYZ ComputeNormal(UV point) => (baseArc.XDirection * Math.Cos(point.U) + baseArc.YDirection * Math.Sin(point.U)) * side;

        internal override UV ParameterOf(XYZ point)
        {
            double v = (point - Origin).DotProduct(Axis);
            return new UV(baseArc.ParameterOf(point - Axis * v), v);
        }

        internal override List<XYZ[]> Triangles()
        {
            IList<XYZ> bottom = baseArc.Polyline();
            XYZ h = Axis * height;
            var result = new List<XYZ[]>();
            for (int i = 0; i + 1 < bottom.Count; i++)
            {
                XYZ a = bottom[i], b = bottom[i + 1], c = b + h, d = a + h;
                if (Winding > 0) { result.Add(new[] { a, b, c }); result.Add(new[] { a, c, d }); }
                else { result.Add(new[] { a, c, b }); result.Add(new[] { a, d, c }); }
            }
            return result;
        }

        internal override Face CopyTransformed(Transform transform) =>
            new CylindricalFace((Arc)baseArc.CreateTransformed(transform), transform.OfVector(Axis), height * transform.OfVector(Axis).GetLength(),
                side) { MaterialElementId = MaterialElementId };
    }
}
