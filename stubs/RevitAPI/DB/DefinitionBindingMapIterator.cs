// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.DefinitionBindingMapIterator, walking a BindingMap.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class DefinitionBindingMapIterator
    {
        private readonly List<KeyValuePair<Definition, Binding>> items;
        private int index = -1;

        internal DefinitionBindingMapIterator(List<KeyValuePair<Definition, Binding>> items) { this.items = items; }

        public bool MoveNext() => ++index < items.Count;
        /// <summary>
        /// Revit's iterator also gives each binding through Current, while this stub gives only
        /// Key.
        /// </summary>
        public Definition Key => items[index].Key;
    }
}
