/*
 * Supports recognising building elements from imported CAD drawings in Revit. Several methods work
 * out where walls, columns and foundations sit relative to the active view's level and its
 * neighbours, returning wall centre curves with core widths or the outlines of downward-facing
 * faces. Other methods list MEP type names and pick preferred entries from those lists. The
 * selection methods let the user pick CAD geometry or points. The layer-picking and
 * single-geometry picks store the linked DWG path, import instance and transform in
 * InstanceBuilder's static fields. Layers hidden by SelectCadLines are restored by passing the
 * returned styles to ShowHiddenLayers.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using Sollanix.ModBIM.CivilModel.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Helper;

/// <summary>
/// The class holds no fields of its own. The only shared state it touches is the set of static
/// fields on InstanceBuilder that the pick methods overwrite.
/// </summary>
public static class CadRecognitionHelper
{
	/// <summary>
	/// Returns true when the wall's top reaches the down level and its bottom lies at or below the
	/// current level. For example, with current at 10 and down at 0, a wall on level 0 with zero
	/// offset and top at level 10 passes both tests. A wall based on level 10 with an offset of 1
	/// fails, because 11 is above 10.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool CheckIsBaseLevel(Document document, Wall wall, Level level_current, Level level_down)
	{
		double currentElevation = level_current.Elevation;
		double downElevation = level_down.Elevation;
		ElementId currentId = level_current.Id;
		ElementId downId = level_down.Id;
		// Both branches below later read baseLevel.Elevation, so the wall's base constraint must
		// resolve to a Level.
		Level baseLevel = document.GetElement(wall.get_Parameter(BuiltInParameter.WALL_BASE_CONSTRAINT).AsElementId()) as Level;
		double baseOffset = wall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).AsDouble();
		Level topLevel = document.GetElement(wall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).AsElementId()) as Level;
		double topOffset = wall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).AsDouble();
		double userHeight = wall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble();
		// The tolerance is one millionth of a millimetre converted to internal units. The
		// unconnected branch compares against a fixed 0.001 internal units instead.
		double tolerance = Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.mmToRevit(1E-06);
		int topReachesDown;
		// Equal ids occur when GetDownLevel found no lower level and handed back the reference
		// level. In that case the top test is treated as passed.
		if (currentId != downId)
		{
			// An unconnected wall has no top level; its top is then taken as base level elevation
			// plus the base offset plus the user height, as in CheckIsTopLevel.
			if (topLevel == null)
			{
				topReachesDown = ((!(userHeight + baseLevel.Elevation + baseOffset - downElevation < 0.001)) ? 1 : 0);
			}
			else
			{
				double topLevelElevation = topLevel.Elevation;
				topReachesDown = ((topLevelElevation + topOffset >= downElevation - tolerance) ? 1 : 0);
			}
		}
		else
		{
			topReachesDown = 1;
		}
		double baseLevelElevation = baseLevel.Elevation;
		int baseBelowCurrent = ((baseLevelElevation + baseOffset <= currentElevation + tolerance) ? 1 : 0);
		// Both flags hold only 0 or 1, so the bitwise AND acts as a logical AND.
		return ((byte)topReachesDown & (byte)baseBelowCurrent) != 0;
	}

	/// <summary>
	/// Tests whether the wall's vertical span overlaps the storey between level_current and
	/// level_up, with a 1 mm tolerance. With current at 0 and up at 3000 mm, a wall from 0 to 3000
	/// mm passes. A wall whose bottom sits at 3000 mm fails, because its bottom is not below the up
	/// level.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool CheckIsTopLevel(Document document, Wall wall, Level level_current, Level level_up)
	{
		double currentElevation = level_current.Elevation;
		double upElevation = level_up.Elevation;
		ElementId currentId = level_current.Id;
		ElementId upId = level_up.Id;
		Level baseLevel = document.GetElement(wall.get_Parameter(BuiltInParameter.WALL_BASE_CONSTRAINT).AsElementId()) as Level;
		double baseOffset = wall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).AsDouble();
		Level topLevel = document.GetElement(wall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).AsElementId()) as Level;
		double topOffset = wall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).AsDouble();
		double userHeight = wall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble();
		// A missing base level makes the bottom the base offset measured from elevation zero.
		double bottom = ((baseLevel == null) ? 0.0 : baseLevel.Elevation) + baseOffset;
		// The top offset is added in both cases: on the top level, or on bottom plus user height
		// when the wall is unconnected.
		double top = ((topLevel == null) ? (bottom + userHeight) : topLevel.Elevation) + topOffset;
		double tolerance = Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.mmToRevit(1.0);
		// When there is no higher level, the up level is the current one, and only the top needs
		// to rise above the current level.
		if (currentId.IntegerValue == upId.IntegerValue)
		{
			return MathCalcFunc.CompareValue(top, currentElevation, tolerance) > 0;
		}
		if (MathCalcFunc.CompareValue(bottom, upElevation, tolerance) >= 0 || MathCalcFunc.CompareValue(top, currentElevation, tolerance) <= 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Collects outlines of columns, structural columns and structural foundations whose bounding
	/// boxes intersect a box. The box takes its plan extent from the import instance's view
	/// bounding box, and its height band from the current level and its neighbours. TopPlane looks
	/// upward from the current level, and BasePlane looks downward. Any other search type leaves
	/// the list empty.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void FindRelationColumnCurveArray(Document document, ImportInstance importInstance, out List<CurveArray> curveArrayList, StructureAPI.DataType.SearchType searchType)
	{
		curveArrayList = new List<CurveArray>();
		// Any exception is swallowed, so the out list keeps whatever was added before the failure,
		// possibly nothing. A null bounding box for the active view ends up here too.
		try
		{
			Level currentLevel = Sollanix.QUAMEVIK.ToolKit.Revit.LevelTool.GetCurrentLevel(document);
			Level upLevel = Sollanix.QUAMEVIK.ToolKit.Revit.LevelTool.GetUpLevel(document, currentLevel, Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.mmToRevit(1000.0));
			Level downLevel = Sollanix.QUAMEVIK.ToolKit.Revit.LevelTool.GetDownLevel(document, currentLevel);
			double defaultStoreyHeight = Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.mmToRevit(4000.0);
			double elevation = currentLevel.Elevation;
			// With the current level at 0 and the up level at 3000 mm, topBound is 2500 mm.
			// Without an up level it is current + 4000 mm.
			double topBound = ((upLevel != null) ? (upLevel.Elevation - Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.mmToRevit(500.0)) : (elevation + defaultStoreyHeight));
			// With the down level at -3000 mm, bottomBound is -2500 mm. Without a down level it is
			// current − 4000 mm.
			double bottomBound = ((downLevel != null) ? (downLevel.Elevation + Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.mmToRevit(500.0)) : (elevation - defaultStoreyHeight));
			BoundingBoxXYZ boundingBox = importInstance.get_BoundingBox(document.ActiveView);
			XYZ min = boundingBox.Min;
			XYZ max = boundingBox.Max;
			FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
			LogicalOrFilter logicalOrFilter = new LogicalOrFilter(new List<ElementFilter>
			{
				new ElementCategoryFilter(BuiltInCategory.OST_StructuralColumns),
				new ElementCategoryFilter(BuiltInCategory.OST_Columns),
				new ElementCategoryFilter(BuiltInCategory.OST_StructuralFoundation)
			});
			filteredElementCollector.WherePasses(logicalOrFilter);
			// Filters applied to one collector are combined, so elements must be in one of the
			// three categories and also be FamilyInstances.
			filteredElementCollector.OfClass(typeof(FamilyInstance));
			if (searchType == StructureAPI.DataType.SearchType.TopPlane)
			{
				min = new XYZ(min.X, min.Y, elevation);
				max = new XYZ(max.X, max.Y, topBound);
				BoundingBoxIntersectsFilter boundingBoxIntersectsFilter = new BoundingBoxIntersectsFilter(new Outline(min, max));
				filteredElementCollector.WherePasses(boundingBoxIntersectsFilter);
			}
			else if (searchType == StructureAPI.DataType.SearchType.BasePlane)
			{
				min = new XYZ(min.X, min.Y, bottomBound);
				max = new XYZ(max.X, max.Y, elevation);
				BoundingBoxIntersectsFilter boundingBoxIntersectsFilter2 = new BoundingBoxIntersectsFilter(new Outline(min, max));
				filteredElementCollector.WherePasses(boundingBoxIntersectsFilter2);
			}
			else
			{
				return;
			}
			// Each element adds one CurveArray per downward-facing horizontal planar face, so a
			// simple box column adds exactly one.
			foreach (Element item in filteredElementCollector.ToElements())
			{
				List<CurveArray> elementCurveArray = GetElementCurveArray(item as FamilyInstance);
				foreach (CurveArray curveArray in elementCurveArray)
				{
					curveArrayList.Add(curveArray);
				}
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Fills two parallel lists, where entry i of wallCurveList pairs with entry i of
	/// coreWidthList. GetCurrentLevel returns null when the active view has no associated level,
	/// and the level lookups and comparisons then dereference it. So the active view must be a
	/// level-based view.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void FindRelationWallInfo(UIApplication uiapplication, out List<Curve> wallCurveList, out List<double> coreWidthList, StructureAPI.DataType.SearchType searchType = StructureAPI.DataType.SearchType.SelectLine)
	{
		wallCurveList = new List<Curve>();
		coreWidthList = new List<double>();
		Document document = uiapplication.ActiveUIDocument.Document;
		// These are this class's own level lookups, not the toolkit's LevelTool versions used
		// elsewhere in the file.
		Level currentLevel = GetCurrentLevel(document);
		Level upLevel = GetUpLevel(document, currentLevel);
		Level downLevel = GetDownLevel(document, currentLevel);
		FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
		filteredElementCollector.OfClass(typeof(Wall));
		foreach (Element current in filteredElementCollector)
		{
			Wall wall = current as Wall;
			// Only basic walls are collected; every other wall kind is skipped.
			if (wall.WallType.Kind.ToString().Equals("Basic"))
			{
				if (searchType == StructureAPI.DataType.SearchType.SelectLine)
				{
					// SelectLine keeps only walls hosted on the current level. Any other search
					// type keeps every basic wall.
					if (wall.LevelId != currentLevel.Id)
					{
						continue;
					}
				}
				else if (searchType == StructureAPI.DataType.SearchType.TopPlane)
				{
					// TopPlane keeps walls that overlap the storey above the current level, and
					// BasePlane keeps walls that reach down to the level below.
					if (!CheckIsTopLevel(document, wall, currentLevel, upLevel))
					{
						continue;
					}
				}
				else if (searchType == StructureAPI.DataType.SearchType.BasePlane && !CheckIsBaseLevel(document, wall, currentLevel, downLevel))
				{
					continue;
				}
				// The location is read as a LocationCurve. The curve is the wall's location line
				// and is added without any transform.
				Curve item = (wall.Location as LocationCurve).Curve;
				// The core width is read from the wall type, so every instance of one type reports
				// the same width.
				double coreWidth = FamilyTool.GetCoreWidth(wall.WallType);
				wallCurveList.Add(item);
				coreWidthList.Add(coreWidth);
			}
		}
	}

	/// <summary>
	/// Returns the Level whose id matches the active view's GenLevel, or null for views with no
	/// level, such as 3D views or sheets.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Level GetCurrentLevel(Document document)
	{
		FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
		ElementClassFilter elementClassFilter = new ElementClassFilter(typeof(Level));
		IList<Element> list = filteredElementCollector.WherePasses(elementClassFilter).ToElements();
		Level level = null;
		foreach (Element item in list)
		{
			Level level2 = item as Level;
			if (document.ActiveView.GenLevel != null && document.ActiveView.GenLevel.Id == level2.Id)
			{
				level = level2;
				break;
			}
		}
		return level;
	}

	/// <summary>
	/// Returns the nearest level strictly below referenceLevel, or referenceLevel itself when none
	/// is lower. For example, with levels at 0, 3000 and 6000 mm and a reference of 3000, the
	/// offsets are -3000, 0 and 3000. Sorted descending, the first negative offset is -3000, which
	/// gives the level at 0.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Level GetDownLevel(Document document, Level referenceLevel)
	{
		FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
		ElementClassFilter elementClassFilter = new ElementClassFilter(typeof(Level));
		IList<Element> list = filteredElementCollector.WherePasses(elementClassFilter).ToElements();
		// The hashtable is keyed by exact elevation difference. When two levels share an
		// elevation, only the first one collected is kept.
		Hashtable hashtable = new Hashtable();
		foreach (Element item in list)
		{
			Level level = item as Level;
			double offset = level.Elevation - referenceLevel.Elevation;
			if (!hashtable.Contains(offset))
			{
				hashtable.Add(offset, level);
			}
		}
		ArrayList arrayList = new ArrayList(hashtable.Keys);
		arrayList.Sort();
		arrayList.Reverse();
		int i;
		// The keys are boxed doubles. Parsing their string form back gives the sign test that
		// stops at the first negative offset.
		for (i = 0; i < arrayList.Count && double.Parse(arrayList[i].ToString()) >= 0.0; i++)
		{
		}
		if (i == arrayList.Count)
		{
			return referenceLevel;
		}
		return hashtable[arrayList[i]] as Level;
	}

	/// <summary>
	/// Returns one CurveArray per downward-facing horizontal planar face found in the element's
	/// fine-detail geometry. Solids directly in the geometry and solids inside geometry instances
	/// are both searched. Instance geometry is already transformed into model coordinates. An
	/// element without such faces yields an empty list.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static List<CurveArray> GetElementCurveArray(Element element)
	{
		List<CurveArray> list = new List<CurveArray>();
		Options options = new Options();
		options.ComputeReferences = false;
		options.DetailLevel = ViewDetailLevel.Fine;
		GeometryElement geometryElement = element.get_Geometry(options);
		List<Face> faces = new List<Face>();
		foreach (GeometryObject item in geometryElement)
		{
			// The face list is rebuilt for every geometry object, so faces are never counted twice
			// across objects.
			faces = new List<Face>();
			if (item is Solid)
			{
				// Each geometry object contributes only its own faces; the faces of every nested
				// solid of an instance are gathered.
				faces = GetSolidFaces(item as Solid);
			}
			else
			{
				if (!(item is GeometryInstance))
				{
					continue;
				}
				foreach (GeometryObject instanceObject in (item as GeometryInstance).GetInstanceGeometry())
				{
					if (instanceObject is Solid)
					{
						Solid solid = (instanceObject as Solid);
						// Solids with no faces are skipped.
						if (solid.Faces.Size > 0)
						{
							faces.AddRange(GetSolidFaces(solid));
						}
					}
				}
			}
			if (faces.Count == 0)
			{
				continue;
			}
			foreach (Face face in faces)
			{
				CurveArray curveArray = new CurveArray();
				curveArray = GetFaceCurveArray(face);
				list.Add(curveArray);
			}
		}
		return list;
	}

	/// <summary>
	/// Returns display names for the type family selected by typeString. Some branches first call
	/// FamilyTool to load families by name. An unrecognised typeString returns an empty list.
	/// Category names are compared with fixed literals, and Category.Name is a display name that
	/// depends on the Revit interface language.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static List<string> GetFamilyTypeList(Document document, string typeString)
	{
		string familyName = null;
		FamilySymbol familySymbol = null;
		string typeName = null;
		List<string> list = new List<string>();
		// The label format differs per branch. pipe, piping and mediatype give bare type names.
		// pipefitting and duct give "Family:Type". flexiblejoint and valve give a fixed prefix and
		// the type name. downspread and cabletray give the family parameter and the type name. The
		// Need*Type methods search these labels.
		if (typeString.Equals("pipe"))
		{
			List<string> families = new List<string>
			{
				"JLG_CommonPipe_G", "JLG_CommonPipe_J", "JLG_CommonPipe_J-G", "JLG_WaterDrainagePipePipe_WQ"
			};
			FamilyTool.LoadFamilyFromFamilyName(document, "JLG_PipeType", true, string.Empty, families);
			FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
			filteredElementCollector.OfClass(typeof(PipeType));
			foreach (PipeType pipeType in filteredElementCollector)
			{
				if (pipeType.Category.Name.Equals("Pipes"))
				{
					list.Add(pipeType.Name);
				}
			}
		}
		else if (typeString.Equals("piping"))
		{
			FilteredElementCollector filteredElementCollector2 = new FilteredElementCollector(document);
			filteredElementCollector2.OfClass(typeof(PipingSystemType));
			foreach (PipingSystemType pipingSystemType in filteredElementCollector2)
			{
				if (pipingSystemType.Category.Name.Equals("piping"))
				{
					list.Add(pipingSystemType.Name);
				}
			}
		}
		else if (typeString.Equals("pipefitting"))
		{
			FamilyTool.LoadFamilyFromFamilyName(document, "JLG_FlexibleJointType", true, string.Empty, null);
			FamilyTool.LoadFamilyFromFamilyName(document, "JLG_ValueType", true, string.Empty, null);
			FilteredElementCollector filteredElementCollector3 = new FilteredElementCollector(document);
			filteredElementCollector3.OfClass(typeof(FamilySymbol));
			foreach (Element element in filteredElementCollector3)
			{
				familySymbol = element as FamilySymbol;
				if (familySymbol.Category.Name.Equals("管件"))
				{
					typeName = familySymbol.Family.Name + ":" + familySymbol.Name;
					list.Add(typeName);
				}
			}
		}
		else if (typeString.Equals("flexiblejoint"))
		{
			FamilyTool.LoadFamilyFromFamilyName(document, "JLG_FlexibleJointType", true, string.Empty, null);
			FilteredElementCollector filteredElementCollector4 = new FilteredElementCollector(document);
			filteredElementCollector4.OfClass(typeof(FamilySymbol));
			foreach (Element element in filteredElementCollector4)
			{
				familySymbol = element as FamilySymbol;
				if (familySymbol.Category.Name.Equals("管件") && familySymbol.Family.Name.Contains("软连接"))
				{
					list.Add("软连接:" + familySymbol.Name);
				}
			}
		}
		else if (typeString.Equals("valve"))
		{
			FamilyTool.LoadFamilyFromFamilyName(document, "JLG_ValueType", true, string.Empty, null);
			FilteredElementCollector filteredElementCollector5 = new FilteredElementCollector(document);
			filteredElementCollector5.OfClass(typeof(FamilySymbol));
			foreach (Element element in filteredElementCollector5)
			{
				familySymbol = element as FamilySymbol;
				if (familySymbol.Category.Name.Equals("管件") && familySymbol.Family.Name.Contains("计量"))
				{
					list.Add("计量:" + familySymbol.Name);
				}
			}
		}
		else if (typeString.Equals("duct"))
		{
			FilteredElementCollector filteredElementCollector6 = new FilteredElementCollector(document);
			filteredElementCollector6.OfClass(typeof(FamilySymbol));
			foreach (Element element in filteredElementCollector6)
			{
				familySymbol = element as FamilySymbol;
				if (familySymbol.Category.Name.Equals("风管管件"))
				{
					typeName = familySymbol.Family.Name + ":" + familySymbol.Name;
					list.Add(typeName);
				}
			}
		}
		// A second if-chain starts here. Because typeString matches at most one literal, at most
		// one branch across both chains runs.
		if (typeString.Equals("downspread"))
		{
			FamilyTool.LoadFamilyFromFamilyName(document, "JLG_GridTrayFitting", true, string.Empty, null);
			FilteredElementCollector filteredElementCollector7 = new FilteredElementCollector(document);
			filteredElementCollector7.OfClass(typeof(DuctType));
			foreach (DuctType ductType in filteredElementCollector7)
			{
				if (ductType.Category.Name.Equals("风管"))
				{
					// downspread lists DuctType entries, labelled with the family name read from
					// the type's family parameter.
					familyName = ductType.get_Parameter(BuiltInParameter.ELEM_FAMILY_PARAM).AsString();
					list.Add(familyName + ":" + ductType.Name);
				}
			}
		}
		else if (typeString.Equals("mediatype"))
		{
			FilteredElementCollector filteredElementCollector8 = new FilteredElementCollector(document);
			filteredElementCollector8.OfClass(typeof(MechanicalSystemType));
			foreach (MechanicalSystemType mechanicalSystemType in filteredElementCollector8)
			{
				if (mechanicalSystemType.get_Parameter(BuiltInParameter.ELEM_FAMILY_PARAM).AsString().Equals("mediatype"))
				{
					list.Add(mechanicalSystemType.Name);
				}
			}
		}
		else if (typeString.Equals("cabletray"))
		{
			FamilyTool.LoadFamilyFromFamilyName(document, "JLG_CableTrayType", true, string.Empty, null);
			FilteredElementCollector filteredElementCollector9 = new FilteredElementCollector(document);
			filteredElementCollector9.OfClass(typeof(CableTrayType));
			foreach (CableTrayType cableTrayType in filteredElementCollector9)
			{
				if (cableTrayType.Category.Name.Equals("电缆桥架"))
				{
					familyName = cableTrayType.get_Parameter(BuiltInParameter.ELEM_FAMILY_PARAM).AsString();
					list.Add(familyName + ":" + cableTrayType.Name);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Returns the storey height in millimetres, rounded up to a whole number. For example, an up
	/// level 3000.4 mm above the current level gives 3001. The fallback is 4000 mm when either
	/// level is missing or both are the same level.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static double GetLevelHeight(Document document)
	{
		Level currentLevel = Sollanix.QUAMEVIK.ToolKit.Revit.LevelTool.GetCurrentLevel(document);
		Level upLevel = Sollanix.QUAMEVIK.ToolKit.Revit.LevelTool.GetUpLevel(document, currentLevel, 0.0);
		double storeyHeight = ((currentLevel == null || upLevel == null || currentLevel.Equals(upLevel)) ? Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.mmToRevit(4000.0) : (upLevel.Elevation - currentLevel.Elevation));
		return (int)Math.Ceiling(Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.RevitTomm(storeyHeight));
	}

	/// <summary>
	/// Picks the first name containing the character '0', otherwise the first entry. For ["DN25",
	/// "DN100"] this returns "DN100". An empty list throws at the index access.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetTypeName(List<string> typeList)
	{
		string chosen = typeList[0];
		foreach (string typeName in typeList)
		{
			if (typeName.Contains("0"))
			{
				chosen = typeName;
				break;
			}
		}
		return chosen;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Level GetUpLevel(Document document, Level referenceLevel)
	{
		FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
		ElementClassFilter elementClassFilter = new ElementClassFilter(typeof(Level));
		IList<Element> list = filteredElementCollector.WherePasses(elementClassFilter).ToElements();
		Hashtable hashtable = new Hashtable();
		foreach (Element item in list)
		{
			Level level = item as Level;
			double offset = level.Elevation - referenceLevel.Elevation;
			if (!hashtable.Contains(offset))
			{
				hashtable.Add(offset, level);
			}
		}
		ArrayList arrayList = new ArrayList(hashtable.Keys);
		arrayList.Sort();
		int i;
		for (i = 0; i < arrayList.Count && double.Parse(arrayList[i].ToString()) <= 0.0; i++)
		{
		}
		if (i == arrayList.Count)
		{
			return referenceLevel;
		}
		return hashtable[arrayList[i]] as Level;
	}

	/// <summary>
	/// Prefers the first entry containing either literal. Entries built by the valve branch of
	/// GetFamilyTypeList carry that prefix, so they match. An empty list with no match throws at
	/// index 0.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string NeedDownSpreadType(List<string> downSpreadList)
	{
		foreach (string downSpread in downSpreadList)
		{
			if (downSpread.Contains("计量") || downSpread.Contains("pipefitting"))
			{
				return downSpread;
			}
		}
		return downSpreadList[0];
	}

	/// <summary>
	/// The match is a substring test, so any name containing the literal qualifies. An empty list
	/// throws.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string NeedPipeLineType(List<string> pipeLineList)
	{
		foreach (string pipeLine in pipeLineList)
		{
			if (pipeLine.Contains("JLG_CommonPipe_G"))
			{
				return pipeLine;
			}
		}
		return pipeLineList[0];
	}

	/// <summary>
	/// Entries from the flexiblejoint branch of GetFamilyTypeList begin with the matched prefix. An
	/// empty list throws at index 0.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string NeedUpSpreadType(List<string> upSpreadList)
	{
		foreach (string upSpread in upSpreadList)
		{
			if (upSpread.Contains("软连接") || upSpread.Contains("flexiblejoint"))
			{
				return upSpread;
			}
		}
		return upSpreadList[0];
	}

	/// <summary>
	/// Hides, in the active view, the category of every other import instance whose category can be
	/// overridden there. Hiding works by category, so anything sharing a category with one of those
	/// instances is hidden as well. The method opens its own transaction, so the caller must not
	/// have one open. A failure is rolled back silently.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void OnlyShowCurrentImportIntance(UIDocument uiDocument, ElementId importInsId)
	{
		Document document = uiDocument.Document;
		Autodesk.Revit.DB.View activeView = document.ActiveView;
		FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
		ElementClassFilter elementClassFilter = new ElementClassFilter(typeof(ImportInstance));
		IList<Element> elements = filteredElementCollector.WherePasses(elementClassFilter).ToElements();
		if (elements.Count > 0)
		{
			elements = elements.Where((Element item) => item.Category != null && item.Id.IntegerValue != importInsId.IntegerValue && activeView.IsCategoryOverridable(item.Category.Id)).ToList();
		}
		if (elements.Count <= 0)
		{
			return;
		}
		Transaction transaction = new Transaction(document, "隐藏CAD插入");
		try
		{
			transaction.Start();
			foreach (Element item in elements)
			{
				activeView.SetCategoryHidden(item.Category.Id, hide: true);
			}
			transaction.Commit();
		}
		catch
		{
			transaction.RollBack();
		}
	}

	/// <summary>
	/// 已链接并已载入的同一CAD文件的导入实例；没有时返回null
	/// </summary>
	public static ImportInstance ShowLinkedImportInstance(Document document, string fileName)
	{
		// The lambda dereferences the file reference without a null check. This relies on
		// GetLinkedImportInstances yielding only instances with a non-null reference. The first
		// match in collector order is returned.
		return GetLinkedImportInstances(document, fileName).FirstOrDefault((ImportInstance item) => ExternalFileUtils.GetExternalFileReference(document, item.GetTypeId()).GetLinkedFileStatus() == LinkedFileStatus.Loaded);
	}

	/// <summary>
	/// 链接过同一CAD文件但未载入的导入实例
	/// </summary>
	public static ICollection<ElementId> CheckLinkedImportInstanceExistInfo(Document document, string fileName)
	{
		// Returns the ids of matching links whose status is anything other than Loaded, as a new
		// list that may be empty.
		return GetLinkedImportInstances(document, fileName).Where((ImportInstance item) => ExternalFileUtils.GetExternalFileReference(document, item.GetTypeId()).GetLinkedFileStatus() != LinkedFileStatus.Loaded).Select((ImportInstance item) => item.Id).ToList();
	}

	/// <summary>
	/// A lazy iterator, so the collector runs again each time it is enumerated. Only linked
	/// instances match. fileName must be the full user-visible path, compared without regard to
	/// case.
	/// </summary>
	private static IEnumerable<ImportInstance> GetLinkedImportInstances(Document document, string fileName)
	{
		foreach (ImportInstance item in new FilteredElementCollector(document).OfClass(typeof(ImportInstance)).Cast<ImportInstance>())
		{
			ExternalFileReference externalFileReference = ExternalFileUtils.GetExternalFileReference(document, item.GetTypeId());
			if (item.IsLinked && externalFileReference != null && string.Equals(ModelPathUtils.ConvertModelPathToUserVisiblePath(externalFileReference.GetAbsolutePath()), fileName, StringComparison.OrdinalIgnoreCase))
			{
				yield return item;
			}
		}
	}

	/// <summary>
	/// Swaps the digit run at the end of the text before the first dash for newWidth. For example,
	/// "Wall200-C30" with "250" gives "Wall250-C30". If there is no dash, or no digits directly
	/// before it, "@" and the width are appended, so "Wall" becomes "Wall@250".
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string ReplaceWallNameWithNewWidth(string oldName, string newWidth)
	{
		string appendedName = oldName + '@' + newWidth;
		if (!oldName.Contains("-"))
		{
			return appendedName;
		}
		int length = oldName.Length;
		int dashIndex = oldName.IndexOf("-");
		string prefix = oldName.Substring(0, dashIndex);
		string value = oldName.Substring(dashIndex, length - dashIndex);
		int prefixLength = prefix.Length;
		int digitCount = 0;
		for (int i = prefixLength - 1; i >= 0; i--)
		{
			char c = prefix[i];
			try
			{
				// Parsing a single character throws for any non-digit. The catch ends the backward
				// scan at the first non-digit.
				int.Parse(c.ToString());
				digitCount++;
			}
			catch (Exception)
			{
				break;
			}
		}
		if (digitCount != 0)
		{
			string oldValue = prefix.Substring(prefixLength - digitCount, digitCount);
			// Replace swaps every occurrence of the digit run in the prefix, not just the trailing
			// one. For example, "2x2-a" would become "9x9-a" if the width were 9.
			return prefix.Replace(oldValue, newWidth) + value;
		}
		return appendedName;
	}

	/// <summary>
	/// Prompts the user to pick a point on an import instance, then returns the picked geometry's
	/// graphics style, which is the CAD layer. That layer's category is hidden in the active view.
	/// Pressing Esc makes PickObject throw OperationCanceledException, which is not caught here.
	/// The returned list is meant for ShowHiddenLayers.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static List<GraphicsStyle> SelectCadLines(string hintString, UIApplication uiApplication)
	{
		UIDocument activeUIDocument = uiApplication.ActiveUIDocument;
		Document document = activeUIDocument.Document;
		Selection selection = activeUIDocument.Selection;
		List<GraphicsStyle> list = new List<GraphicsStyle>();
		Reference reference = selection.PickObject(ObjectType.PointOnElement, SelFilter.GetElementFilter(typeof(ImportInstance)), hintString);
		if (reference != null)
		{
			Element element = document.GetElement(reference);
			if (element is ImportInstance importInstance)
			{
				// The DWG path is recorded only for linked instances. The instance and its
				// transform are stored below for any picked import instance.
				ExternalFileReference externalFileReference = ExternalFileUtils.GetExternalFileReference(document, importInstance.GetTypeId());
				if (importInstance.IsLinked && externalFileReference != null)
				{
					InstanceBuilder._DwgFullPath = ModelPathUtils.ConvertModelPathToUserVisiblePath(externalFileReference.GetAbsolutePath());
				}
			}
			GeometryObject geometryObjectFromReference = element.GetGeometryObjectFromReference(reference);
			// The layer is the graphics style of the picked sub-geometry, not of the import
			// instance as a whole.
			GraphicsStyle graphicsStyle = document.GetElement(geometryObjectFromReference.GraphicsStyleId) as GraphicsStyle;
			if (element is ImportInstance importInstance2)
			{
				InstanceBuilder._DwgImportInstance = importInstance2;
				InstanceBuilder._DwgTrans = importInstance2.GetTransform();
			}
			if (graphicsStyle != null)
			{
				list.Add(graphicsStyle);
				// Hiding the layer needs its own transaction, so no transaction may be open when
				// this is called. A failure rolls back, and the style is still returned.
				Transaction transaction = new Transaction(document, "隐藏图层");
				try
				{
					transaction.Start();
					// Hiding the style's category hides every line on that layer in the active
					// view, not just the picked one.
					graphicsStyle.GraphicsStyleCategory.set_Visible(activeUIDocument.ActiveView, false);
					document.Regenerate();
					transaction.Commit();
				}
				catch (Exception)
				{
					transaction.RollBack();
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Behaves like the other overload and also records the pick's global point. The point is added
	/// only when a style is found, so pointList stays in step with the styles gathered across
	/// calls.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static List<GraphicsStyle> SelectCadLines(string hintString, UIApplication uiApplication, ref List<XYZ> pointList)
	{
		UIDocument activeUIDocument = uiApplication.ActiveUIDocument;
		Document document = activeUIDocument.Document;
		Selection selection = activeUIDocument.Selection;
		List<GraphicsStyle> list = new List<GraphicsStyle>();
		Reference reference = selection.PickObject(ObjectType.PointOnElement, SelFilter.GetElementFilter(typeof(ImportInstance)), hintString);
		if (reference != null)
		{
			Element element = document.GetElement(reference);
			if (element is ImportInstance importInstance)
			{
				ExternalFileReference externalFileReference = ExternalFileUtils.GetExternalFileReference(document, importInstance.GetTypeId());
				if (importInstance.IsLinked && externalFileReference != null)
				{
					InstanceBuilder._DwgFullPath = ModelPathUtils.ConvertModelPathToUserVisiblePath(externalFileReference.GetAbsolutePath());
				}
			}
			GeometryObject geometryObjectFromReference = element.GetGeometryObjectFromReference(reference);
			GraphicsStyle graphicsStyle = document.GetElement(geometryObjectFromReference.GraphicsStyleId) as GraphicsStyle;
			if (element is ImportInstance importInstance2)
			{
				InstanceBuilder._DwgImportInstance = importInstance2;
				InstanceBuilder._DwgTrans = importInstance2.GetTransform();
			}
			if (graphicsStyle != null)
			{
				list.Add(graphicsStyle);
				pointList.Add(reference.GlobalPoint);
				Transaction transaction = new Transaction(document, "隐藏图层");
				try
				{
					transaction.Start();
					graphicsStyle.GraphicsStyleCategory.set_Visible(activeUIDocument.ActiveView, false);
					document.Regenerate();
					transaction.Commit();
				}
				catch (Exception)
				{
					transaction.RollBack();
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Appends the picked point as a numbered label with its "X,Y" text, then returns the same list
	/// it was given. Labels continue from the current count, so a list with two entries gets label
	/// number 3.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static List<Tuple<string, string>> SelectCadPoint(List<Tuple<string, string>> list, string hintString, UIApplication uiApplication)
	{
		// PickPoint needs a work plane in the active view. Z is dropped below, and X and Y stay in
		// internal units.
		XYZ xYZ = uiApplication.ActiveUIDocument.Selection.PickPoint(hintString);
		if (xYZ != null)
		{
			int count = list.Count;
			// The coordinates are turned into text with the current culture's number format.
			list.Add(new Tuple<string, string>("点" + (count + 1), xYZ.X + "," + xYZ.Y));
		}
		return list;
	}

	/// <summary>
	/// Reverses the hiding done by SelectCadLines for the given styles. Null or empty input does
	/// nothing. A failure on one layer is swallowed, so the remaining layers are still made visible
	/// in the same transaction.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ShowHiddenLayers(UIApplication uiapplication, List<GraphicsStyle> layerGraphList)
	{
		if (layerGraphList == null || layerGraphList.Count <= 0)
		{
			return;
		}
		Transaction transaction = new Transaction(uiapplication.ActiveUIDocument.Document, "展开图层");
		MyFailuresPreprocessor failuresPreprocessor = new MyFailuresPreprocessor();
		// The failures preprocessor is attached before Start so that it applies when this
		// transaction commits.
		transaction.GetFailureHandlingOptions().SetFailuresPreprocessor(failuresPreprocessor);
		transaction.Start();
		foreach (GraphicsStyle layerGraph in layerGraphList)
		{
			try
			{
				layerGraph.GraphicsStyleCategory.set_Visible(uiapplication.ActiveUIDocument.ActiveView, true);
			}
			catch (Exception)
			{
			}
		}
		transaction.Commit();
	}

	/// <summary>
	/// Sorts the array in place by the public Name property of T, using CompareByTrailingNumber. It
	/// swaps whenever a later item compares lower, which is an O(n²) exchange sort and not stable.
	/// ["B2", "A10", "A2"] becomes ["A2", "A10", "B2"]. Every item and its Name must be non-null.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SortByName<T>(T[] items)
	{
		int count = items.Length;
		for (int i = 0; i < count; i++)
		{
			for (int j = i + 1; j < count; j++)
			{
				PropertyInfo property = typeof(T).GetProperty("Name");
				string firstName = property.GetValue(items[i], null).ToString();
				string secondName = property.GetValue(items[j], null).ToString();
				if (CompareByTrailingNumber(firstName, secondName, false, CultureInfo.InvariantCulture) > 0)
				{
					T val = items[i];
					items[i] = items[j];
					items[j] = val;
				}
			}
		}
	}

	/// <summary>
	/// Single pick that returns the picked CAD geometry object and its global hit point without
	/// hiding anything. Esc sets exitSelection and returns null. Any other exception, or a null
	/// uiDocument, also returns null, with exitSelection left false.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static GeometryObject SelectCadLineGeometry(string hint, UIDocument uiDocument, out bool exitSelection, out XYZ hitPoint)
	{
		exitSelection = false;
		hitPoint = XYZ.Zero;
		try
		{
			if (uiDocument != null)
			{
				Document document = uiDocument.Document;
				Reference reference = uiDocument.Selection.PickObject(ObjectType.PointOnElement, SelFilter.GetElementFilter(typeof(ImportInstance)), hint);
				Element element = document.GetElement(reference);
				if (element is ImportInstance importInstance)
				{
					ExternalFileReference externalFileReference = ExternalFileUtils.GetExternalFileReference(document, importInstance.GetTypeId());
					if (importInstance.IsLinked && externalFileReference != null)
					{
						InstanceBuilder._DwgFullPath = ModelPathUtils.ConvertModelPathToUserVisiblePath(externalFileReference.GetAbsolutePath());
					}
					InstanceBuilder._DwgImportInstance = importInstance;
					InstanceBuilder._DwgTrans = importInstance.GetTransform();
				}
				// The hit point is in model coordinates.
				hitPoint = reference.GlobalPoint;
				return element.GetGeometryObjectFromReference(reference);
			}
		}
		catch (Exception ex)
		{
			// Only cancellation is reported, so callers can tell when the user ended picking and
			// when the pick failed.
			if (ex is Autodesk.Revit.Exceptions.OperationCanceledException)
			{
				exitSelection = true;
			}
		}
		return null;
	}

	/// <summary>
	/// Orders names by their text part, then by the numeric value of their trailing digits. "A2"
	/// comes before "A10", which comes before "B1".
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static int CompareByTrailingNumber(string first, string second, bool ignoreCase, CultureInfo culture)
	{
		// Every lowercase 'e' is removed before comparing, so "Level 3" is compared as "Lvl 3".
		first = first.Replace("e", string.Empty);
		second = second.Replace("e", string.Empty);
		first = first.Trim();
		second = second.Trim();
		int firstLength = first.Length;
		int secondLength = second.Length;
		int firstDigitCount = 0;
		// char.IsNumber also counts non-ASCII numerals, which Convert.ToInt32 then rejects. Such
		// cases land in the catch and compare as equal.
		for (int i = firstLength - 1; i >= 0 && char.IsNumber(first.ElementAt(i)); i--)
		{
			firstDigitCount++;
		}
		int secondDigitCount = 0;
		for (int j = secondLength - 1; j >= 0 && char.IsNumber(second.ElementAt(j)); j--)
		{
			secondDigitCount++;
		}
		// Two all-digit names are compared as text, so "10" sorts before "9". Two empty strings
		// also land here and compare equal.
		if (firstLength == firstDigitCount && secondLength == secondDigitCount)
		{
			return string.Compare(first, second, false, CultureInfo.InvariantCulture);
		}
		// An all-digit name, or an empty one, sorts before any name that has text.
		if (firstLength == firstDigitCount && secondLength > secondDigitCount)
		{
			return -1;
		}
		if (secondLength == secondDigitCount && firstLength > firstDigitCount)
		{
			return 1;
		}
		string firstText = first.Substring(0, firstLength - firstDigitCount);
		string secondText = second.Substring(0, secondLength - secondDigitCount);
		int textOrder = string.Compare(firstText, secondText, false, CultureInfo.InvariantCulture);
		if (textOrder < 0)
		{
			return -1;
		}
		if (textOrder > 0)
		{
			return 1;
		}
		// Equal text parts fall through to the numbers. A missing number counts as 0, so "A" sorts
		// before "A1".
		string firstDigits = first.Substring(firstLength - firstDigitCount, firstDigitCount);
		string secondDigits = second.Substring(secondLength - secondDigitCount, secondDigitCount);
		if (firstDigits == string.Empty)
		{
			firstDigits = "0";
		}
		if (secondDigits == string.Empty)
		{
			secondDigits = "0";
		}
		try
		{
			// Digit runs too long for an int overflow and are caught, and the two names then
			// compare equal.
			int firstNumber = Convert.ToInt32(firstDigits);
			int secondNumber = Convert.ToInt32(secondDigits);
			if (firstNumber > secondNumber)
			{
				return 1;
			}
			if (firstNumber < secondNumber)
			{
				return -1;
			}
			if (firstNumber == secondNumber)
			{
				return 0;
			}
		}
		catch (Exception)
		{
			return 0;
		}
		return 0;
	}

	/// <summary>
	/// Puts the edges of all the face's loops, outer and inner alike, into one CurveArray in loop
	/// order. A null face gives an empty array.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static CurveArray GetFaceCurveArray(Face face)
	{
		CurveArray curveArray = new CurveArray();
		if (face != null)
		{
			// The loops are not kept apart, so a face with a hole yields the outer boundary and
			// the hole's edges together.
			foreach (EdgeArray edgeLoop in face.EdgeLoops)
			{
				foreach (Edge item in edgeLoop)
				{
					curveArray.Append(item.AsCurve());
				}
			}
		}
		return curveArray;
	}

	/// <summary>
	/// Keeps only planar faces whose normal points almost straight down, which are the bottom faces
	/// of the solid. For a rectangular column body, one face out of six is kept.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static List<Face> GetSolidFaces(Solid solid)
	{
		List<PlanarFace> list = new List<PlanarFace>();
		foreach (Face face in solid.Faces)
		{
			// X and Y of the normal must each be below 0.01 and Z must be negative, which also
			// excludes upward-facing horizontal faces.
			if (face is PlanarFace planarFace && null != planarFace && Math.Abs(planarFace.FaceNormal.X) < 0.01 && Math.Abs(planarFace.FaceNormal.Y) < 0.01 && planarFace.FaceNormal.Z < 0.0)
			{
				list.Add(planarFace);
			}
		}
		return list.Cast<Face>().ToList();
	}
}
