// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.AddInId, the id (and name) of an add-in from its manifest.
using System;

namespace Autodesk.Revit.DB
{
    public class AddInId
    {
        private readonly string name;

        public AddInId(Guid val) : this(val, "") { }
        public AddInId(Guid val, string name)
        {
            this.name = name;
        }
    }
}
