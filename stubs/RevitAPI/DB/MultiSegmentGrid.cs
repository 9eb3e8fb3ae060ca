// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.MultiSegmentGrid, a grid made of a chain of segments (one Grid each).
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class MultiSegmentGrid : Element
    {
        private readonly List<ElementId> segments = new List<ElementId>();

        public MultiSegmentGrid(Document document) : base(document) { }

        /// <summary>
        /// This stub ignores sketchPlaneId, while Revit sketches the segments on that plane.
        /// </summary>
        public static ElementId Create(Document document, ElementId typeId, CurveLoop curveLoop, ElementId sketchPlaneId)
        {
            var grid = document.AddElement(new MultiSegmentGrid(document) { TypeId = typeId, Category = Category.GetCategory(document, BuiltInCategory.OST_Grids) });
            foreach (Curve c in curveLoop)
            {
                Grid segment = Grid.Add(document, c);
                segment.TypeId = typeId;
                grid.segments.Add(segment.Id);
            }
            grid.Location = new Location { Owner = grid };
            grid.Name = document.GetElement(grid.segments.First()).Name;
            foreach (ElementId id in grid.segments) document.GetElement(id).Name = grid.Name;
            return grid.Id;
        }

        /// <summary>The segments move with the grid.</summary>
        internal override void TransformBy(Transform transform)
        {
            foreach (ElementId id in segments) Document.GetElement(id)?.TransformBy(transform);
        }
    }
}
