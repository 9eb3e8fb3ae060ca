// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.SketchPlane, a work plane kept in a document.
namespace Autodesk.Revit.DB
{
    public class SketchPlane : Element
    {
        private Plane plane;

        public SketchPlane(Document document) : base(document) { }

        public Plane GetPlane() => plane;

        public static SketchPlane Create(Document document, Plane plane) =>
            document.AddElement(new SketchPlane(document) { plane = plane, Name = "Plane" });

        /// <summary>The horizontal plane at the level's elevation.</summary>
        public static SketchPlane Create(Document document, ElementId levelId)
        {
            // Revit also takes grid and reference plane ids here; this stub takes only levels.
            var level = document.GetElement(levelId) as Level ?? throw new Autodesk.Revit.Exceptions.ArgumentException("The id is not a level.");
            var sketch = Create(document, new Plane(XYZ.BasisZ, new XYZ(0, 0, level.Elevation)));
            sketch.Name = level.Name;
            sketch.LevelId = levelId;
            return sketch;
        }

        internal override void TransformBy(Transform transform) =>
            plane = new Plane(transform.OfVector(plane.XVec), transform.OfVector(plane.YVec), transform.OfPoint(plane.Origin));
    }
}
