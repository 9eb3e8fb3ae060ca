// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ImportUnit.
namespace Autodesk.Revit.DB
{
    public enum ImportUnit { Default = 0, Foot = 1, Millimeter = 6 }
}
