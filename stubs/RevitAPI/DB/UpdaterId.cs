// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.UpdaterId, an add-in's id and an updater's own.
using System;

namespace Autodesk.Revit.DB
{
    public class UpdaterId
    {
        public UpdaterId(AddInId addInId, Guid guid)
        {
            Guid = guid;
        }

        internal Guid Guid { get; }
    }
}
