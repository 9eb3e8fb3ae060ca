/*
 * Failure preprocessor for Revit transactions that clears failures automatically: each failure
 * offering a resolution is resolved, each warning is deleted, and the transaction is told to
 * proceed with commit when anything was resolved, or to continue otherwise.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.Utils
{
    public class WarningDiscard : IFailuresPreprocessor
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        FailureProcessingResult IFailuresPreprocessor.PreprocessFailures(FailuresAccessor failuresAccessor)
        {
            IList<FailureMessageAccessor> fma = failuresAccessor.GetFailureMessages();

            if (fma.Count == 0)
            {
                return FailureProcessingResult.Continue;
            }

            bool resolve = false;
            foreach (FailureMessageAccessor msg in fma)
            {
                // A warning that has resolutions is both resolved and deleted; errors without
                // resolutions are left to Revit's normal handling.
                if (msg.HasResolutions())
                {
                    failuresAccessor.ResolveFailure(msg);
                    resolve = true;
                }
                if (msg.GetSeverity() == FailureSeverity.Warning)
                {
                    failuresAccessor.DeleteWarning(msg);
                    continue;
                }
            }
            if (resolve)
            {
                return FailureProcessingResult.ProceedWithCommit;
            }

            return FailureProcessingResult.Continue;
        }
    }
}
