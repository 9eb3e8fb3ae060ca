// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Mesh, a triangulated surface with shared vertices.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Mesh : GeometryObject
    {
        private readonly List<int[]> triangles = new List<int[]>();
        private readonly List<XYZ> vertices = new List<XYZ>();

        internal Mesh(IEnumerable<XYZ[]> tris)
        {
            foreach (XYZ[] t in tris)
                triangles.Add(t.Select(IndexOf).ToArray());
        }

        private int IndexOf(XYZ p)
        {
            int i = vertices.FindIndex(v => v.IsAlmostEqualTo(p, 1e-9));
            if (i >= 0) return i;
            vertices.Add(p);
            return vertices.Count - 1;
        }

        public IList<XYZ> Vertices => vertices.AsReadOnly();
        public int NumTriangles => triangles.Count;
        public MeshTriangle get_Triangle(int index) => new MeshTriangle(vertices, triangles[index]);

        internal override IEnumerable<XYZ> Points() => vertices;
        internal override GeometryObject TransformedBy(Transform transform) =>
            new Mesh(triangles.Select(t => t.Select(i => transform.OfPoint(vertices[i])).ToArray()));
    }
}
