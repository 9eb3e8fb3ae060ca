// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.FootPrintRoof, a roof made from a footprint.
namespace Autodesk.Revit.DB
{
    public class FootPrintRoof : RoofBase
    {
        public FootPrintRoof(Document document) : base(document) { }
    }
}
