// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ViewSection, a section or elevation view framed by its crop box.
namespace Autodesk.Revit.DB
{
    public class ViewSection : View
    {
        public ViewSection(Document document) : base(document) { }
    }
}
