// Stand-in for Autodesk RevitAPIUI: Autodesk.Revit.UI.UIApplication; holds the active document it is given.
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.UI
{
    public class UIApplication
    {
        public UIApplication(Application application) { Application = application; }
        public Application Application { get; }
        public UIDocument ActiveUIDocument { get; set; }
    }
}
