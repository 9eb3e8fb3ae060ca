/*
 * Handles failures in Revit transactions: it deletes warnings, and at the first error it records
 * that error, tries to resolve it and tells Revit to roll the transaction back. The error's
 * description and an error flag are kept in FailureMessage and HasError for the caller to read
 * once the transaction has ended. Each instance keeps its own list of FailureDefinition records,
 * matching errors by failure-definition Guid and failing elements and counting repeats, so this
 * history covers only failures processed by that instance.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Sollanix.QUAMEVIK.ToolKit.Revit
{
    public class WarningDiscard : IFailuresPreprocessor
    {
        /// <summary>
        /// Record of one error seen by PreprocessFailures: its FailureDefinitionId, the element ids
        /// it failed on, and how many further times it was matched.
        /// </summary>
        private class FailureDefinition
        {
            /// <summary>
            /// 警告出现的构件集合
            /// </summary>
            public List<ElementId> list;

            /// <summary>
            /// 警告的唯一Id标识
            /// </summary>
            public FailureDefinitionId id;

            /// <summary>
            /// 警告重复次数
            /// </summary>
            public int Count;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public FailureDefinition(List<ElementId> elementIds, FailureDefinitionId failureDefinitionId)
            {
                id = failureDefinitionId;
                // A null elementIds leaves list unset.
                if (elementIds != null)
                {
                    list = elementIds;
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool Find(List<ElementId> failedlist, FailureDefinitionId failureDefinitionId)
            {
                //判断需忽略的错误与当前抛出的错误是否为同一逻辑
                if (!id.Guid.Equals(failureDefinitionId.Guid))
                {
                    return false;
                }
                //判断需忽略的错误与当前抛出的错误的构件是否为同一逻辑
                foreach (ElementId current in list)
                {
                    // A record matches only when the Guid agrees and none of its stored element
                    // ids appears in failedlist. Sharing any element with the new failure makes
                    // the record a non-match.
                    if (failedlist.FindIndex(elementId => elementId.Equals(current)) != -1)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        public static int errorNums = -1;

        private List<FailureDefinition> failureDefinitions;

        private string failureMsg;
        private bool hasErr;

        public string FailureMessage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return failureMsg;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                failureMsg = value;
            }
        }
        public bool HasError
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return hasErr;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                hasErr = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
        {
            IList<FailureMessageAccessor> failureMessages = failuresAccessor.GetFailureMessages();

            if (failureMessages.Count == 0)
            {
                return FailureProcessingResult.Continue;
            }
            // Messages are handled in order: warnings are deleted one by one until the first
            // error, which ends processing for the whole batch.
            foreach (FailureMessageAccessor item in failureMessages)
            {
                if (item.GetSeverity() == FailureSeverity.Error)
                {
                    var failureDefinitionId = item.GetFailureDefinitionId();
                    var list = item.GetFailingElementIds().ToList();
                    // Looks for the first record that Find accepts; when none does, a new record
                    // with Count 0 is added.
                    var fd = failureDefinitions.FindIndex(f => f.Find(list, failureDefinitionId));
                    if (fd < 0)
                    {
                        failureDefinitions.Add(new FailureDefinition(list, failureDefinitionId));
                    }
                    else
                    {
                        // Count stops growing once it passes 5, so it never exceeds 6.
                        if (failureDefinitions[fd].Count <= 5)
                        {
                            failureDefinitions[fd].Count++;
                        }
                    }

                    // Only the latest error's text is kept, overwriting any text from earlier
                    // calls. hasErr is never reset here, so a reused instance stays flagged.
                    failureMsg = item.GetDescriptionText();
                    hasErr = true;

                    // Resolving the error is attempted, any exception from it is ignored, and the
                    // transaction is rolled back either way.
                    if (item.HasResolutions())
                    {
                        try
                        {
                            failuresAccessor.ResolveFailure(item);
                        }
                        catch (Exception)
                        {
                            // ignore
                        }
                    }
                    // Returning here skips every message after the first error, warnings included.
                    return FailureProcessingResult.ProceedWithRollBack;
                }
                if (item.GetSeverity() == FailureSeverity.Warning)
                {
                    failuresAccessor.DeleteWarning(item);
                }
            }
            return FailureProcessingResult.Continue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WarningDiscard()
        {
            // Each instance starts with an empty error history.
            failureDefinitions = new List<WarningDiscard.FailureDefinition>();
        }

    }
}
