// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.CurveExtents, a range of a curve's raw parameter.
namespace Autodesk.Revit.DB
{
    public class CurveExtents
    {
        internal CurveExtents(double startParameter, double endParameter)
        {
            StartParameter = startParameter;
            EndParameter = endParameter;
        }

        public double StartParameter { get; }
        public double EndParameter { get; }
    }
}
