// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ModelPath, the path of a model or linked file.
namespace Autodesk.Revit.DB
{
    public class ModelPath
    {
        internal ModelPath(string path) { Path = path; }
        internal string Path { get; }
    }
}
