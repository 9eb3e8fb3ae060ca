// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.FloorType.
namespace Autodesk.Revit.DB
{
    public class FloorType : HostObjAttributes
    {
        public FloorType(Document document) : base(document) { }

        public bool IsFoundationSlab { get; set; }
    }
}
