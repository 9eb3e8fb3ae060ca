// Stand-in for Autodesk RevitAPI: Autodesk.Revit.Attributes.RegenerationOption.
namespace Autodesk.Revit.Attributes
{
    public enum RegenerationOption { Automatic, Manual }
}
