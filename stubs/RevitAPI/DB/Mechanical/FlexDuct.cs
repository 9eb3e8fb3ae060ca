// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Mechanical.FlexDuct.
namespace Autodesk.Revit.DB.Mechanical
{
    public class FlexDuct : MEPCurve
    {
        public FlexDuct(Document document) : base(document) { }
    }
}
