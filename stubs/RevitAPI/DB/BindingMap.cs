// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.BindingMap, the document's parameter bindings; the elements of a
// bound category carry the bound parameters.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class BindingMap
    {
        internal readonly List<KeyValuePair<Definition, Binding>> Items = new List<KeyValuePair<Definition, Binding>>();
        internal readonly Dictionary<Definition, BuiltInParameterGroup> Groups = new Dictionary<Definition, BuiltInParameterGroup>();

        private int IndexOf(Definition key) => Items.FindIndex(p => p.Key == key || p.Key.Name == key.Name);

        public bool Contains(Definition key) => IndexOf(key) >= 0;
        public Binding this[Definition key] => IndexOf(key) is int i && i >= 0 ? Items[i].Value : null;

        public bool Insert(Definition key, Binding item, BuiltInParameterGroup parameterGroup)
        {
            if (Contains(key)) return false;
            Items.Add(new KeyValuePair<Definition, Binding>(key, item));
            key.ParameterGroup = parameterGroup;
            return true;
        }

        public bool ReInsert(Definition key, Binding item, BuiltInParameterGroup parameterGroup)
        {
            int i = IndexOf(key);
            if (i < 0) return false;
            Items[i] = new KeyValuePair<Definition, Binding>(Items[i].Key, item);
            Items[i].Key.ParameterGroup = parameterGroup;
            return true;
        }

        public DefinitionBindingMapIterator ForwardIterator() => new DefinitionBindingMapIterator(Items.ToList());

        /// <summary>The definitions bound to the category's instances.</summary>
        internal IEnumerable<Definition> BoundTo(Category category) =>
            category == null ? Enumerable.Empty<Definition>()
            : Items.Where(p => p.Value is InstanceBinding b && b.Categories.Contains(category)).Select(p => p.Key);
    }
}
