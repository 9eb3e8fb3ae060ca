// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Instance, an element placed by a transform.
namespace Autodesk.Revit.DB
{
    public class Instance : Element
    {
        public Instance(Document document) : base(document) { }

        /// <summary>Placed at the location point, turned by its rotation about Z (identity without a location point).</summary>
        public virtual Transform GetTransform()
        {
            if (!(Location is LocationPoint lp)) return Transform.Identity;
            Transform t = Transform.CreateRotation(XYZ.BasisZ, lp.Rotation);
            t.Origin = lp.Point;
            return t;
        }

        public Transform GetTotalTransform() => GetTransform();
    }
}
