// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.MeshTriangle, one triangle of a Mesh.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class MeshTriangle
    {
        private readonly IList<XYZ> vertices;
        private readonly int[] indices;

        internal MeshTriangle(IList<XYZ> vertices, int[] indices)
        {
            this.vertices = vertices;
            this.indices = indices;
        }

        public XYZ get_Vertex(int idx) => vertices[indices[idx]];
    }
}
