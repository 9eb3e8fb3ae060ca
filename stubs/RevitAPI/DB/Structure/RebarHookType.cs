// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Structure.RebarHookType.
namespace Autodesk.Revit.DB.Structure
{
    public class RebarHookType : ElementType
    {
        public RebarHookType(Document document) : base(document) { }
    }
}
