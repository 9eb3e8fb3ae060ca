// Stand-in for Autodesk RevitAPI: Autodesk.Revit.Utility.AssetProperty, a named value of a rendering asset, with the
// properties connected to it (such as a texture's bitmap).
using System.Collections.Generic;

namespace Autodesk.Revit.Utility
{
    public class AssetProperty
    {
        private readonly List<AssetProperty> connected = new List<AssetProperty>();

        public AssetProperty(string name, AssetPropertyType type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; }
        public AssetPropertyType Type { get; }
        public int NumberOfConnectedProperties => connected.Count;
        public IList<AssetProperty> GetAllConnectedProperties() => connected.AsReadOnly();
    }
}
