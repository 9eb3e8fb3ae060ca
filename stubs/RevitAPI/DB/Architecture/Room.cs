// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Architecture.Room, a room: its boundary found from the walls around
// its point, from its level up to the upper limit (ROOM_UPPER_LEVEL plus ROOM_UPPER_OFFSET). Its name is ROOM_NAME.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Architecture
{
    public class Room : SpatialElement
    {
        public Room(Document document) : base(document) { }

        /// <summary>As in Revit, a room's name is its ROOM_NAME parameter.</summary>
        public override string Name
        {
            get => get_Parameter(BuiltInParameter.ROOM_NAME).AsString() ?? "";
            set => get_Parameter(BuiltInParameter.ROOM_NAME).Set(value);
        }

        public double BaseOffset => get_Parameter(BuiltInParameter.ROOM_LOWER_OFFSET).AsDouble();
        public double LimitOffset
        {
            get => get_Parameter(BuiltInParameter.ROOM_UPPER_OFFSET).AsDouble();
            set => get_Parameter(BuiltInParameter.ROOM_UPPER_OFFSET).Set(value);
        }

        public Level UpperLimit
        {
            get => Document?.GetElement(get_Parameter(BuiltInParameter.ROOM_UPPER_LEVEL).AsElementId()) as Level ?? Level;
            set => get_Parameter(BuiltInParameter.ROOM_UPPER_LEVEL).Set(value.Id);
        }
        public double UnboundedHeight => (UpperLimit?.Elevation ?? 0) + LimitOffset - (Level?.Elevation ?? 0) - BaseOffset;

        public bool IsPointInRoom(XYZ point)
        {
            double z0 = (Level?.Elevation ?? 0) + BaseOffset;
            if (point.Z < z0 - 1e-9 || point.Z > z0 + UnboundedHeight + 1e-9) return false;
            return RoomBoundary.Contains(GetBoundarySegments(new SpatialElementBoundaryOptions()), point);
        }

        internal override IEnumerable<GeometryObject> BuildGeometry(Options options)
        {
            IList<IList<BoundarySegment>> loops = GetBoundarySegments(new SpatialElementBoundaryOptions());
            if (loops.Count == 0 || UnboundedHeight <= 0) yield break;
            double z0 = (Level?.Elevation ?? 0) + BaseOffset;
            var profile = loops.Select(l => CurveLoop.Create(l.Select(s => s.GetCurve()
                .CreateTransformed(Transform.CreateTranslation(new XYZ(0, 0, z0 - s.GetCurve().GetEndPoint(0).Z)))).ToList())).ToList();
            yield return GeometryCreationUtilities.CreateExtrusionGeometry(profile, XYZ.BasisZ, UnboundedHeight);
        }
    }
}
