// Stand-in for RaptorDB's View<T>: a named view over the stored documents of type T, its rows made by Mapper.
using System;

namespace RaptorDB
{
    public abstract class View<T>
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public bool isPrimaryList { get; set; }
        public bool isActive { get; set; }
        public bool BackgroundIndexing { get; set; }
        public int Version { get; set; }
        public bool TransactionMode { get; set; }
        /// <summary>The row type, derived from RDBSchema.</summary>
        public Type Schema { get; set; }
        public MapFunctionDelgate<T> Mapper { get; set; }
    }
}
