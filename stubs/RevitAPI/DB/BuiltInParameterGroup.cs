// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.BuiltInParameterGroup, the group a parameter shows under.
namespace Autodesk.Revit.DB
{
    public enum BuiltInParameterGroup { INVALID = -1, PG_DATA = -5000101, PG_GEOMETRY = -5000107, PG_IDENTITY_DATA = -5000113}
}
