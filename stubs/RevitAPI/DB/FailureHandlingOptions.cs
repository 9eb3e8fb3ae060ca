// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.FailureHandlingOptions, how a transaction treats its failures on commit.
namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Holds only a preprocessor and rollback flag; Revit's class has more.
    /// </summary>
    public class FailureHandlingOptions
    {
        internal IFailuresPreprocessor Preprocessor { get; private set; }
        internal bool ClearAfterRollback { get; private set; }

        public FailureHandlingOptions SetFailuresPreprocessor(IFailuresPreprocessor preprocessor) { Preprocessor = preprocessor; return this; }
        public FailureHandlingOptions SetClearAfterRollback(bool clearAfterRollback) { ClearAfterRollback = clearAfterRollback; return this; }

        internal FailureHandlingOptions Copy() => (FailureHandlingOptions)MemberwiseClone();
    }
}
