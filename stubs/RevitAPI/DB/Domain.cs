// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Domain, the discipline of a connector.
namespace Autodesk.Revit.DB
{
    public enum Domain { DomainUndefined = 0, DomainHvac = 1, DomainPiping = 3, DomainCableTrayConduit = 4 }
}
