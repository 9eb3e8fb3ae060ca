// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.GraphicsStyle, a line style or a CAD layer: its category.
namespace Autodesk.Revit.DB
{
    public class GraphicsStyle : Element
    {
        public GraphicsStyle(Document document) : base(document) { }

        public Category GraphicsStyleCategory { get; set; }
    }
}
