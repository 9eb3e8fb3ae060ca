/*
 * Creates floors or foundation slabs from closed curve profiles on the current level. It acts only
 * when the family name equals the fixed floor family string; for any other name it returns an
 * empty list without changes. A first transaction resolves a floor type whose default thickness
 * matches the requested core width, reusing or duplicating one and reporting the name used through
 * newSymbolName. A second transaction creates one element per profile, sets its height offset and
 * structural flag, and collects what was made. StartGengrate only forwards to CreateFloors.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.StructureAPI.Modeling
{
	public class FloorModeling
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<Floor> CreateFloors(UIApplication uiapp, List<CurveArray> profile, string familyname, string symbolname, double offset, double coreWidth, bool isStructure, out string newSymbolName)
		{
			List<Floor> list = new List<Floor>();
			Level currentLevel = LevelTool.GetCurrentLevel(uiapp.ActiveUIDocument.Document);
			newSymbolName = symbolname;
			if (!familyname.Equals("楼板"))
			{
				return list;
			}
			Transaction transaction = new Transaction(uiapp.ActiveUIDocument.Document, "创建楼板");
			transaction.Start();
			// coreWidth arrives in millimetres; GetFloorType compares and stores it in internal
			// units.
			double value = UnitUtils.ConvertToInternalUnits(coreWidth, DisplayUnitType.DUT_MILLIMETERS);
			// GetFloorType can duplicate a type, so it must run while this first transaction is
			// open.
			FloorType floorType = GetFloorType(uiapp.ActiveUIDocument.Document, familyname, symbolname, value, out newSymbolName);
			transaction.Commit();
			Transaction transaction2 = new Transaction(uiapp.ActiveUIDocument.Document, "创建楼板");
			FailureHandlingOptions failureHandlingOptions = transaction2.GetFailureHandlingOptions();
			failureHandlingOptions.SetFailuresPreprocessor(new MyFailuresPreprocessor());
			failureHandlingOptions.SetClearAfterRollback(true);
			transaction2.SetFailureHandlingOptions(failureHandlingOptions);
			transaction2.Start();
			// A profile that throws is skipped. If GetFloorType returned null, every profile
			// throws on IsFoundationSlab, and the list comes back empty.
			for (int i = 0; i < profile.Count; i++)
			{
				try
				{
					Floor floor = null;
					CurveArray curveArray = profile[i];
					// Types marked as foundation slabs are created with NewFoundationSlab, all
					// others with NewFloor, neither one structural at creation.
					floor = (floorType.IsFoundationSlab ? uiapp.ActiveUIDocument.Document.Create.NewFoundationSlab(curveArray, floorType, currentLevel, false, XYZ.BasisZ) : uiapp.ActiveUIDocument.Document.Create.NewFloor(curveArray, floorType, currentLevel, false));
					if (floor != null)
					{
						// offset is in millimetres and is converted for each floor before being
						// written as the height above the level.
						double value2 = MathTool.mmToRevit(offset);
						RevitParameterOperator.SetElementParameterValue(floor, BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM, value2);
						if (isStructure)
						{
							// The structural flag is written as 1 or 0 after creation, overriding
							// the false passed to the create call.
							RevitParameterOperator.SetElementParameterValue(floor, BuiltInParameter.FLOOR_PARAM_IS_STRUCTURAL, 1);
						}
						else
						{
							RevitParameterOperator.SetElementParameterValue(floor, BuiltInParameter.FLOOR_PARAM_IS_STRUCTURAL, 0);
						}
						list.Add(floor);
					}
				}
				catch (System.Exception)
				{
				}
			}
			transaction2.Commit();
			return list;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<Floor> StartGengrate(UIApplication uiapp, List<CurveArray> profile, string familyname, string symbolyname, double offset, double coreWidth, bool bIsStructure, out string NewSymbolName)
		{
			return CreateFloors(uiapp, profile, familyname, symbolyname, offset, coreWidth, bIsStructure, out NewSymbolName);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private string FillValueWithUnit(string origin, double value)
		{
			if (origin.Length == 0)
			{
				return string.Empty;
			}
			int num = origin.IndexOf("mm");
			string text = MathTool.RevitTomm(value).ToString();
			if (num != -1)
			{
				// Keeps the text up to one character past "mm", then appends the new width. E.g.
				// "Slab120mm-A" with 150 mm gives "Slab120mm-150mm"; "Slab120mm" gives
				// "Slab120mm150mm"; "Slab" without "mm" gives "Slabmm150mm".
				return origin.Substring(0, System.Math.Min(num + 3, origin.Length)) + text + "mm";
			}
			return origin + "mm" + text + "mm";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private FloorType GetFloorType(Document document, string familyName, string symbolName, double coreWidth, out string newSymbolName)
		{
			newSymbolName = symbolName;
			FilteredElementIterator elementIterator = new FilteredElementCollector(document).OfClass(typeof(FloorType)).GetElementIterator();
			elementIterator.Reset();
			while (elementIterator.MoveNext())
			{
				FloorType floorType = elementIterator.Current as FloorType;
				// Only the first type whose name equals symbolName exactly is considered; if none
				// matches, null is returned.
				if (floorType != null && floorType.Name.Equals(symbolName))
				{
					FloorType floorType2 = floorType;
					int num = 0;
					// A matching default thickness within 0.001 internal units means the type is
					// reused as is and no duplicate is made.
					if (System.Math.Abs(floorType.get_Parameter(BuiltInParameter.FLOOR_ATTR_DEFAULT_THICKNESS_PARAM).AsDouble() - coreWidth) < 0.001)
					{
						return floorType2;
					}
					string text = FillValueWithUnit(symbolName, coreWidth);
					while (true)
					{
						try
						{
							floorType2 = (floorType.Duplicate(text) as FloorType);
						}
						catch (Autodesk.Revit.Exceptions.ArgumentException)
						{
							FilteredElementIterator elementIterator2 = new FilteredElementCollector(document).OfClass(typeof(FloorType)).GetElementIterator();
							elementIterator2.Reset();
							while (elementIterator2.MoveNext())
							{
								FloorType floorType3 = elementIterator2.Current as FloorType;
								if (floorType3 != null && floorType3.Category != null && floorType3.Category.Name.Equals("楼板") && floorType3.Name.Equals(text))
								{
									newSymbolName = text;
									return floorType3;
								}
							}
							num++;
							text = text + "(" + num;
							continue;
						}
						break;
					}
					newSymbolName = text;
					// Only a newly duplicated type has its core width set; a type reused from the
					// catch keeps its own thickness.
					Utils.FamilyTool.SetCoreWidth(floorType2, coreWidth);
					return floorType2;
				}
			}
			return null;
		}
	}
}
