// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ReferenceIntersector: a ray cast from a point through the solids of
// the elements that pass the filter; hits are faces (or their elements), nearest first.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ReferenceIntersector
    {
        private readonly ElementFilter filter;
        private readonly View3D view;

        public ReferenceIntersector(ElementFilter filter, FindReferenceTarget targetType, View3D view3d)
        {
            this.filter = filter;
            TargetType = targetType;
            view = view3d;
        }

        public FindReferenceTarget TargetType { get; set; }
        public bool FindReferencesInRevitLinks { get; set; }

        public IList<ReferenceWithContext> Find(XYZ origin, XYZ direction)
        {
            Line ray = Line.CreateUnbound(origin, direction);
            var hits = new List<ReferenceWithContext>();
            foreach (Element e in new FilteredElementCollector(view.Document).WherePasses(filter))
            {
                if (e.IsHidden(view)) continue;
                IEnumerable<Solid> solids = (e.get_Geometry(new Options { ComputeReferences = true }) ?? Enumerable.Empty<GeometryObject>())
                    .SelectMany(o => o is GeometryInstance gi ? gi.GetInstanceGeometry() : (IEnumerable<GeometryObject>)new[] { o })
                    .OfType<Solid>();
                foreach (Solid s in solids)
                    foreach (Face f in s.FaceList)
                        foreach (double t in f.CurveCrossings(ray).Where(t => t >= -1e-9))
                        {
                            XYZ p = ray.Evaluate(t, false);
                            Reference r = TargetType == FindReferenceTarget.Element ? new Reference(e) : new Reference(e.Id, f.Reference?.GeometryObject ?? f);
                            r.GlobalPoint = p;
                            hits.Add(new ReferenceWithContext(r, t));
                        }
            }
            return hits.OrderBy(h => h.Proximity).ToList();
        }

        public ReferenceWithContext FindNearest(XYZ origin, XYZ direction) => Find(origin, direction).FirstOrDefault();
    }
}
