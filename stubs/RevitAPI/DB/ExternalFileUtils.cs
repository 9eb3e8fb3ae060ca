// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ExternalFileUtils: the files linked types come from.
namespace Autodesk.Revit.DB
{
    public static class ExternalFileUtils
    {
        public static ExternalFileReference GetExternalFileReference(Document document, ElementId elementId) =>
            (document.GetElement(elementId) as CADLinkType)?.LinkPath is ModelPath p ? new ExternalFileReference(p)
            : throw new Autodesk.Revit.Exceptions.ArgumentException("The element is not an external file reference.");
    }
}
