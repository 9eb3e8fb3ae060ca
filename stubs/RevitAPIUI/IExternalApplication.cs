// Stand-in for Autodesk RevitAPIUI: Autodesk.Revit.UI.IExternalApplication.
namespace Autodesk.Revit.UI
{
    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }
}
