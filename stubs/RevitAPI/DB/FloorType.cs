// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.FloorType; its thickness is the FLOOR_ATTR_DEFAULT_THICKNESS_PARAM value.
namespace Autodesk.Revit.DB
{
    public class FloorType : HostObjAttributes
    {
        public FloorType(Document document) : base(document) { }

        public bool IsFoundationSlab { get; set; }
    }
}
