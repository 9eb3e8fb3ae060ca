/*
 * Places door or window instances hosted in walls at a list of points taken from a DWG drawing.
 * StartGengrate splits the symbol name, copies the parameter values into fields and calls
 * GengrateDoorWindows. That method resolves one type through FindExistFamilySymbol, which uses its
 * own transaction, and then in a second transaction maps each point into the model. For each point
 * it looks up a nearby wall with FindWall, creates the hosted instance, sets its embed depth and
 * applies any flips. The return value is the number of instances created, and 0 when any setup
 * step fails.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam;
using Sollanix.ModBIM.CivilModel.Utils;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.StructureAPI.Modeling
{
	public class DoorWindowModeling : BaseModeling
	{
		private string categoryNamestring;

		private string familyName;

		/// <summary>
		/// Insertion points in drawing coordinates; each is divided by the drawing transform's
		/// scale and then transformed before use.
		/// </summary>
		private XYZ[] location;

		private double height;

		/// <summary>
		/// Per-item flip code: 1 flips facing, 2 flips hand, 3 flips both, and any other value
		/// leaves the instance as placed.
		/// </summary>
		private int[] nDoorDirs;

		private int[] nDoorType;

		/// <summary>
		/// Per-item flag; flips from nDoorDirs are applied only where this is 0.
		/// </summary>
		private int[] nIsDoor;

		/// <summary>
		/// _X is written to and compared with type width, _Y with type height.
		/// </summary>
		private ModelParam.TMPoint size;

		/// <summary>
		/// True selects a type by size, duplicating one when needed; false looks up an existing
		/// type by the split family and type names.
		/// </summary>
		private bool isInOrOut;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int StartGengrate(UIApplication uiapp, DoorWindowsParam param, int count)
		{
			try
			{
				string symbolName = param._SymbolName;
				// Embedded items use the family loaded from the template of the symbol name; other
				// names are split at "vs" into family and type names.
				if (param._IsInOrOut)
				{
					familyName = symbolName;
					_SysmbolName = string.Empty;
				}
				else
				{
					// E.g. "AvsB" gives family "A" and type "B"; a name without "vs" makes
					// Substring throw, so the catch below returns 0.
					int num = symbolName.IndexOf("vs");
					int length = symbolName.Length;
					string family = symbolName.Substring(0, num);
					string symbol = symbolName.Substring(num + 2, length - (num + 2));
					familyName = family;
					_SysmbolName = symbol;
				}

				_uiapp = uiapp;
				_counts = count;
				_Name = param._Name;
				categoryNamestring = param._CategoryName;
				size = param._Size;
				height = param._Heigth;
				location = param._Location;
				isInOrOut = param._IsInOrOut;
				nDoorDirs = param._nDoorDirs;
				nDoorType = param._nDoorType;
				nIsDoor = param._nIsDoor;
				return GengrateDoorWindows(_uiapp.ActiveUIDocument.Document, null, param._bUseSameNameFamilySymbol);
			}
			catch
			{
				return 0;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected FamilySymbol CreateNewFamilySymbol(Document document, string newName)
		{
			FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
			filteredElementCollector.OfClass(typeof(FamilySymbol));
			using (IEnumerator<Element> enumerator = filteredElementCollector.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					FamilySymbol familySymbol = (FamilySymbol)enumerator.Current;
					// Takes the first type whose category and family names match
					// case-insensitively and duplicates it; if no type matches, the method returns
					// null.
					if (familySymbol.Category != null && familySymbol.Category.Name.ToLower().Equals(categoryNamestring.ToLower()) && familySymbol.Family.Name.ToLower().Equals(familyName.ToLower()))
					{
						int num = 0;
						string text = newName;
						// Retries with newName1, newName2, … until Duplicate accepts a name; a name
						// that is not valid gives no type.
						while (true)
						{
							try
							{
								return (familySymbol.Duplicate(text) as FamilySymbol);
							}
							catch
							{
								if (!NamingUtils.IsValidName(text))
								{
									return null;
								}
								num++;
								text = newName + num;
							}
						}
					}
				}
				return null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool CheckSizeIsFit(FamilySymbol doorWinFamilySymbol, ModelParam.TMPoint doorWinSizePoint)
		{
			double num = doorWinFamilySymbol.get_Parameter(BuiltInParameter.GENERIC_WIDTH).AsDouble();
			double num2 = doorWinFamilySymbol.get_Parameter(BuiltInParameter.GENERIC_HEIGHT).AsDouble();
			// _X is compared with width and _Y with height, matching the order SetSize writes
			// them.
			if (System.Math.Abs(num - doorWinSizePoint._X) >= 0.001)
			{
				return false;
			}
			return System.Math.Abs(num2 - doorWinSizePoint._Y) < 0.001;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private FamilySymbol FindExistFamilySymbol(Document document, DoorWindowsParam doorWindowsParam, bool isUseSameNameFamilySymbol)
		{
			FamilySymbol familySymbol = null;
			// The transaction is committed only when a type was found, so a null result leaves it
			// uncommitted and it is rolled back when disposed.
			using (Transaction transaction = new Transaction(_uiapp.ActiveUIDocument.Document, "创建门窗类"))
			{
				try
				{
					transaction.Start();
					if (isInOrOut)
					{
						if (isUseSameNameFamilySymbol)
						{
							familySymbol = FindSameNameSymbol(document, familyName, _Name, categoryNamestring);
						}
						if (familySymbol == null || !CheckSizeIsFit(familySymbol, size))
						{
							// Called while this transaction is open, so the duplicate and the
							// SetSize writes share its commit.
							familySymbol = CreateNewFamilySymbol(document, _Name);
							SetSize(familySymbol, size);
						}
					}
					else
					{
						familySymbol = FindSameNameSymbol(document, familyName, _SysmbolName, categoryNamestring);
					}
					if (familySymbol != null)
					{
						familySymbol.Activate();
						SetTypeFlagParamValue(familySymbol);
						transaction.Commit();
					}
				}
				catch
				{
				}
			}
			return familySymbol;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Wall FindWall(XYZ xyz, Level level)
		{
			// The search box spans 10 mm in X and Y from the point and, vertically, from 10 mm to
			// 1000 mm above the level elevation (num * 100).
			double num = MathTool.mmToRevit(10.0);
			double elevation = level.Elevation;
			XYZ minimum = new XYZ(xyz.X, xyz.Y, elevation + num);
			XYZ maximum = new XYZ(xyz.X + num, xyz.Y + num, elevation + num * 100.0);
			FilteredElementCollector filteredElementCollector = new FilteredElementCollector(_uiapp.ActiveUIDocument.Document);
			filteredElementCollector.OfClass(typeof(Wall));
			filteredElementCollector.WherePasses(new BoundingBoxIntersectsFilter(new Outline(minimum, maximum)));
			List<Element> list = new List<Element>();
			list.AddRange(filteredElementCollector.ToElements());
			// A single wall in the box is returned without the distance check; with none, the
			// result is null.
			if (list.Count == 1)
			{
				return list[0] as Wall;
			}
			if (list.Count <= 1)
			{
				return null;
			}
			Wall result = null;
			foreach (Element item in list)
			{
				Wall wall = item as Wall;
				Autodesk.Revit.DB.Curve curve = (wall.Location as Autodesk.Revit.DB.LocationCurve).Curve;
				XYZ point = new XYZ(xyz.X, xyz.Y, 0.0);
				// With several candidates only walls whose curve, as returned by Get2DCurve, lies
				// within 3 mm of the point at Z 0 are kept. A wall on the given level wins at
				// once; otherwise the last wall that passed is returned.
				if (System.Math.Abs(MathTool.RevitTomm(ParamsHelper.Get2DCurve(curve).Distance(point))) >= 3.0)
				{
					continue;
				}
				if (wall.LevelId.Equals(level.Id))
				{
					return wall;
				}
				result = wall;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private int GengrateDoorWindows(Document document, DoorWindowsParam doorWindowsParam, bool isUseSameNameFamilySymbol)
		{
			Autodesk.Revit.Creation.Document create = document.Create;
			Level currentLevel = LevelTool.GetCurrentLevel(document);
			if (currentLevel == null)
			{
				return 0;
			}
			FamilySymbol familySymbol = FindExistFamilySymbol(document, doorWindowsParam, isUseSameNameFamilySymbol);
			if (familySymbol == null)
			{
				return 0;
			}
			int num = 0;
			Transaction transaction = new Transaction(_uiapp.ActiveUIDocument.Document, "创建门窗类族");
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
						// Drawing coordinates are first divided by the transform's scale and then
						// mapped into the model by the same transform.
						XYZ xyz = InstanceBuilder._DwgTrans.OfPoint(location[i] / InstanceBuilder._DwgTrans.Scale);
						Wall wall = FindWall(xyz, currentLevel);
						// Points with no nearby wall are skipped and not counted.
						if (wall != null)
						{
							// The instance is hosted on the wall and placed on the wall's own
							// level, which may differ from the current level.
							FamilyInstance familyInstance = create.NewFamilyInstance(xyz, familySymbol, wall, document.GetElement(wall.LevelId) as Level, StructuralType.NonStructural);
							if (familyInstance != null)
							{
								RevitParameterOperator.SetElementParameterValue(familyInstance, "嵌入深度", height);
								if (nIsDoor[i] == 0)
								{
									switch (nDoorDirs[i])
									{
									case 1:
										familyInstance.flipFacing();
										break;
									case 2:
										familyInstance.flipHand();
										break;
									case 3:
										familyInstance.flipFacing();
										familyInstance.flipHand();
										break;
									}
								}
								num++;
							}
						}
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
				// The outer catch also commits, so instances created before a failure are kept and
				// counted.
				transaction.Commit();
				return num;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetSize(FamilySymbol familySymbol, ModelParam.TMPoint sizePoint)
		{
			try
			{
				// A null type, or a failure writing either value, leaves the type unchanged
				// without an error.
				if (familySymbol != null)
				{
					familySymbol.get_Parameter(BuiltInParameter.GENERIC_WIDTH).Set(sizePoint._X);
					familySymbol.get_Parameter(BuiltInParameter.GENERIC_HEIGHT).Set(sizePoint._Y);
				}
			}
			catch
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetTypeFlagParamValue(FamilySymbol familySymbol)
		{
			try
			{
				string text = RevitParameterOperator.GetElementParamterValue(familySymbol, "TF_类型标记") as string;
				if (text != null)
				{
					text = text.Trim();
					if (text != string.Empty)
					{
						text += ";";
					}
				}
				else
				{
					text = string.Empty;
				}
				// The name is appended with ";" as separator unless already present as a
				// substring. E.g. "A" with name "B" becomes "A;B"; blank or missing becomes "B";
				// "AB" with name "B" is left unchanged.
				if (!text.Contains(_Name))
				{
					RevitParameterOperator.SetElementParameterValue(familySymbol, "TF_类型标记", text + _Name);
				}
			}
			catch
			{
			}
		}
	}
}
