// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Electrical.Wire.
namespace Autodesk.Revit.DB.Electrical
{
    public class Wire : MEPCurve
    {
        public Wire(Document document) : base(document) { }
    }
}
