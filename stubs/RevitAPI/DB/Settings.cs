// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Settings.
namespace Autodesk.Revit.DB
{
    public class Settings
    {
        public Categories Categories { get; } = new Categories();
    }
}
