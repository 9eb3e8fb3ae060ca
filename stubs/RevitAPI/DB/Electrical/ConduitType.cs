// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Electrical.ConduitType.
namespace Autodesk.Revit.DB.Electrical
{
    public class ConduitType : MEPCurveType
    {
        public ConduitType(Document document) : base(document) { }
    }
}
