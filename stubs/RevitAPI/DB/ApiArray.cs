// Stand-in for Autodesk RevitAPI: the shared behaviour of Revit's API arrays (CurveArray, EdgeArray, FaceArray, ...):
// an indexed list enumerated as plain objects, as Revit's are.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public abstract class ApiArray<T> : IEnumerable
    {
        internal readonly List<T> Items = new List<T>();

        public int Size => Items.Count;
        public bool IsEmpty => Items.Count == 0;
        public T get_Item(int index) => Items[index];
        /// <summary>Revit's arrays are indexed both as arr[i] and arr.get_Item(i).</summary>
        [System.Runtime.CompilerServices.IndexerName("ItemAt")]
        public T this[int index] { get => Items[index]; set => Items[index] = value; }
        public void Append(T item) => Items.Add(item);
        public void Clear() => Items.Clear();
        public IEnumerator GetEnumerator() => Items.GetEnumerator();
    }
}
