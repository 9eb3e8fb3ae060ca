// Stand-in for Autodesk RevitAPIUI: Autodesk.Revit.UI.UIControlledApplication. Like Revit's, it hands
// the full UIApplication out only through a non-public getter.
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.UI
{
    public class UIControlledApplication
    {
        public UIControlledApplication(UIApplication application)
        {
            UIApplication = application;
            ControlledApplication = new ControlledApplication(application.Application);
        }

        private UIApplication UIApplication { get; }
        public ControlledApplication ControlledApplication { get; }
    }
}
