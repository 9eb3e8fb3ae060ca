// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.WallType; its width is the WALL_ATTR_WIDTH_PARAM value.
namespace Autodesk.Revit.DB
{
    public class WallType : HostObjAttributes
    {
        public WallType(Document document) : base(document) { }

        public WallKind Kind { get; set; } = WallKind.Basic;
        public double Width => get_Parameter(BuiltInParameter.WALL_ATTR_WIDTH_PARAM).AsDouble();
    }
}
