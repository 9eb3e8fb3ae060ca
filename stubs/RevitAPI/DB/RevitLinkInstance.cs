// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.RevitLinkInstance, a linked Revit model placed in the document.
namespace Autodesk.Revit.DB
{
    public class RevitLinkInstance : Instance
    {
        public RevitLinkInstance(Document document) : base(document) { }

        /// <summary>The linked document, when it is loaded.</summary>
        internal Document LinkDocument { get; set; }
        public Document GetLinkDocument() => LinkDocument;
    }
}
