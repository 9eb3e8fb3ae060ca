namespace Sollanix.QUAMEVIK.ToolKit.Utils.Geometry
{
    /// <summary>
    /// 多边形的一个轮廓，首尾不重复，隐含闭合
    /// </summary>
    public class VertexList
    {
        /// <summary>
        /// Nothing here ties this count to the length of Vertex. The holder keeps the two in step.
        /// </summary>
        public int NofVertices;
        public Vertex[] Vertex;
    }
}
