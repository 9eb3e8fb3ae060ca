// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Location, where an element stands; moving and rotating act on it.
// An element with neither a curve nor a point location (a grid) has a plain one that moves the element itself.
namespace Autodesk.Revit.DB
{
    public class Location
    {
        /// <summary>The element a plain location moves (the stand-in's own).</summary>
        internal Element Owner { get; set; }

        public virtual bool Move(XYZ translation) => Apply(Transform.CreateTranslation(translation));
        public virtual bool Rotate(Line axis, double angle) => Apply(Transform.CreateRotationAtPoint(axis.Direction, angle, axis.Origin));

        private bool Apply(Transform transform)
        {
            if (Owner == null) return false;
            Owner.TransformBy(transform);
            return true;
        }
    }
}
