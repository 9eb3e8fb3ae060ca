// Stand-in for Autodesk RevitAPI: Autodesk.Revit.Exceptions.ArgumentsInconsistentException.
namespace Autodesk.Revit.Exceptions
{
    public class ArgumentsInconsistentException : ArgumentException
    {
        public ArgumentsInconsistentException() { }
        public ArgumentsInconsistentException(string message) : base(message) { }
    }
}
