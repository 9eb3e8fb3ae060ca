// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Definition.
namespace Autodesk.Revit.DB
{
    public abstract class Definition
    {
        protected Definition(string name) { Name = name; }
        public string Name { get; }
    }
}
