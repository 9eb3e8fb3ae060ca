/*
 * Converts lengths, areas, volumes and Revit geometry between millimetres or metric units and
 * Revit internal units, and adds small helpers for angles, rounding, range overlap and parsing a
 * size string. Every geometric conversion bottoms out in the double overloads, which call
 * UnitUtils. Lines and arcs are rebuilt from their converted points rather than transformed in
 * place. The overlap test relies on the millimetre conversion for its 0.001 mm tolerance.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;

namespace Sollanix.QUAMEVIK.ToolKit.Revit
{
  public static class MathTool
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsDoubleRangeOverLap(double dMin1, double dMax1, double dMin2, double dMax2)
    {
      // Each range may be given in either order, so it is normalised first: for dMin1 = 5 and
      // dMax1 = 2, min1 becomes 2, and since 2 differs from dMin1, max1 becomes dMin1, which is 5.
      double min1 = dMin1 < dMax1 ? dMin1 : dMax1;
      double max1 = Math.Abs(min1 - dMin1) < MathTool.mmToRevit(0.001) ? dMax1 : dMin1;
      double min2 = dMin2 < dMax2 ? dMin2 : dMax2;
      double max2 = Math.Abs(min2 - dMin2) < MathTool.mmToRevit(0.001) ? dMax2 : dMin2;
      // Ranges whose two ends match within 0.001 mm count as overlapping and skip the disjoint
      // checks entirely.
      if (Math.Abs(min2 - min1) >= MathTool.mmToRevit(0.001) || Math.Abs(max2 - max1) >= MathTool.mmToRevit(0.001))
      {
        if (min2 > max1)
          return false;
        // Ranges that only touch at one end do not overlap: [0, 10] and [10, 20] return false,
        // while [0, 10] and [5, 20] fall through to true.
        if (Math.Abs(min2 - max1) < MathTool.mmToRevit(0.001) && max2 > max1)
          return false;
        if (max2 < min1)
          return false;
        if (Math.Abs(max2 - min1) < 0.001 && min2 < min1)
          return false;
      }
      return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static double m2ToRevit(double value)
    {
      return UnitUtils.ConvertToInternalUnits(value, DisplayUnitType.DUT_SQUARE_METERS);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static double m3ToRevit(double value)
    {
      return UnitUtils.ConvertToInternalUnits(value, DisplayUnitType.DUT_CUBIC_METERS);
    }

    /// <summary>
    /// A bound arc is rebuilt through its converted start, end and parametric midpoint, because
    /// Arc.Create needs three points; an unbound arc is returned as given.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Arc mmToRevit(Arc input)
    {
      MathTool.mmToRevit(input.Center);
      MathTool.mmToRevit(input.Radius);
      if (input.IsBound)
      {
        XYZ endPoint1 = input.GetEndPoint(0);
        XYZ endPoint2 = input.GetEndPoint(1);
        // Parameter 0.5 with normalized evaluation picks the point halfway along the arc, so the
        // rebuilt arc bends the same way as the input.
        XYZ point = input.Evaluate(0.5, true);
        XYZ start = MathTool.mmToRevit(endPoint1);
        XYZ end = MathTool.mmToRevit(endPoint2);
        XYZ pointOnArc = MathTool.mmToRevit(point);
        return Arc.Create(start, end, pointOnArc);
      }
      else
        return input;
    }

    /// <summary>
    /// Dispatches on the runtime type; curves other than lines and arcs come back unchanged and
    /// unconverted.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Curve mmToRevit(Curve input)
    {
      Line input1 = input as Line;
      if (null != input1)
        return MathTool.mmToRevit(input1);
      Arc input2 = input as Arc;
      return null == input2 ? input : (Curve) MathTool.mmToRevit(input2);
    }

    /// <summary>
    /// A bound line is rebuilt from its converted endpoints; an unbound line keeps its origin and
    /// direction, and both pass through the same scaling.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Line mmToRevit(Line input)
    {
      if (input.IsBound)
      {
        XYZ endPoint1 = input.GetEndPoint(0);
        XYZ endPoint2 = input.GetEndPoint(1);
        XYZ start = MathTool.mmToRevit(endPoint1);
        XYZ end = MathTool.mmToRevit(endPoint2);
        return Line.CreateBound(start, end);
      }
      else
      {
        XYZ origin = MathTool.mmToRevit(input.Origin);
        XYZ direction = MathTool.mmToRevit(input.Direction);
        return Line.CreateUnbound(origin, direction);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static UV mmToRevit(UV input)
    {
      return new UV(MathTool.mmToRevit(input.U), MathTool.mmToRevit(input.V));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static XYZ mmToRevit(XYZ input)
    {
      return new XYZ(MathTool.mmToRevit(input.X), MathTool.mmToRevit(input.Y), MathTool.mmToRevit(input.Z));
    }

    /// <summary>
    /// Extension on double and the base of every other mmToRevit overload; UnitUtils turns
    /// millimetres into internal units.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static double mmToRevit(this double value)
    {
      return UnitUtils.ConvertToInternalUnits(value, DisplayUnitType.DUT_MILLIMETERS);
    }

    /// <summary>
    /// Splits on the first x or X, so "300x200" gives 300, 200 and true. Text with no x, or with x
    /// at the start, returns false with both outputs left at 1. A failing TryParse overwrites its
    /// output with 0, so "300x" yields 300 and 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool ParseRectangleSize(string sizeStr, out int width, out int height)
    {
      width = 1;
      height = 1;
      if (!string.IsNullOrEmpty(sizeStr))
      {
        int separatorIndex = sizeStr.IndexOf("x", StringComparison.OrdinalIgnoreCase);
        if (separatorIndex > 0)
        {
          string s1 = sizeStr.Substring(0, separatorIndex);
          string s2 = sizeStr.Substring(separatorIndex + 1);
          if (int.TryParse(s1, out width) && int.TryParse(s2, out height))
            return true;
        }
      }
      return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static double RevitTom2(double value)
    {
      return UnitUtils.ConvertFromInternalUnits(value, DisplayUnitType.DUT_SQUARE_METERS);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static double RevitTom3(double value)
    {
      return UnitUtils.ConvertFromInternalUnits(value, DisplayUnitType.DUT_CUBIC_METERS);
    }

    /// <summary>
    /// Mirror of the millimetre-to-internal arc overload, converting the other way with the same
    /// three-point rebuild.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Arc RevitTomm(Arc input)
    {
      MathTool.RevitTomm(input.Center);
      MathTool.RevitTomm(input.Radius);
      if (input.IsBound)
      {
        XYZ endPoint1 = input.GetEndPoint(0);
        XYZ endPoint2 = input.GetEndPoint(1);
        XYZ point = input.Evaluate(0.5, true);
        XYZ start = MathTool.RevitTomm(endPoint1);
        XYZ end = MathTool.RevitTomm(endPoint2);
        XYZ pointOnArc = MathTool.RevitTomm(point);
        return Arc.Create(start, end, pointOnArc);
      }
      else
        return input;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Curve RevitTomm(Curve input)
    {
      Line input1 = input as Line;
      if (null != input1)
        return MathTool.RevitTomm(input1);
      Arc input2 = input as Arc;
      return null == input2 ? input : (Curve) MathTool.RevitTomm(input2);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Line RevitTomm(Line input)
    {
      if (input.IsBound)
      {
        XYZ endPoint1 = input.GetEndPoint(0);
        XYZ endPoint2 = input.GetEndPoint(1);
        XYZ start = MathTool.RevitTomm(endPoint1);
        XYZ end = MathTool.RevitTomm(endPoint2);
        return Line.CreateBound(start, end);
      }
      else
      {
        XYZ origin = MathTool.RevitTomm(input.Origin);
        XYZ direction = MathTool.RevitTomm(input.Direction);
        return Line.CreateUnbound(origin, direction);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static UV RevitTomm(UV input)
    {
      return new UV(MathTool.RevitTomm(input.U), MathTool.RevitTomm(input.V));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static XYZ RevitTomm(XYZ input)
    {
      return new XYZ(MathTool.RevitTomm(input.X), MathTool.RevitTomm(input.Y), MathTool.RevitTomm(input.Z));
    }

    /// <summary>
    /// Base of every RevitTomm overload, converting internal units back to millimetres.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static double RevitTomm(this double value)
    {
      return UnitUtils.ConvertFromInternalUnits(value, DisplayUnitType.DUT_MILLIMETERS);
    }

    /// <summary>
    /// Midpoints round away from zero, so 2.5 at zero digits gives 3 and -2.5 gives -3, not the
    /// default even rounding.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static double Round(double dValue, int digits)
    {
      return Math.Round(dValue, digits, MidpointRounding.AwayFromZero);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static double ToAngle(double dRadian)
    {
      return dRadian * 180.0 / Math.PI;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static double ToRadian(double angle)
    {
      // The factor is pi divided by 180, so 180 degrees gives pi, the inverse of ToAngle.
      return angle * 0.017453292519943295;
    }
  }
}
