// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Plumbing.PipeType.
namespace Autodesk.Revit.DB.Plumbing
{
    public class PipeType : MEPCurveType
    {
        public PipeType(Document document) : base(document) { }
    }
}
