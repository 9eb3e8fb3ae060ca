/*
 * Serves as a Revit Performance Adviser rule that reports elements flagged by the structural
 * column view model as one warning. InitCheck must run first, because it creates or clears the
 * shared id list. ExecuteElementCheck then runs for each wall that passes GetElementFilter and
 * appends the ids of the view model's error1 elements to that list. FinalizeCheck posts a single
 * warning naming every collected id, inside a transaction, and then empties the list.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;
using System;
using System.Collections.Generic;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Detection
{
    public class ConstructionalColumnCreatorDetection : IPerformanceAdviserRule
    {
        /// <summary>
        /// Identifies the rule to the Performance Adviser. It is built from a fixed GUID, so it
        /// stays the same across sessions.
        /// </summary>
        public PerformanceAdviserRuleId Id;

        private List<Element> m_Elements;
        /// <summary>
        /// Collects the ids of failing elements between InitCheck and FinalizeCheck. It stays null
        /// until InitCheck has run.
        /// </summary>
        private List<ElementId> m_ClashingDucts;
        private FailureDefinition m_warning;
        private FailureDefinitionId m_warningId;
        public ConstructionalColumnCreatorDetection()
        {
            Id = new PerformanceAdviserRuleId(new Guid("0579539d-2ef1-4dd7-9d03-6af0c3da1245"));
            m_warningId = new FailureDefinitionId(new Guid("47872f7f-41ce-4a87-9b63-db2401b9e9f5"));
            // FinalizeCheck builds its message from m_warningId, so that id must match the one
            // used to create this definition.
            m_warning = FailureDefinition.CreateFailureDefinition(m_warningId, FailureSeverity.Warning, "Walls detected that are not axis-aligned.");
        }

        /// <summary>
        /// The element argument is not read here. Each call builds a new view model from the
        /// document and appends the ids in its error1 collection.
        /// </summary>
        public void ExecuteElementCheck(Document document, Element element)
        {
            FilteredElementCollector collector = new FilteredElementCollector(document);
            collector.OfCategory(BuiltInCategory.OST_StructuralColumns);
            StructuralColumnAutoCreaterViewModel structuralColumnAutoCreaterViewModel =
                new StructuralColumnAutoCreaterViewModel(document, AppAddin.uiApplication);

            foreach (var errElement in structuralColumnAutoCreaterViewModel.error1)
            {
                m_ClashingDucts.Add(errElement.Id);
            }
        }
        public void FinalizeCheck(Document document)
        {
            try
            {
                // An empty list posts nothing. The list is cleared only after a successful post.
                if (m_ClashingDucts.Count != 0)
                {
                    FailureMessage fm = new FailureMessage(m_warningId);
                    fm.SetFailingElements(m_ClashingDucts);

                    // PostWarning is wrapped in a transaction started here. A failure at any step
                    // skips Commit and jumps to the catch.
                    Transaction transaction = new Transaction(document);
                    transaction.Start("预警");

                    PerformanceAdviser.GetPerformanceAdviser().PostWarning(fm);

                    transaction.Commit();

                    m_ClashingDucts.Clear();
                }
            }
            catch (Exception e)
            {
                // The error is shown in a dialog. The list is not cleared on this path, and
                // InitCheck clears it on the next run.
                TaskDialog.Show("出错", e.Message);
            }
        }

        public string GetDescription()
        {
            return "预警项";
        }

        public ElementFilter GetElementFilter(Document document)
        {
            // Only Wall elements reach ExecuteElementCheck.
            return new ElementClassFilter(typeof(Wall));
        }

        public string GetName() => "结构柱生成检测";


        public void InitCheck(Document document)
        {
            // The first run creates the list. Later runs reuse it after clearing it.
            if (m_ClashingDucts == null)
                m_ClashingDucts = new List<ElementId>();
            else
                m_ClashingDucts.Clear();
        }

        public bool WillCheckElements()
        {
            // Returning true makes the adviser call ExecuteElementCheck for every element that
            // passes the filter.
            return true;
        }
    }
}
