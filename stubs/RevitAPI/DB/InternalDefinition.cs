// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.InternalDefinition.
namespace Autodesk.Revit.DB
{
    public class InternalDefinition : Definition
    {
        public InternalDefinition(string name, BuiltInParameter builtInParameter) : base(name) { BuiltInParameter = builtInParameter; }
        public BuiltInParameter BuiltInParameter { get; }
    }
}
