// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.CurtainGridLine.
namespace Autodesk.Revit.DB
{
    public class CurtainGridLine : Element
    {
        public CurtainGridLine(Document document) : base(document) { }
    }
}
