// Stand-in for Autodesk RevitAPIUI: Autodesk.Revit.UI.Selection.Selection, the selection of a document. A stand-in has
// no user: a pick takes what a host or test has put in PresetReferences / PresetPoints (the stand-in's own lists),
// and with nothing fitting it throws OperationCanceledException, as Revit does when the user cancels.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;

namespace Autodesk.Revit.UI.Selection
{
    public class Selection
    {
        private readonly Document document;
        private List<ElementId> selected = new List<ElementId>();

        internal Selection(Document document) { this.document = document; }

        /// <summary>The references the next picks take, in order.</summary>
        public IList<Reference> PresetReferences { get; } = new List<Reference>();
        /// <summary>The points the next point picks take, in order (two per picked box).</summary>
        public IList<XYZ> PresetPoints { get; } = new List<XYZ>();

        public ICollection<ElementId> GetElementIds() => selected.ToList();
        public void SetElementIds(ICollection<ElementId> elementIds) => selected = elementIds.ToList();

        /// <summary>A whole element is offered to the filter's AllowElement; a face, edge or point of it to AllowReference too.</summary>
        private bool Allowed(Reference r, ISelectionFilter filter, ObjectType objectType)
        {
            Element e = document.GetElement(r.ElementId);
            return e != null && (filter == null || (filter.AllowElement(e) && (objectType == ObjectType.Element || filter.AllowReference(r, r.GlobalPoint))));
        }

        public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt)
        {
            Reference r = PresetReferences.FirstOrDefault(x => Allowed(x, selectionFilter, objectType))
                ?? throw new OperationCanceledException("The user aborted the pick operation.");
            PresetReferences.Remove(r);
            return r;
        }

        public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt)
        {
            List<Reference> picked = PresetReferences.Where(x => Allowed(x, selectionFilter, objectType)).ToList();
            if (picked.Count == 0) throw new OperationCanceledException("The user aborted the pick operation.");
            foreach (Reference r in picked) PresetReferences.Remove(r);
            return picked;
        }

        public XYZ PickPoint(string statusPrompt)
        {
            if (PresetPoints.Count == 0) throw new OperationCanceledException("The user aborted the pick operation.");
            XYZ p = PresetPoints[0];
            PresetPoints.RemoveAt(0);
            return p;
        }

        public PickedBox PickBox(PickBoxStyle style, string statusPrompt)
        {
            if (PresetPoints.Count < 2) throw new OperationCanceledException("The user aborted the pick operation.");
            XYZ a = PickPoint(statusPrompt), b = PickPoint(statusPrompt);
            return new PickedBox(a, b);
        }
    }
}
