// Stand-in for Autodesk RevitAPIUI: Autodesk.Revit.UI.Selection.ISelectionFilter, what a pick may take.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Selection
{
    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);
        bool AllowReference(Reference reference, XYZ position);
    }
}
