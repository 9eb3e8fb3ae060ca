// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Profile, a profile's curves.
namespace Autodesk.Revit.DB
{
    public class Profile
    {
        internal Profile(CurveArray curves) { Curves = curves; }

        public CurveArray Curves { get; }
        public bool IsReadOnly => false;
    }
}
