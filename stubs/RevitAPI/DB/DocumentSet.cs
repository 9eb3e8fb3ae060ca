// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.DocumentSet.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// This set only enumerates, while Revit's DocumentSet also offers Size and Contains.
    /// </summary>
    public class DocumentSet : IEnumerable
    {
        private readonly List<Document> items;
        internal DocumentSet(List<Document> items) { this.items = items; }
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
