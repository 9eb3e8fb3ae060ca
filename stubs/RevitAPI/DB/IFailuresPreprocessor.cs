// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.IFailuresPreprocessor, called with a transaction's failures when it commits.
namespace Autodesk.Revit.DB
{
    public interface IFailuresPreprocessor
    {
        FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor);
    }
}
