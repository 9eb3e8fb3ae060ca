// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.FamilySource.
namespace Autodesk.Revit.DB
{
    public enum FamilySource { Family = 0, Project = 1 }
}
