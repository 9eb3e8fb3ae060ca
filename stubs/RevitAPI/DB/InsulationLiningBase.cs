// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.InsulationLiningBase, the base of insulations and linings.
namespace Autodesk.Revit.DB
{
    public class InsulationLiningBase : Element
    {
        public InsulationLiningBase(Document document) : base(document) { }
    }
}
