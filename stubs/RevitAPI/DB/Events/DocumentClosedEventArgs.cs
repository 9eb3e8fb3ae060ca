// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Events.DocumentClosedEventArgs.
using System;

namespace Autodesk.Revit.DB.Events
{
    public class DocumentClosedEventArgs : EventArgs
    {
        internal DocumentClosedEventArgs() { }
    }
}
