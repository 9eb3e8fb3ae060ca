// Stand-in for Devart LinqConnect's MappingSource: the source of a context's table and column mapping.
namespace Devart.Data.Linq.Mapping
{
    public abstract class MappingSource
    {
    }
}
