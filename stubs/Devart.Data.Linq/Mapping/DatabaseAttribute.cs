// Stand-in for Devart LinqConnect's DatabaseAttribute: the database (schema) a context maps.
using System;

namespace Devart.Data.Linq.Mapping
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DatabaseAttribute : Attribute
    {
        public string Name { get; set; }
    }
}
