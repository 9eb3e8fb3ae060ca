// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ConnectorElement, a connector placed in a family document.
namespace Autodesk.Revit.DB
{
    public class ConnectorElement : Element
    {
        public ConnectorElement(Document document) : base(document) { }

        public bool IsPrimary { get; set; }
        public Transform CoordinateSystem { get; set; } = Transform.Identity;
        public XYZ Origin => CoordinateSystem.Origin;
        public XYZ Direction => CoordinateSystem.BasisZ;
        public ConnectorProfileType Shape { get; set; } = ConnectorProfileType.Round;
        public Domain Domain { get; set; } = Domain.DomainPiping;
    }
}
