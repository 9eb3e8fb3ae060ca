// Stand-in for Autodesk RevitAPI: Autodesk.Revit.ApplicationServices.ControlledApplication.
namespace Autodesk.Revit.ApplicationServices
{
    public class ControlledApplication
    {
        private readonly Application application;
        public ControlledApplication(Application application) { this.application = application; }
        public string VersionNumber => application.VersionNumber;
        public string VersionName => application.VersionName;
        public string VersionBuild => application.VersionBuild;
    }
}
