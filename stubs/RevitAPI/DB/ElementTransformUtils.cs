// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ElementTransformUtils, copying, moving, rotating and mirroring elements.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public static class ElementTransformUtils
    {
        public static ICollection<ElementId> CopyElement(Document document, ElementId elementToCopy, XYZ translation) =>
            CopyElements(document, new List<ElementId> { elementToCopy }, translation);

        public static ICollection<ElementId> CopyElements(Document document, ICollection<ElementId> elementsToCopy, XYZ translation) =>
            elementsToCopy.Select(id => document.GetElement(id).CopyInto(document, Transform.CreateTranslation(translation)).Id).ToList();

        /// <summary>
        /// Copies into another document (or the same). Element types whose names the destination already has are not
        /// copied: the handler may accept the destination's types or abort the copy.
        /// </summary>
        public static ICollection<ElementId> CopyElements(Document sourceDocument, ICollection<ElementId> elementsToCopy, Document destinationDocument,
            Transform transform, CopyPasteOptions options)
        {
            List<Element> sources = elementsToCopy.Select(sourceDocument.GetElement).Where(e => e != null).ToList();
            var clashing = sources.OfType<ElementType>()
                .Where(t => destinationDocument.Elements.OfType<ElementType>().Any(d => d.GetType() == t.GetType() && d.Name == t.Name)).ToList();
            if (clashing.Count > 0 && options?.Handler != null
                && options.Handler.OnDuplicateTypeNamesFound(new DuplicateTypeNamesHandlerArgs(clashing.Select(t => t.Id).ToList())) == DuplicateTypeAction.Abort)
                throw new Autodesk.Revit.Exceptions.OperationCanceledException("The copy was aborted.");
            var result = new List<ElementId>();
            foreach (Element e in sources)
            {
                if (clashing.Contains(e))
                {
                    result.Add(destinationDocument.Elements.OfType<ElementType>().First(d => d.GetType() == e.GetType() && d.Name == e.Name).Id);
                    continue;
                }
                result.Add(e.CopyInto(destinationDocument, transform ?? Transform.Identity).Id);
            }
            return result;
        }

        public static void MoveElement(Document document, ElementId elementToMove, XYZ translation) =>
            document.GetElement(elementToMove).TransformBy(Transform.CreateTranslation(translation));

        public static void MoveElements(Document document, ICollection<ElementId> elementsToMove, XYZ translation)
        {
            foreach (ElementId id in elementsToMove) MoveElement(document, id, translation);
        }

        public static void RotateElement(Document document, ElementId elementToRotate, Line axis, double angle) =>
            document.GetElement(elementToRotate).TransformBy(Transform.CreateRotationAtPoint(axis.Direction, angle, axis.Origin));

        public static void RotateElements(Document document, ICollection<ElementId> elementsToRotate, Line axis, double angle)
        {
            foreach (ElementId id in elementsToRotate) RotateElement(document, id, axis, angle);
        }

        public static bool CanMirrorElement(Document document, ElementId elemId) =>
            document.GetElement(elemId) is Element e && !(e is ElementType) && !(e is View) && e.Location != null;

        /// <summary>Mirrors a copy of the element; the original stays.</summary>
        public static void MirrorElement(Document document, ElementId elementToMirror, Plane plane) =>
            document.GetElement(elementToMirror).CopyInto(document, Transform.CreateReflection(plane));
    }
}
