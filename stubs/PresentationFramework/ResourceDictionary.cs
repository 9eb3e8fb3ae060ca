// Stand-in for PresentationFramework's System.Windows.ResourceDictionary: named resources and the
// address they are read from. Nothing is loaded from the address.
using System.Collections.Generic;

namespace System.Windows
{
    public class ResourceDictionary
    {
        private readonly Dictionary<object, object> resources = new Dictionary<object, object>();

        public Uri Source { get; set; }

        public object this[object key]
        {
            get => resources.TryGetValue(key, out var value) ? value : null;
            set => resources[key] = value;
        }

        public bool Contains(object key) => resources.ContainsKey(key);
    }
}
