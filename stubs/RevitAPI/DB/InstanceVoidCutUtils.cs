// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.InstanceVoidCutUtils: a family instance's volume cut out of another element.
using System.Linq;

namespace Autodesk.Revit.DB
{
    public static class InstanceVoidCutUtils
    {
        public static bool CanBeCutWithVoid(Element element) => element is HostObject || element is FamilyInstance;

        public static void AddInstanceVoidCut(Document document, Element element, Element cuttingInstance)
        {
            if (!CanBeCutWithVoid(element) || !(cuttingInstance is FamilyInstance))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The element cannot be cut by that instance.");
            if (!InstanceVoidCutExists(element, cuttingInstance)) document.VoidCuts.Add((cuttingInstance.Id, element.Id));
        }

        public static bool InstanceVoidCutExists(Element element, Element cuttingInstance) =>
            element.Document.VoidCuts.Any(c => c.Cutting == cuttingInstance.Id && c.Cut == element.Id);
    }
}
