// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ParameterType, the data type of a parameter definition.
namespace Autodesk.Revit.DB
{
    public enum ParameterType { Invalid = 0, Text = 1, Integer = 2, Number = 3, Length = 4, Area = 5, Volume = 6, Angle = 7, URL = 8, Material = 9, YesNo = 10 }
}
