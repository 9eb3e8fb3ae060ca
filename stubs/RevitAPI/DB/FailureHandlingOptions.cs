// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.FailureHandlingOptions, how a transaction treats its failures on commit.
namespace Autodesk.Revit.DB
{
    public class FailureHandlingOptions
    {
        internal IFailuresPreprocessor Preprocessor { get; private set; }
        internal bool ClearAfterRollback { get; private set; }
        internal bool ForcedModalHandling { get; private set; } = true;
        internal bool DelayedMiniWarnings { get; private set; }

        public FailureHandlingOptions SetFailuresPreprocessor(IFailuresPreprocessor preprocessor) { Preprocessor = preprocessor; return this; }
        public FailureHandlingOptions SetClearAfterRollback(bool clearAfterRollback) { ClearAfterRollback = clearAfterRollback; return this; }
        public FailureHandlingOptions SetForcedModalHandling(bool forcedModal) { ForcedModalHandling = forcedModal; return this; }
        public FailureHandlingOptions SetDelayedMiniWarnings(bool delayed) { DelayedMiniWarnings = delayed; return this; }

        internal FailureHandlingOptions Copy() => (FailureHandlingOptions)MemberwiseClone();
    }
}
