// Stand-in for Autodesk RevitAPIUI: Autodesk.Revit.UI.TaskDialogResult.
namespace Autodesk.Revit.UI
{
    public enum TaskDialogResult { None = 0, Cancel = 2, Yes = 6, No = 7, Close = 8}
}
