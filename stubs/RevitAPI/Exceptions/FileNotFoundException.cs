// Stand-in for Autodesk RevitAPI: Autodesk.Revit.Exceptions.FileNotFoundException.
namespace Autodesk.Revit.Exceptions
{
    public class FileNotFoundException : ApplicationException
    {
        public FileNotFoundException() { }
        public FileNotFoundException(string message) : base(message) { }
    }
}
