// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.RevitLinkInstance, a linked Revit model placed in the document.
namespace Autodesk.Revit.DB
{
    public class RevitLinkInstance : Instance
    {
        public RevitLinkInstance(Document document) : base(document) { }

        private Document linkDocument;

        /// <summary>
        /// The linked document, when it is loaded; it is open in the application of the document that links it. (The
        /// stand-in's own setter, for hosts and tests that load a link.)
        /// </summary>
        public Document LinkDocument
        {
            internal get => linkDocument;
            set
            {
                linkDocument = value;
                if (value != null) value.Application = Document.Application;
            }
        }
        public Document GetLinkDocument() => LinkDocument;
    }
}
