// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ElementSet.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class ElementSet : IEnumerable
    {
        /// <summary>
        /// This stub's set is always empty, unlike Revit's ElementSet, which offers Insert.
        /// </summary>
        private readonly List<Element> items = new List<Element>();
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
