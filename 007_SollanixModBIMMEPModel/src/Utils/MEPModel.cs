/*
 * Geometry, level and naming helpers for a Revit add-in, reached through one lazily created
 * DataConverter instance that keeps no data between calls, so its methods can be called in any
 * order once Instance() has returned. The level tests compare an element's geometry bounding box,
 * or a wall's constraint parameters, against the elevations of a top and a bottom level with a
 * small slack; all except WallOverlapsLevels skip the bottom bound when both levels share one Id.
 * The level lookups collect every Level, key it by elevation relative to a base level and pick the
 * nearest one above or below. GetCurveArrays turns the downward-facing planar faces of an
 * element's solids into curve arrays of their edges. SortByName orders objects by their Name
 * property, using a comparer that reads trailing digits as numbers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;

using System.Data;
using System.Windows;

using System.Windows.Forms;
using Sollanix.ModBIM.MEPModel.Utils;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.Utils;
using Autodesk.Revit.DB.Plumbing;

namespace Sollanix.ModBIM.MEPModel.Utils
{
  /// <summary>
  /// Singleton: the constructor is private, so the only way to get an object is Instance().
  /// </summary>
  class DataConverter
  {
    private static DataConverter instance = null;
    /// <summary>
    /// Lock object for the second, locked null check in Instance(), so that two threads that both
    /// see a null instance still create only one object.
    /// </summary>
    private static readonly object locker = new object();
    private bool initialized;
    private DataConverter()
    {
      initialized = true;
    }

    public static DataConverter Instance()
    {
      if (instance == null)
      {
        lock (locker)
        {
          if (instance == null)
          {
            instance = new DataConverter();
          }
        }
      }
      return instance;
    }

    /// <summary>
    /// Drops the cached instance, and the next Instance() call builds a new one.
    /// </summary>
    public static void Release()
    {
      if (instance != null)
      {
        instance = null;
      }
    }

    /// <summary>
    /// True when the element's bounding box lies inside the band between the two levels. Example
    /// with bottom 0, top 10 and slack s: a box from 0 to 10 passes because 0 &gt; -s and 10 &lt;
    /// 10 + s.
    /// </summary>
    public bool ElementInLevel(Document document, Element element, Level topLevel, Level bottomLevel)
    {
      bool startsAboveBottom = false;
      bool endsBelowTop = false;
      BoundingBoxXYZ boundingBox_ByGeometry = HMRevitAlgorithm.GetBoundingBox_ByGeometry(element);
      double maxZ = boundingBox_ByGeometry.Max.Z;
      double minZ = boundingBox_ByGeometry.Min.Z;
      double slack = MathTool.mmToRevit(1.0);
      double bottomElevation = bottomLevel.Elevation;
      double topElevation = topLevel.Elevation;

      // When top and bottom are the same level, the lower bound is not tested, so any element
      // below the top plus the slack passes.
      if (topLevel.Id == bottomLevel.Id || minZ > bottomElevation - slack)
      {
        startsAboveBottom = true;
      }
      if (maxZ < topElevation + slack)
      {
        endsBelowTop = true;
      }

      return startsAboveBottom && endsBelowTop;
    }

    /// <summary>
    /// True when the bounding box covers the whole band, reaching at least the top minus the slack
    /// and starting no higher than the bottom plus the slack. With bottom 0 and top 10, a box from
    /// 0 to 10 passes, and so does a box from -5 to 20.
    /// </summary>
    public bool ElementNotInLevel(Document document, Element element, Level topLevel, Level bottomLevel)
    {
      bool reachesTop = true;
      bool startsAtOrBelowBottom = true;
      BoundingBoxXYZ boundingBox_ByGeometry = HMRevitAlgorithm.GetBoundingBox_ByGeometry(element);
      double maxZ = boundingBox_ByGeometry.Max.Z;
      double minZ = boundingBox_ByGeometry.Min.Z;
      double slack = MathTool.mmToRevit(1.0);
      double bottomElevation = bottomLevel.Elevation;
      double topElevation = topLevel.Elevation;
      if (maxZ < topElevation - slack)
      {
        reachesTop = false;
      }
      if (topLevel.Id != bottomLevel.Id && minZ > bottomElevation + slack)
      {
        startsAtOrBelowBottom = false;
      }

      return reachesTop && startsAtOrBelowBottom;
    }

    /// <summary>
    /// Builds one CurveArray for each downward-facing planar face found in the element's geometry
    /// at medium detail. The faces come from SolidToFaceList, and their edges from
    /// FaceToCurveArray.
    /// </summary>
    public List<CurveArray> GetCurveArrays(Element element)
    {
      List<CurveArray> result = new List<CurveArray>();

      Autodesk.Revit.DB.Options options = new Autodesk.Revit.DB.Options();
      options.ComputeReferences = false;
      options.DetailLevel = ViewDetailLevel.Medium;
      GeometryElement geometryElement = element.get_Geometry(options);

      List<Autodesk.Revit.DB.Face> faces = new List<Autodesk.Revit.DB.Face>();
      int count = geometryElement.Count<GeometryObject>();
      IEnumerator<GeometryObject> enumerator = geometryElement.GetEnumerator();
      while (enumerator.MoveNext())
      {
        GeometryObject current = enumerator.Current;
        if (current is Solid)
        {

          // A top-level solid replaces the face list, and its faces are added to the result just
          // below.
          faces = SolidToFaceList(current as Solid);
        }
        else if (current is GeometryInstance)
        {
          // For an instance, the first solid found makes the code re-enumerate the whole instance
          // geometry and gather the faces of every non-empty solid in it. The break then stops the
          // outer scan.
          IEnumerator<GeometryObject> enumerator2 = (current as GeometryInstance).GetInstanceGeometry().GetEnumerator();
          while (enumerator2.MoveNext())
          {
            GeometryObject current2 = enumerator2.Current;
            if (current2 is Solid)
            {
              faces = new List<Autodesk.Revit.DB.Face>();
              IEnumerator<GeometryObject> enumerator3 = (current as GeometryInstance).GetInstanceGeometry().GetEnumerator();
              while (enumerator3.MoveNext())
              {
                GeometryObject current3 = enumerator3.Current;
                if (current3 is Solid)
                {
                  Solid solid2 = current3 as Solid;
                  if (solid2.Faces.Size > 0)
                  {
                    faces.AddRange(SolidToFaceList(solid2));
                  }
                }
              }
              break;
            }
          }
          enumerator2.Dispose();
        }
        // The face list is not cleared between geometry objects, so the list left by the last
        // solid or instance is what gets added here.
        if (faces.Count != 0)
        {
          foreach (Autodesk.Revit.DB.Face current4 in faces)
          {
            CurveArray curveArray = new CurveArray();
            result.Add(FaceToCurveArray(current4));
          }
        }
      }
      enumerator.Dispose();

      return result;
    }

    /// <summary>
    /// Puts the edges of every loop of the face, outer and inner alike, into one flat array, so
    /// loop boundaries are not kept. A null face gives an empty array.
    /// </summary>
    private CurveArray FaceToCurveArray(Autodesk.Revit.DB.Face face)
    {
      CurveArray curveArray = new CurveArray();
      if (face != null)
      {
        foreach (EdgeArray current in face.EdgeLoops)
        {
          foreach (Autodesk.Revit.DB.Edge current2 in current)
          {
            curveArray.Append(current2.AsCurve());
          }
        }
      }
      return curveArray;
    }

    /// <summary>
    /// Keeps only planar faces whose normal has X and Y under 0.01 in size and a negative Z. A
    /// normal of (0,0,-1) is kept, while a top face (0,0,1) or a side face is dropped.
    /// </summary>
    private List<Autodesk.Revit.DB.Face> SolidToFaceList(Solid solid)
    {
      List<Autodesk.Revit.DB.Face> list = new List<Autodesk.Revit.DB.Face>();
      List<Autodesk.Revit.DB.Face> result;
      foreach (Autodesk.Revit.DB.Face current in solid.Faces)
      {
        PlanarFace planarFace = current as PlanarFace;
        if (null != planarFace && Math.Abs(planarFace.FaceNormal.X) < 0.01 && Math.Abs(planarFace.FaceNormal.Y) < 0.01 && planarFace.FaceNormal.Z < 0.0)
        {
          list.Add(planarFace);
        }
      }
      result = list;
      return result;

    }

    /// <summary>
    /// Returns the closest level below baseLevel, or baseLevel itself when none is lower. Example:
    /// with levels at 0, 3 and 6 and a base at 3, the keys -3, 0 and 3 sort in descending order to
    /// 3, 0, -3, and the first negative key gives the level at 0.
    /// </summary>
    public Level GetDownLevel(Document document, Level baseLevel)
    {
      FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
      ElementClassFilter elementFilter = new ElementClassFilter(typeof(Level));
      IList<Element> list = filteredElementCollector.WherePasses(elementFilter).ToElements();
      Hashtable hashtable = new Hashtable();
      using (IEnumerator<Element> enumerator = list.GetEnumerator())
      {
        Level level;
        double elevation;
        while (enumerator.MoveNext())
        {
          Element current = enumerator.Current;
          level = (current as Level);
          elevation = (double)level.Elevation - baseLevel.Elevation;
          // Levels at exactly the same elevation share one key, so only the first one the
          // collector returns can be picked.
          if (!hashtable.Contains(elevation))
          {
            hashtable.Add(elevation, level);
          }
        }
      }
      ArrayList arrayList = new ArrayList(hashtable.Keys);
      arrayList.Sort();
      arrayList.Reverse();

      for (int i = 0; i < arrayList.Count; i++)
      {
        double relativeElevation = double.Parse(arrayList[i].ToString());
        if (relativeElevation < 0)
        {
          return hashtable[arrayList[i]] as Level;
        }
      }
      return baseLevel;
    }

    /// <summary>
    /// Returns the level whose Id matches the active view's generating level. It returns null when
    /// the view has no generating level or when no Level matches.
    /// </summary>
    public Level GetLevelOfActiveView(Document document)
    {
      FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
      ElementClassFilter elementFilter = new ElementClassFilter(typeof(Level));
      IList<Element> list = filteredElementCollector.WherePasses(elementFilter).ToElements();
      foreach (Element current in list)
      {
        Level level = current as Level;
        if (document.ActiveView.GenLevel != null && document.ActiveView.GenLevel.Id == level.Id)
        {
          return level;
        }
      }
      return null;
    }

    /// <summary>
    /// Mirror of GetDownLevel: the keys sort in ascending order, and the first positive key is the
    /// nearest level above. The base level is returned when nothing is higher.
    /// </summary>
    public Level GetUpLevel(Document document, Level baseLevel)
    {
      FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
      ElementClassFilter elementFilter = new ElementClassFilter(typeof(Level));
      IList<Element> list = filteredElementCollector.WherePasses(elementFilter).ToElements();
      Hashtable hashtable = new Hashtable();
      using (IEnumerator<Element> enumerator = list.GetEnumerator())
      {
        Level level;
        double elevation;
        while (enumerator.MoveNext())
        {
          Element current = enumerator.Current;
          level = (current as Level);
          elevation = (double)level.Elevation - baseLevel.Elevation;
          if (!hashtable.Contains(elevation))
          {
            hashtable.Add(elevation, level);
          }
        }
      }
      ArrayList arrayList = new ArrayList(hashtable.Keys);
      arrayList.Sort();
      for (int i = 0; i < arrayList.Count; i++)
      {
        double relativeElevation = double.Parse(arrayList[i].ToString());
        if (relativeElevation > 0)
        {
          return hashtable[arrayList[i]] as Level;
        }
      }
      return baseLevel;
    }

    /// <summary>
    /// Without the marker "既有", or when no digits sit right before it, the result is the name
    /// followed by "Copy " and the suffix. Otherwise the digit run before the marker is replaced by
    /// the suffix: "A12既有X" with suffix "5" gives "A5既有X".
    /// </summary>
    public string GetCopyName(string name, string suffix)
    {
      string plainCopy = name + "Copy " + suffix;
      if (!name.Contains("既有"))
      {
        return plainCopy;
      }
      int length = name.Length;
      int markerIndex = name.IndexOf("既有");
      string prefix = name.Substring(0, markerIndex);
      string oldValue = name.Substring(markerIndex, length - markerIndex);
      int length2 = prefix.Length;
      int digitCount = 0;
      // Counts the digits just before the marker, walking backwards. The first character that
      // int.Parse rejects ends the count.
      for (int i = length2 - 1; i >= 0; i--)
      {
        char c = prefix[i];
        try
        {
          int.Parse(c.ToString());
          digitCount++;
          continue;
        }
        catch (Exception)
        {
          break;
        }
      }
      if (digitCount == 0)
      {
        return plainCopy;
      }
      string trailingDigits = prefix.Substring(length2 - digitCount, digitCount);
      // Replace swaps every occurrence of those digits in the prefix, not only the trailing run,
      // so "A12B12既有" with suffix "5" becomes "A5B5既有".
      return prefix.Replace(trailingDigits, suffix) + oldValue;
    }

    /// <summary>
    /// Exchange sort in place, comparing each pair once for O(n²) work. T must have a public Name
    /// property whose value is not null, or the reflection calls throw.
    /// </summary>
    public void SortByName<T>(T[] items)
    {
      int count = items.Length;
      for (int i = 0; i < count; i++)
      {
        for (int j = i + 1; j < count; j++)
        {
          PropertyInfo property = typeof(T).GetProperty("Name");
          if (CompareStrWithNum(property.GetValue(items[i], null).ToString(), property.GetValue(items[j], null).ToString(), false, System.Globalization.CultureInfo.InvariantCulture) > 0)
          {
            T t = items[i];
            items[i] = items[j];
            items[j] = t;
          }
        }
      }
    }



    /// <summary>
    /// True when the wall covers the whole band. A top-constrained wall must reach the top
    /// elevation through its top level plus top offset. An unconstrained wall must have its base
    /// level elevation plus its unconnected height exceed the top by at least 0.001, so a wall from
    /// 0 with height 3 fails against a top at 3.
    /// </summary>
    public bool WallSpansLevels(Document document, Wall wall, Level topLevel, Level bottomLevel)
    {
      bool reachesTop = true;
      bool startsAtOrBelowBottom = true;
      double topElevation = topLevel.Elevation;
      double bottomElevation = bottomLevel.Elevation;
      ElementId topId = topLevel.Id;
      ElementId bottomId = bottomLevel.Id;
      Level wallBaseLevel = document.GetElement(wall.get_Parameter(BuiltInParameter.WALL_BASE_CONSTRAINT).AsElementId()) as Level;
      double baseOffset = wall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).AsDouble();
      Level wallTopLevel = document.GetElement(wall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).AsElementId()) as Level;
      double topOffset = wall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).AsDouble();
      double unconnectedHeight = wall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble();
      if (wallTopLevel != null)
      {
        if (wallTopLevel.Elevation + topOffset >= topElevation)
        {
          reachesTop = true;
        }
        else
        {
          reachesTop = false;
        }
      }
      else if (unconnectedHeight + wallBaseLevel.Elevation - topElevation >= 0.001)
      {
        reachesTop = true;
      }
      else
      {
        reachesTop = false;
      }
      // The bottom bound allows 0.001 of slack: a wall based at 0.0005 above the bottom still
      // counts as starting at it.
      if (topId != bottomId)
      {
        if (wallBaseLevel.Elevation + baseOffset - bottomElevation <= 0.001)
        {
          startsAtOrBelowBottom = true;
        }
        else
        {
          startsAtOrBelowBottom = false;
        }
      }
      else
      {
        startsAtOrBelowBottom = true;
      }
      if (reachesTop && startsAtOrBelowBottom)
      {
        return true;
      }
      return false;

    }

    /// <summary>
    /// True when the wall's vertical extent touches the band at all: its top is not below the
    /// bottom level and its base is not above the top level, each within the small tolerance.
    /// </summary>
    public bool WallOverlapsLevels(Document document, Wall wall, Level topLevel, Level bottomLevel)
    {
      bool endsAboveBottom = true;
      bool startsBelowTop = true;
      double topElevation = topLevel.Elevation;
      double bottomElevation = bottomLevel.Elevation;
      Level wallBaseLevel = document.GetElement(wall.get_Parameter(BuiltInParameter.WALL_BASE_CONSTRAINT).AsElementId()) as Level;
      double baseOffset = wall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).AsDouble();
      Level wallTopLevel = document.GetElement(wall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).AsElementId()) as Level;
      double topOffset = wall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).AsDouble();
      double unconnectedHeight = wall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble();
      double tolerance = MathTool.mmToRevit(1e-06);
      if (wallTopLevel != null)
      {
        if (wallTopLevel.Elevation + topOffset < bottomElevation - tolerance)
        {
          endsAboveBottom = false;
        }
      }
      else if (unconnectedHeight + wallBaseLevel.Elevation - bottomElevation < 0.001)
      {
        endsAboveBottom = false;
      }
      if (wallBaseLevel.Elevation + baseOffset > topElevation + tolerance)
      {
        startsBelowTop = false;
      }
      if (endsAboveBottom && startsBelowTop)
      {
        return true;
      }
      return false;

    }

    /// <summary>
    /// Formats seconds with hour, minute and second suffixes, leaving out the larger units that are
    /// zero. 3725 gives "1小时2分5秒", 125 gives "2分5秒", and 0 gives "0秒".
    /// </summary>
    public string FormatDuration(int totalSeconds)
    {
      int hours = totalSeconds / 3600;
      string secondsText = string.Empty;
      string minutesText = string.Empty;
      if (hours > 0)
      {
        string hoursText = hours.ToString() + "小时";
        minutesText = (totalSeconds % 3600 / 60).ToString() + "分";
        secondsText = (totalSeconds % 3600 % 60).ToString() + "秒";
        return hoursText + minutesText + secondsText;
      }
      int minutes = totalSeconds / 60;
      if (minutes > 0)
      {
        minutesText = minutes.ToString() + "分";
        secondsText = (totalSeconds % 60).ToString() + "秒";
        return minutesText + secondsText;
      }
      return totalSeconds.ToString() + "秒";
    }

    /// <summary>
    /// Natural-order comparer on names with spaces removed. Strings made only of digits sort before
    /// mixed ones and are compared as text, so "9" sorts after "10". Otherwise the non-digit
    /// prefixes decide, then the trailing numbers decide as integers: "Level 2" comes before
    /// "Level10".
    /// </summary>
    private int CompareStrWithNum(string first, string second, bool ignoreCase, System.Globalization.CultureInfo culture)
    {
      first = first.Replace(" ", string.Empty);
      second = second.Replace(" ", string.Empty);
      first.Trim();
      second.Trim();
      int result;
      int firstLength = first.Length;
      int secondLength = second.Length;
      int firstDigitCount = 0;
      for (int i = firstLength - 1; i >= 0; i--)
      {
        // char.IsNumber also accepts non-ASCII numeric characters. Convert.ToInt32 can reject
        // these later, and that lands in the catch.
        if (!char.IsNumber(first.ElementAt(i)))
        {
          break;
        }
        firstDigitCount++;
      }
      int secondDigitCount = 0;
      for (int j = secondLength - 1; j >= 0; j--)
      {
        if (!char.IsNumber(second.ElementAt(j)))
        {
          break;
        }
        secondDigitCount++;
      }
      if (firstLength == firstDigitCount && secondLength == secondDigitCount)
      {
        return string.Compare(first, second, false, System.Globalization.CultureInfo.InvariantCulture);
      }
      if (firstLength == firstDigitCount && secondLength > secondDigitCount)
      {
        return -1;
      }
      if (secondLength == secondDigitCount && firstLength > firstDigitCount)
      {
        return 1;
      }
      string strA = first.Substring(0, firstLength - firstDigitCount);
      string strB = second.Substring(0, secondLength - secondDigitCount);
      int prefixOrder = string.Compare(strA, strB, false, System.Globalization.CultureInfo.InvariantCulture);
      if (prefixOrder < 0)
      {
        return -1;
      }
      if (prefixOrder > 0)
      {
        return 1;
      }
      string firstNumber = first.Substring(firstLength - firstDigitCount, firstDigitCount);
      string secondNumber = second.Substring(secondLength - secondDigitCount, secondDigitCount);
      // A missing number counts as zero, so "A" and "A0" compare as equal.
      if (firstNumber == string.Empty)
      {
        firstNumber = "0";
      }
      if (secondNumber == string.Empty)
      {
        secondNumber = "0";
      }
      try
      {
        int firstValue = System.Convert.ToInt32(firstNumber);
        int secondValue = System.Convert.ToInt32(secondNumber);
        if (firstValue > secondValue)
        {
          result = 1;
        }
        else if (firstValue < secondValue)
        {
          result = -1;
        }
        else
        {
          result = 0;
        }
      }
      catch (Exception)
      {
        // A number that cannot be converted, such as one too large for an int, makes the pair
        // compare as equal.
        result = 0;
      }
      return result;
    }




  }

  /// <summary>
  /// During a copy between documents, types whose names already exist in the destination resolve to
  /// the destination's own types instead of the copied ones.
  /// </summary>
  public class MyIDuplicateTypeNamesHandler : IDuplicateTypeNamesHandler
  {
    public DuplicateTypeAction OnDuplicateTypeNamesFound(DuplicateTypeNamesHandlerArgs args)
    {
      return DuplicateTypeAction.UseDestinationTypes;
    }
  }

}
