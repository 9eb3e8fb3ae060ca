// Stand-in for Devart LinqConnect's ColumnAttribute: maps a property to a column, its value kept in the Storage field.
using System;

namespace Devart.Data.Linq.Mapping
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class ColumnAttribute : Attribute
    {
        /// <summary>Column name; the member name when not given.</summary>
        public string Name { get; set; }
        /// <summary>Field that holds the value; rows are loaded into it without calling the setter.</summary>
        public string Storage { get; set; }
        public string DbType { get; set; }
        public bool CanBeNull { get; set; } = true;
        public bool IsPrimaryKey { get; set; }
        public UpdateCheck UpdateCheck { get; set; }
    }
}
