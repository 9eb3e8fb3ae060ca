// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.LinePattern, a named dash pattern.
namespace Autodesk.Revit.DB
{
    public class LinePattern
    {
        public LinePattern(string name) { Name = name; }
        public string Name { get; set; }
    }
}
