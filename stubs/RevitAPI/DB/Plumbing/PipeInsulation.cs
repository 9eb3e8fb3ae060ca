// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Plumbing.PipeInsulation.
namespace Autodesk.Revit.DB.Plumbing
{
    public class PipeInsulation : InsulationLiningBase
    {
        public PipeInsulation(Document document) : base(document) { }
    }
}
