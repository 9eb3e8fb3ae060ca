// Stand-in for Autodesk RevitAPIUI: Autodesk.Revit.UI.IExternalEventHandler, work an add-in asks Revit to run when idle.
namespace Autodesk.Revit.UI
{
    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
        string GetName();
    }
}
