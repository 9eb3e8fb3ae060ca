// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Element. An element lives in a stand-in Document,
// which gives it an id; its parameters are kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Element : IDisposable
    {
        private readonly Dictionary<string, Parameter> parameters = new Dictionary<string, Parameter>();

        public Element(Document document) { Document = document; }

        public Document Document { get; internal set; }
        public ElementId Id { get; internal set; } = ElementId.InvalidElementId;
        public string UniqueId => "stub-" + Id.IntegerValue;
        public virtual string Name { get; set; } = "";
        /// <summary>Set by the stand-in's Create calls and by tests that build a document.</summary>
        public Category Category { get; set; }
        public virtual Location Location { get; set; }
        public ElementId LevelId { get; set; } = ElementId.InvalidElementId;
        /// <summary>The element type; set by the stand-in's Create calls.</summary>
        public ElementId TypeId { get; set; } = ElementId.InvalidElementId;
        public bool IsValidObject => Document != null && Document.GetElement(Id) == this;
        public ParameterSet Parameters
        {
            get
            {
                var set = new ParameterSet();
                foreach (Parameter p in parameters.Values) set.Insert(p);
                return set;
            }
        }

        public ElementId GetTypeId() => TypeId;

        /// <summary>Built-in parameters exist on every stand-in element; they are made when first asked for.</summary>
        public Parameter get_Parameter(BuiltInParameter parameterId)
        {
            string key = "BIP:" + parameterId;
            if (!parameters.TryGetValue(key, out Parameter p))
                parameters[key] = p = new Parameter(this, new InternalDefinition(parameterId.ToString(), parameterId));
            return p;
        }

        public Parameter LookupParameter(string name) =>
            parameters.Values.FirstOrDefault(p => p.Definition.Name == name);

        public IList<Parameter> GetParameters(string name) =>
            parameters.Values.Where(p => p.Definition.Name == name).ToList();

        /// <summary>Adds a named parameter to this element, as a binding or a family would in Revit.</summary>
        public Parameter AddParameter(string name, StorageType storageType)
        {
            var p = new Parameter(this, new InternalDefinition(name, BuiltInParameter.INVALID), storageType);
            parameters[name] = p;
            return p;
        }

        public void Dispose() { }
    }
}
