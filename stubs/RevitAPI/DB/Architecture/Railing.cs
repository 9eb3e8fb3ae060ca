// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Architecture.Railing.
namespace Autodesk.Revit.DB.Architecture
{
    public class Railing : Element
    {
        public Railing(Document document) : base(document) { }
    }
}
