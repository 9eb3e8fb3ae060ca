// Stand-in for Autodesk RevitAPIUI: Autodesk.Revit.UI.UIDocument.
using System.Collections.Generic;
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
        internal UIApplication Application { get; set; }

        /// <summary>Setting the active view raises the application's ViewActivated.</summary>
        public View ActiveView
        {
            get => Document.ActiveView;
            set
            {
                View previous = Document.ActiveView;
                Document.ActiveView = value;
                if (previous != value) Application?.RaiseViewActivated(previous, value);
            }
        }

        /// <summary>Revit zooms the view to the elements; the stand-in has no display, so it selects them.</summary>
        public void ShowElements(ICollection<ElementId> elementIds) => Selection.SetElementIds(elementIds);
        public void RefreshActiveView() { }
    }
}
