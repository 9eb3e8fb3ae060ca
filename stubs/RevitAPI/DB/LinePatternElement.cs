// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.LinePatternElement, a line pattern kept in a document.
namespace Autodesk.Revit.DB
{
    public class LinePatternElement : Element
    {
        private LinePattern pattern;

        public LinePatternElement(Document document) : base(document) { }

        public LinePattern GetLinePattern() => pattern ?? new LinePattern(Name);
        public void SetLinePattern(LinePattern linePattern)
        {
            pattern = linePattern;
            Name = linePattern.Name;
        }

        public static LinePatternElement Create(Document document, LinePattern linePattern)
        {
            var element = new LinePatternElement(document);
            element.SetLinePattern(linePattern);
            return document.AddElement(element);
        }
    }
}
