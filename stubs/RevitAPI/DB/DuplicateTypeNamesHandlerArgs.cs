// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.DuplicateTypeNamesHandlerArgs, the types whose names clash in a copy.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class DuplicateTypeNamesHandlerArgs
    {
        private readonly ICollection<ElementId> typeIds;

        internal DuplicateTypeNamesHandlerArgs(ICollection<ElementId> typeIds) { this.typeIds = typeIds; }
    }
}
