// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.PlanCircuit, a region of a level enclosed by room-bounding elements.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Architecture;

namespace Autodesk.Revit.DB
{
    public class PlanCircuit
    {
        private readonly Level level;
        private readonly List<XYZ> outline;

        internal PlanCircuit(Level level, List<XYZ> outline)
        {
            this.level = level;
            this.outline = outline;
        }

        /// <summary>A point inside the region: its centroid when that is inside, else the middle of its largest triangle.</summary>
        public UV GetPointInside()
        {
            List<UV> pts = outline.Select(p => new UV(p.X, p.Y)).ToList();
            double a = 0, cx = 0, cy = 0;
            for (int i = 0; i < pts.Count; i++)
            {
                UV p = pts[i], q = pts[(i + 1) % pts.Count];
                double cross = p.CrossProduct(q);
                a += cross;
                cx += (p.U + q.U) * cross;
                cy += (p.V + q.V) * cross;
            }
            var centroid = new UV(cx / (3 * a), cy / (3 * a));
            if (RoomBoundary.Inside(outline, new XYZ(centroid.U, centroid.V, 0))) return centroid;
            List<int[]> tris = PolygonTriangulation.Triangulate(new List<List<UV>> { pts }, out List<UV> all);
            int[] t = tris.OrderByDescending(x => System.Math.Abs((all[x[1]] - all[x[0]]).CrossProduct(all[x[2]] - all[x[0]]))).First();
            return (all[t[0]] + all[t[1]] + all[t[2]]) / 3;
        }

        /// <summary>The area a room placed in the region would have (square feet).</summary>
        public double Area
        {
            get
            {
                UV p = GetPointInside();
                var probe = new Room(level.Document) { LevelId = level.Id, Location = new LocationPoint(new XYZ(p.U, p.V, level.Elevation)), Document = level.Document };
                return probe.Area;
            }
        }

        public bool IsRoomLocated =>
            level.Document.Elements.OfType<Room>().Any(r => r.LevelId == level.Id && r.Location is LocationPoint lp && RoomBoundary.Inside(outline, lp.Point));
    }
}
