// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.MEPCurve, the base of pipes, ducts, cable trays, conduits and
// wires: a run along its location curve whose size is kept in its size parameters.
namespace Autodesk.Revit.DB
{
    public class MEPCurve : Element
    {
        public MEPCurve(Document document) : base(document) { }

        internal virtual BuiltInParameter WidthParameter => BuiltInParameter.RBS_CURVE_WIDTH_PARAM;
        internal virtual BuiltInParameter HeightParameter => BuiltInParameter.RBS_CURVE_HEIGHT_PARAM;
        internal virtual BuiltInParameter DiameterParameter => BuiltInParameter.RBS_CURVE_DIAMETER_PARAM;

        public double Width
        {
            get => get_Parameter(WidthParameter).AsDouble();
            set => get_Parameter(WidthParameter).Set(value);
        }

        public double Height
        {
            get => get_Parameter(HeightParameter).AsDouble();
            set => get_Parameter(HeightParameter).Set(value);
        }

        public double Diameter
        {
            get => get_Parameter(DiameterParameter).AsDouble();
            set => get_Parameter(DiameterParameter).Set(value);
        }
    }
}
