// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.PrimarySizeCriterion, the size range a routing rule applies to.
namespace Autodesk.Revit.DB
{
    public class PrimarySizeCriterion : RoutingCriterionBase
    {
        public PrimarySizeCriterion(double minimumSize, double maximumSize)
        {
            MinimumSize = minimumSize;
            MaximumSize = maximumSize;
        }

        public double MinimumSize { get; set; }
        public double MaximumSize { get; set; }
        public static PrimarySizeCriterion All() => new PrimarySizeCriterion(0, double.MaxValue);
        internal bool Fits(double size) => size >= MinimumSize - 1e-9 && size <= MaximumSize + 1e-9;
    }
}
