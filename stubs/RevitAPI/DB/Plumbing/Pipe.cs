// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Plumbing.Pipe, a round pipe run.
namespace Autodesk.Revit.DB.Plumbing
{
    public class Pipe : MEPCurve
    {
        public Pipe(Document document) : base(document) { }

        internal override BuiltInParameter DiameterParameter => BuiltInParameter.RBS_PIPE_DIAMETER_PARAM;
        internal override BuiltInParameter SystemTypeParameter => BuiltInParameter.RBS_PIPING_SYSTEM_TYPE_PARAM;
        internal override Domain Domain => Domain.DomainPiping;
        internal override ConnectorProfileType Shape => ConnectorProfileType.Round;

        public PipeType PipeType
        {
            get => Document?.GetElement(TypeId) as PipeType;
            set => TypeId = value.Id;
        }

        public static Pipe Create(Document document, ElementId systemTypeId, ElementId pipeTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint) =>
            Make(document, new Pipe(document), pipeTypeId, systemTypeId, levelId, startPoint, endPoint, BuiltInCategory.OST_PipeCurves);
    }
}
