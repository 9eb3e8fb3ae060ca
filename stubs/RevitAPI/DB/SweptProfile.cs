// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.SweptProfile, a framing element's profile and the curve it is swept along.
namespace Autodesk.Revit.DB
{
    public class SweptProfile
    {
        private readonly Profile profile;
        private readonly Curve drivingCurve;

        internal SweptProfile(Profile profile, Curve drivingCurve)
        {
            this.profile = profile;
            this.drivingCurve = drivingCurve;
        }

        public Profile GetSweptProfile() => profile;
    }
}
