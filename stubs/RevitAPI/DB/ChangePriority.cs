// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ChangePriority, when an updater runs among others.
namespace Autodesk.Revit.DB
{
    public enum ChangePriority
    {
        Annotations = 1, Views = 2, Structure = 4,
        Rebar = 13,
    }
}
