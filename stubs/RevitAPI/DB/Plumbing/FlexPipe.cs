// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Plumbing.FlexPipe.
namespace Autodesk.Revit.DB.Plumbing
{
    public class FlexPipe : MEPCurve
    {
        public FlexPipe(Document document) : base(document) { }
    }
}
