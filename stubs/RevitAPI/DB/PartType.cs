// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.PartType, the kind of an MEP fitting.
namespace Autodesk.Revit.DB
{
    public enum PartType { Undefined = 0, Normal = 1, Elbow = 5, Wye = 6, Tee = 7, Transition = 8, Cross = 9, TapPerpendicular = 11, TapAdjustable = 12, Union = 14 }
}
