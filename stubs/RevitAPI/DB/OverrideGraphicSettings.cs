// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.OverrideGraphicSettings, how a view overrides an element's graphics.
namespace Autodesk.Revit.DB
{
    public class OverrideGraphicSettings
    {
        public OverrideGraphicSettings() { }
        public OverrideGraphicSettings(OverrideGraphicSettings other)
        {
            ProjectionLineColor = other.ProjectionLineColor;
            CutLineColor = other.CutLineColor;
            ProjectionLinePatternId = other.ProjectionLinePatternId;
            ProjectionLineWeight = other.ProjectionLineWeight;
        }

        public Color ProjectionLineColor { get; private set; } = Color.InvalidColorValue;
        public Color CutLineColor { get; private set; } = Color.InvalidColorValue;
        public ElementId ProjectionLinePatternId { get; private set; } = ElementId.InvalidElementId;
        public int ProjectionLineWeight { get; private set; } = -1;

        public OverrideGraphicSettings SetProjectionLineColor(Color color) { ProjectionLineColor = color; return this; }
        public OverrideGraphicSettings SetCutLineColor(Color color) { CutLineColor = color; return this; }
        public OverrideGraphicSettings SetProjectionLinePatternId(ElementId linePatternId) { ProjectionLinePatternId = linePatternId; return this; }
        public OverrideGraphicSettings SetProjectionLineWeight(int weight) { ProjectionLineWeight = weight; return this; }
    }
}
