// Stand-in for Autodesk RevitAPIUI: Autodesk.Revit.UI.UIDocument.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public class UIDocument
    {
        public UIDocument(Document document) { Document = document; }
        public Document Document { get; }
        public View ActiveView
        {
            get => Document.ActiveView;
            set => Document.ActiveView = value;
        }
        public void RefreshActiveView() { }
    }
}
