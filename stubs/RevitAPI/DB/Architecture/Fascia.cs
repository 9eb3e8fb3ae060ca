// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Architecture.Fascia.
namespace Autodesk.Revit.DB.Architecture
{
    public class Fascia : HostedSweep
    {
        public Fascia(Document document) : base(document) { }
    }
}
