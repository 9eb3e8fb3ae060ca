// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Mechanical.Duct.
namespace Autodesk.Revit.DB.Mechanical
{
    public class Duct : MEPCurve
    {
        public Duct(Document document) : base(document) { }
    }
}
