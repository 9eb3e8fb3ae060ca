// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.SolidUtils.
namespace Autodesk.Revit.DB
{
    public static class SolidUtils
    {
        public static Solid Clone(Solid solid) => (Solid)solid.TransformedBy(Transform.Identity);
    }
}
