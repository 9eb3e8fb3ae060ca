// Stand-in for Devart LinqConnect's AttributeMappingSource: the mapping is read from the Table and Column attributes of the entity classes.
namespace Devart.Data.Linq.Mapping
{
    public sealed class AttributeMappingSource : MappingSource
    {
    }
}
