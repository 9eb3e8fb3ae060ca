// Stand-in for Autodesk RevitAPIUI: Autodesk.Revit.UI.Events.IdlingEventArgs.
using System;

namespace Autodesk.Revit.UI.Events
{
    public class IdlingEventArgs : EventArgs
    {
        /// <summary>Whether a handler asked to be called again at once rather than at the next idle time.</summary>
        internal bool NonIdle { get; private set; }
    }
}
