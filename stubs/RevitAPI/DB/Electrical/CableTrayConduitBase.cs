// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Electrical.CableTrayConduitBase; whether the run was laid out with fittings.
namespace Autodesk.Revit.DB.Electrical
{
    public class CableTrayConduitBase : MEPCurve
    {
        public CableTrayConduitBase(Document document) : base(document) { }

        internal override Domain Domain => Domain.DomainCableTrayConduit;
        internal bool WithFitting { get; set; } = true;
        public bool IsWithFitting() => WithFitting;
    }
}
