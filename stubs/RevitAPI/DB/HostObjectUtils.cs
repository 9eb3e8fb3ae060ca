// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.HostObjectUtils, references to a host's top, bottom and side faces
// (by the direction of the face normals: up, down, toward a wall's exterior or interior side).
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public static class HostObjectUtils
    {
        private static IList<Reference> Faces(HostObject host, System.Func<PlanarFace, bool> which) =>
            (host.get_Geometry(new Options { ComputeReferences = true }) ?? Enumerable.Empty<GeometryObject>())
                .OfType<Solid>().SelectMany(s => s.FaceList).OfType<PlanarFace>().Where(which).Select(f => f.Reference).ToList();

        public static IList<Reference> GetBottomFaces(HostObject hostObject) => Faces(hostObject, f => f.FaceNormal.Z < -1e-6);

        public static IList<Reference> GetSideFaces(HostObject hostObject, ShellLayerType side)
        {
            XYZ exterior = (hostObject as Wall)?.Orientation ?? XYZ.BasisY;
            double sign = side == ShellLayerType.Exterior ? 1 : -1;
            return Faces(hostObject, f => f.FaceNormal.DotProduct(exterior) * sign > 1e-6);
        }
    }
}
