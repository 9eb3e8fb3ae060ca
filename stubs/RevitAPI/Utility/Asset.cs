// Stand-in for Autodesk RevitAPI: Autodesk.Revit.Utility.Asset, a rendering asset: a named list of properties.
using System.Collections.Generic;

namespace Autodesk.Revit.Utility
{
    public class Asset : AssetProperty
    {
        private readonly List<AssetProperty> properties = new List<AssetProperty>();

        public Asset(string name, string libraryName) : base(name, AssetPropertyType.APT_Asset) { LibraryName = libraryName; }

        public string LibraryName { get; }
        public int Size => properties.Count;
        public AssetProperty this[int index] => properties[index];
    }
}
