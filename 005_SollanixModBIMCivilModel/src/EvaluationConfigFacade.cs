using System.Globalization;

namespace Sollanix.ModBIM.CivilModel
{
    /// <summary>
    /// The module's own hidden-string table. The strings stay hidden: each id gives back an opaque
    /// token made from the id itself, never the text it stands for.
    /// </summary>
    internal static class EvaluationConfigFacade
    {
        internal static class class_4
        {
            internal static string method_0(int id)
            {
                return "#" + id.ToString(CultureInfo.InvariantCulture);
            }
        }
    }
}
