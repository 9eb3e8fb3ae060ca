/*
 * Provides Revit helpers that find the levels around the active view, pick walls and column
 * outlines near those levels, and filter, sort and label structural parameter objects. A single
 * lazily created instance is shared through Instance, and Release drops it. No method reads data
 * held on that instance, but GetXYZParam fills a shared lookup table on ShapeNames the first time
 * it runs. Wall lookup runs GetLevelOfActiveView, then GetUpLevel and GetDownLevel, then IsInLevel
 * or IsInLevelImproveBase for each wall. DWG outline lookup gathers column instances in a height
 * band and passes each one through GetCurveArrays, which calls SolidToFaceList and
 * FaceToCurveArray.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.StructureAPI.DataType;
using Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam;
using Parameter = Autodesk.Revit.DB.Parameter;
using Solid = Autodesk.Revit.DB.Solid;

namespace Sollanix.ModBIM.CivilModel.Utils
{
	internal class DataConverter
	{

		/// <summary>
		/// Private, so instances come only from Instance.
		/// </summary>
		private DataConverter()
		{
			proceeding_ = true;
		}

		/// <summary>
		/// Double-checked locking. The unlocked test skips the lock once the instance exists. The
		/// second test inside the lock stops two threads that both saw null from each creating an
		/// instance.
		/// </summary>
		public static DataConverter Instance()
		{
			if (DataConverter.instance == null)
			{
				lock (DataConverter.locker)
				{
					if (DataConverter.instance == null)
					{
						DataConverter.instance = new DataConverter();
					}
				}
			}
			return DataConverter.instance;
		}

		/// <summary>
		/// Clears the shared reference, so the next Instance call builds a new object. Callers that
		/// still hold the old reference keep using it.
		/// </summary>
		public static void Release()
		{
			if (DataConverter.instance != null)
			{
				DataConverter.instance = null;
			}
		}

		/// <summary>
		/// Returns true when the element's geometric bounding box lies inside the band between the
		/// two levels, with 1 mm of slack at each end. When both arguments are the same Level, only
		/// the top test applies. Example: lower at 0, upper at 10 ft and a box spanning Z 0.5 to
		/// 9.9 ft passes; a box reaching 10.2 ft fails the top test.
		/// </summary>
		public bool ElementInLevel(Document doc, Autodesk.Revit.DB.Element element, Level lowerLevel, Level upperLevel)
		{
			bool flag = false;
			bool flag2 = false;
			BoundingBoxXYZ boundingBox = HMRevitAlgorithm.GetBoundingBox_ByGeometry(element);
			double num = boundingBox.Max.Z;
			double num2 = boundingBox.Min.Z;
			double num3 = MathTool.mmToRevit(1.0);
			double elevation = upperLevel.Elevation;
			double elevation2 = lowerLevel.Elevation;
			if (lowerLevel.Id == upperLevel.Id || num2 > elevation2 - num3)
			{
				flag = true;
			}
			if (num < elevation + num3)
			{
				flag2 = true;
			}
			return flag & flag2;
		}

		/// <summary>
		/// Returns true unless the box top is more than 1 mm below lowerLevel, or, for two distinct
		/// levels, the box bottom is more than 1 mm above upperLevel. In effect it tests whether
		/// the box overlaps the band.
		/// </summary>
		public bool ElementNotInLevel(Document doc, Autodesk.Revit.DB.Element element, Level lowerLevel, Level upperLevel)
		{
			bool flag = true;
			bool flag2 = true;
			BoundingBoxXYZ boundingBox = HMRevitAlgorithm.GetBoundingBox_ByGeometry(element);
			double num = boundingBox.Max.Z;
			double num2 = boundingBox.Min.Z;
			double num3 = MathTool.mmToRevit(1.0);
			double elevation = upperLevel.Elevation;
			double elevation2 = lowerLevel.Elevation;
			if (num < elevation2 - num3)
			{
				flag = false;
			}
			if (lowerLevel.Id != upperLevel.Id && num2 > elevation + num3)
			{
				flag2 = false;
			}
			return flag & flag2;
		}

		/// <summary>
		/// Builds one CurveArray per downward-facing planar face in the element's geometry at
		/// medium detail, looking one level into geometry instances.
		/// </summary>
		public List<CurveArray> GetCurveArrays(Autodesk.Revit.DB.Element element)
		{
			List<CurveArray> list = new List<CurveArray>();
			Options options = new Options
			{
				ComputeReferences = false,
				DetailLevel = ViewDetailLevel.Medium
			};
			GeometryElement geometryElement = element.get_Geometry(options);
			List<Face> list2 = new List<Face>();
			geometryElement.Count<GeometryObject>();
			foreach (GeometryObject current in geometryElement)
			{
				if (current is Solid)
				{
					list2 = this.SolidToFaceList(current as Solid);
				}
				else if (current is GeometryInstance)
				{
					// Faces from every solid inside the instance are gathered before conversion.
					// Solids with no faces are skipped.
					list2 = new List<Face>();
					foreach (GeometryObject current2 in (current as GeometryInstance).GetInstanceGeometry())
					{
						Solid solid = current2 as Solid;
						if (solid != null && solid.Faces.Size > 0)
						{
							list2.AddRange(this.SolidToFaceList(solid));
						}
					}
				}
				foreach (Face face in list2)
				{
					list.Add(this.FaceToCurveArray(face));
				}
			}
			return list;
		}

		/// <summary>
		/// Finds the nearest level below curerntLevel. Levels are keyed by elevation difference, so
		/// among levels at equal elevation only the first one collected is kept. Keys are sorted
		/// descending and the first negative key wins. Example: differences 10, 0, -4 and -12 give
		/// -4. If no level is lower, curerntLevel itself is returned.
		/// </summary>
		public Level GetDownLevel(Document doc, Level curerntLevel)
		{
			IList<Autodesk.Revit.DB.Element> elements = new FilteredElementCollector(doc).WherePasses(new ElementClassFilter(typeof(Level))).ToElements();
			Hashtable hashtable = new Hashtable();
			foreach (Autodesk.Revit.DB.Element element in elements)
			{
				Level level = element as Level;
				double num = level.Elevation - curerntLevel.Elevation;
				if (!hashtable.Contains(num))
				{
					hashtable.Add(num, level);
				}
			}
			ArrayList arrayList = new ArrayList(hashtable.Keys);
			arrayList.Sort();
			arrayList.Reverse();
			int num3;
			for (num3 = 0; num3 < arrayList.Count; num3++)
			{
				if (double.Parse(arrayList[num3].ToString()) < 0.0)
				{
					break;
				}
			}
			if (num3 == arrayList.Count)
			{
				return curerntLevel;
			}
			return hashtable[arrayList[num3]] as Level;
		}

		/// <summary>
		/// Returns the collected Level whose id matches the active view's GenLevel. Returns null
		/// when the view has no GenLevel or no level matches.
		/// </summary>
		public Level GetLevelOfActiveView(Document document)
		{
			Level result = null;
			foreach (Autodesk.Revit.DB.Element element in new FilteredElementCollector(document).WherePasses(new ElementClassFilter(typeof(Level))).ToElements())
			{
				Level level = element as Level;
				if (document.ActiveView.GenLevel != null && document.ActiveView.GenLevel.Id.IntegerValue == level.Id.IntegerValue)
				{
					result = level;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Mirrors GetDownLevel. Keys are sorted ascending and the first positive difference gives
		/// the nearest level above. Example: differences -3, 0, 4 and 9 give 4. If no level is
		/// higher, curerntLevel is returned.
		/// </summary>
		public Level GetUpLevel(Document doc, Level curerntLevel)
		{
			IList<Autodesk.Revit.DB.Element> elements = new FilteredElementCollector(doc).WherePasses(new ElementClassFilter(typeof(Level))).ToElements();
			Hashtable hashtable = new Hashtable();
			foreach (Autodesk.Revit.DB.Element element in elements)
			{
				Level level = element as Level;
				double num = level.Elevation - curerntLevel.Elevation;
				if (!hashtable.Contains(num))
				{
					hashtable.Add(num, level);
				}
			}
			ArrayList arrayList = new ArrayList(hashtable.Keys);
			arrayList.Sort();
			int num3;
			for (num3 = 0; num3 < arrayList.Count; num3++)
			{
				if (double.Parse(arrayList[num3].ToString()) > 0.0)
				{
					break;
				}
			}
			if (num3 == arrayList.Count)
			{
				return curerntLevel;
			}
			return hashtable[arrayList[num3]] as Level;
		}


		/// <summary>
		/// Keeps, in input order, the piles whose _SymbolParam has a runtime type named Cone or
		/// Sphere.
		/// </summary>
		public void GetParamForPiles(PilesParam[] piles, out PilesParam[] result)
		{
			List<PilesParam> list = new List<PilesParam>();
			result = null;
			int num = piles.Length;
			for (int i = 0; i < num; i++)
			{
				string text = piles[i]._SymbolParam.GetType().Name;
				if (text.Equals("Cone") || text.Equals("Sphere"))
				{
					list.Add(piles[i]);
				}
			}
			result = list.ToArray();
		}

		/// <summary>
		/// Replaces the digit run just before the first '[' with newStrNumbers. Example: "A12[x]"
		/// with "5" gives "A5[x]". If there is no '[', or no digits come before it, the result is
		/// originalString + "-" + newStrNumbers, so "Beam[x]" gives "Beam[x]-5".
		/// </summary>
		public string GetStringPrefix(string originalString, string newStrNumbers)
		{
			string text = originalString + "-" + newStrNumbers;
			if (!originalString.Contains("["))
			{
				return text;
			}
			int length = originalString.Length;
			int num = originalString.IndexOf("[");
			string value = originalString.Substring(0, num);
			string value2 = originalString.Substring(num, length - num);
			int length2 = value.Length;
			int num2 = 0;
			// Counts the trailing digits of the part before '['. int.Parse throws on the first
			// non-digit, and the catch ends the count.
			for (int i = length2 - 1; i >= 0; i--)
			{
				char value3 = value[i];
				try
				{
					int.Parse(value3.ToString());
					num2++;
				}
				catch (Exception)
				{
					break;
				}
			}
			if (num2 == 0)
			{
				return text;
			}
			string text2 = value.Substring(length2 - num2, num2);
			return value.Replace(text2, newStrNumbers) + value2;
		}

		/// <summary>
		/// Sorts items in place by their Name property, using CompareStrWithNum. Each outer pass
		/// swaps any later, smaller item into position i, so items[i] ends as the minimum of the
		/// rest. The sort is O(n²) and not stable, and T needs a readable public Name property.
		/// </summary>
		public void GetWellOrderParams<T>(T[] items)
		{
			int num = items.Length;
			for (int i = 0; i < num; i++)
			{
				for (int j = i + 1; j < num; j++)
				{
					PropertyInfo property = typeof(T).GetProperty("Name");
					if (this.CompareStrWithNum(property.GetValue(items[i], null).ToString(), property.GetValue(items[j], null).ToString(), false, CultureInfo.InvariantCulture) > 0)
					{
						T t = items[i];
						items[i] = items[j];
						items[j] = t;
					}
				}
			}
		}

		/// <summary>
		/// bottomLevel is the lower bound and topLevel the upper one. The wall's top comes from its
		/// top-constraint level plus offset, or from its base level plus unconnected height when it
		/// has no top level. Tolerances are 0.001 in Revit internal units.
		/// </summary>
		public bool IsInLevel(Document document, Wall wall, Level bottomLevel, Level topLevel)
		{
			bool flag = true;
			bool flag2 = true;
			double elevation = bottomLevel.Elevation;
			double elevation2 = topLevel.Elevation;
			ElementId id = bottomLevel.Id;
			ElementId id2 = topLevel.Id;
			Level level = document.GetElement(wall.get_Parameter(BuiltInParameter.WALL_BASE_CONSTRAINT).AsElementId()) as Level;
			double num = wall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).AsDouble();
			Level level2 = document.GetElement(wall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).AsElementId()) as Level;
			double num2 = wall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).AsDouble();
			double num3 = wall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble();
			// First half of an overlap test: the wall's top must reach bottomLevel. level2 is null
			// when the top-constraint id does not resolve to a Level. In that case the base offset
			// is left out of the top. Example: base level at 0, unconnected height 12 ft and
			// bottom at 0 give 12 ≥ 0.001, which passes.
			if (level2 != null)
			{
				flag = (level2.Elevation + num2 >= elevation);
			}
			else
			{
				flag = (num3 + level.Elevation - elevation >= 0.001);
			}
			// Second half: the wall base must not rise above topLevel. This test is skipped when
			// both arguments are the same level. Example: base at 0, offset 0 and top level at 10
			// ft give -10 ≤ 0.001.
			if (id != id2)
			{
				flag2 = (level.Elevation + num - elevation2 <= 0.001);
			}
			else
			{
				flag2 = true;
			}
			if (flag && flag2)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// The top is tested against topLevel and the base against bottomLevel plus a tolerance of 1e-6
		/// mm. This lets walls that reach down from below bottomLevel count.
		/// </summary>
		public bool IsInLevelImproveBase(Document document, Wall wall, Level bottomLevel, Level topLevel)
		{
			bool flag = true;
			bool flag2 = true;
			double elevation = bottomLevel.Elevation;
			double elevation2 = topLevel.Elevation;
			Level level = document.GetElement(wall.get_Parameter(BuiltInParameter.WALL_BASE_CONSTRAINT).AsElementId()) as Level;
			double num = wall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).AsDouble();
			Level level2 = document.GetElement(wall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).AsElementId()) as Level;
			double num2 = wall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).AsDouble();
			double num3 = wall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble();
			double num4 = MathTool.mmToRevit(1E-06);
			// Returns true only when the wall's top reaches topLevel and its base is no higher
			// than bottomLevel. GetWallsFromActiveView passes the view level as bottomLevel and
			// the level below as topLevel. So a wall spanning from the lower level up to the view
			// level passes both tests.
			if (level2 == null)
			{
				if (num3 + level.Elevation - elevation2 < 0.001)
				{
					flag = false;
				}
			}
			else if (level2.Elevation + num2 < elevation2 - num4)
			{
				flag = false;
			}
			if (level.Elevation + num > elevation + num4)
			{
				flag2 = false;
			}
			if (flag && flag2)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Fills curves and widths as parallel lists, with one location curve and one core width
		/// per matching Basic wall. The return value is null on every path. Both lists stay empty
		/// when the active view has no level.
		/// </summary>
		public Wall GetWallsFromActiveView(UIApplication uiApplication, out List<Curve> curves, out List<double> widths, SearchType searchType = SearchType.BYLEVEL)
		{
			curves = new List<Curve>();
			widths = new List<double>();
			Document document = uiApplication.ActiveUIDocument.Document;
			Level levelOfActiveView = this.GetLevelOfActiveView(document);
			if (levelOfActiveView == null)
			{
				return null;
			}
			// When no level lies above or below, these calls return the view level itself.
			// IsInLevel then skips its base test because both ids match.
			Level upLevel = this.GetUpLevel(document, levelOfActiveView);
			Level downLevel = this.GetDownLevel(document, levelOfActiveView);
			FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
			filteredElementCollector.OfClass(typeof(Wall));
			foreach (Autodesk.Revit.DB.Element element in filteredElementCollector)
			{
				Wall wall = element as Wall;
				// Only walls whose WallKind name is Basic pass; curtain, stacked and other kinds
				// are skipped.
				if (!wall.WallType.Kind.ToString().Equals("Basic"))
				{
					continue;
				}
				// BYLEVEL keeps walls whose base level is the view level. Current_Level keeps
				// walls that overlap the band up to the next level, and Down_Level uses the level
				// below. Any other search type keeps every Basic wall.
				if (searchType == SearchType.BYLEVEL)
				{
					if (wall.LevelId != levelOfActiveView.Id)
					{
						continue;
					}
				}
				else if (searchType == SearchType.Current_Level)
				{
					if (!this.IsInLevel(document, wall, levelOfActiveView, upLevel))
					{
						continue;
					}
				}
				else if (searchType == SearchType.Down_Level && !this.IsInLevelImproveBase(document, wall, levelOfActiveView, downLevel))
				{
					continue;
				}
				// The cast assumes the wall is located by a curve. The width comes from
				// FamilyTool.GetCoreWidth on the wall type, not the instance.
				Curve curve = (wall.Location as LocationCurve).Curve;
				double num = FamilyTool.GetCoreWidth(wall.WallType);
				curves.Add(curve);
				widths.Add(num);
			}
			return null;
		}

		/// <summary>
		/// Collects downward face outlines of structural and architectural column instances inside
		/// the DWG import's plan extent and a height band. The band runs from the current level to
		/// the level above for Current_Level, and from the level below to the current level for
		/// Down_Level. A missing neighbour level is replaced by a band edge 4000 mm from the
		/// current level. Any exception is swallowed, which keeps the outlines added before it.
		/// </summary>
		public void GetXYZForArchitecturesConvertDwg(Document document, ImportInstance importInstance, out List<CurveArray> outlines, SearchType searchType)
		{
			outlines = new List<CurveArray>();
			try
			{
				Autodesk.Revit.DB.Level currentLevel = LevelTool.GetCurrentLevel(document);
				Autodesk.Revit.DB.Level upLevel = LevelTool.GetUpLevel(document, currentLevel, MathTool.mmToRevit(1000.0));
				Autodesk.Revit.DB.Level downLevel = LevelTool.GetDownLevel(document, currentLevel);
				double num = MathTool.mmToRevit(4000.0);
				double num2 = currentLevel.Elevation;
				double num3 = (upLevel == null) ? (num2 + num) : upLevel.Elevation;
				double num4 = (downLevel == null) ? (num2 - num) : downLevel.Elevation;
				// Only X and Y of the import's bounding box in the active view are kept. Z is
				// overwritten below with the band limits.
				BoundingBoxXYZ boundingBoxXYZ = importInstance.get_BoundingBox(document.ActiveView);
				XYZ min = boundingBoxXYZ.Min;
				XYZ max = boundingBoxXYZ.Max;
				FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
				LogicalOrFilter filter = new LogicalOrFilter(new ElementCategoryFilter(BuiltInCategory.OST_StructuralColumns), new ElementCategoryFilter(BuiltInCategory.OST_Columns));
				filteredElementCollector.WherePasses(filter);
				filteredElementCollector.OfClass(typeof(FamilyInstance));
				if (searchType == SearchType.Current_Level)
				{
					min = new XYZ(min.X, min.Y, num2);
					max = new XYZ(max.X, max.Y, num3);
					Outline outline = new Outline(min, max);
					filteredElementCollector.WherePasses(new BoundingBoxIntersectsFilter(outline));
				}
				else
				{
					// Search types other than Current_Level and Down_Level leave outlines empty.
					if (searchType != SearchType.Down_Level)
					{
						return;
					}
					min = new XYZ(min.X, min.Y, num4);
					max = new XYZ(max.X, max.Y, num2);
					Outline outline2 = new Outline(min, max);
					filteredElementCollector.WherePasses(new BoundingBoxIntersectsFilter(outline2));
				}
				IList<Autodesk.Revit.DB.Element> elements = filteredElementCollector.ToElements();
				foreach (FamilyInstance element in elements)
				{
					List<CurveArray> curveArrays = this.GetCurveArrays(element);
					foreach (CurveArray item in curveArrays)
					{
						outlines.Add(item);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Formats a count of seconds, dropping leading zero units: 3725 gives "1hour2min5s", 125
		/// gives "2min5s" and 45 gives "45s". Once hours appear, minutes and seconds appear even
		/// when zero, so 3600 gives "1hour0min0s".
		/// </summary>
		public string GetSubTimeString(int seconds)
		{
			int num = seconds;
			int num2 = num / 3600;
			string result = string.Empty;
			string value = string.Empty;
			if (num2 > 0)
			{
				string value2 = num2.ToString() + "hour";
				value = (num % 3600 / 60).ToString() + "min";
				result = (num % 3600 % 60).ToString() + "s";
				return value2 + value + result;
			}
			int num3 = num / 60;
			if (num3 > 0)
			{
				value = num3.ToString() + "min";
				int num4 = num % 60;
				result = num4.ToString() + "s";
				return value + result;
			}
			return num.ToString() + "s";
		}

		/// <summary>
		/// label receives the shape label and sizeText the size text, both empty for unknown types and for
		/// cases 2 to 4. Sizes are shown in whole millimetres, for example "600x400" for case 0.
		/// </summary>
		public void GetXYZParam(SymbolParam symbolParam, string string_0, out string label, out string sizeText)
		{
			string name = symbolParam.GetType().Name;
			int num;
			string text = string.Empty;
			string empty = string.Empty;
			string key = name;
			if (key != null)
			{
				// The type-name table is built on the first call and reused on later calls.
				if (ShapeNames.ShapesIndexes == null)
				{
					ShapeNames.ShapesIndexes = new Dictionary<string, int>(12)
					{
						{
							"Cone",
							0
						},
						{
							"Sphere",
							1
						},
						{
							"Sweeping",
							2
						},
						{
							"Circular",
							3
						},
						{
							"Shilling",
							4
						},
						{
							"Rectangle",
							5
						},
						{
							"Trapezia",
							6
						},
						{
							"Donuts",
							7
						},
						{
							"Gals",
							8
						},
						{
							"CosineWaveColumn",
							9
						},
						{
							"CubicParabolaColumn",
							10
						},
						{
							"ParabolaColumn",
							11
						}
					};
				}
				// Only the runtime type name of symbolParam picks the case, and each index has a
				// fixed label. For example, a Cone type yields "Rectangle" and a CosineWaveColumn
				// yields "Cone".
				if (ShapeNames.ShapesIndexes.TryGetValue(key, out num))
				{
					switch (num)
					{
					case 0:
						text = "Rectangle";
						// Internal lengths become millimetres and are rounded by Convert.ToInt32,
						// which rounds halves to even: 600.5 mm gives 600.
						empty = System.Convert.ToInt32(Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.RevitTomm((symbolParam as HyRectangle)._length)).ToString() + "x" + System.Convert.ToInt32(Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.RevitTomm((symbolParam as HyRectangle)._width)).ToString();
						break;
					case 1:
						empty = System.Convert.ToInt32(Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.RevitTomm((symbolParam as Sphere)._radius)).ToString();
						text = "Sphere";
						break;
					case 2:
					case 3:
					case 4:
						break;
					case 5:
						text = "WS-HXxS-";
						break;
					case 6:
						text = "WS-DTxS-";
						break;
					case 7:
						text = "WS-Sphere-";
						break;
					case 8:
						text = "WS-DQxS-";
						break;
					case 9:
						text = "Cone";
						break;
					case 10:
						text = "Sweeping";
						break;
					case 11:
						text = "Shilling";
						break;
					}
				}
			}
			label = text;
			sizeText = empty;
		}

		/// <summary>
		/// Keeps caps, in input order, whose symbol type name is one of nine listed shapes. Sphere,
		/// CosineWaveColumn and CubicParabolaColumn are not in the list.
		/// </summary>
		public void GetParamForCaps(CapsParam[] caps, out CapsParam[] result)
		{
			List<CapsParam> list = new List<CapsParam>();
			result = null;
			int num = caps.Length;
			for (int i = 0; i < num; i++)
			{
				string text = caps[i]._SymbolParam.GetType().Name;
				if (text.Equals("Cone") || text.Equals("Sweeping") || text.Equals("Circular") || text.Equals("Shilling") || text.Equals("Rectangle") || text.Equals("Trapezia") || text.Equals("Donuts") || text.Equals("Gals") || text.Equals("ParabolaColumn"))
				{
					list.Add(caps[i]);
				}
			}
			result = list.ToArray();
		}


		/// <summary>
		/// Applies the same filter to columns with a seven-name list. Circular, Shilling,
		/// Rectangle, Trapezia and CubicParabolaColumn are not in it.
		/// </summary>
		public void GetParamForColumns(ColumnsParam[] columns, out ColumnsParam[] result)
		{
			List<ColumnsParam> list = new List<ColumnsParam>();
			result = null;
			int num = columns.Length;
			for (int i = 0; i < num; i++)
			{
				string text = columns[i]._SymbolParam.GetType().Name;
				if (text.Equals("Cone") || text.Equals("Sphere") || text.Equals("Sweeping") || text.Equals("Donuts") || text.Equals("Gals") || text.Equals("CosineWaveColumn") || text.Equals("ParabolaColumn"))
				{
					list.Add(columns[i]);
				}
			}
			result = list.ToArray();
		}

		/// <summary>
		/// Natural-order comparison used by GetWellOrderParams. Spaces are removed and each string
		/// is split into a text prefix and a trailing run of digits. Prefixes are compared
		/// case-sensitively with the invariant culture. Example: "B2" against "B10" compares 2 with
		/// 10 and returns -1, while "A10" against "B2" returns -1 on the prefix.
		/// </summary>
		private int CompareStrWithNum(string first, string second, bool ignoreCase, CultureInfo culture)
		{
			first = first.Replace(" ", string.Empty);
			second = second.Replace(" ", string.Empty);
			first.Trim();
			second.Trim();
			int result;
			int length = first.Length;
			int length2 = second.Length;
			int num = 0;
			for (int i = length - 1; i >= 0; i--)
			{
				if (char.IsNumber(first.ElementAt(i)))
				{
					num++;
					continue;
				}
				break;
			}
			int num2 = 0;
			for (int j = length2 - 1; j >= 0; j--)
			{
				if (char.IsNumber(second.ElementAt(j)))
				{
					num2++;
					continue;
				}
				break;
			}
			// When both strings are all digits, they are compared as text, not as numbers, so "10"
			// sorts before "9". A string that is all digits sorts before one with a text part.
			if (length == num && length2 == num2)
			{
				return string.Compare(first, second, false, CultureInfo.InvariantCulture);
			}
			if (length == num && length2 > num2)
			{
				return -1;
			}
			if (length2 == num2 && length > num)
			{
				return 1;
			}
			string text = first.Substring(0, length - num);
			string text2 = second.Substring(0, length2 - num2);
			int num3 = string.Compare(text, text2, false, CultureInfo.InvariantCulture);
			if (num3 < 0)
			{
				return -1;
			}
			if (num3 > 0)
			{
				return 1;
			}
			// An empty digit run counts as 0, so "B" ties with "B0". A digit run that
			// Convert.ToInt32 rejects, because it is too long or not ASCII, makes the two strings
			// compare equal.
			string text3 = first.Substring(length - num, num);
			string text4 = second.Substring(length2 - num2, num2);
			if (text3 == string.Empty)
			{
				text3 = "0";
			}
			if (text4 == string.Empty)
			{
				text4 = "0";
			}
			try
			{
				int num4 = System.Convert.ToInt32(text3);
				int num5 = System.Convert.ToInt32(text4);
				if (num4 > num5)
				{
					result = 1;
				}
				else if (num4 < num5)
				{
					result = -1;
				}
				else
				{
					if (num4 != num5)
					{
						return 0;
					}
					result = 0;
				}
			}
			catch (Exception)
			{
				result = 0;
			}
			return result;
		}

		/// <summary>
		/// All edge loops of the face, outer and inner, are appended to one CurveArray with nothing
		/// marking where one loop ends. A null face gives an empty array.
		/// </summary>
		public CurveArray FaceToCurveArray(Face face)
		{
			CurveArray curveArray = new CurveArray();
			if (null != face)
			{
				foreach (object obj in face.EdgeLoops)
				{
					EdgeArray edgeArray = (EdgeArray)obj;
					foreach (object obj2 in edgeArray)
					{
						Edge edge = (Edge)obj2;
						curveArray.Append(edge.AsCurve());
					}
				}
			}
			return curveArray;
		}

		/// <summary>
		/// Keeps planar faces whose normal points down: X and Y components under 0.01 and Z
		/// negative. Curved faces are dropped, so a box-shaped column yields its single bottom
		/// face.
		/// </summary>
		public List<Autodesk.Revit.DB.Face> SolidToFaceList(Solid solid)
		{
			List<PlanarFace> list = new List<PlanarFace>();
			foreach (object obj in solid.Faces)
			{
				Autodesk.Revit.DB.Face face = (Autodesk.Revit.DB.Face)obj;
				PlanarFace planarFace = face as PlanarFace;
				if (null != planarFace)
				{
					if (Math.Abs(planarFace.FaceNormal.X) < 0.01 && System.Math.Abs(planarFace.FaceNormal.Y) < 0.01 && planarFace.FaceNormal.Z < 0.0)
					{
						list.Add(planarFace);
					}
				}
			}
			List<Autodesk.Revit.DB.Face> list2 = new List<Autodesk.Revit.DB.Face>();
			foreach (PlanarFace item in list)
			{
				list2.Add(item);
			}
			return list2;
		}

		private static DataConverter instance = null;

		/// <summary>
		/// Lock object for the creation check in Instance.
		/// </summary>
		private static object locker = new object();

		private bool proceeding_;
	}
}
