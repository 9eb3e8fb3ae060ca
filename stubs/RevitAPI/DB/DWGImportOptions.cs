// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.DWGImportOptions, how a DWG file is linked or imported.
namespace Autodesk.Revit.DB
{
    public class DWGImportOptions
    {
        public ImportColorMode ColorMode { get; set; } = ImportColorMode.Inverted;
        public ImportUnit Unit { get; set; } = ImportUnit.Default;
        public ImportPlacement Placement { get; set; } = ImportPlacement.Centered;
        public bool ThisViewOnly { get; set; }
        public bool AutoCorrectAlmostVHLines { get; set; } = true;
        public XYZ ReferencePoint { get; set; }
        public bool VisibleLayersOnly { get; set; }
        public bool OrientToView { get; set; } = true;
    }
}
