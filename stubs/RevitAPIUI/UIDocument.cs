// Stand-in for Autodesk RevitAPIUI: Autodesk.Revit.UI.UIDocument.
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace Autodesk.Revit.UI
{
    public class UIDocument
    {
        public UIDocument(Document document)
        {
            Document = document;
            Selection = new Selection.Selection(document);
        }

        public Document Document { get; }
        public Selection.Selection Selection { get; }
        public View ActiveView
        {
            get => Document.ActiveView;
            set => Document.ActiveView = value;
        }
        public void RefreshActiveView() { }
    }
}
