/*
 * Defines a plain 2D point value type with a readable text form, and a container that pairs an
 * array of vertex lists with a separate strip count.
 */
namespace Sollanix.QUAMEVIK.ToolKit.Utils.Geometry
{
    /// <summary>
    /// Vertex数据结构
    /// </summary>
    public struct Vertex
    {
        public double X;

        public double Y;

        public Vertex(double x, double y) : this()
        {
            X = x;
            Y = y;
        }

        public override string ToString()
        {
            return "{X = " + X.ToString() + ", Y = " + Y.ToString() + "}";
        }
    }

    public class Tristrip
    {
        /// <summary>
        /// Nothing here ties this count to Strip.Length; whoever fills the object sets both.
        /// </summary>
        public int NofStrips;
        public VertexList[] Strip;
    }
}
