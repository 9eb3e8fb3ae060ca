// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.View.
namespace Autodesk.Revit.DB
{
    public class View : Element
    {
        public View(Document document) : base(document) { }
        public bool IsTemplate { get; set; }
        public int Scale { get; set; } = 100;
    }
}
