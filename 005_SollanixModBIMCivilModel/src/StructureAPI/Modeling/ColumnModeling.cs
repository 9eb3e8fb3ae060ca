/*
 * Places a batch of structural columns of one family type in the active Revit document.
 * StartGengrate reuses a same-named type whose size matches, or else creates and sizes a new one.
 * It then resolves the current level and the level above it. Inside one transaction it creates
 * each column at the origin and passes it to InitInstance, which moves, rotates and constrains it.
 * The two methods share the upper level, the offset and the default top offsets through fields.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel;
using Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam;
using Sollanix.ModBIM.CivilModel.Utils;
using System;

namespace Sollanix.ModBIM.CivilModel.StructureAPI.Modeling
{
	public class ColumnModeling : BaseModeling
	{
		private const BuiltInParameter StructuralFlagParam = (BuiltInParameter)(-1001552);

		private ColumnParam[] columnParam;

		private double defMinTopOffset;

		private double defTopOffset;

		private double offset;

		/// <summary>
		/// Returns how many loop passes finished without an exception, or 0 when no type or base
		/// level is available. count is used as given, so columnParam needs at least count entries.
		/// </summary>
		public int StartGengrate(UIApplication uiapp, ColumnsParam param, int count)
		{
			this._SymbolParam = param._SymbolParam;
			this._Name = param._Name;
			this._SysmbolName = param._SymbolName;
			this.columnParam = param._ColumnParam;
			this._uiapp = uiapp;
			this._counts = count;
			this.offset = param._Offset;
			Document document = this._uiapp.ActiveUIDocument.Document;

			FamilySymbol familySymbol = null;
			if (param._bUseSameNameFamilySymbol)
			{
				familySymbol = FindSameNameSymbol(document, _SysmbolName, _Name, '柱'.ToString());
			}
			if (familySymbol == null || !IsSymbolSameSize_CPC(familySymbol, _SymbolParam))
			{
				familySymbol = CreateNewFamilySymbol2(document, _SysmbolName, _Name, '柱'.ToString(), true, _SymbolParam, true);
				SetSymbolParam_CPC(familySymbol, _SymbolParam);
			}

			if (familySymbol == null)
			{
				return 0;
			}

			_baseLevel = LevelTool.GetCurrentLevel(document);
			// When GetUpLevel finds nothing, the base level is used, which sends InitInstance down
			// its single-level branch.
			_baseLevelUp = (LevelTool.GetUpLevel(document, _baseLevel, MathTool.mmToRevit(200.0)) ?? _baseLevel);
			if (_baseLevel == null)
			{
				return 0;
			}
			int num = 0;
			Transaction transaction = new Transaction(_uiapp.ActiveUIDocument.Document, '戮'.ToString());
			try
			{
				FailureHandlingOptions failureHandlingOptions = transaction.GetFailureHandlingOptions();
				// The preprocessor handles failures raised while the columns are created; failure
				// messages are cleared if the transaction rolls back.
				failureHandlingOptions.SetFailuresPreprocessor(new MyFailuresPreprocessor());
				failureHandlingOptions.SetClearAfterRollback(true);
				transaction.SetFailureHandlingOptions(failureHandlingOptions);
				transaction.Start();
				for (int i = 0; i < _counts; i++)
				{
					try
					{
						Level baseLevel = _baseLevel;
						// Created at the origin and moved into place afterwards by InitInstance.
						FamilyInstance familyInstance = document.Create.NewFamilyInstance(XYZ.Zero, familySymbol, baseLevel, StructuralType.Column);
						if (familyInstance != null)
						{
							InitInstance(familyInstance, columnParam[i]);
							// Written after InitInstance, which sets the same parameter to 0, so
							// the final value is 1.
							RevitParameterOperator.SetElementParameterValue(familyInstance, StructuralFlagParam, 1);
							RevitParameterOperator.SetElementParameterValue(familyInstance, "管廊编号", param._Name);
							RevitParameterOperator.SetElementParameterValue(familyInstance, "强度等级", param._strConcreteLevel);
							// Aliens symbols also get a material looked up by name and set on the
							// instance.
							if (_SymbolParam is Aliens)
							{
								Material material = GetMaterial(document, "枒壨");
								if (material != null)
								{
									familyInstance.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM).Set(material.Id);
								}
							}
						}
						num++;
					}
					catch (Exception)
					{
					}
				}
				transaction.Commit();
				return num;
			}
			catch (Exception)
			{
				if (transaction.GetStatus() == TransactionStatus.Started)
				{
					transaction.Commit();
				}
				return num;
			}
		}

		/// <summary>
		/// For Aliens symbols, the location is first shifted by their insert point, then moved and
		/// rotated.
		/// </summary>
		private void InitInstance(FamilyInstance familyInstance, ColumnParam columnParam)
		{
			RevitParameterOperator.SetElementParameterValue(familyInstance, StructuralFlagParam, 0);
			XYZ xYZ = columnParam._Location;
			if (_SymbolParam is Aliens)
			{
				Aliens aliens = _SymbolParam as Aliens;
				XYZ xYZ2 = new XYZ(aliens._insertPoint.X, aliens._insertPoint.Y, aliens._insertPoint.Z);
				xYZ += xYZ2;
			}
			BaseModeling.MoveRotateFamilyInstance(familyInstance, xYZ, columnParam._Rotate);
			double value = 0.0;
			double num = this.offset;
			// With a distinct upper level, the column spans from the base level to the upper
			// level, and offset becomes its top offset with no unit conversion.
			if (this._baseLevel.Id != this._baseLevelUp.Id)
			{
				RevitParameterOperator.SetElementParameterValue(familyInstance, BuiltInParameter.FAMILY_BASE_LEVEL_PARAM, this._baseLevel.Id);
				RevitParameterOperator.SetElementParameterValue(familyInstance, BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM, value);
				RevitParameterOperator.SetElementParameterValue(familyInstance, BuiltInParameter.FAMILY_TOP_LEVEL_PARAM, _baseLevelUp.Id);
				RevitParameterOperator.SetElementParameterValue(familyInstance, BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM, num);
			}
			else
			{
				RevitParameterOperator.SetElementParameterValue(familyInstance, BuiltInParameter.FAMILY_BASE_LEVEL_PARAM, this._baseLevel.Id);
				RevitParameterOperator.SetElementParameterValue(familyInstance, BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM, value);
				// With no distinct upper level, the top is offset from the base level. An offset
				// below mmToRevit(1.0) falls back to the mmToRevit(4000.0) default, so an offset
				// of 0 gives that height.
				RevitParameterOperator.SetElementParameterValue(familyInstance, BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM, (num < this.defMinTopOffset) ? this.defTopOffset : num);
			}
		}

		public ColumnModeling()
		{
			defMinTopOffset = MathTool.mmToRevit(1.0);
			defTopOffset = MathTool.mmToRevit(4000.0);
		}
	}
}
