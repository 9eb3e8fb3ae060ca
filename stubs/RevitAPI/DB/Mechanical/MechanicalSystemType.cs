// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Mechanical.MechanicalSystemType.
namespace Autodesk.Revit.DB.Mechanical
{
    public class MechanicalSystemType : MEPSystemType
    {
        public MechanicalSystemType(Document document) : base(document) { }
    }
}
