// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.HostedSweep, the base of slab edges, fascias and gutters.
namespace Autodesk.Revit.DB
{
    public class HostedSweep : HostObject
    {
        public HostedSweep(Document document) : base(document) { }
    }
}
