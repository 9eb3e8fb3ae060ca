/*
 * Places structural column instances for caps, one per entry in the parameter's cap array, on the
 * document's current level. StartGengrate finds a type with the same name or duplicates a new one
 * in the category it passes and writes its size and depth. It then creates each instance at the
 * origin inside one transaction and hands it to SetLevelParam to move, rotate and offset it. The
 * fields copied from the parameter are shared by these methods, so StartGengrate must set them
 * before any helper runs.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam;
using System;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.StructureAPI.Modeling
{
	public class CapsModeling : BaseModeling
	{
		/// <summary>
		/// Per-instance placement data, indexed in step with the loop counter; if count is larger
		/// than this array, the extra iterations throw and are skipped.
		/// </summary>
		private CapParam[] capParams;

		/// <summary>
		/// Value written unchanged into each instance's free host offset, measured from _baseLevel.
		/// </summary>
		private double offset;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int StartGengrate(UIApplication uiapp, CapsParam param, int count)
		{
			_SymbolParam = param._SymbolParam;
			_Name = param._Name;
			_SysmbolName = param._SymbolName;
			capParams = param._CapParam;
			_uiapp = uiapp;
			_counts = count;
			offset = param._Offset;
			Document document = _uiapp.ActiveUIDocument.Document;
			string symbolName = _SysmbolName;
			string name = _Name;
			bool useSameName = param._bUseSameNameFamilySymbol;
			FamilySymbol familySymbol = null;
			if (useSameName)
			{
				familySymbol = FindSameNameSymbol(document, symbolName, name, "结构柱");
			}
			// A found type is reused only if its size and depth match; otherwise a fresh type is
			// created and sized.
			if (familySymbol == null || !CheckHeightParam(familySymbol, _SymbolParam))
			{
				familySymbol = CreateNewFamilySymbol2(document, symbolName, name, "结构柱");
				if (familySymbol == null)
				{
					return 0;
				}
				// Runs before the placement transaction starts, because SetHeightParam opens its
				// own Transaction.
				SetHeightParam(familySymbol, _SymbolParam);
			}
			if (familySymbol == null)
			{
				return 0;
			}
			_baseLevel = LevelTool.GetCurrentLevel(document);
			if (_baseLevel == null)
			{
				return 0;
			}
			int num = 0;
			Transaction transaction = new Transaction(_uiapp.ActiveUIDocument.Document, "创建结构柱");
			try
			{
				FailureHandlingOptions failureHandlingOptions = transaction.GetFailureHandlingOptions();
				failureHandlingOptions.SetFailuresPreprocessor(new MyFailuresPreprocessor());
				failureHandlingOptions.SetClearAfterRollback(true);
				transaction.SetFailureHandlingOptions(failureHandlingOptions);
				transaction.Start();
				for (int i = 0; i < _counts; i++)
				{
					try
					{
						// Every instance starts at the origin; its real position is applied
						// afterwards by SetLevelParam.
						XYZ origin = new XYZ(0.0, 0.0, 0.0);
						Level level = _baseLevel;
						FamilyInstance familyInstance = document.Create.NewFamilyInstance(origin, familySymbol, level, StructuralType.Column);
						if (familyInstance != null)
						{
							SetLevelParam(familyInstance, capParams[i]);
							RevitParameterOperator.SetElementParameterValue(familyInstance, "JG_强度等级", param._strConcreteLevel);
							if (_SysmbolName.Contains("矩形"))
							{
								Material material = GetMaterial(document, "USBP混凝土-结构强度等级-C30");
								if (material != null)
								{
									RevitParameterOperator.SetElementParameterValue(familyInstance.Symbol, (BuiltInParameter)(-1005500), material.Id);
								}
							}
						}
						// The counter rises for each iteration that throws nothing, including one
						// where NewFamilyInstance returned null.
						num++;
					}
					catch
					{
					}
				}
				transaction.Commit();
				return num;
			}
			catch
			{
				return num;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool CheckHeightParam(FamilySymbol familySymbol, SymbolParam symbolParam)
		{
			bool flag = IsSymbolSameSize_CPC(familySymbol, symbolParam);
			if (!flag)
			{
				return false;
			}
			// A symbol parameter whose runtime type name is HyRectangle is judged by the size
			// check alone; any other type must also match the depth parameter to within 0.001.
			if (!symbolParam.GetType().Name.Equals("HyRectangle"))
			{
				double num = symbolParam._UpHeigth;
				flag = flag && Math.Abs((double)RevitParameterOperator.GetElementParamterValue(familySymbol, "深度") - num) < 0.001;
			}
			return flag;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetHeightParam(FamilySymbol familySymbol, SymbolParam symbolParam)
		{
			SetSymbolParam_CPC(familySymbol, symbolParam);
			// For HyRectangle no depth is written, matching the check above that skips depth for
			// it.
			if (symbolParam.GetType().Name.Equals("HyRectangle"))
			{
				return;
			}
			Transaction transaction = new Transaction(_uiapp.ActiveUIDocument.Document, "SetColumnTypeParameter");
			try
			{
				transaction.Start();
				RevitParameterOperator.SetElementParameterValue(familySymbol, "深度", symbolParam._UpHeigth);
				transaction.Commit();
			}
			catch (Exception)
			{
				transaction.RollBack();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetLevelParam(FamilyInstance familyInstance, CapParam capParam)
		{
			XYZ xYZ = capParam._Location;
			// For Aliens the insert point is added to the cap location, e.g. location (1000, 0, 0)
			// plus insert point (50, 20, 0) places the column at (1050, 20, 0).
			if (_SymbolParam is Aliens)
			{
				Aliens aliens = _SymbolParam as Aliens;
				XYZ right = new XYZ(aliens._insertPoint.X, aliens._insertPoint.Y, aliens._insertPoint.Z);
				xYZ += right;
			}
			MoveRotateFamilyInstance(familyInstance, xYZ, capParam._Rotate);
			double num = offset;
			familyInstance.get_Parameter(BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM).Set(_baseLevel.Id);
			familyInstance.get_Parameter(BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM).Set(num);
		}
	}
}
