// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Segment, a pipe segment (material and schedule) and its sizes.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Segment : Element
    {
        private List<MEPSize> sizes = new List<MEPSize>();

        public Segment(Document document) : base(document) { }

        public ICollection<MEPSize> GetSizes() => sizes.OrderBy(s => s.NominalDiameter).ToList();

        internal override void CopyOwnState() => sizes = sizes.ToList();
    }
}
