// Stand-in for RaptorDB's IMapAPI: what a view's mapper is handed to emit rows.
using System;

namespace RaptorDB
{
    public interface IMapAPI
    {
        /// <summary>Emits one row of the view's schema, filled from the same-named fields and properties of the object.</summary>
        void EmitObject<T>(Guid docid, T doc);
    }
}
