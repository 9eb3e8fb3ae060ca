// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Location, where an element stands; moving and rotating act on it.
namespace Autodesk.Revit.DB
{
    public class Location
    {
        public virtual bool Move(XYZ translation) => false;
        public virtual bool Rotate(Line axis, double angle) => false;
    }
}
