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
        public Autodesk.Revit.ApplicationServices.Application Application { get; set; }
        public Autodesk.Revit.Creation.Document Create { get; }
        public Settings Settings { get; } = new Settings();
        public BindingMap ParameterBindings { get; } = new BindingMap();
        /// <summary>Geometry joins: the cutting element and the element it cuts.</summary>
        internal List<(ElementId Cutting, ElementId Cut)> Joins { get; } = new List<(ElementId, ElementId)>();
        public View ActiveView { get; set; }
        public bool IsModifiable => OpenTransaction != null;
        internal Transaction OpenTransaction { get; set; }

        /// <summary>The stand-in's store: gives the element the next id and keeps it.</summary>
        public T AddElement<T>(T element) where T : Element
        {
            element.Document = this;
            element.Id = new ElementId(nextId++);
            elements[element.Id.IntegerValue] = element;
            return element;
        }

        internal IEnumerable<Element> Elements => elements.Values;

        public Element GetElement(ElementId id) =>
            id != null && elements.TryGetValue(id.IntegerValue, out Element e) ? e : null;

        public Element GetElement(Reference reference) => reference == null ? null : GetElement(reference.ElementId);

        public Element GetElement(string uniqueId) => elements.Values.FirstOrDefault(e => e.UniqueId == uniqueId);

        public ICollection<ElementId> Delete(ElementId elementId)
        {
            if (!elements.Remove(elementId.IntegerValue)) return new List<ElementId>();
            return new List<ElementId> { elementId };
        }

        public ICollection<ElementId> Delete(ICollection<ElementId> elementIds) =>
            elementIds.ToList().SelectMany(Delete).ToList();

        public void Regenerate() { }

        public bool Close() => Close(false);
        public bool Close(bool saveModified) => true;

        public void Dispose() { }
    }
}
