/*
 * Stores two tolerances, one for points and one for vectors. Each can be read and written through
 * a property, and also set through setEqualPoint or setEqualVector.
 */
namespace Sollanix.ModBIM.CivilModel.Utils.Geometry
{
    public class GeomTol
    {
        private double vectorTolerance;

        private double pointTolerance;

        public GeomTol()
        {
            // 0.001f is a float literal, so the stored default is the nearest float, about
            // 0.0010000000475, rather than exactly 0.001.
            vectorTolerance = 0.001f;
            pointTolerance = 0.001f;
        }

        public GeomTol(double dPtTol, double dVecTol)
        {
            vectorTolerance = 0.001f;
            pointTolerance = 0.001f;

            pointTolerance = dPtTol;
            vectorTolerance = dVecTol;
        }

        public double pointtol
        {
            get
            {
                return pointTolerance;
            }
            set
            {
                pointTolerance = value;
            }
        }

        public double vectol
        {
            get
            {
                return vectorTolerance;
            }
            set
            {
                vectorTolerance = value;
            }
        }

        public void setEqualPoint(double tolerance)
        {
            pointTolerance = tolerance;
        }

        public void setEqualVector(double tolerance)
        {
            vectorTolerance = tolerance;
        }
    }
}
