// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Architecture.ContinuousRail, the base of top rails and handrails.
namespace Autodesk.Revit.DB.Architecture
{
    public class ContinuousRail : Element
    {
        public ContinuousRail(Document document) : base(document) { }
    }
}
