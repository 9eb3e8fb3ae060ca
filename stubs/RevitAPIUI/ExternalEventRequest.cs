// Stand-in for Autodesk RevitAPIUI: Autodesk.Revit.UI.ExternalEventRequest, the answer to raising an external event.
namespace Autodesk.Revit.UI
{
    public enum ExternalEventRequest { Accepted = 0, Pending = 1, Denied = 2}
}
