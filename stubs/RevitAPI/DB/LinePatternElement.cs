// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.LinePatternElement, a line pattern kept in a document.
namespace Autodesk.Revit.DB
{
    public class LinePatternElement : Element
    {
        public LinePatternElement(Document document) : base(document) { }

        public LinePattern GetLinePattern() => new LinePattern(Name);
    }
}
