// Stand-in for Autodesk RevitAPIUI: Autodesk.Revit.UI.PostableCommand, the Revit commands an add-in may post.
namespace Autodesk.Revit.UI
{
    public enum PostableCommand { SketchPlane = 33104 }
}
