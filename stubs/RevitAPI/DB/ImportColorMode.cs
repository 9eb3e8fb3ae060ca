// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ImportColorMode.
namespace Autodesk.Revit.DB
{
    public enum ImportColorMode { Inverted = 0, Preserved = 1}
}
