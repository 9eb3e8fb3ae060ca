// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Curve, a parametric curve with a raw parameter range; the
// queries (evaluation, projection, intersection, tessellation) compute for real from the subclass's point function.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public abstract class Curve : GeometryObject
    {
        /// <summary>Distance under which two points count as one (Revit's vertex tolerance is of this order).</summary>
        internal const double Tolerance = 1e-6;

        protected double start, end;

        public bool IsBound { get; protected set; } = true;
        public virtual bool IsCyclic => false;
        public Reference Reference { get; internal set; }

        /// <summary>The point at a raw parameter.</summary>
        internal abstract XYZ PointAt(double t);
        /// <summary>The first or second derivative at a raw parameter.</summary>
        internal abstract XYZ DerivativeAt(double t, int order);
        internal abstract Curve Copy();
        /// <summary>The raw parameter of the nearest point on the unbounded curve.</summary>
        internal abstract double ParameterOf(XYZ point);

        public double Length => IsBound ? ComputeLength() : double.PositiveInfinity;
        public double ApproximateLength => Length;
        internal virtual double ComputeLength() => Polyline().Zip(Polyline().Skip(1), (a, b) => a.DistanceTo(b)).Sum();

        public double GetEndParameter(int index)
        {
            if (index != 0 && index != 1) throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException(nameof(index));
            return index == 0 ? start : end;
        }

        public XYZ GetEndPoint(int index)
        {
            if (!IsBound) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The curve is unbound.");
            return PointAt(GetEndParameter(index));
        }

        public XYZ Evaluate(double parameter, bool normalized) => PointAt(normalized ? ComputeRawParameter(parameter) : parameter);
        public double ComputeRawParameter(double normalizedParameter) => start + normalizedParameter * (end - start);
        public bool IsInside(double parameter) => !IsBound || (parameter >= start - 1e-9 && parameter <= end + 1e-9);

        /// <summary>Origin: the point; BasisX: first derivative; BasisY: second derivative; BasisZ: their normalized cross product.</summary>
        public Transform ComputeDerivatives(double parameter, bool normalized)
        {
            double t = normalized ? ComputeRawParameter(parameter) : parameter;
            XYZ d1 = DerivativeAt(t, 1), d2 = DerivativeAt(t, 2);
            var result = Transform.Identity;
            result.Origin = PointAt(t);
            result.BasisX = d1;
            result.BasisY = d2;
            result.BasisZ = d1.CrossProduct(d2).Normalize();
            return result;
        }

        public void MakeBound(double startParameter, double endParameter)
        {
            if (endParameter <= startParameter) throw new Autodesk.Revit.Exceptions.ArgumentException("The end parameter must be greater than the start parameter.");
            start = startParameter;
            end = endParameter;
            IsBound = true;
        }

        public virtual void MakeUnbound() => IsBound = false;

        public Curve Clone() => Copy();

        internal override IEnumerable<XYZ> Points() => IsBound ? Polyline() : Enumerable.Empty<XYZ>();
        internal override GeometryObject TransformedBy(Transform transform) => CreateTransformed(transform);

        internal override GeometryObject WithReferences(ElementId owner)
        {
            if (Reference == null) Reference = new Reference(owner, this);
            return this;
        }

        public abstract Curve CreateTransformed(Transform transform);

        /// <summary>A line moved, or an arc widened, by the distance along (tangent × reference vector), as CurveLoop offsets.</summary>
        public Curve CreateOffset(double offsetDist, XYZ referenceVector) =>
            CurveLoop.CreateViaOffset(CurveLoop.Create(new List<Curve> { this }), offsetDist, referenceVector).First();
        public abstract Curve CreateReversed();

        /// <summary>The nearest point of the curve (within its bounds) to the point.</summary>
        public IntersectionResult Project(XYZ point)
        {
            double t = ClampToRange(ParameterOf(point));
            if (IsBound)
            {
                // The nearest point may be an end when the foot lies outside the range.
                foreach (double e in new[] { start, end })
                    if (PointAt(e).DistanceTo(point) < PointAt(t).DistanceTo(point)) t = e;
            }
            XYZ p = PointAt(t);
            return new IntersectionResult { XYZPoint = p, Parameter = t, Distance = p.DistanceTo(point) };
        }

        public double Distance(XYZ point) => Project(point).Distance;

        internal virtual double ClampToRange(double t) => IsBound ? Math.Max(start, Math.Min(end, t)) : t;

        /// <summary>Points along the curve, ends included, close enough for display.</summary>
        public IList<XYZ> Tessellate() => Polyline();

        internal virtual IList<XYZ> Polyline()
        {
            const int n = 64;
            double s = IsBound ? start : 0, e = IsBound ? end : 1;
            return Enumerable.Range(0, n + 1).Select(i => PointAt(s + (e - s) * i / n)).ToList();
        }

        public SetComparisonResult Intersect(Curve curve) => Intersect(curve, out _);

        /// <summary>
        /// Overlap with one result per crossing point (UVPoint.U on this curve, V on the other) where the curves cross;
        /// Equal, Subset, Superset or Overlap (results at the ends of the shared part) where they run together.
        /// </summary>
        public SetComparisonResult Intersect(Curve curve, out IntersectionResultArray resultArray)
        {
            resultArray = new IntersectionResultArray();
            SetComparisonResult? shared = CurveIntersection.Coincident(this, curve, resultArray);
            if (shared.HasValue) return shared.Value;
            foreach (XYZ p in CurveIntersection.Points(this, curve))
            {
                if (resultArray.Items.Any(r => r.XYZPoint.DistanceTo(p) < Tolerance)) continue;
                double u = ParameterOf(p), v = curve.ParameterOf(p);
                resultArray.Append(new IntersectionResult { XYZPoint = p, Parameter = u, UVPoint = new UV(u, v) });
            }
            return resultArray.IsEmpty ? SetComparisonResult.Disjoint : SetComparisonResult.Overlap;
        }

        /// <summary>Whether the point lies on the curve within its bounds.</summary>
        internal bool Contains(XYZ point) => Project(point).Distance < Tolerance;
    }
}
