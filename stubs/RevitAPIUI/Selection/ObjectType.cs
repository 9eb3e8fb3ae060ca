// Stand-in for Autodesk RevitAPIUI: Autodesk.Revit.UI.Selection.ObjectType, what kind of object a pick takes.
namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType { Nothing = 0, Element = 1, PointOnElement = 2, Edge = 3, Face = 4, LinkedElement = 5}
}
