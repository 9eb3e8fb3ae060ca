// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Architecture.Gutter.
namespace Autodesk.Revit.DB.Architecture
{
    public class Gutter : HostedSweep
    {
        public Gutter(Document document) : base(document) { }
    }
}
