// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.SpatialElementBoundaryOptions.
namespace Autodesk.Revit.DB
{
    public class SpatialElementBoundaryOptions
    {
        public SpatialElementBoundaryLocation SpatialElementBoundaryLocation { get; set; } = SpatialElementBoundaryLocation.Finish;
    }
}
