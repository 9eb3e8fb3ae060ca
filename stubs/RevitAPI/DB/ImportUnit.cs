// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ImportUnit.
namespace Autodesk.Revit.DB
{
    public enum ImportUnit { Default = 0, Foot = 1, Inch = 2, Meter = 3, Decimeter = 4, Centimeter = 5, Millimeter = 6 }
}
