// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Architecture.StairsConstructionMethod.
namespace Autodesk.Revit.DB.Architecture
{
    public enum StairsConstructionMethod { Assembled = 0, CastInPlace = 1, Precast = 2 }
}
