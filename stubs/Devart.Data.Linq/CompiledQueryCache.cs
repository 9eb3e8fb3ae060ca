// Stand-in for Devart LinqConnect's CompiledQueryCache: the per-context cache of compiled queries (the suite compiles none).
using System;

namespace Devart.Data.Linq
{
    public sealed class CompiledQueryCache
    {
        public static CompiledQueryCache RegisterDataContext(Type dataContextType)
        {
            return new CompiledQueryCache();
        }
    }
}
