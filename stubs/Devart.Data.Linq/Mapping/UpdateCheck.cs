// Stand-in for Devart LinqConnect's UpdateCheck: how a column takes part in optimistic concurrency checks.
namespace Devart.Data.Linq.Mapping
{
    public enum UpdateCheck
    {
        Always,
        Never,
        WhenChanged
    }
}
