// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Architecture.Stairs.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Architecture
{
    public class Stairs : Element
    {
        public Stairs(Document document) : base(document) { }

        /// <summary>The railings hosted by these stairs.</summary>
        public IList<ElementId> GetAssociatedRailings() =>
            Document.Elements.OfType<Railing>().Where(r => r.HostId == Id).Select(r => r.Id).ToList();
    }
}
