// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Extrusion, a family form: its sketch's profile extruded along the
// sketch plane's normal from StartOffset to EndOffset.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Extrusion : GenericForm
    {
        public Extrusion(Document document) : base(document) { }

        public Sketch Sketch { get; internal set; }
        public double StartOffset { get; set; }
        public double EndOffset { get; set; }

        internal override IEnumerable<GeometryObject> BuildGeometry(Options options)
        {
            Plane plane = Sketch?.SketchPlane?.GetPlane();
            if (plane == null || Sketch.Profile.IsEmpty || System.Math.Abs(EndOffset - StartOffset) < 1e-9) yield break;
            var loops = Sketch.Profile.Items.Select(arr => CurveLoop.Create(arr.Items.Select(c =>
                c.CreateTransformed(Transform.CreateTranslation(plane.Normal * (StartOffset - plane.SignedDistanceTo(c.GetEndPoint(0)))))).ToList())).ToList();
            yield return GeometryCreationUtilities.CreateExtrusionGeometry(loops, plane.Normal, EndOffset - StartOffset);
        }

        internal override void TransformBy(Transform transform)
        {
            var profile = new CurveArrArray();
            foreach (CurveArray arr in Sketch.Profile)
            {
                var moved = new CurveArray();
                foreach (Curve c in arr) moved.Append(c.CreateTransformed(transform));
                profile.Append(moved);
            }
            Sketch.Profile = profile;
            Sketch.SketchPlane?.TransformBy(transform);
        }
    }
}
