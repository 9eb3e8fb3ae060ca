// Stand-in for Autodesk RevitAPIUI: Autodesk.Revit.UI.Selection.PickedBox, the two corners of a picked rectangle.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Selection
{
    public class PickedBox
    {
        internal PickedBox(XYZ min, XYZ max)
        {
            Min = min;
            Max = max;
        }

        public XYZ Min { get; }
        public XYZ Max { get; }
    }
}
