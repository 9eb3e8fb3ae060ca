// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.DatumPlane, the base of levels and grids: bubbles show at both
// ends of the line in every view unless hidden there.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class DatumPlane : Element
    {
        private readonly HashSet<(ElementId, DatumEnds)> hiddenBubbles = new HashSet<(ElementId, DatumEnds)>();

        public DatumPlane(Document document) : base(document) { }

        public bool IsBubbleVisibleInView(DatumEnds datumEnd, View view) => !hiddenBubbles.Contains((view.Id, datumEnd));
    }
}
