// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Electrical.CableTrayType, with the fitting symbols its runs use.
namespace Autodesk.Revit.DB.Electrical
{
    public class CableTrayType : MEPCurveType
    {
        /// <summary>
        /// This constructor is public here, while Revit offers no public constructor for cable tray
        /// types.
        /// </summary>
        public CableTrayType(Document document) : base(document) { Shape = ConnectorProfileType.Rectangular; }

        public FamilySymbol Elbow { get; set; }
        public FamilySymbol Tee { get; set; }
        public FamilySymbol Cross { get; set; }
        public FamilySymbol Transition { get; set; }
        public FamilySymbol Union { get; set; }

        internal FamilySymbol For(PartType partType) =>
            partType == PartType.Elbow ? Elbow : partType == PartType.Tee ? Tee : partType == PartType.Cross ? Cross
            : partType == PartType.Transition ? Transition : partType == PartType.Union ? Union : null;
    }
}
