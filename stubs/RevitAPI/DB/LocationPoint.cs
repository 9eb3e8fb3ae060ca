// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.LocationPoint, the point (and rotation about Z) an element stands at.
namespace Autodesk.Revit.DB
{
    public class LocationPoint : Location
    {
        public LocationPoint(XYZ point) { Point = point; }

        public XYZ Point { get; set; }
        /// <summary>Rotation about the Z axis, in radians.</summary>
        public double Rotation { get; internal set; }

        public override bool Move(XYZ translation)
        {
            Point = Point + translation;
            return true;
        }

        public override bool Rotate(Line axis, double angle)
        {
            Point = Transform.CreateRotationAtPoint(axis.Direction, angle, axis.Origin).OfPoint(Point);
            if (axis.Direction.CrossProduct(XYZ.BasisZ).IsZeroLength())
                Rotation += axis.Direction.Z > 0 ? angle : -angle;
            return true;
        }
    }
}
