// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Group, a group of elements.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Group : Element
    {
        internal List<ElementId> Members { get; set; } = new List<ElementId>();

        public Group(Document document) : base(document) { }
    }
}
