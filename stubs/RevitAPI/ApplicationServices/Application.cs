// Stand-in for Autodesk RevitAPI: Autodesk.Revit.ApplicationServices.Application.
using System.IO;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.ApplicationServices
{
    public class Application
    {
        public string VersionNumber { get; set; } = "2018";
        public event System.EventHandler<Autodesk.Revit.DB.Events.DocumentChangedEventArgs> DocumentChanged;
        public event System.EventHandler<Autodesk.Revit.DB.Events.DocumentClosedEventArgs> DocumentClosed;
        internal void RaiseDocumentChanged(Autodesk.Revit.DB.Events.DocumentChangedEventArgs args) => DocumentChanged?.Invoke(this, args);
        internal void RaiseDocumentClosed(Autodesk.Revit.DB.Events.DocumentClosedEventArgs args) => DocumentClosed?.Invoke(this, args);

        public Autodesk.Revit.Creation.Application Create { get; } = new Autodesk.Revit.Creation.Application();

        internal System.Collections.Generic.List<Document> OpenDocuments { get; } = new System.Collections.Generic.List<Document>();
        public DocumentSet Documents => new DocumentSet(OpenDocuments.FindAll(d => d.IsValidObject));
        /// <summary>The stand-in has no material library: the set is empty.</summary>
        public Autodesk.Revit.Utility.AssetSet get_Assets(Autodesk.Revit.Utility.AssetType assetType) =>
            new Autodesk.Revit.Utility.AssetSet(new System.Collections.Generic.List<Autodesk.Revit.Utility.Asset>());

        public string SharedParametersFilename { get; set; } = "";

        /// <summary>A new family document from the template; the stand-in reads no templates, so it starts empty.</summary>
        public Document NewFamilyDocument(string templateFileName)
        {
            if (!File.Exists(templateFileName)) throw new Autodesk.Revit.Exceptions.FileNotFoundException("The template file does not exist.");
            return new Document { IsFamilyDocument = true, Title = "Family1", Application = this };
        }

        /// <summary>A document saved by this process; the stand-in reads no model files.</summary>
        public Document OpenDocumentFile(string fileName)
        {
            if (!File.Exists(fileName) && Document.FindSaved(fileName) == null) throw new Autodesk.Revit.Exceptions.FileNotFoundException("The file does not exist.");
            return Document.FindSaved(fileName) ?? throw new Autodesk.Revit.Exceptions.InvalidOperationException("The stand-in cannot read this file.");
        }

        /// <summary>The shared parameter file named by SharedParametersFilename; null when none is set or it is missing.</summary>
        public DefinitionFile OpenSharedParameterFile() =>
            string.IsNullOrEmpty(SharedParametersFilename) || !File.Exists(SharedParametersFilename) ? null : new DefinitionFile(SharedParametersFilename);
    }
}
