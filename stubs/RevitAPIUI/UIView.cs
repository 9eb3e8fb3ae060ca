// Stand-in for Autodesk RevitAPIUI: Autodesk.Revit.UI.UIView, an open view window (the stand-in opens the active view
// only, in a window of a fixed size).
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public class UIView
    {
        internal UIView(View view) { ViewId = view.Id; }

        public ElementId ViewId { get; }
        public Rectangle GetWindowRectangle() => new Rectangle(0, 0, 1280, 720);
    }
}
