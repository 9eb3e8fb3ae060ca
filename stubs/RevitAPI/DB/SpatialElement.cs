// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.SpatialElement, the base of rooms and areas: a region of a
// level found from the room-bounding elements around its point.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class SpatialElement : Element
    {
        public SpatialElement(Document document) : base(document) { }

        public Level Level => Document?.GetElement(LevelId) as Level;
        public string Number { get; set; } = "";

        public IList<IList<BoundarySegment>> GetBoundarySegments(SpatialElementBoundaryOptions options) =>
            Location is LocationPoint lp ? RoomBoundary.Find(this, lp.Point, options ?? new SpatialElementBoundaryOptions()) : new List<IList<BoundarySegment>>();

        /// <summary>The enclosed area in square feet (zero when the element is not enclosed).</summary>
        public double Area => RoomBoundary.Area(GetBoundarySegments(new SpatialElementBoundaryOptions()));
    }
}
