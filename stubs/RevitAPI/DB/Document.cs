// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Document, an in-memory store of elements by id.
// Unlike Revit's, it can be made with `new Document()`, which is how the host example and tests start.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Document : IDisposable
    {
        private readonly SortedDictionary<int, Element> elements = new SortedDictionary<int, Element>();
        private int nextId = 100000;

        public Document()
        {
            Create = new Autodesk.Revit.Creation.Document(this);
            Application = new Autodesk.Revit.ApplicationServices.Application();
        }

        public string Title { get; set; } = "Project1";
        public string PathName { get; set; } = "";
        public bool IsFamilyDocument { get; set; }
        private Autodesk.Revit.ApplicationServices.Application application;

        /// <summary>The application the document is open in (it lists the document among its open documents).</summary>
        public Autodesk.Revit.ApplicationServices.Application Application
        {
            get => application;
            set
            {
                application?.OpenDocuments.Remove(this);
                application = value;
                value?.OpenDocuments.Add(this);
            }
        }

        /// <summary>Whether the document was loaded as a link: another document of its application places it.</summary>
        public bool IsLinked => Application != null && Application.OpenDocuments.Any(d => d != this && d.Elements.OfType<RevitLinkInstance>().Any(l => l.LinkDocument == this));
        public Autodesk.Revit.Creation.Document Create { get; }
        public Settings Settings { get; } = new Settings();
        /// <summary>The regions the room-bounding walls enclose, for each level.</summary>
        public PlanTopologySet PlanTopologies =>
            new PlanTopologySet(elements.Values.OfType<Level>().OrderBy(l => l.Elevation).Select(l => new PlanTopology(l)).ToList());

        public BindingMap ParameterBindings { get; } = new BindingMap();
        /// <summary>Geometry joins: the cutting element and the element it cuts.</summary>
        internal List<(ElementId Cutting, ElementId Cut)> Joins { get; } = new List<(ElementId, ElementId)>();
        /// <summary>Joined connectors: each end's owner and connector index.</summary>
        internal List<(ElementId A, int AIndex, ElementId B, int BIndex)> ConnectorLinks { get; } = new List<(ElementId, int, ElementId, int)>();
        /// <summary>Instance void cuts: the cutting family instance and the element it cuts.</summary>
        internal List<(ElementId Cutting, ElementId Cut)> VoidCuts { get; } = new List<(ElementId, ElementId)>();
        public View ActiveView { get; set; }
        public bool IsModifiable => OpenTransaction != null;
        public bool IsValidObject { get; private set; } = true;
        internal Transaction OpenTransaction { get; set; }

        /// <summary>The stand-in's store: gives the element the next id and keeps it.</summary>
        public T AddElement<T>(T element) where T : Element
        {
            element.Document = this;
            element.Id = new ElementId(nextId++);
            elements[element.Id.IntegerValue] = element;
            OpenTransaction?.Added.Add(element.Id);
            return element;
        }

        internal IEnumerable<Element> Elements => elements.Values;

        public Element GetElement(ElementId id) =>
            id != null && elements.TryGetValue(id.IntegerValue, out Element e) ? e : null;

        public Element GetElement(Reference reference) => reference == null ? null : GetElement(reference.ElementId);

        public ICollection<ElementId> Delete(ElementId elementId)
        {
            if (!elements.Remove(elementId.IntegerValue)) return new List<ElementId>();
            ConnectorLinks.RemoveAll(l => l.A == elementId || l.B == elementId);
            OpenTransaction?.Deleted.Add(elementId);
            return new List<ElementId> { elementId };
        }

        public ICollection<ElementId> Delete(ICollection<ElementId> elementIds) =>
            elementIds.ToList().SelectMany(Delete).ToList();

        public void Regenerate() { }

        private Family ownerFamily;
        private FamilyManager familyManager;

        /// <summary>In a family document: the family it defines.</summary>
        public Family OwnerFamily => !IsFamilyDocument ? null
            : ownerFamily ?? (ownerFamily = AddElement(new Family(this) { Name = System.IO.Path.GetFileNameWithoutExtension(Title), FamilyCategory = Category.GetCategory(this, BuiltInCategory.OST_GenericModel) }));

        public FamilyManager FamilyManager => !IsFamilyDocument ? null : familyManager ?? (familyManager = new FamilyManager(System.IO.Path.GetFileNameWithoutExtension(Title)));
        public Autodesk.Revit.Creation.FamilyItemFactory FamilyCreate => IsFamilyDocument ? new Autodesk.Revit.Creation.FamilyItemFactory(this) : null;

        /// <summary>Documents saved in this process, by full path: the stand-in writes no model files, so it reads back only these.</summary>
        internal static readonly Dictionary<string, Document> Saved = new Dictionary<string, Document>(StringComparer.OrdinalIgnoreCase);

        internal static Document FindSaved(string path)
        {
            try { return Saved.TryGetValue(System.IO.Path.GetFullPath(path), out Document d) ? d : null; }
            catch (System.ArgumentException) { return null; }
        }

        public void Save()
        {
            if (string.IsNullOrEmpty(PathName)) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The document has never been saved.");
            Saved[System.IO.Path.GetFullPath(PathName)] = this;
        }

        public void SaveAs(string filepath, SaveAsOptions options)
        {
            string full = System.IO.Path.GetFullPath(filepath);
            if ((Saved.ContainsKey(full) || System.IO.File.Exists(full)) && !options.OverwriteExistingFile)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The file exists.");
            PathName = full;
            Title = System.IO.Path.GetFileName(full);
            Saved[full] = this;
        }

        /// <summary>The family document of a loaded family: the one it was loaded from, or a new one with its types.</summary>
        public Document EditFamily(Family loadedFamily)
        {
            if (loadedFamily.SourceDocument != null) return loadedFamily.SourceDocument;
            var doc = new Document { IsFamilyDocument = true, Title = loadedFamily.Name + ".rfa", Application = Application };
            doc.OwnerFamily.FamilyCategory = Category.GetCategory(doc, (BuiltInCategory)(loadedFamily.FamilyCategory?.Id.IntegerValue ?? (int)BuiltInCategory.OST_GenericModel));
            foreach (FamilySymbol symbol in Elements.OfType<FamilySymbol>().Where(t => t.Family == loadedFamily))
                if (doc.FamilyManager.TypeList.All(t => t.Name != symbol.Name)) doc.FamilyManager.NewType(symbol.Name);
            return doc;
        }

        public bool LoadFamily(string filename) => LoadFamily(filename, null, out _);

        /// <summary>Loads a family saved by this process; any other file is one the stand-in cannot read, and gives false.</summary>
        public bool LoadFamily(string filename, IFamilyLoadOptions familyLoadOptions, out Family family)
        {
            Document source = FindSaved(filename);
            family = source != null && source.IsFamilyDocument ? source.LoadInto(this, familyLoadOptions, true) : null;
            return family != null;
        }

        /// <summary>In a family document: loads its family into the target document.</summary>
        public Family LoadFamily(Document targetDocument, IFamilyLoadOptions familyLoadOptions)
        {
            if (!IsFamilyDocument) throw new Autodesk.Revit.Exceptions.InvalidOperationException("Only a family document can be loaded.");
            return LoadInto(targetDocument, familyLoadOptions, false);
        }

        /// <summary>
        /// Makes the family and a symbol per type in the target, each symbol with the type parameters, its type's values and the solids of the
        /// family's forms. A family already there is reloaded only if the load options agree.
        /// </summary>
        private Family LoadInto(Document target, IFamilyLoadOptions options, bool fromFile)
        {
            string name = OwnerFamily.Name;
            Family family = target.Elements.OfType<Family>().FirstOrDefault(f => f.Name == name);
            if (family != null)
            {
                bool inUse = target.Elements.OfType<FamilyInstance>().Any(i => i.Symbol?.Family == family);
                if (options == null || !options.OnFamilyFound(inUse, out _)) return fromFile ? null : family;
            }
            else
            {
                family = target.AddElement(new Family(target) { Name = name });
                family.Category = Category.GetCategory(target, BuiltInCategory.OST_Families);
            }
            family.FamilyCategory = Category.GetCategory(target, (BuiltInCategory)OwnerFamily.FamilyCategory.Id.IntegerValue);
            family.SourceDocument = this;
            List<GeometryObject> geometry = Elements.OfType<GenericForm>().Where(f => f.IsSolid)
                .SelectMany(f => f.get_Geometry(new Options()) ?? Enumerable.Empty<GeometryObject>()).ToList();
            foreach (FamilyType type in FamilyManager.TypeList)
            {
                FamilySymbol symbol = target.Elements.OfType<FamilySymbol>().FirstOrDefault(s => s.Family == family && s.Name == type.Name)
                    ?? target.AddElement(new FamilySymbol(target) { Family = family, Name = type.Name, FamilyName = name, Category = family.FamilyCategory });
                symbol.SymbolGeometry.Clear();
                foreach (GeometryObject g in geometry) symbol.SymbolGeometry.Add(g);
                foreach (FamilyParameter f in FamilyManager.Parameters.Cast<FamilyParameter>().Where(f => !f.IsInstance))
                {
                    Parameter p = symbol.LookupParameter(f.Definition.Name) ?? symbol.AddParameter(f.Definition.Name, f.StorageType);
                    switch (type.Values.TryGetValue(f, out object value) ? value : null)
                    {
                        case double d: p.Set(d); break;
                        case int i: p.Set(i); break;
                        case string s: p.Set(s); break;
                        case ElementId id: p.Set(id); break;
                    }
                }
            }
            return family;
        }

        public bool Close() => Close(false);

        public bool Close(bool saveModified)
        {
            IsValidObject = false;
            Application?.RaiseDocumentClosed(new Autodesk.Revit.DB.Events.DocumentClosedEventArgs());
            return true;
        }

        /// <summary>
        /// Links a CAD drawing into the view: a link type naming the file and a linked instance of it, placed as the
        /// options say, in that view only if they say so. The stand-in reads no drawings, so the instance has no
        /// geometry until its maker gives it some.
        /// </summary>
        public bool Link(string file, DWGImportOptions options, View pDBView, out ElementId elementId)
        {
            var type = AddElement(new CADLinkType(this) { Name = System.IO.Path.GetFileName(file), LinkPath = new FilePath(file) });
            var instance = AddElement(new ImportInstance(this) { IsLinked = true, Name = type.Name,
                CenteredAt = options.Placement == ImportPlacement.Centered ? options.ReferencePoint ?? XYZ.Zero : null,
                OwnerViewId = options.ThisViewOnly ? pDBView.Id : ElementId.InvalidElementId });
            instance.ChangeTypeId(type.Id);
            // Each drawing is a category of its own, which its layers are subcategories of.
            instance.Category = Settings.Categories.NewSubcategory(null, type.Name);
            elementId = instance.Id;
            return true;
        }

        public void Dispose() { }
    }
}
