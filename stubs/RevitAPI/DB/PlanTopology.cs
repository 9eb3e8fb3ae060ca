// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.PlanTopology, the regions that the room-bounding walls of a level
// enclose (traced along the walls' location lines).
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class PlanTopology
    {
        internal PlanTopology(Level level) { Level = level; }

        public Level Level { get; }

        public PlanCircuitSet Circuits =>
            new PlanCircuitSet(RoomBoundary.Regions(Level.Document, Level.Elevation).Select(r => new PlanCircuit(Level, r)).ToList());
    }
}
