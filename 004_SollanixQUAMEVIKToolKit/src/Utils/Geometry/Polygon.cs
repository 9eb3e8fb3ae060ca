using System.Collections.Generic;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.Geometry
{
    /// <summary>
    /// 多边形：轮廓及其是否为洞
    /// </summary>
    public class Polygon
    {
        public int NofContours;
        public bool[] ContourIsHole;
        public VertexList[] Contour;

        public Polygon()
        {
            ContourIsHole = new bool[0];
            Contour = new VertexList[0];
        }

        public void AddContour(VertexList contour, bool contourIsHole)
        {
            var contours = new List<VertexList>(Contour) { contour };
            var holes = new List<bool>(ContourIsHole) { contourIsHole };
            Contour = contours.ToArray();
            ContourIsHole = holes.ToArray();
            NofContours = Contour.Length;
        }

        public Polygon Clip(GpcOperation operation, Polygon polygon)
        {
            return GpcWrapper.Clip(operation, this, polygon);
        }
    }
}
