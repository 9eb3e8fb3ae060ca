// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Electrical.Conduit, a round conduit run.
namespace Autodesk.Revit.DB.Electrical
{
    public class Conduit : CableTrayConduitBase
    {
        public Conduit(Document document) : base(document) { }

        internal override BuiltInParameter DiameterParameter => BuiltInParameter.RBS_CONDUIT_DIAMETER_PARAM;
        internal override ConnectorProfileType Shape => ConnectorProfileType.Round;
    }
}
