/*
 * Stateless helpers for Revit geometry and binary data: marshalling byte arrays into structs,
 * flattening or re-leveling lines and arcs, reversing curves, finding an arc's midpoint and
 * converting CAD files after a header check. SafeCreateCurve, its overload, SafeCreateArcAtArc and
 * Get2DCurve catch exceptions and return null, so callers must handle null. CalculatMidPoint
 * rotates a vector with RotateTo, which applies TransformPoint. ReverseCurve builds on
 * CalculatMidPoint, and SafeCreateArcAtArc combines Get2DCurve with SafeCreateCurve.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using Autodesk.Revit.DB;


namespace Sollanix.ModBIM.MEPModel.Utils
{
    public class ParamsHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object BytesToStruct(byte[] bytes, Type strcutType)
        {
            // Copies exactly the struct's marshalled size from bytes, so a shorter array makes
            // Marshal.Copy throw. The unmanaged buffer is still freed in finally.
            int size = Marshal.SizeOf(strcutType);
            IntPtr intPtr = Marshal.AllocHGlobal(size);
            object result;
            try
            {
                Marshal.Copy(bytes, 0, intPtr, size);
                result = Marshal.PtrToStructure(intPtr, strcutType);
            }
            finally
            {
                Marshal.FreeHGlobal(intPtr);
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object BytesToStruct(byte[] bytes, Type strcutType, int size)
        {
            // Allocates the larger of size and the marshalled size, so a short array can be read.
            // Example: a 12-byte struct with size 8 gets 12 bytes, and the last 4 are zero.
            int alloc = Math.Max(size, Marshal.SizeOf(strcutType));
            IntPtr intPtr = Marshal.AllocHGlobal(alloc);
            object result;
            try
            {
                // Zero-fills the whole buffer first, because AllocHGlobal does not clear memory
                // and the tail past size would otherwise hold leftover bytes.
                Marshal.Copy(new byte[alloc], 0, intPtr, alloc);
                Marshal.Copy(bytes, 0, intPtr, size);
                result = Marshal.PtrToStructure(intPtr, strcutType);
            }
            finally
            {
                Marshal.FreeHGlobal(intPtr);
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XYZ CalculatMidPoint(Arc arc)
        {
            XYZ normal = arc.Normal;
            XYZ endPoint = arc.GetEndPoint(0);
            XYZ endPoint2 = arc.GetEndPoint(1);
            XYZ center = arc.Center;
            // A downward normal reverses the arc's sense as seen from +Z. Swapping the ends keeps
            // the sweep below counterclockwise about +Z, from start to end.
            if (normal.Z < 0.0)
            {
                XYZ xyz = endPoint;
                endPoint = endPoint2;
                endPoint2 = xyz;
            }
            XYZ startVector = endPoint - center;
            double length = startVector.GetLength();
            XYZ startDirection = startVector.Normalize();
            double startAngle = XYZ.BasisX.AngleOnPlaneTo(endPoint - center, XYZ.BasisZ);
            double endAngle = XYZ.BasisX.AngleOnPlaneTo(endPoint2 - center, XYZ.BasisZ);
            // Angles from AngleOnPlaneTo lie in [0, 2π), so a start above the end means the arc
            // crosses +X. Subtracting 2π makes the sweep positive: 300° and 60° become -60° and
            // 60°, giving a half sweep of 60°.
            if (startAngle > endAngle)
            {
                startAngle -= 6.28318530717959;
            }
            double angle = (endAngle - startAngle) / 2.0;
            // Turning the start direction by the half sweep about Z points at the arc's middle.
            // Scaling by the start radius puts the point on the arc.
            XYZ midDirection = RotateTo(startDirection, angle, XYZ.BasisZ).Normalize();
            return center + midDirection * length;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ConvertCadFile(string filePath)
        {
            string result;
            string outputPath = filePath;
            try
            {
                // Only the first six bytes are read as a signature, and the stream is closed
                // before any converter runs.
                FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                byte[] header = new byte[6];
                fileStream.Read(header, 0, 6);
                fileStream.Close();
                // Only a header reading exactly "AC1009" is converted. Any other file, or any
                // exception on the way, returns the input path unchanged.
                if (Encoding.Default.GetString(header) == "AC1009")
                {
                    string directoryName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    // The output path is fixed: temp.dxf in the parent of the folder holding the
                    // executing assembly.
                    outputPath = Directory.GetParent(directoryName).FullName + "\\temp.dxf";
                    Process process = new Process();
                    new ProcessStartInfo();
                    process.StartInfo.FileName = Directory.GetParent(directoryName).FullName + "\\Config\\ODAConvert.exe";
                    string configDirectory = Directory.GetParent(directoryName).FullName + "\\Config";
                    // Passes the Config folder, the input path and the output path, each quoted,
                    // then fixed option tokens.
                    process.StartInfo.Arguments = string.Concat(new string[]
                    {
                        "\"",
                        configDirectory,
                        "\" \"",
                        filePath,
                        "\" \"",
                        outputPath,
                        "\" ACAD2010 DXF 0 1"
                    });
                    process.Start();
                    // Blocks until the converter exits. The exit code is not read, so the temp
                    // path is returned whatever the outcome.
                    process.WaitForExit();
                    return outputPath;
                }
                result = filePath;
            }
            catch (Exception ex)
            {
                result = filePath;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetAngle(XYZ vector)
        {
            // Gives the counterclockwise angle in [0, 2π) from +X to the vector projected on the
            // XY plane; for example, (0, 1, 0) gives π/2.
            XYZ basisX = new XYZ(1.0, 0.0, 0.0);
            XYZ normal = new XYZ(0.0, 0.0, 1.0);
            return basisX.AngleOnPlaneTo(vector, normal);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReverseCurve(ref Curve curve)
        {
            // Matches the exact runtime type name, so only Arc and Line are reversed and any other
            // curve is left as it is.
            if (curve.GetType().Name == "Arc")
            {
                XYZ endPoint = curve.GetEndPoint(1);
                XYZ endPoint2 = curve.GetEndPoint(0);
                // The rebuilt arc passes through the old midpoint, so it keeps its shape with its
                // ends swapped.
                XYZ pointOnArc = ParamsHelper.CalculatMidPoint((Arc)curve);
                curve = Arc.Create(endPoint, endPoint2, pointOnArc);
            }
            // After the arc branch, curve is an Arc, so this test fails for it and nothing is
            // reversed twice.
            if(curve.GetType().Name== "Line")
            {
                XYZ endPoint3 = curve.GetEndPoint(1);
                XYZ endPoint4 = curve.GetEndPoint(0);
                curve = Line.CreateBound(endPoint3, endPoint4);
            }
            
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XYZ RotateTo(XYZ vector, double angle, XYZ axis)
        {
            // The rotation axis passes through the origin, so TransformPoint adds a zero Origin
            // and only the direction turns.
            Transform transform = Transform.CreateRotationAtPoint(axis, angle, new XYZ(0.0, 0.0, 0.0));
            return ParamsHelper.TransformPoint(vector, transform);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Curve Get2DCurve(Curve curve)
        {
            Curve result;
            try
            {
                // Lines are projected to Z = 0. A projection too short for CreateBound, such as
                // that of a vertical line, yields null.
                if (curve is Line)
                {
                    Line line = curve as Line;
                    XYZ endPoint = line.GetEndPoint(0);
                    endPoint = new XYZ(endPoint.X, endPoint.Y, 0.0);
                    XYZ endPoint2 = line.GetEndPoint(1);
                    endPoint2 = new XYZ(endPoint2.X, endPoint2.Y, 0.0);
                    try
                    {
                        result = Line.CreateBound(endPoint, endPoint2);
                        return result;
                    }
                    catch
                    {
                        result = null;
                        return result;
                    }
                }
                if (!(curve is Arc))
                {
                    return null;
                }
                Arc arc = curve as Arc;
                // An arc whose center lies within 0.001 of Z = 0 is returned as it is, with its
                // end points not flattened.
                if (Math.Abs(arc.Center.Z) <= 0.001)
                {
                    result = arc;
                }
                else
                {
                    if (arc.IsBound)
                    {
                        XYZ endPoint3 = arc.GetEndPoint(0);
                        endPoint3 = new XYZ(endPoint3.X, endPoint3.Y, 0.0);
                        double endParameter = arc.GetEndParameter(0);
                        double endParameter2 = arc.GetEndParameter(1);
                        // The point at the mean end parameter lies halfway along the arc and fixes
                        // which way the flattened arc bends.
                        XYZ xyz = arc.Evaluate((endParameter + endParameter2) / 2.0, false);
                        xyz = new XYZ(xyz.X, xyz.Y, 0.0);
                        XYZ endPoint4 = arc.GetEndPoint(1);
                        endPoint4 = new XYZ(endPoint4.X, endPoint4.Y, 0.0);
                        try
                        {
                            result = Arc.Create(endPoint3, endPoint4, xyz);
                            return result;
                        }
                        catch
                        {
                            result = null;
                            return result;
                        }
                    }
                    // An unbound arc is rebuilt as a full 0 to 2π circle with the same center and
                    // radius, with world X and Y as its axes.
                    XYZ xaxis = new XYZ(1.0, 0.0, 0.0);
                    result = Arc.Create(arc.Center, arc.Radius, 0.0, 6.28318530717959, xaxis, new XYZ(0.0, 1.0, 0.0));
                }
            }
            catch (Exception e)
            {
                result = null;
                return result;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Arc SafeCreateArcAtArc(Arc arc, XYZ firstPt, XYZ secondPt)
        {
            Arc result;
            // The chord midpoint sets the direction from the arc's center along which the new
            // arc's middle point is found.
            XYZ pointOnArc = (firstPt + secondPt) / 2.0;
            IntersectionResultArray intersectionResultArray = null;
            Line line = null;
            try
            {
                XYZ xyz = arc.Center;
                xyz = new XYZ(xyz.X, xyz.Y, 0.0);
                XYZ xyz2 = new XYZ(pointOnArc.X, pointOnArc.Y, 0.0) - xyz;
                // A segment from the flattened center through the midpoint, stretched 1000 times,
                // is cut with the flattened arc. For example, center (0,0) and midpoint (3,4) give
                // an end at (3000,4000).
                Line line2 = Line.CreateBound(xyz, xyz + xyz2 * 1000.0);
                line = line2;
                if (line2 != null && line.Intersect(ParamsHelper.Get2DCurve(arc), out intersectionResultArray) == SetComparisonResult.Overlap && intersectionResultArray != null && intersectionResultArray.Size > 0)
                {
                    XYZ xyzpoint = intersectionResultArray[0].XYZPoint;
                    // The hit is lifted to firstPt's elevation. Given a third point,
                    // SafeCreateCurve returns an Arc or null, so the cast holds.
                    xyzpoint = new XYZ(xyzpoint.X, xyzpoint.Y, firstPt.Z);
                    return (Arc)ParamsHelper.SafeCreateCurve(firstPt, secondPt, xyzpoint);
                }
                result = null;
            }
            catch (Exception ex)
            {
                result = null;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Curve SafeCreateByCurve(Curve WallCurve, double dZval = 0.0)
        {
            // Rebuilds a line or arc on the plane Z = dZval. Other curve types give null, and so
            // does a failed creation in SafeCreateCurve.
            XYZ endPoint = WallCurve.GetEndPoint(0);
            XYZ endPoint2 = WallCurve.GetEndPoint(1);
            if (WallCurve is Line)
            {
                return (Line)SafeCreateCurve(new XYZ(endPoint.X, endPoint.Y, dZval), new XYZ(endPoint2.X, endPoint2.Y, dZval), null);
            }
            if (!(WallCurve is Arc))
            {
                return null;
            }
            Arc arc = WallCurve as Arc;
            double endParameter = arc.GetEndParameter(0);
            double endParameter2 = arc.GetEndParameter(1);
            // The mid-parameter point, moved to dZval, keeps the rebuilt arc bending the same way
            // as the original.
            XYZ xyz = arc.Evaluate((endParameter + endParameter2) / 2.0, false);
            xyz = new XYZ(xyz.X, xyz.Y, dZval);
            return (Arc)SafeCreateCurve(new XYZ(endPoint.X, endPoint.Y, dZval), new XYZ(endPoint2.X, endPoint2.Y, dZval), xyz);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Curve SafeCreateCurve(XYZ end0, XYZ end1, XYZ pointOnArc = null)
        {
            Curve result;
            // A non-null third point selects an arc through all three points; otherwise a bound
            // line is built. Creation errors return null instead of propagating.
            if (pointOnArc != null)
            {
                try
                {
                    result = Arc.Create(end0, end1, pointOnArc);
                    return result;
                }
                catch
                {
                    result = null;
                    return result;
                }
            }
            try
            {
                result = Line.CreateBound(end0, end1);
            }
            catch
            {
                result = null;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Arc SafeCreateCurve(XYZ center, double radius, double startAngle, double endAngle, XYZ xAxis, XYZ yAxis)
        {
            Arc result;
            // Any error from the angle-based arc constructor becomes a null result.
            try
            {
                result = Arc.Create(center, radius, startAngle, endAngle, xAxis, yAxis);
            }
            catch
            {
                result = null;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShowNoFileInfo()
        {
            // Shows a modal message box with fixed text and caption, returning once the user
            // closes it.
            MessageBox.Show("未找到参数文件!", "提示");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XYZ TransformPoint(XYZ point, Transform transform)
        {
            // Applies the full transform by hand: each coordinate scales its basis vector, then
            // Origin is added. For example, a translation by (1,0,0) maps (2,3,0) to (3,3,0).
            double x = point.X;
            double y = point.Y;
            double z = point.Z;
            XYZ basisX = transform.BasisX;
            XYZ basisY = transform.BasisY;
            XYZ basisZ = transform.BasisZ;
            XYZ origin = transform.Origin;
            double newX = x * basisX.X + y * basisY.X + z * basisZ.X + origin.X;
            double newY = x * basisX.Y + y * basisY.Y + z * basisZ.Y + origin.Y;
            double newZ = x * basisX.Z + y * basisY.Z + z * basisZ.Z + origin.Z;
            return new XYZ(newX, newY, newZ);
        }

        /// <summary>
        /// Every other member is static and the class holds no fields, so instances carry no state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParamsHelper()
        {
        }
    }
}
