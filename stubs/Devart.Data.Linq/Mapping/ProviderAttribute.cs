// Stand-in for Devart LinqConnect's ProviderAttribute: names the data provider that opens a context's connection.
using System;

namespace Devart.Data.Linq.Mapping
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ProviderAttribute : Attribute
    {
        public ProviderAttribute(Type type)
        {
            Type = type;
        }

        /// <summary>A class derived from Devart.Data.Linq.Provider.DataProvider.</summary>
        public Type Type { get; }
    }
}
