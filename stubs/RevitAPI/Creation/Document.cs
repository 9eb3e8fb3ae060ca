// Stand-in for Autodesk RevitAPI: Autodesk.Revit.Creation.Document, the factory of a document's elements.
namespace Autodesk.Revit.Creation
{
    public class Document
    {
        public Document(Autodesk.Revit.DB.Document document) { Owner = document; }
        internal Autodesk.Revit.DB.Document Owner { get; }
    }
}
