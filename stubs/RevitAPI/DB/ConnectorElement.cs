// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ConnectorElement, a connector placed in a family document.
namespace Autodesk.Revit.DB
{
    public class ConnectorElement : Element
    {
        public ConnectorElement(Document document) : base(document) { }

        public bool IsPrimary { get; set; }
        public Transform CoordinateSystem { get; set; } = Transform.Identity;
        public XYZ Direction => CoordinateSystem.BasisZ;
    }
}
