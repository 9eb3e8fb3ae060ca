// Stand-in for Autodesk RevitAPI: Autodesk.Revit.Exceptions.ApplicationException, the base of the API's exceptions.
namespace Autodesk.Revit.Exceptions
{
    public class ApplicationException : System.ApplicationException
    {
        public ApplicationException() { }
        public ApplicationException(string message) : base(message) { }
    }
}
