// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.WallType; its width is its layers' (WALL_ATTR_WIDTH_PARAM without layers),
// which WALL_ATTR_WIDTH_PARAM gives once it has layers.
namespace Autodesk.Revit.DB
{
    public class WallType : HostObjAttributes
    {
        public WallType(Document document) : base(document) { }

        public WallKind Kind { get; set; } = WallKind.Basic;
        public override void SetCompoundStructure(CompoundStructure structure)
        {
            base.SetCompoundStructure(structure);
            if (structure != null) get_Parameter(BuiltInParameter.WALL_ATTR_WIDTH_PARAM).Set(structure.GetWidth());
        }

        public double Width => GetCompoundStructure()?.GetWidth() ?? get_Parameter(BuiltInParameter.WALL_ATTR_WIDTH_PARAM).AsDouble();
    }
}
