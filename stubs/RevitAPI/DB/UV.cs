// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.UV, a 2D point or vector on a surface; computes for real.
using System;

namespace Autodesk.Revit.DB
{
    public class UV
    {
        public UV() { }
        public UV(double u, double v) { U = u; V = v; }

        public double U { get; }
        public double V { get; }

        public static UV Zero { get; } = new UV(0, 0);

        public UV Add(UV source) => new UV(U + source.U, V + source.V);
        public UV Subtract(UV source) => new UV(U - source.U, V - source.V);
        public UV Multiply(double value) => new UV(U * value, V * value);
        public UV Divide(double value) => new UV(U / value, V / value);
        public double DotProduct(UV source) => U * source.U + V * source.V;
        public double CrossProduct(UV source) => U * source.V - V * source.U;
        public double GetLength() => Math.Sqrt(U * U + V * V);
        public double DistanceTo(UV source) => Subtract(source).GetLength();
        public bool IsAlmostEqualTo(UV source, double tolerance) =>
            Math.Abs(U - source.U) <= tolerance && Math.Abs(V - source.V) <= tolerance;

        public static UV operator +(UV a, UV b) => a.Add(b);
        public static UV operator -(UV a, UV b) => a.Subtract(b);
        public static UV operator *(UV a, double v) => a.Multiply(v);
        public static UV operator /(UV a, double v) => a.Divide(v);

        /// <summary>
        /// Prints each number in the default double form, where Revit prints nine decimals.
        /// </summary>
        public override string ToString() => $"({U}, {V})";
    }
}
