/*
 * Places sprinkler heads, pipes and vertical risers in a Revit document from the positions in a
 * SprinklerSystem parameter set, then joins them. StartGengrate runs the whole job. One
 * transaction creates the heads chosen by sprtype, then the horizontal pipes, then one riser per
 * head connected to it. AllLinkControl1 then receives the created pipes and the connector
 * positions. A second transaction adds fittings where riser ends meet created pipes. In
 * main-pipe-only mode no heads, risers or riser fittings are made, thinner pipes are dropped, and
 * collinear pieces of equal diameter are first merged by MergeMainPipes and MergeCollinearPipes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.MEPModel.API.ConfigData;
using Sollanix.ModBIM.MEPModel.API.ModelParam;
using Sollanix.ModBIM.MEPModel.Utils;

namespace Sollanix.ModBIM.MEPModel.API.Modeling
{
	public class SprPipeModeling : BaseModeling
	{
		/// <summary>
		/// Sentinel pipe symbol name: when the parameter set carries it, each pipe's type is picked
		/// from the configured diameter ranges instead of by name.
		/// </summary>
		private const string AutoPipeSymbolName = "AutoPipeSymbol";

		private const string CreateTransactionName = "Create sprinkler pipes";

		private const string ConnectTransactionName = "Connect sprinkler pipes";

		/// <summary>
		/// Join tolerance of 15 mm, converted to Revit units. Pipe ends closer than this count as
		/// meeting when merging and when detecting branches.
		/// </summary>
		private double _PipeLengthMin;

		/// <summary>
		/// Riser diameter in millimetres; the 25 set here is replaced by the VerPipeDia argument on
		/// every StartGengrate call.
		/// </summary>
		private int _VerPipeDia;

		public SprPipeModeling()
		{
			_PipeLengthMin = MathTool.mmToRevit(15.0);
			_VerPipeDia = 25;
		}

		/// <summary>
		/// Returns how many elements and connections were made: heads, pipes, two per riser (the
		/// riser and its link to the head), fittings, plus whatever AllLinkControl1 adds through
		/// the ref counter. It returns 0 before any transaction if the system type, the first
		/// sprinkler type or the current level is missing.
		/// </summary>
		public int StartGengrate(Document document, SprinklerSystem param, int VerPipeDia, int count, int sprtype, bool bIsOnlyMainSprPipe, int mainPipeDim, double nFittingDist, IProgress<int> iProgress)
		{
			List<SpraySymbolSettingData> symbolSettings = SpraySymbolConfig.Intance().ListSours;
			_VerPipeDia = VerPipeDia;
			doc = document;
			PipeType pipeType = null;
			// With a named symbol a single pipe type serves every pipe; with the sentinel,
			// pipeType stays null here and is chosen per pipe further down.
			if (!param._PipeSymbolName.Equals(AutoPipeSymbolName))
			{
				pipeType = GetPipeType(document, param._PipeSymbolName);
			}
			PipingSystemType pipingSystemType = GetPipeSystemType(document, param._SystemTypeName);
			FamilySymbol sprinklerType = GetSprinklerType(document, param._SprinklerSymbolName);
			// The second sprinkler type may be null; only the sprtype 1 and 2 placements depend on
			// it, and they skip it when absent.
			FamilySymbol sprinklerType2 = GetSprinklerType(document, param._SprinklerSymbolName_Down);
			Level currentLevel = LevelTool.GetCurrentLevel(document);
			if (pipingSystemType == null || sprinklerType == null || currentLevel == null)
			{
				return 0;
			}
			_baseLevel = currentLevel;
			List<FamilyInstance> uprightHeads = new List<FamilyInstance>();
			List<FamilyInstance> pendentHeads = new List<FamilyInstance>();
			List<Pipe> createdPipes = new List<Pipe>();
			int createdCount = 0;
			List<XYZ> riserEnds = new List<XYZ>();
			List<ElementId> createdIds = new List<ElementId>();
			FailureHandlingOptions failureHandlingOptions;
			// Both transactions install MyFailuresPreprocessor and clear failures after rollback,
			// so the Revit failures raised while elements are created go to that preprocessor.
			Transaction transaction = new Transaction(document, CreateTransactionName);
			try
			{
				failureHandlingOptions = transaction.GetFailureHandlingOptions();
				failureHandlingOptions.SetFailuresPreprocessor(new MyFailuresPreprocessor());
				failureHandlingOptions.SetClearAfterRollback(true);
				transaction.SetFailureHandlingOptions(failureHandlingOptions);
				transaction.Start();
				double uprightOffset = MathTool.mmToRevit(param._SprinklerOffset);
				double pendentOffset = MathTool.mmToRevit(param._SprinklerOffset_Down);
				double pipeOffset = MathTool.mmToRevit(param._PipeOffset);
				int itemCount = param._MySprinklerPos.Length;
				// Heads are placed only in the full mode. Both symbols are activated first,
				// because Revit requires an active symbol before instances of it are created.
				if (!bIsOnlyMainSprPipe)
				{
					sprinklerType.Activate();
					if (sprinklerType2 != null)
					{
						sprinklerType2.Activate();
					}
					for (int i = 0; i < itemCount; i++)
					{
						// _DwgTrans maps each input coordinate into model space; pipe ends and
						// connector positions below go through the same transform.
						XYZ headPoint = InstanceBuilder._DwgTrans.OfPoint(param._MySprinklerPos[i]);
						if (sprtype == 0)
						{
							FamilyInstance head = document.Create.NewFamilyInstance(headPoint, sprinklerType, currentLevel, StructuralType.UnknownFraming);
							if (head != null)
							{
								RevitParameterOperator.SetElementParameterValue(head, BuiltInParameter.FAMILY_LEVEL_PARAM, currentLevel.Id);
								RevitParameterOperator.SetElementParameterValue(head, BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM, uprightOffset);
								uprightHeads.Add(head);
								createdIds.Add(head.Id);
								createdCount++;
								iProgress.Report(1);
								ThreadingProgressHelper.ProcessMessages();
							}
						}
						else if (sprtype == 1 && sprinklerType2 != null)
						{
							FamilyInstance head = document.Create.NewFamilyInstance(headPoint, sprinklerType2, currentLevel, StructuralType.UnknownFraming);
							if (head != null)
							{
								RevitParameterOperator.SetElementParameterValue(head, BuiltInParameter.FAMILY_LEVEL_PARAM, currentLevel.Id);
								RevitParameterOperator.SetElementParameterValue(head, BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM, pendentOffset);
								pendentHeads.Add(head);
								createdIds.Add(head.Id);
								createdCount++;
								iProgress.Report(1);
								ThreadingProgressHelper.ProcessMessages();
							}
						}
						else if (sprtype == 2)
						{
							FamilyInstance uprightHead = document.Create.NewFamilyInstance(headPoint, sprinklerType, currentLevel, StructuralType.UnknownFraming);
							if (uprightHead != null)
							{
								RevitParameterOperator.SetElementParameterValue(uprightHead, BuiltInParameter.FAMILY_LEVEL_PARAM, currentLevel.Id);
								RevitParameterOperator.SetElementParameterValue(uprightHead, BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM, uprightOffset);
								uprightHeads.Add(uprightHead);
								createdIds.Add(uprightHead.Id);
								createdCount++;
								iProgress.Report(1);
								ThreadingProgressHelper.ProcessMessages();
							}
							FamilyInstance pendentHead = sprinklerType2 == null ? null : document.Create.NewFamilyInstance(headPoint, sprinklerType2, currentLevel, StructuralType.UnknownFraming);
							if (pendentHead != null)
							{
								RevitParameterOperator.SetElementParameterValue(pendentHead, BuiltInParameter.FAMILY_LEVEL_PARAM, currentLevel.Id);
								RevitParameterOperator.SetElementParameterValue(pendentHead, BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM, pendentOffset);
								pendentHeads.Add(pendentHead);
								createdIds.Add(pendentHead.Id);
								createdCount++;
								iProgress.Report(1);
								ThreadingProgressHelper.ProcessMessages();
							}
						}
					}
				}
				List<PipeInstanceParam> pipeParams = new List<PipeInstanceParam>();
				// This runs in reverse, so pipeParams holds the kept pipes in the opposite order to the
				// input. Merging and creation work on that order.
				for (int i = param._MyPipeInstanceParam.Length - 1; i >= 0; i--)
				{
					// Keeps a pipe in main-only mode when its diameter is within half a millimetre
					// below mainPipeDim. For mainPipeDim 65, a 64.6 pipe is kept and a 64.4 pipe
					// is dropped.
					if (!bIsOnlyMainSprPipe || param._MyPipeInstanceParam[i]._Diameter + 0.5 >= mainPipeDim)
					{
						pipeParams.Add(param._MyPipeInstanceParam[i]);
					}
				}
				if (bIsOnlyMainSprPipe)
				{
					// Merging runs only for main pipes, so a run split into short equal pieces
					// becomes one longer pipe.
					MergeMainPipes(pipeParams);
				}
				itemCount = pipeParams.Count;
				for (int i = 0; i < itemCount; i++)
				{
					// Progress is reported once per candidate, including entries skipped below.
					iProgress.Report(1);
					ThreadingProgressHelper.ProcessMessages();
					if (pipeParams[i] == null)
					{
						continue;
					}
					// pipeType is overwritten for each pipe in auto mode; a pipe whose diameter
					// finds no type is skipped.
					if (param._PipeSymbolName.Equals(AutoPipeSymbolName) && symbolSettings != null && symbolSettings.Count > 0)
					{
						pipeType = GetPipeTypeBySize(document, symbolSettings, pipeParams[i]._Diameter);
						if (pipeType == null)
						{
							continue;
						}
					}
					if (pipeType == null)
					{
						continue;
					}
					// The diameter and offset parameters are set after creation; the offset puts
					// every pipe at the same elevation above the level.
					double pipeDiameter = MathTool.mmToRevit(pipeParams[i]._Diameter);
					XYZ startPoint = InstanceBuilder._DwgTrans.OfPoint(pipeParams[i]._StartPoint);
					XYZ endPoint = InstanceBuilder._DwgTrans.OfPoint(pipeParams[i]._EndPoint);
					Pipe pipe = Pipe.Create(document, pipingSystemType.Id, pipeType.Id, currentLevel.Id, startPoint, endPoint);
					RevitParameterOperator.SetElementParameterValue(pipe, BuiltInParameter.RBS_PIPE_DIAMETER_PARAM, pipeDiameter);
					RevitParameterOperator.SetElementParameterValue(pipe, BuiltInParameter.RBS_OFFSET_PARAM, pipeOffset);
					if (pipe != null)
					{
						createdPipes.Add(pipe);
						createdIds.Add(pipe.Id);
						createdCount++;
					}
				}
				// Regenerates so the parameter values just set take effect before the created
				// pipes' types and connectors are read below.
				document.Regenerate();
				ElementId riserTypeId = null;
				// Riser type: with a fixed symbol it is the type of the first created pipe; in
				// auto mode it is looked up by the riser diameter. If neither yields a type, no
				// risers are drawn.
				if (!param._PipeSymbolName.Equals(AutoPipeSymbolName) || symbolSettings == null || symbolSettings.Count <= 0)
				{
					riserTypeId = createdPipes.Count > 0 ? createdPipes[0].PipeType.Id : null;
				}
				else
				{
					pipeType = GetPipeTypeBySize(document, symbolSettings, _VerPipeDia);
					if (pipeType != null)
					{
						riserTypeId = pipeType.Id;
					}
				}
				if (!bIsOnlyMainSprPipe && riserTypeId != null)
				{
					ThreadingProgressHelper.ProcessMessages();
					double riserDiameter = MathTool.mmToRevit(_VerPipeDia);
					for (int i = 0; i < uprightHeads.Count; i++)
					{
						iProgress.Report(2);
						XYZ sprinklerPoint = (uprightHeads[i].Location as LocationPoint).Point;
						// Upright heads feed from below. The riser runs down from the head by the
						// difference of the two offsets; for example, a 3200 mm head offset and a
						// 3000 mm pipe offset give a 200 mm riser.
						XYZ pipePoint = sprinklerPoint - XYZ.BasisZ * (uprightOffset - pipeOffset);
						try
						{
							Pipe riser = Pipe.Create(document, pipingSystemType.Id, riserTypeId, _baseLevel.Id, sprinklerPoint, pipePoint);
							RevitParameterOperator.SetElementParameterValue(riser, BuiltInParameter.RBS_PIPE_DIAMETER_PARAM, riserDiameter);
							riserEnds.Add(pipePoint);
							createdIds.Add(riser.Id);
							// Finds the riser connector within 1.0 of the head point and joins it
							// to the head's first connector. If any step throws, that head is
							// passed over and the counter is not raised.
							Connector riserConnector = MEPCurveCommon.FindConnector(riser, sprinklerPoint, 1.0);
							ConnectorSetIterator iterator = uprightHeads[i].MEPModel.ConnectorManager.Connectors.ForwardIterator();
							iterator.MoveNext();
							riserConnector.ConnectTo(iterator.Current as Connector);
							createdCount++;
							createdCount++;
						}
						catch (Exception)
						{
						}
					}
					for (int i = 0; i < pendentHeads.Count; i++)
					{
						iProgress.Report(2);
						ThreadingProgressHelper.ProcessMessages();
						XYZ sprinklerPoint = (pendentHeads[i].Location as LocationPoint).Point;
						// Pendent heads feed from above: the riser rises from the head to pipe
						// elevation. For example, a 2800 mm head offset under a 3000 mm pipe gives
						// 200 mm.
						XYZ pipePoint = sprinklerPoint + XYZ.BasisZ * (pipeOffset - pendentOffset);
						try
						{
							Pipe riser = Pipe.Create(document, pipingSystemType.Id, riserTypeId, _baseLevel.Id, sprinklerPoint, pipePoint);
							RevitParameterOperator.SetElementParameterValue(riser, BuiltInParameter.RBS_PIPE_DIAMETER_PARAM, riserDiameter);
							// With sprtype 2 an upright and a pendent head share a point, so their
							// riser ends can coincide. The pendent end is recorded only when no
							// stored end lies within 0.001.
							if (riserEnds.FindIndex((XYZ p) => p.DistanceTo(pipePoint) < 0.001) == -1)
							{
								riserEnds.Add(pipePoint);
							}
							createdIds.Add(riser.Id);
							Connector riserConnector = MEPCurveCommon.FindConnector(riser, sprinklerPoint, 1.0);
							ConnectorSetIterator iterator = pendentHeads[i].MEPModel.ConnectorManager.Connectors.ForwardIterator();
							iterator.MoveNext();
							riserConnector.ConnectTo(iterator.Current as Connector);
							createdCount++;
							createdCount++;
						}
						catch (Exception)
						{
						}
					}
				}
				transaction.Commit();
			}
			catch (Exception)
			{
				transaction.Commit();
			}
			finally
			{
				transaction.Dispose();
			}
			// Connector positions are transformed and then flattened to Z = 0, each paired with
			// its _IntersectionSum, before being handed on with the created pipes.
			MyXYZ[] connectorPositions = new MyXYZ[param._MyConnectorPos.Length];
			for (int j = 0; j < param._MyConnectorPos.Length; j++)
			{
				XYZ connectorPoint = InstanceBuilder._DwgTrans.OfPoint(param._MyConnectorPos[j]._Position);
				connectorPositions[j] = new MyXYZ(new XYZ(connectorPoint.X, connectorPoint.Y, 0.0), param._MyConnectorPos[j]._IntersectionSum);
			}
			// createdCount is passed by ref so this call can add its own count to the total.
			AllLinkControl1(document, createdPipes, connectorPositions, nFittingDist, iProgress, ref createdCount);
			if (!bIsOnlyMainSprPipe)
			{
				// Each riser end is searched within a 10 mm cube for created pipes that still have
				// a free connector there.
				double searchDistance = MathTool.mmToRevit(10.0);
				Transaction transaction2 = new Transaction(document, ConnectTransactionName);
				try
				{
					failureHandlingOptions = transaction2.GetFailureHandlingOptions();
					failureHandlingOptions.SetFailuresPreprocessor(new MyFailuresPreprocessor());
					failureHandlingOptions.SetClearAfterRollback(true);
					transaction2.SetFailureHandlingOptions(failureHandlingOptions);
					transaction2.Start();
					for (int j = 0; j < riserEnds.Count; j++)
					{
						iProgress.Report(1);
						ThreadingProgressHelper.ProcessMessages();
						try
						{
							XYZ riserEnd = riserEnds[j];
							XYZ point = new XYZ(riserEnd.X - searchDistance, riserEnd.Y - searchDistance, riserEnd.Z - searchDistance);
							XYZ point2 = new XYZ(riserEnd.X + searchDistance, riserEnd.Y + searchDistance, riserEnd.Z + searchDistance);
							FilteredElementCollector collector = new FilteredElementCollector(document);
							collector.OfClass(typeof(Pipe));
							collector.WherePasses(new BoundingBoxIntersectsFilter(new Outline(point, point2)));
							List<MEPCurve> meetingPipes = new List<MEPCurve>();
							foreach (Element element in collector)
							{
								// Only elements made during this call take part, so existing pipes
								// in the model are never joined.
								if (createdIds.FindIndex((ElementId p) => p.Equals(element.Id)) == -1)
								{
									continue;
								}
								ConnectorSetIterator connectorIterator = (element as Pipe).ConnectorManager.Connectors.ForwardIterator();
								while (connectorIterator.MoveNext())
								{
									Connector connector = connectorIterator.Current as Connector;
									// A pipe is added once for each free connector within the
									// search distance of the riser end.
									if (!connector.IsConnected && !(connector.Origin.DistanceTo(riserEnd) > searchDistance))
									{
										meetingPipes.Add(element as Pipe);
									}
								}
							}
							// Two to four open ends at one point are handed to
							// DuctModeling.CreateNewFitting_Directly with the fitting distance. A
							// single end, or more than four, is left unjoined.
							if (meetingPipes.Count >= 2 && meetingPipes.Count <= 4)
							{
								DuctModeling.CreateNewFitting_Directly(document, meetingPipes, nFittingDist);
								createdCount++;
							}
						}
						catch (Exception)
						{
						}
					}
					transaction2.Commit();
				}
				catch (Exception)
				{
					// The commit here runs only if the transaction actually started.
					if (transaction2.HasStarted())
					{
						transaction2.Commit();
					}
				}
				finally
				{
					transaction2.Dispose();
				}
			}
			return createdCount;
		}

		/// <summary>
		/// Moves the instance by the transform's origin vector, then turns it about a vertical axis
		/// through that origin. The angle runs from the X axis to the transform's X basis, measured
		/// around its Z basis, and rotations under 0.001 radians are skipped.
		/// </summary>
		private void MoveAndRotateInstance(FamilyInstance familyInstance, Transform transform)
		{
			XYZ origin = transform.Origin;
			familyInstance.Location.Move(origin);
			double angle = 0.0;
			if (!transform.IsTranslation)
			{
				angle += XYZ.BasisX.AngleOnPlaneTo(transform.BasisX.Normalize(), transform.BasisZ.Normalize());
			}
			if (Math.Abs(angle) > 0.001)
			{
				Line axis = Line.CreateUnbound(origin, XYZ.BasisZ);
				familyInstance.Location.Rotate(axis, angle);
			}
		}

		/// <summary>
		/// Squared horizontal distance with Z ignored: for (0,0,5) and (3,4,0) it is 25.
		/// </summary>
		private double DistanceSquaredXY(XYZ first, XYZ second)
		{
			return (first.X - second.X) * (first.X - second.X) + (first.Y - second.Y) * (first.Y - second.Y);
		}

		/// <summary>
		/// Grows current along its own line by absorbing unmerged pipes of equal diameter (within
		/// 0.001) and parallel direction whose end lies within _PipeLengthMin of current's start or
		/// end. Each absorbed pipe is marked merged and added to removed. After each match the
		/// method recurses, because current's ends have moved.
		/// </summary>
		private void MergeCollinearPipes(List<PipeInstanceParam> pipes, PipeInstanceParam current, ref List<bool> merged, ref List<int> skipped, ref List<PipeInstanceParam> removed)
		{
			for (int num = pipes.Count - 1; num >= 0; num--)
			{
				// Indices in skipped are passed over for good: each sits at a joint where a branch
				// leaves.
				if (skipped.FindIndex((int index) => index == num) != -1)
				{
					continue;
				}
				PipeInstanceParam pipeInstanceParam = pipes[num];
				XYZ currentStart = current._StartPoint;
				XYZ currentEnd = current._EndPoint;
				XYZ direction = (currentEnd - currentStart).Normalize();
				// Current itself was marked merged by the caller, so it is never compared with
				// itself.
				if (!merged[num] && Math.Abs(pipeInstanceParam._Diameter - current._Diameter) <= 0.001)
				{
					XYZ startPoint = pipeInstanceParam._StartPoint;
					XYZ endPoint = pipeInstanceParam._EndPoint;
					XYZ pieceDirection = (endPoint - startPoint).Normalize();
					if (pieceDirection.IsAlmostEqualTo(direction, 0.01) || pieceDirection.IsAlmostEqualTo(-direction, 0.01))
					{
						if (currentStart.DistanceTo(startPoint) < _PipeLengthMin || currentStart.DistanceTo(endPoint) < _PipeLengthMin)
						{
							// If any pipe leaves this joint at an angle, the pieces stay separate
							// so the branch keeps a point to connect to.
							if (pipes.FindAll((PipeInstanceParam other) => IsBranchAt(other, currentStart, direction)).Count != 0)
							{
								skipped.Add(num);
							}
							else
							{
								// Current's end moves to the candidate's far end. For current
								// (0,0)-(1000,0) and candidate (1000,0)-(2500,0), the end moves to
								// (2500,0).
								if (currentStart.DistanceTo(startPoint) >= currentStart.DistanceTo(endPoint))
								{
									current._StartPoint = startPoint;
								}
								else
								{
									current._StartPoint = endPoint;
								}
								removed.Add(pipes[num]);
								merged[num] = true;
							}
							MergeCollinearPipes(pipes, current, ref merged, ref skipped, ref removed);
						}
						else if (currentEnd.DistanceTo(startPoint) < _PipeLengthMin || currentEnd.DistanceTo(endPoint) < _PipeLengthMin)
						{
							if (pipes.FindAll((PipeInstanceParam other) => IsBranchAt(other, currentEnd, direction)).Count != 0)
							{
								skipped.Add(num);
							}
							else
							{
								if (currentEnd.DistanceTo(startPoint) >= currentEnd.DistanceTo(endPoint))
								{
									current._EndPoint = startPoint;
								}
								else
								{
									current._EndPoint = endPoint;
								}
								removed.Add(pipes[num]);
								merged[num] = true;
							}
							MergeCollinearPipes(pipes, current, ref merged, ref skipped, ref removed);
						}
					}
				}
			}
		}

		/// <summary>
		/// True when the pipe has an end within _PipeLengthMin of point and is not parallel or
		/// antiparallel to direction, at a 0.01 tolerance. Collinear pieces therefore never count
		/// as branches.
		/// </summary>
		private bool IsBranchAt(PipeInstanceParam pipe, XYZ point, XYZ direction)
		{
			if (!(pipe._EndPoint.DistanceTo(point) < _PipeLengthMin) && !(pipe._StartPoint.DistanceTo(point) < _PipeLengthMin))
			{
				return false;
			}
			XYZ normalize = (pipe._EndPoint - pipe._StartPoint).Normalize();
			return !normalize.IsAlmostEqualTo(direction, 0.01) && !normalize.IsAlmostEqualTo(-direction, 0.01);
		}

		/// <summary>
		/// Each pipe still unmerged, taken from the list's end, becomes a root that absorbs its
		/// collinear neighbours. The absorbed entries are removed from the list only afterwards, so
		/// indices stay valid during the scans.
		/// </summary>
		private void MergeMainPipes(List<PipeInstanceParam> pipes)
		{
			int count = pipes.Count;
			List<bool> merged = new List<bool>();
			for (int i = 0; i < count; i++)
			{
				merged.Add(false);
			}
			List<PipeInstanceParam> removed = new List<PipeInstanceParam>();
			for (int num = pipes.Count - 1; num >= 0; num--)
			{
				if (!merged[num])
				{
					merged[num] = true;
					// Branch skips are reset for each root, so a piece skipped at one joint can
					// still merge into another root.
					List<int> skipped = new List<int>();
					MergeCollinearPipes(pipes, pipes[num], ref merged, ref skipped, ref removed);
				}
			}
			foreach (PipeInstanceParam item in removed)
			{
				pipes.Remove(item);
			}
		}

		/// <summary>
		/// Returns the type of the first setting whose inclusive NMinSize–NMaxSize range holds the
		/// diameter. For ranges 15–25 and 32–50, a diameter of 40 picks the second. Otherwise a
		/// second pass over the settings runs, and the last setting is the final fallback; callers
		/// only call this with a non-empty list.
		/// </summary>
		private PipeType GetPipeTypeBySize(Document document, List<SpraySymbolSettingData> settings, double diameter)
		{
			PipeType pipeType = null;
			foreach (SpraySymbolSettingData item in settings)
			{
				if (item.NMinSize <= diameter && diameter <= item.NMaxSize)
				{
					pipeType = GetPipeType(document, item.StrSymbolName);
					break;
				}
			}
			if (pipeType == null)
			{
				foreach (SpraySymbolSettingData item2 in settings)
				{
					if (item2.NMinSize >= diameter || diameter <= item2.NMaxSize)
					{
						pipeType = GetPipeType(document, item2.StrSymbolName);
						break;
					}
				}
				if (pipeType == null)
				{
					pipeType = GetPipeType(document, settings[settings.Count - 1].StrSymbolName);
				}
			}
			return pipeType;
		}
	}
}
