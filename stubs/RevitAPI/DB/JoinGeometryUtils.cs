// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.JoinGeometryUtils. The document keeps its joins; in a join one
// element cuts the other (the first given, until the order is switched), and the cut element's geometry loses the
// cutting element's volume.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public static class JoinGeometryUtils
    {
        private static int Find(Document document, Element a, Element b) =>
            document.Joins.FindIndex(j => (j.Cutting == a.Id && j.Cut == b.Id) || (j.Cutting == b.Id && j.Cut == a.Id));

        public static bool AreElementsJoined(Document document, Element firstElement, Element secondElement) =>
            Find(document, firstElement, secondElement) >= 0;

        public static void JoinGeometry(Document document, Element firstElement, Element secondElement)
        {
            if (firstElement.Id == secondElement.Id || AreElementsJoined(document, firstElement, secondElement))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The elements are already joined.");
            document.Joins.Add((firstElement.Id, secondElement.Id));
        }

        public static void UnjoinGeometry(Document document, Element firstElement, Element secondElement)
        {
            int i = Find(document, firstElement, secondElement);
            if (i < 0) throw new Autodesk.Revit.Exceptions.ArgumentException("The elements are not joined.");
            document.Joins.RemoveAt(i);
        }

        public static void SwitchJoinOrder(Document document, Element firstElement, Element secondElement)
        {
            int i = Find(document, firstElement, secondElement);
            if (i < 0) throw new Autodesk.Revit.Exceptions.ArgumentException("The elements are not joined.");
            document.Joins[i] = (document.Joins[i].Cut, document.Joins[i].Cutting);
        }

        public static bool IsCuttingElementInJoin(Document document, Element firstElement, Element secondElement)
        {
            int i = Find(document, firstElement, secondElement);
            if (i < 0) throw new Autodesk.Revit.Exceptions.ArgumentException("The elements are not joined.");
            return document.Joins[i].Cutting == firstElement.Id;
        }

        public static ICollection<ElementId> GetJoinedElements(Document document, Element element) =>
            document.Joins.Where(j => j.Cutting == element.Id || j.Cut == element.Id)
                .Select(j => j.Cutting == element.Id ? j.Cut : j.Cutting).ToList();
    }
}
