// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Plumbing.Pipe.
namespace Autodesk.Revit.DB.Plumbing
{
    public class Pipe : MEPCurve
    {
        public Pipe(Document document) : base(document) { }
    }
}
