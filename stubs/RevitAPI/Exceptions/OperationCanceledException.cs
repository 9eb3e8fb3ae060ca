// Stand-in for Autodesk RevitAPI: Autodesk.Revit.Exceptions.OperationCanceledException.
namespace Autodesk.Revit.Exceptions
{
    public class OperationCanceledException : ApplicationException
    {
        public OperationCanceledException() { }
        public OperationCanceledException(string message) : base(message) { }
    }
}
