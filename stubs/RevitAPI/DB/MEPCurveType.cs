// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.MEPCurveType, the type of an MEP run, with its routing preferences.
namespace Autodesk.Revit.DB
{
    public class MEPCurveType : ElementType
    {
        public MEPCurveType(Document document) : base(document) { }

        public RoutingPreferenceManager RoutingPreferenceManager { get; private set; } = new RoutingPreferenceManager();
        public ConnectorProfileType Shape { get; set; } = ConnectorProfileType.Round;

        internal override void CopyOwnState() => RoutingPreferenceManager = new RoutingPreferenceManager();
    }
}
