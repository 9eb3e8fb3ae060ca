// Stand-in for Autodesk RevitAPI: Autodesk.Revit.Utility.AssetSet.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.Utility
{
    /// <summary>
    /// Enumeration only; Revit's AssetSet also offers Size and Contains.
    /// </summary>
    public class AssetSet : IEnumerable
    {
        private readonly List<Asset> items;
        internal AssetSet(List<Asset> items) { this.items = items; }
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
