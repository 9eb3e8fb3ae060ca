// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.SpatialElementBoundaryLocation, which wall line bounds a room.
namespace Autodesk.Revit.DB
{
    public enum SpatialElementBoundaryLocation { Finish = 0, Center = 1}
}
