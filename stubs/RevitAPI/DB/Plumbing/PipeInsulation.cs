// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Plumbing.PipeInsulation.
namespace Autodesk.Revit.DB.Plumbing
{
    public class PipeInsulation : InsulationLiningBase
    {
        public PipeInsulation(Document document) : base(document) { }

        public static PipeInsulation Create(Document document, ElementId pipeOrContentElementId, ElementId pipeInsulationTypeId, double thickness) =>
            Make(document, new PipeInsulation(document), pipeOrContentElementId, pipeInsulationTypeId, thickness, BuiltInCategory.OST_PipeInsulations);
    }
}
