using System.Runtime.CompilerServices;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.Geometry
{
    /// <summary>
    /// 二维直线 a*x + b*y + c = 0
    /// </summary>
    public struct TGLine2D
    {
        /// <summary>
        /// The three coefficients need not be normalised. Scaling all of them by the same non-zero
        /// factor gives the same line. A default instance has all three at zero, which describes no
        /// line.
        /// </summary>
        private double _a, _b, _c;

        public double a
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _a; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _a = value; }
        }

        public double b
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _b; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _b = value; }
        }

        public double c
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _c; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _c = value; }
        }
    }
}
