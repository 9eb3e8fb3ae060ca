/*
 * A Revit updater that, when elements are added, hands their ids to
 * ExternalEventManager.RaiseEvent along with a delegate, instead of editing the model inside
 * Execute. The delegate opens its own transaction and installs MyFailuresPreprocessor on it. It
 * then runs JoinRules.DoJoin on each id and commits. doc is captured from the updater data.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Sollanix.ModBIM.CivilModel.Utils;
using Sollanix.QUAMEVIK.ToolKit.Revit;

namespace Sollanix.ModBIM.CivilModel.ModelFixing
{
	public class ElementJoinUpdater : IUpdater
	{
		public ElementJoinUpdater(AddInId id)
		{
			this.mAddinId = id;
			// The UpdaterId pairs the add-in id with a fixed Guid, so each construction of this
			// updater yields the same identity.
			this.mUpdaterId = new UpdaterId(this.mAddinId, new Guid("ABD8F50F-10B9-4C1D-A587-6C28FBA8999E"));
		}

		public void Execute(UpdaterData data)
		{
			Document doc = data.GetDocument();
			ICollection<ElementId> added = data.GetAddedElementIds();
			ExternalEventManager.RaiseEvent<ICollection<ElementId>>(delegate(ICollection<ElementId> idList)
			{
				using (Transaction transaction = new Transaction(doc))
				{
					FailureHandlingOptions failureHandlingOptions = transaction.GetFailureHandlingOptions();
					failureHandlingOptions.SetFailuresPreprocessor(new MyFailuresPreprocessor());
					transaction.SetFailureHandlingOptions(failureHandlingOptions);
					transaction.Start("AutoJoinWalls");
					foreach (ElementId id in idList)
					{
						JoinRules.DoJoin(doc.GetElement(id));
					}
					transaction.Commit();
				}
			}, "AutoJoinWalls", added);
		}

		public string GetAdditionalInformation()
		{
			return "Element Join Updater";
		}

		public ChangePriority GetChangePriority()
		{
			return ChangePriority.Views;
		}

		public UpdaterId GetUpdaterId()
		{
			return this.mUpdaterId;
		}

		public string GetUpdaterName()
		{
			return "Element Join Updater";
		}

		private AddInId mAddinId;
		private UpdaterId mUpdaterId;
	}
}
