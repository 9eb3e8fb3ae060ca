// Stand-in for Devart LinqConnect's TableAttribute: the database table an entity class is read from.
using System;

namespace Devart.Data.Linq.Mapping
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class TableAttribute : Attribute
    {
        /// <summary>Table name as written in SQL, e.g. "main".modelitem; the class name when not given.</summary>
        public string Name { get; set; }
    }
}
