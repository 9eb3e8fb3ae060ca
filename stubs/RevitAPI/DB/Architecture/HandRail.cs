// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Architecture.HandRail.
namespace Autodesk.Revit.DB.Architecture
{
    public class HandRail : ContinuousRail
    {
        public HandRail(Document document) : base(document) { }
    }
}
