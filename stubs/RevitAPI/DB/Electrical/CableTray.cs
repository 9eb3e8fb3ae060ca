// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Electrical.CableTray, a rectangular cable tray run.
namespace Autodesk.Revit.DB.Electrical
{
    public class CableTray : CableTrayConduitBase
    {
        /// <summary>
        /// This constructor is public here, while Revit makes cable trays only through Create.
        /// </summary>
        public CableTray(Document document) : base(document) { }

        internal override BuiltInParameter WidthParameter => BuiltInParameter.RBS_CABLETRAY_WIDTH_PARAM;
        internal override BuiltInParameter HeightParameter => BuiltInParameter.RBS_CABLETRAY_HEIGHT_PARAM;
        internal override ConnectorProfileType Shape => ConnectorProfileType.Rectangular;

        public static CableTray Create(Document document, ElementId cableTrayType, XYZ startPoint, XYZ endPoint, ElementId levelId) =>
            Make(document, new CableTray(document), cableTrayType, null, levelId, startPoint, endPoint, BuiltInCategory.OST_CableTray);
    }
}
