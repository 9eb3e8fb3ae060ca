// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Mechanical.Zone, an HVAC zone.
namespace Autodesk.Revit.DB.Mechanical
{
    public class Zone : Element
    {
        public Zone(Document document) : base(document) { }
    }
}
