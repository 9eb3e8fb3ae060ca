// Stand-in for Autodesk RevitAPI: Autodesk.Revit.ApplicationServices.Application.
namespace Autodesk.Revit.ApplicationServices
{
    public class Application
    {
        public string VersionNumber { get; set; } = "2018";
        public string VersionName { get; set; } = "Autodesk Revit 2018";
        public string VersionBuild { get; set; } = "20180101_0000(x64)";
    }
}
