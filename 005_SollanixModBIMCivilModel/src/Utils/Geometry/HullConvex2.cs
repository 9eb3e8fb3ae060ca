/*
 * Holds a point list for a convex hull. Both the constructor and the Points setter keep the
 * caller's list object itself rather than a copy, so later edits to that list show through.
 */
using System.Collections.Generic;

namespace Sollanix.ModBIM.CivilModel.Utils.Geometry
{
    public class HullConvex2
    {
        private System.Collections.Generic.List<point2> points;

        public HullConvex2()
        {
        }

        public HullConvex2(System.Collections.Generic.List<point2> points)
        {
            this.Points = points;
        }

        public System.Collections.Generic.List<point2> Points
        {
            get
            {
                return points;
            }
            set
            {
                points = value;
            }
        }
    }
}
