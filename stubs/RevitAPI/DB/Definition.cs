// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Definition, the name, data type and group of a parameter.
namespace Autodesk.Revit.DB
{
    public abstract class Definition
    {
        protected Definition(string name) { Name = name; }
        public string Name { get; }
        public ParameterType ParameterType { get; internal set; } = ParameterType.Invalid;
        public BuiltInParameterGroup ParameterGroup { get; internal set; } = BuiltInParameterGroup.INVALID;

        internal StorageType StorageType =>
            ParameterType == ParameterType.Text || ParameterType == ParameterType.URL ? StorageType.String
            : ParameterType == ParameterType.Integer || ParameterType == ParameterType.YesNo ? StorageType.Integer
            : ParameterType == ParameterType.Material ? StorageType.ElementId
            : ParameterType == ParameterType.Invalid ? StorageType.None : StorageType.Double;
    }
}
