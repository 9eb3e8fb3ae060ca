// Stand-in for Autodesk RevitAPI: Autodesk.Revit.Exceptions.InternalException.
namespace Autodesk.Revit.Exceptions
{
    public class InternalException : ApplicationException
    {
        public InternalException() { }
        public InternalException(string message) : base(message) { }
    }
}
