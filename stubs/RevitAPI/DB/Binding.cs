// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Binding, how a parameter definition is attached to elements.
namespace Autodesk.Revit.DB
{
    public abstract class Binding
    {
    }
}
