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
	/// <summary>
	/// Builds sprinkler heads, pipes by size, risers and fittings from the drawing layout, and
	/// returns a count of created elements and connections that is used for progress.
	/// </summary>
	public class SprPipeModeling : BaseModeling
	{
		private const string AutoPipeSymbolName = "AutoPipeSymbol";

		private const string CreateTransactionName = "Create sprinkler pipes";

		private const string ConnectTransactionName = "Connect sprinkler pipes";

		private double _PipeLengthMin;

		private int _VerPipeDia;

		public SprPipeModeling()
		{
			// Two endpoints closer than 15 mm count as the same point when merging collinear main
			// pipes and when detecting branches.
			double num = 15.0;
			_PipeLengthMin = MathTool.mmToRevit(num);
			_VerPipeDia = 25;
		}

		public int StartGengrate(Document document_0, SprinklerSystem param, int VerPipeDia, int count, int sprtype, bool bIsOnlyMainSprPipe, int mainPipeDim, double nFittingDist, IProgress<int> iProgress)
		{
			List<SpraySymbolSettingData> symbolSettings = SpraySymbolConfig.Intance().ListSours;
			_VerPipeDia = VerPipeDia;
			doc = document_0;
			PipeType pipeType = null;
			// With the auto symbol name, the pipe type is chosen per diameter from the spray
			// symbol settings inside the pipe loop instead of once here.
			if (!param._PipeSymbolName.Equals(AutoPipeSymbolName))
			{
				pipeType = GetPipeType(document_0, param._PipeSymbolName);
			}
			PipingSystemType pipingSystemType = GetPipeSystemType(document_0, param._SystemTypeName);
			FamilySymbol sprinklerType = GetSprinklerType(document_0, param._SprinklerSymbolName);
			FamilySymbol sprinklerType2 = GetSprinklerType(document_0, param._SprinklerSymbolName_Down);
			Level currentLevel = LevelTool.GetCurrentLevel(document_0);
			// The pendent head type and the pipe type are not checked here.
			if (pipingSystemType == null || sprinklerType == null || currentLevel == null)
			{
				return 0;
			}
			_baseLevel = currentLevel;
			List<FamilyInstance> list = new List<FamilyInstance>();
			List<FamilyInstance> list2 = new List<FamilyInstance>();
			List<Pipe> list3 = new List<Pipe>();
			int num5 = 0;
			List<XYZ> p2 = new List<XYZ>();
			List<ElementId> p1 = new List<ElementId>();
			FailureHandlingOptions failureHandlingOptions;
			// Everything except the final fitting pass runs in this one transaction, so the
			// failure preprocessor covers heads, pipes and risers together.
			Transaction transaction = new Transaction(document_0, CreateTransactionName);
			try
			{
				failureHandlingOptions = transaction.GetFailureHandlingOptions();
				failureHandlingOptions.SetFailuresPreprocessor(new MyFailuresPreprocessor());
				failureHandlingOptions.SetClearAfterRollback(true);
				transaction.SetFailureHandlingOptions(failureHandlingOptions);
				transaction.Start();
				double num6 = MathTool.mmToRevit(param._SprinklerOffset);
				double num7 = MathTool.mmToRevit(param._SprinklerOffset_Down);
				double num8 = MathTool.mmToRevit(param._PipeOffset);
				int num9 = param._MySprinklerPos.Length;
				if (!bIsOnlyMainSprPipe)
				{
					sprinklerType.Activate();
					if (sprinklerType2 != null)
					{
						sprinklerType2.Activate();
					}
					for (int i = 0; i < num9; i++)
					{
						XYZ val9 = InstanceBuilder._DwgTrans.OfPoint(param._MySprinklerPos[i]);
						// A value of 0 places only upright heads, 1 only pendent heads, and 2 both
						// at every point. Other values place no heads.
						if (sprtype == 0)
						{
							FamilyInstance val10 = document_0.Create.NewFamilyInstance(val9, sprinklerType, currentLevel, StructuralType.UnknownFraming);
							if (val10 != null)
							{
								RevitParameterOperator.SetElementParameterValue(val10, BuiltInParameter.FAMILY_LEVEL_PARAM, currentLevel.Id);
								RevitParameterOperator.SetElementParameterValue(val10, BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM, num6);
								list.Add(val10);
								p1.Add(val10.Id);
								num5++;
								iProgress.Report(1);
								ThreadingProgressHelper.ProcessMessages();
							}
						}
						else if (sprtype == 1 && sprinklerType2 != null)
						{
							FamilyInstance val10 = document_0.Create.NewFamilyInstance(val9, sprinklerType2, currentLevel, StructuralType.UnknownFraming);
							if (val10 != null)
							{
								RevitParameterOperator.SetElementParameterValue(val10, BuiltInParameter.FAMILY_LEVEL_PARAM, currentLevel.Id);
								RevitParameterOperator.SetElementParameterValue(val10, BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM, num7);
								list2.Add(val10);
								p1.Add(val10.Id);
								num5++;
								iProgress.Report(1);
								ThreadingProgressHelper.ProcessMessages();
							}
						}
						else if (sprtype == 2)
						{
							FamilyInstance val11 = document_0.Create.NewFamilyInstance(val9, sprinklerType, currentLevel, StructuralType.UnknownFraming);
							if (val11 != null)
							{
								RevitParameterOperator.SetElementParameterValue(val11, BuiltInParameter.FAMILY_LEVEL_PARAM, currentLevel.Id);
								RevitParameterOperator.SetElementParameterValue(val11, BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM, num6);
								list.Add(val11);
								p1.Add(val11.Id);
								num5++;
								iProgress.Report(1);
								ThreadingProgressHelper.ProcessMessages();
							}
							FamilyInstance val12 = sprinklerType2 == null ? null : document_0.Create.NewFamilyInstance(val9, sprinklerType2, currentLevel, StructuralType.UnknownFraming);
							if (val12 != null)
							{
								RevitParameterOperator.SetElementParameterValue(val12, BuiltInParameter.FAMILY_LEVEL_PARAM, currentLevel.Id);
								RevitParameterOperator.SetElementParameterValue(val12, BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM, num7);
								list2.Add(val12);
								p1.Add(val12.Id);
								num5++;
								iProgress.Report(1);
								ThreadingProgressHelper.ProcessMessages();
							}
						}
					}
				}
				List<PipeInstanceParam> list4 = new List<PipeInstanceParam>();
				// This runs in reverse, so list4 holds the kept pipes in the opposite order to the
				// input. Merging and creation work on that order.
				for (int i = param._MyPipeInstanceParam.Length - 1; i >= 0; i--)
				{
					// The 0.5 tolerance lets a drawn diameter of 99.6 still count as a main pipe
					// when mainPipeDim is 100.
					if (!bIsOnlyMainSprPipe || param._MyPipeInstanceParam[i]._Diameter + 0.5 >= mainPipeDim)
					{
						list4.Add(param._MyPipeInstanceParam[i]);
					}
				}
				// Merging is done only in main-pipe mode. Otherwise the segments stay split where
				// branches and heads attach.
				if (bIsOnlyMainSprPipe)
				{
					MergeMainPipes(list4);
				}
				num9 = list4.Count;
				for (int i = 0; i < num9; i++)
				{
					iProgress.Report(1);
					ThreadingProgressHelper.ProcessMessages();
					if (list4[i] == null)
					{
						continue;
					}
					if (param._PipeSymbolName.Equals(AutoPipeSymbolName) && symbolSettings != null && symbolSettings.Count > 0)
					{
						pipeType = GetPipeTypeBySize(document_0, symbolSettings, list4[i]._Diameter);
						if (pipeType == null)
						{
							continue;
						}
					}
					if (pipeType == null)
					{
						continue;
					}
					double pipeDiameter = MathTool.mmToRevit(list4[i]._Diameter);
					XYZ startPoint = InstanceBuilder._DwgTrans.OfPoint(list4[i]._StartPoint);
					XYZ endPoint = InstanceBuilder._DwgTrans.OfPoint(list4[i]._EndPoint);
					Pipe val13 = Pipe.Create(document_0, pipingSystemType.Id, pipeType.Id, currentLevel.Id, startPoint, endPoint);
					RevitParameterOperator.SetElementParameterValue(val13, BuiltInParameter.RBS_PIPE_DIAMETER_PARAM, pipeDiameter);
					RevitParameterOperator.SetElementParameterValue(val13, BuiltInParameter.RBS_OFFSET_PARAM, num8);
					if (val13 != null)
					{
						list3.Add(val13);
						p1.Add(val13.Id);
						num5++;
					}
				}
				// Regenerate so the new pipe geometry and connectors are current before risers are
				// connected to the heads.
				document_0.Regenerate();
				ElementId riserTypeId = null;
				// With a fixed pipe symbol, risers take the type of the first pipe created. In
				// auto mode they take the type whose size range covers the riser diameter.
				if (!param._PipeSymbolName.Equals(AutoPipeSymbolName) || symbolSettings == null || symbolSettings.Count <= 0)
				{
					riserTypeId = list3.Count > 0 ? list3[0].PipeType.Id : null;
				}
				else
				{
					pipeType = GetPipeTypeBySize(document_0, symbolSettings, _VerPipeDia);
					if (pipeType != null)
					{
						riserTypeId = pipeType.Id;
					}
				}
				if (!bIsOnlyMainSprPipe && riserTypeId != null)
				{
					ThreadingProgressHelper.ProcessMessages();
					double riserDiameter = MathTool.mmToRevit(_VerPipeDia);
					for (int i = 0; i < list.Count; i++)
					{
						iProgress.Report(2);
						XYZ sprinklerPoint = (list[i].Location as LocationPoint).Point;
						// Upright heads sit above the pipe, so the riser drops by the sprinkler
						// offset minus the pipe offset. For example, 3000 and 2800 mm give a 200
						// mm riser.
						XYZ pipePoint = sprinklerPoint - XYZ.BasisZ * (num6 - num8);
						try
						{
							Pipe riser = Pipe.Create(document_0, pipingSystemType.Id, riserTypeId, _baseLevel.Id, sprinklerPoint, pipePoint);
							RevitParameterOperator.SetElementParameterValue(riser, BuiltInParameter.RBS_PIPE_DIAMETER_PARAM, riserDiameter);
							// The riser's lower end is recorded so the later pass can join it to
							// the horizontal pipe with a fitting.
							p2.Add(pipePoint);
							p1.Add(riser.Id);
							Connector riserConnector = MEPCurveCommon.FindConnector(riser, sprinklerPoint, 1.0);
							ConnectorSetIterator iterator = list[i].MEPModel.ConnectorManager.Connectors.ForwardIterator();
							// The head's first connector is taken as its pipe connection.
							iterator.MoveNext();
							riserConnector.ConnectTo(iterator.Current as Connector);
							// One count for the riser and one for its connection to the head.
							num5++;
							num5++;
						}
						catch (Exception)
						{
						}
					}
					for (int i = 0; i < list2.Count; i++)
					{
						iProgress.Report(2);
						ThreadingProgressHelper.ProcessMessages();
						XYZ sprinklerPoint = (list2[i].Location as LocationPoint).Point;
						// Pendent heads sit below the pipe, so the riser rises by the pipe offset
						// minus the pendent offset.
						XYZ pipePoint = sprinklerPoint + XYZ.BasisZ * (num8 - num7);
						try
						{
							Pipe riser = Pipe.Create(document_0, pipingSystemType.Id, riserTypeId, _baseLevel.Id, sprinklerPoint, pipePoint);
							RevitParameterOperator.SetElementParameterValue(riser, BuiltInParameter.RBS_PIPE_DIAMETER_PARAM, riserDiameter);
							// When both head types sit at one point, their risers meet the pipe at
							// the same spot. That spot is recorded once so only one fitting is
							// attempted there.
							if (p2.FindIndex((XYZ p) => p.DistanceTo(pipePoint) < 0.001) == -1)
							{
								p2.Add(pipePoint);
							}
							p1.Add(riser.Id);
							Connector riserConnector = MEPCurveCommon.FindConnector(riser, sprinklerPoint, 1.0);
							ConnectorSetIterator iterator = list2[i].MEPModel.ConnectorManager.Connectors.ForwardIterator();
							iterator.MoveNext();
							riserConnector.ConnectTo(iterator.Current as Connector);
							num5++;
							num5++;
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
				// Committing even after an exception keeps the elements that were created before
				// the failure.
				transaction.Commit();
			}
			finally
			{
				transaction.Dispose();
			}
			MyXYZ[] array = new MyXYZ[param._MyConnectorPos.Length];
			for (int j = 0; j < param._MyConnectorPos.Length; j++)
			{
				XYZ val = InstanceBuilder._DwgTrans.OfPoint(param._MyConnectorPos[j]._Position);
				// Z is zeroed, so connector positions are compared in plan only.
				array[j] = new MyXYZ(new XYZ(val.X, val.Y, 0.0), param._MyConnectorPos[j]._IntersectionSum);
			}
			AllLinkControl1(document_0, list3, array, nFittingDist, iProgress, ref num5);
			// The joining pass runs only when risers exist, which is never the case in main-pipe
			// mode.
			if (!bIsOnlyMainSprPipe)
			{
				// A 10 mm search box and distance are used around each riser end.
				double num11 = MathTool.mmToRevit(10.0);
				Transaction transaction2 = new Transaction(document_0, ConnectTransactionName);
				try
				{
					failureHandlingOptions = transaction2.GetFailureHandlingOptions();
					failureHandlingOptions.SetFailuresPreprocessor(new MyFailuresPreprocessor());
					failureHandlingOptions.SetClearAfterRollback(true);
					transaction2.SetFailureHandlingOptions(failureHandlingOptions);
					transaction2.Start();
					for (int j = 0; j < p2.Count; j++)
					{
						iProgress.Report(1);
						ThreadingProgressHelper.ProcessMessages();
						try
						{
							XYZ val18 = p2[j];
							XYZ point = new XYZ(val18.X - num11, val18.Y - num11, val18.Z - num11);
							XYZ point2 = new XYZ(val18.X + num11, val18.Y + num11, val18.Z + num11);
							FilteredElementCollector val19 = new FilteredElementCollector(document_0);
							val19.OfClass(typeof(Pipe));
							val19.WherePasses(new BoundingBoxIntersectsFilter(new Outline(point, point2)));
							List<MEPCurve> list6 = new List<MEPCurve>();
							foreach (Element val20 in val19)
							{
								// Only elements created in this run are joined. Pipes that were
								// already in the model are left alone.
								if (p1.FindIndex((ElementId p) => p.Equals(val20.Id)) == -1)
								{
									continue;
								}
								ConnectorSetIterator val21 = (val20 as Pipe).ConnectorManager.Connectors.ForwardIterator();
								while (val21.MoveNext())
								{
									Connector val22 = val21.Current as Connector;
									// Only free connectors lying within 10 mm of the riser end
									// take part.
									if (!val22.IsConnected && !(val22.Origin.DistanceTo(val18) > num11))
									{
										list6.Add(val20 as Pipe);
									}
								}
							}
							// Between two and four pipes meeting gives an elbow, tee or cross. Any
							// other count is skipped.
							if (list6.Count >= 2 && list6.Count <= 4)
							{
								DuctModeling.CreateNewFitting_Directly(document_0, list6, nFittingDist);
								num5++;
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
			return num5;
		}

		/// <summary>
		/// Moves the instance by the transform origin, then turns it about a vertical axis by the
		/// angle of the transform's X axis measured in plan.
		/// </summary>
		private void MoveAndRotateInstance(FamilyInstance familyInstance, Transform transform)
		{
			XYZ origin = transform.Origin;
			familyInstance.Location.Move(origin);
			double num = 0.0;
			if (!transform.IsTranslation)
			{
				num += XYZ.BasisX.AngleOnPlaneTo(transform.BasisX.Normalize(), transform.BasisZ.Normalize());
			}
			// Angles under 0.001 rad are not applied, to avoid needless rotation.
			if (Math.Abs(num) > 0.001)
			{
				Line axis = Line.CreateUnbound(origin, XYZ.BasisZ);
				familyInstance.Location.Rotate(axis, num);
			}
		}

		/// <summary>
		/// Planar squared distance, which ignores Z.
		/// </summary>
		private double DistanceSquaredXY(XYZ first, XYZ second)
		{
			return (first.X - second.X) * (first.X - second.X) + (first.Y - second.Y) * (first.Y - second.Y);
		}

		/// <summary>
		/// Extends current by absorbing same-diameter collinear pipes that touch either of its
		/// ends, then recurses so that chains of pieces collapse into one pipe. Absorbed pieces go
		/// into removed and are flagged in merged.
		/// </summary>
		private void MergeCollinearPipes(List<PipeInstanceParam> pipes, PipeInstanceParam current, ref List<bool> merged, ref List<int> skipped, ref List<PipeInstanceParam> removed)
		{
			for (int num = pipes.Count - 1; num >= 0; num--)
			{
				if (skipped.FindIndex((int index) => index == num) != -1)
				{
					continue;
				}
				PipeInstanceParam pipeInstanceParam = pipes[num];
				XYZ currentStart = current._StartPoint;
				XYZ currentEnd = current._EndPoint;
				XYZ direction = (currentEnd - currentStart).Normalize();
				// Diameters must match within 0.001 before pieces are joined.
				if (!merged[num] && Math.Abs(pipeInstanceParam._Diameter - current._Diameter) <= 0.001)
				{
					XYZ startPoint = pipeInstanceParam._StartPoint;
					XYZ endPoint = pipeInstanceParam._EndPoint;
					XYZ val = (endPoint - startPoint).Normalize();
					// The direction may point either way, so reversed pieces still merge.
					if (val.IsAlmostEqualTo(direction, 0.01) || val.IsAlmostEqualTo(-direction, 0.01))
					{
						if (currentStart.DistanceTo(startPoint) < _PipeLengthMin || currentStart.DistanceTo(endPoint) < _PipeLengthMin)
						{
							// If a pipe branches off at this end, the neighbour is skipped rather
							// than merged, so the junction point survives for a fitting.
							if (pipes.FindAll((PipeInstanceParam other) => IsBranchAt(other, currentStart, direction)).Count != 0)
							{
								skipped.Add(num);
							}
							else
							{
								// The end is moved to the neighbour's far point. For example, with
								// current starting at 0 and a neighbour running from 0 to −5000,
								// the start becomes −5000.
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
							// Recursion re-scans from the new end. skipped and merged stop pieces
							// from being visited again.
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
		/// A pipe is a branch at a point when one of its ends lies within 15 mm of that point and
		/// it is not parallel to the given direction.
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
		/// Collapses collinear chains of main pipes in place. Absorbed pieces are removed only
		/// after all merging ends, so indexes stay valid during the scan.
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
					// The seed is flagged first so it can never be absorbed into itself.
					merged[num] = true;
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
		/// The first setting whose size range contains the diameter wins. Otherwise a second scan
		/// runs, and the last setting is used as the final fallback.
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
