// Stand-in for Autodesk RevitAPI: Autodesk.Revit.ApplicationServices.ControlledApplication.
namespace Autodesk.Revit.ApplicationServices
{
    public class ControlledApplication
    {
        private readonly Application application;
        public ControlledApplication(Application application) { this.application = application; }

        public event System.EventHandler<Autodesk.Revit.DB.Events.DocumentClosedEventArgs> DocumentClosed
        {
            add => application.DocumentClosed += value;
            remove => application.DocumentClosed -= value;
        }

        public string VersionNumber => application.VersionNumber;
    }
}
