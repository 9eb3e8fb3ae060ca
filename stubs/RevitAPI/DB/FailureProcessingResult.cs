// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.FailureProcessingResult, what a failures preprocessor asks for.
namespace Autodesk.Revit.DB
{
    public enum FailureProcessingResult { Continue = 0, ProceedWithRollBack = 1, ProceedWithCommit = 2}
}
