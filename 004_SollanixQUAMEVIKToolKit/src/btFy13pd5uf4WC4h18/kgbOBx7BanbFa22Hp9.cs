using System.Globalization;

namespace btFy13pd5uf4WC4h18
{
    /// <summary>
    /// The suite's hidden-string table. The strings stay hidden: each id gives back an opaque token
    /// made from the id itself, never the text it stands for.
    /// </summary>
    public static class kgbOBx7BanbFa22Hp9
    {
        public static string ol99ukmDA(int id)
        {
            return "#" + id.ToString(CultureInfo.InvariantCulture);
        }
    }
}
