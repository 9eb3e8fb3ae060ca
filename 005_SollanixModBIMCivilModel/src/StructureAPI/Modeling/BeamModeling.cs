/*
 * Places structural beams in the active Revit document from a set of curves and section sizes.
 * StartGengrate copies a BeamsParam into fields, and CreateInstance then makes two passes over
 * them. The first pass picks or creates one family type per curve, keyed by name and section size.
 * The second maps each curve through the shared DWG transform and places a beam with that type on
 * the current level. Index j ties curve[j] to list[j], yuanWeiSize[j] and yuanWeioffset[j].
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam;
using Sollanix.ModBIM.CivilModel.Utils;
using System;
using System.Collections.Generic;

namespace Sollanix.ModBIM.CivilModel.StructureAPI.Modeling
{
	public class BeamModeling : BaseModeling
	{
		private const BuiltInParameter YzJustificationParam = (BuiltInParameter)(-1152365);

		private const BuiltInParameter ZOffsetParam = (BuiltInParameter)(-1152361);

		private const BuiltInParameter YOffsetParam = (BuiltInParameter)(-1152363);

		private const BuiltInParameter ZJustificationParam = (BuiltInParameter)(-1152362);

		private const BuiltInParameter YJustificationParam = (BuiltInParameter)(-1152364);

		private const BuiltInParameter StartLevelOffsetParam = (BuiltInParameter)(-1001571);

		private const BuiltInParameter EndLevelOffsetParam = (BuiltInParameter)(-1001572);

		private const BuiltInParameter StructuralFlagParam = (BuiltInParameter)(-1001552);

		private double offset;

		private string familyName;

		private Curve[] curve;

		private TMPoint size;

		/// <summary>
		/// Per-beam overrides, indexed like curve; values of 0.001 or less mean the shared offset
		/// or size is used instead.
		/// </summary>
		private double[] yuanWeioffset;

		private TMPoint[] yuanWeiSize;

		public BeamModeling()
		{
			this.familyName = InstanceBuilder.beamFamilyTemplateName;
		}

		/// <summary>
		/// Returns the number of beams placed, or 0 when no current level is found. After each
		/// pass, the first loop leaves list.Count equal to i+1, so list[j] is always the type for
		/// curve[j].
		/// </summary>
		public int CreateInstance(Document document, BeamsParam beamsParam, bool bUseSameNameFamily)
		{
			List<FamilySymbol> list = new List<FamilySymbol>();
			for (int i = 0; i < _counts; i++)
			{
				// The per-beam first dimension wins when it is above 0.001; the per-beam second
				// dimension is used only when both per-beam values are above 0.001. For example,
				// yuanWeiSize (0.8, 0) with size (0.5, 1.0) gives num 0.8 and y 1.0.
				double num = (yuanWeiSize[i]._X > 0.001) ? yuanWeiSize[i]._X : size._X;
				double y = size._Y;
				if (yuanWeiSize[i]._X > 0.001 && yuanWeiSize[i]._Y > 0.001)
				{
					num = yuanWeiSize[i]._X;
					y = yuanWeiSize[i]._Y;
				}
				// Both dimensions are rounded to whole numbers, so RevitTomm results of 300 and
				// 600 give the type name _Name-300*600, and sizes that round alike share a name.
				string str3 = MathTool.RevitTomm(num).ToString('0'.ToString()) + '*' + MathTool.RevitTomm(y).ToString('0'.ToString());
				string str = this._Name + '-' + str3;
				if (bUseSameNameFamily)
				{
					// A type found by name is reused only if its stored dimensions match within
					// 0.001; otherwise the branch below runs.
					FamilySymbol familySymbol = FindSameNameSymbol(document, familyName, str, "结构框架");
					if (familySymbol != null && FamilySymbolHasCreat(familySymbol, num, y))
					{
						list.Add(familySymbol);
					}
				}
				if (list.Count <= i)
				{
					// Searches the types already chosen in this call, so beams with the same name
					// and size share one type instead of each creating another.
					int num2 = list.FindIndex(delegate(FamilySymbol symbol)
					{
						return symbol.Name.Equals(str) ? FamilySymbolHasCreat(symbol, num, y) : false;
					});
					if (num2 < 0)
					{
						list.Add(CreateNewFamilySymbol2(document, familyName, str, "结构框架", false, null, false));
						// list[i] is the type just added, because list held i entries before the
						// Add.
						SetParam(list[i], num, y);
					}
					else
					{
						list.Add(list[num2]);
					}
				}
			}
			this._baseLevel = LevelTool.GetCurrentLevel(document);
			if (this._baseLevel == null)
			{
				return 0;
			}
			int num3 = 0;
			for (int j = 0; j < _counts; j++)
			{
				try
				{
					// Each end point is divided by the transform's scale before being mapped; the
					// arc midpoint below gets the same treatment.
					XYZ xYZ = InstanceBuilder._DwgTrans.OfPoint(curve[j].GetEndPoint(0) / InstanceBuilder._DwgTrans.Scale);
					XYZ xYZ2 = InstanceBuilder._DwgTrans.OfPoint(curve[j].GetEndPoint(1) / InstanceBuilder._DwgTrans.Scale);
					Line line = curve[j] as Line;
					Arc arc = curve[j] as Arc;
					if (line != null)
					{
						curve[j] = Line.CreateBound(xYZ, xYZ2);
					}
					else if (arc != null)
					{
						double endParameter = arc.GetEndParameter(0);
						double endParameter2 = arc.GetEndParameter(1);
						// The arc is rebuilt through its mid-parameter point so its bulge and
						// direction survive the mapping. Curves that are neither Line nor Arc are
						// placed unmapped.
						XYZ pt = arc.Evaluate((endParameter + endParameter2) / 2.0, false);
						pt = InstanceBuilder._DwgTrans.OfPoint(pt / InstanceBuilder._DwgTrans.Scale);
						curve[j] = Arc.Create(xYZ, xYZ2, pt);
					}

					FamilyInstance familyInstance = document.Create.NewFamilyInstance(curve[j], list[j], this._baseLevel, StructuralType.Beam);
					if (familyInstance != null)
					{
						RevitParameterOperator.SetElementParameterValue(familyInstance, YzJustificationParam, 0);
						RevitParameterOperator.SetElementParameterValue(familyInstance, ZOffsetParam, 0);
						RevitParameterOperator.SetElementParameterValue(familyInstance, YOffsetParam, 0);
						RevitParameterOperator.SetElementParameterValue(familyInstance, ZJustificationParam, 2);
						RevitParameterOperator.SetElementParameterValue(familyInstance, YJustificationParam, 0);
						RevitParameterOperator.SetElementParameterValue(familyInstance, "管廊编号", beamsParam._BeamName);
						RevitParameterOperator.SetElementParameterValue(familyInstance, BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM, _baseLevel.Id);
						// Both ends get the same level offset, so every beam lies level; a per-beam
						// offset whose size exceeds 0.001 overrides the shared offset. The per-beam
						// offsets already come in model units.
						double beamOffset = (Math.Abs(yuanWeioffset[j]) > 0.001) ? yuanWeioffset[j] : offset;
						RevitParameterOperator.SetElementParameterValue(familyInstance, StartLevelOffsetParam, beamOffset);
						RevitParameterOperator.SetElementParameterValue(familyInstance, EndLevelOffsetParam, beamOffset);
						// num4 starts at the shared second dimension and is replaced by the type's
						// stored value when that can be read. Below mmToRevit(10.0), the named
						// material is written to the type rather than the instance.
						double num4 = size._Y;

						object elementParamterValue = RevitParameterOperator.GetElementParamterValue(list[j], '戮'.ToString());
						if (elementParamterValue != null)
						{
							num4 = (double)elementParamterValue;
						}
						if (num4 < MathTool.mmToRevit(10.0))
						{
							Material material = GetMaterial(document, '邧'.ToString());
							if (material != null)
							{
								RevitParameterOperator.SetElementParameterValue(list[j], BuiltInParameter.STRUCTURAL_MATERIAL_PARAM, material.Id);
							}
						}
						// Only beams whose creation returned an instance are counted; an exception
						// on one beam is swallowed and the loop moves on.
						num3++;
					}
				}
				catch
				{
				}
			}
			list.Clear();
			return num3;
		}

		/// <summary>
		/// Sets the fields that CreateInstance reads, so it must run first. _counts comes from the
		/// curve array, so the per-beam arrays need at least that many entries. The shared offset
		/// is multiplied by 1000 before mmToRevit, so 1.5 is passed as 1500; per-beam offsets are
		/// not converted.
		/// </summary>
		public int StartGengrate(UIApplication uiapp, BeamsParam param)
		{
			this._Name = param._Name;
			this.curve = param._Curve;
			this.size = param._Size;
			this.offset = MathTool.mmToRevit(param._offset * 1000.0);
			this.yuanWeioffset = param._YuanWeioffset;
			this.yuanWeiSize = param._YuanWeiSize;
			this._uiapp = uiapp;
			this._counts = param._Curve.Length;
			return CreateInstance(this._uiapp.ActiveUIDocument.Document, param, param._bUseSameNameFamilySymbol);
		}

		/// <summary>
		/// True when both stored type dimensions match b and h within 0.001; the casts need both
		/// parameters to return doubles.
		/// </summary>
		private bool FamilySymbolHasCreat(FamilySymbol familySymbol, double b, double h)
		{
			double num = (double)RevitParameterOperator.GetElementParamterValue(familySymbol, '哴'.ToString());
			double num2 = (double)RevitParameterOperator.GetElementParamterValue(familySymbol, '戮'.ToString());
			bool num3 = Math.Abs(num - b) < 0.001;
			bool flag = Math.Abs(num2 - h) < 0.001;
			return num3 && flag;
		}

		/// <summary>
		/// Writes the two dimensions that FamilySymbolHasCreat later reads, and sets
		/// StructuralFlagParam to 0. Any failure is swallowed, which can leave the type only partly
		/// set.
		/// </summary>
		private void SetParam(FamilySymbol familySymbol, double double0, double double1)
		{
			try
			{
				RevitParameterOperator.SetElementParameterValue(familySymbol, '哴'.ToString(), double0);
				RevitParameterOperator.SetElementParameterValue(familySymbol, '戮'.ToString(), double1);
				RevitParameterOperator.SetElementParameterValue(familySymbol, StructuralFlagParam, 0);
			}
			catch
			{
			}
		}
	}
}
