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
        public UIApplication Application { get; internal set; }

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

        /// <summary>The active view when it is a graphical one (not a schedule or a sheet's list).</summary>
        public View ActiveGraphicalView =>
            ActiveView != null && ActiveView.ViewType != ViewType.Schedule && ActiveView.ViewType != ViewType.ProjectBrowser ? ActiveView : null;

        public IList<UIView> GetOpenUIViews() => ActiveView == null ? new List<UIView>() : new List<UIView> { new UIView(ActiveView) };

        /// <summary>Revit zooms the view to the elements; the stand-in has no display, so it selects them.</summary>
        public void ShowElements(ICollection<ElementId> elementIds) => Selection.SetElementIds(elementIds);
        public void RefreshActiveView() { }
    }
}
