// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Mechanical.MechanicalFitting, the MEP model of a fitting.
namespace Autodesk.Revit.DB.Mechanical
{
    public class MechanicalFitting : MEPModel
    {
        internal MechanicalFitting(FamilyInstance owner, PartType partType) : base(owner) { PartType = partType; }

        public PartType PartType { get; }
    }
}
