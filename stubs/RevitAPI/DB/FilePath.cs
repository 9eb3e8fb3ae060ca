// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.FilePath, a model path on disk.
namespace Autodesk.Revit.DB
{
    public class FilePath : ModelPath
    {
        public FilePath(string path) : base(path) { }
    }
}
