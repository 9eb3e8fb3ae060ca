/*
 * Converts between Revit curves and element parameter objects on one side and flat structs in
 * unmanaged memory on the other, with lengths converted by MathTool.RevitTomm and mmToRevit. The
 * export methods allocate blocks with AllocHGlobal and return them inside structs that the caller
 * then owns; only FreeJHStrAry4C releases such a block here. The import methods walk the same
 * layouts back with per-kind cursors, and Curve4CToCurve and SpecialToCurve also chain the curves
 * end to end into one loop. The grouping methods (beams, doors, rooms, walls, columns) collect
 * input indices in dictionaries and then emit one grouped parameter object per key. CreateSymbol
 * turns a shape code and its numbers into a section symbol for the column groups.
 */
using Autodesk.Revit.DB;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using Sollanix.ModBIM.CivilModel.StructureAPI.DataType;
using Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam;
using ColumnParam = Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam.ColumnParam;
namespace Sollanix.ModBIM.CivilModel.Utils
{
    /// <summary>
    /// Stateless static helpers: no field is shared between calls, so each method works only on its
    /// arguments and the unmanaged blocks they point to.
    /// </summary>
    public class ParamsHelper
    {
        /// <summary>
        /// Groups beams that share a BeamType key built from name, size and offset. It emits one
        /// BeamsParam per group, whose arrays hold each member's curve, offset and size in input
        /// order; the group's name, size and offset come from its first member.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BeamsParam[] BeamToBeams(BeamParam[] beamAry)
        {
            // The value lists hold indices into beamAry, not copies, so the second pass reads the
            // original entries.
            Dictionary<BeamType, List<int>> dictionary = new Dictionary<BeamType, List<int>>();
            for (int i = 0; i < beamAry.GetLength(0); i++)
            {
                List<int> obj = new List<int>();
                BeamType key = new BeamType(beamAry[i]._Name, beamAry[i]._Size, beamAry[i]._offset);
                // When the key is absent, TryGetValue sets obj to null, which selects the branch
                // that starts a new list; the list created just above is discarded in both cases.
                dictionary.TryGetValue(key, out obj);
                if (obj != null)
                {
                    // Removing and re-adding keeps one entry per key; the same list comes back
                    // with the new index appended.
                    dictionary.Remove(key);
                }
                else
                {
                    obj = new List<int>();
                }
                obj.Add(i);
                dictionary.Add(key, obj);
            }
            List<BeamsParam> list = new List<BeamsParam>();
            foreach (KeyValuePair<BeamType, List<int>> keyValuePair in dictionary)
            {
                List<int> value = keyValuePair.Value;
                bool flag = true;
                global::Autodesk.Revit.DB.Curve[] array = new global::Autodesk.Revit.DB.Curve[value.Count];
                string yuanWeiName = string.Empty;
                double offset = 0.0;
                double[] array2 = new double[value.Count];
                TMPoint size = default(TMPoint);

                TMPoint[] array3 = new TMPoint[value.Count];
                for (int j = 0; j < value.Count; j++)
                {
                    array[j] = beamAry[value[j]]._Curve;
                    array2[j] = beamAry[value[j]]._YuanWeioffset;
                    array3[j] = beamAry[value[j]]._YuanWeiSize;
                    if (flag)
                    {
                        yuanWeiName = beamAry[value[j]]._Name;
                        offset = beamAry[value[j]]._offset;
                        size = beamAry[value[j]]._Size;
                        flag = false;
                    }
                }
                // The first member's name is passed for both name arguments, and the last argument
                // is empty.
                BeamsParam item = new BeamsParam(array, yuanWeiName, yuanWeiName, size, offset, array3, array2, string.Empty);
                list.Add(item);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Copies the first Marshal.SizeOf(strcutType) bytes of bytes into a temporary unmanaged
        /// block and marshals them into a boxed instance of strcutType. bytes must be at least that
        /// long or Marshal.Copy throws; the readers in this class pass 512-byte buffers, which
        /// limits the struct size they can use.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object BytesToStruct(byte[] bytes, Type strcutType)
        {
            int num = Marshal.SizeOf(strcutType);
            IntPtr intPtr = Marshal.AllocHGlobal(num);
            object obj;
            try
            {
                Marshal.Copy(bytes, 0, intPtr, num);
                obj = Marshal.PtrToStructure(intPtr, strcutType);
            }
            finally
            {
                // Freeing in finally releases the block even when the copy or the marshaling
                // throws.
                Marshal.FreeHGlobal(intPtr);
            }
            return obj;
        }

        /// <summary>
        /// Marshals only the first size bytes of bytes; the allocation is the larger of size and
        /// the struct size, so both copies below fit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object BytesToStruct(byte[] bytes, Type strcutType, int size)
        {
            // bytes must hold at least size bytes; the buffer is zero-filled to at least the struct's size.
            int alloc = Math.Max(size, Marshal.SizeOf(strcutType));
            IntPtr intPtr = Marshal.AllocHGlobal(alloc);
            object obj;
            try
            {
                // AllocHGlobal does not clear memory, so without this zero copy the fields past
                // size would hold leftover contents. For a 24-byte struct and a size of 8, the
                // last 16 bytes read as zero.
                Marshal.Copy(new byte[alloc], 0, intPtr, alloc);
                Marshal.Copy(bytes, 0, intPtr, size);
                obj = Marshal.PtrToStructure(intPtr, strcutType);
            }
            finally
            {
                Marshal.FreeHGlobal(intPtr);
            }
            return obj;
        }

        /// <summary>
        /// Returns the point halfway along the arc, measured counterclockwise about +Z from its
        /// start to its end. The start direction from the center is rotated by half the sweep and
        /// scaled back to the radius.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static global::Autodesk.Revit.DB.XYZ CalculatMidPoint(global::Autodesk.Revit.DB.Arc arc)
        {
            global::Autodesk.Revit.DB.XYZ normal = arc.Normal;
            global::Autodesk.Revit.DB.XYZ endPoint = arc.GetEndPoint(0);
            global::Autodesk.Revit.DB.XYZ endPoint2 = arc.GetEndPoint(1);
            global::Autodesk.Revit.DB.XYZ center = arc.Center;
            // With a downward normal the arc runs clockwise in plan, so swapping the ends makes
            // start-to-end counterclockwise, which the angle arithmetic below assumes.
            if (normal.Z < 0.0)
            {
                global::Autodesk.Revit.DB.XYZ xyz = endPoint;
                endPoint = endPoint2;
                endPoint2 = xyz;
            }
            global::Autodesk.Revit.DB.XYZ xyz2 = endPoint - center;
            double length = xyz2.GetLength();
            global::Autodesk.Revit.DB.XYZ p = xyz2.Normalize();
            // Both angles are measured from +X about +Z and lie in [0, 2π).
            double num = XYZ.BasisX.AngleOnPlaneTo(endPoint - center, XYZ.BasisZ);
            double num2 = XYZ.BasisX.AngleOnPlaneTo(endPoint2 - center, XYZ.BasisZ);
            // If the sweep crosses +X, the start angle is the larger one, and subtracting 2π makes
            // the difference the positive sweep. For a start at 350° (6.109) and an end at 10°
            // (0.175), the start becomes −0.175, the half sweep is 0.175 (10°), and the start
            // direction rotated by 10° points along +X.
            if (num > num2)
            {
                num -= 6.2831853071795862;
            }
            double num3 = (num2 - num) / 2.0;
            // RotateTo turns about an axis through the origin, so the unit direction relative to
            // the center is rotated rather than the end point itself.
            global::Autodesk.Revit.DB.XYZ p2 = ParamsHelper.RotateTo(p, num3, global::Autodesk.Revit.DB.XYZ.BasisZ).Normalize();
            return center + p2 * length;
        }

        /// <summary>
        /// Builds one CapsParam per ColumnsParam in the same order, keeping the symbol, names,
        /// offset and concrete level; GetCapParams copies each location and rotation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CapsParam[] ColumnsToCaps(ColumnsParam[] column)
        {
            CapsParam[] array = new CapsParam[column.GetLength(0)];
            for (int i = 0; i < column.GetLength(0); i++)
            {
                CapsParam capsParam = new CapsParam(column[i]._SymbolParam, column[i]._Name, column[i]._SymbolName, column[i]._Offset, ParamsHelper.GetCapParams(column[i]._ColumnParam), column[i]._strConcreteLevel);
                array[i] = capsParam;
            }
            return array;
        }

        /// <summary>
        /// Same mapping to piles, except that the offset is always 0.0 instead of the column's
        /// offset.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PilesParam[] ColumnsToPiles(ColumnsParam[] column)
        {
            PilesParam[] array = new PilesParam[column.GetLength(0)];
            for (int i = 0; i < column.GetLength(0); i++)
            {
                PilesParam pilesParam = new PilesParam(column[i]._SymbolParam, column[i]._Name, column[i]._SymbolName, 0.0, ParamsHelper.GetPileParams(column[i]._ColumnParam), column[i]._strConcreteLevel);
                array[i] = pilesParam;
            }
            return array;
        }

        /// <summary>
        /// Exports the plan center and radius (Z is dropped) and start and end angles from +X in
        /// [0, 2π). For an arc whose normal has a non-zero Z, the angles are ordered so that start
        /// to end runs counterclockwise about +Z, and IsReverse records whether the Revit arc ran
        /// the other way.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ArcExport ConvertArc(global::Autodesk.Revit.DB.Arc arc)
        {
            ArcExport result = default(ArcExport);
            result.CenterX = MathTool.RevitTomm(arc.Center.X);
            result.CenterY = MathTool.RevitTomm(arc.Center.Y);
            result.Radius = MathTool.RevitTomm(arc.Radius);
            global::Autodesk.Revit.DB.XYZ xyz = null;
            double num = 0.0;
            double num2 = 0.0;
            // An unbound arc has no end points, so it is exported as the full circle from 0 to 2π.
            if (!arc.IsBound)
            {
                num = 0.0;
                num2 = 6.2831853071795862;
            }
            else
            {
                xyz = arc.GetEndPoint(0) - arc.Center;
                global::Autodesk.Revit.DB.XYZ xyz2 = arc.GetEndPoint(1) - arc.Center;
                num = ParamsHelper.GetAngle(xyz);
                num2 = ParamsHelper.GetAngle(xyz2);
            }
            // A normal with Z of exactly 0 also takes the reversed branch. For example, an arc
            // about the origin from (0,1) to (1,0) with normal −Z gives angles π/2 and 0, which
            // are swapped to start 0 and end π/2 with IsReverse 1. That is the same range as the
            // counterclockwise arc from (1,0) to (0,1), which has IsReverse 0.
            if (arc.Normal.Z > 0.0)
            {
                result.StartAngle = num;
                result.EndAngle = num2;
                result.IsReverse = 0;
            }
            else
            {
                result.StartAngle = num2;
                result.EndAngle = num;
                result.IsReverse = 1;
            }
            return result;
        }

        /// <summary>
        /// Reads the first six bytes of the file. When those bytes, decoded with the default
        /// encoding, equal the string ol99ukmDA returns for 1870, it runs an external program and
        /// returns the output path passed to that program; otherwise it returns filePath unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ConvertCadFile(string filePath)
        {
            string result;
            string text = filePath;
            try
            {
                // FileShare.ReadWrite lets the header be read while another process has the file
                // open for writing. A file shorter than six bytes leaves the rest of the array
                // zero.
                FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                byte[] array = new byte[6];
                fileStream.Read(array, 0, 6);
                fileStream.Close();
                if (Encoding.Default.GetString(array) == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1870))
                {
                    // The program path, one argument path and the output path are all built from
                    // the parent of the directory that holds this assembly.
                    string CurrentaAsmPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    text = Directory.GetParent(CurrentaAsmPath).FullName + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1886);
                    Process process = new Process();
                    process.StartInfo.FileName = Directory.GetParent(CurrentaAsmPath).FullName + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1940);
                    string argPath = Directory.GetParent(CurrentaAsmPath).FullName + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(2020);
                    object[] arg = new object[7];
                    arg[0] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(2070);
                    arg[1] = argPath;
                    arg[2] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(2102);
                    arg[3] = filePath;
                    arg[4] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(2126);
                    arg[5] = text;
                    arg[6] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(2136);
                    // The seven parts are concatenated without added separators, so any spacing or
                    // quoting between them must come from the fixed strings.
                    process.StartInfo.Arguments = string.Concat(arg);
                    process.Start();
                    // Blocking until exit means the output path is returned only after the program
                    // has finished.
                    process.WaitForExit();
                    result = text;
                }
                else
                {
                    result = filePath;
                }
            }
            catch (Exception)
            {
                // Any failure, such as a missing file or a program that cannot start, falls back
                // to the original path.
                result = filePath;
            }
            return result;
        }

        /// <summary>
        /// Exports only X and Y of both end points, converted with RevitTomm; Z is dropped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LineExport ConvertLine(Line line)
        {
            return new LineExport
            {
                X1 = MathTool.RevitTomm(line.GetEndPoint(0).X),
                Y1 = MathTool.RevitTomm(line.GetEndPoint(0).Y),
                X2 = MathTool.RevitTomm(line.GetEndPoint(1).X),
                Y2 = MathTool.RevitTomm(line.GetEndPoint(1).Y)
            };
        }

        /// <summary>
        /// Inverse of ConvertArc: builds an arc at Z=0 in the XY plane with angles from +X.
        /// IsReverse is not read, so the result always runs counterclockwise. Arc.Create throws on
        /// values it rejects; the readers that need null instead call SafeCreateCurve with the same
        /// arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static global::Autodesk.Revit.DB.Arc ConvertToArc(ArcExport arcExport)
        {
            return global::Autodesk.Revit.DB.Arc.Create(new global::Autodesk.Revit.DB.XYZ(MathTool.mmToRevit(arcExport.CenterX), MathTool.mmToRevit(arcExport.CenterY), 0.0), MathTool.mmToRevit(arcExport.Radius), arcExport.StartAngle, arcExport.EndAngle, new global::Autodesk.Revit.DB.XYZ(1.0, 0.0, 0.0), new global::Autodesk.Revit.DB.XYZ(0.0, 1.0, 0.0));
        }

        /// <summary>
        /// Builds a line at Z=0 from the two exported end points; Line.CreateBound throws if the
        /// points are too close.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static global::Autodesk.Revit.DB.Line ConvertToLine(LineExport line)
        {
            return global::Autodesk.Revit.DB.Line.CreateBound(new global::Autodesk.Revit.DB.XYZ(MathTool.mmToRevit(line.X1), MathTool.mmToRevit(line.Y1), 0.0), new global::Autodesk.Revit.DB.XYZ(MathTool.mmToRevit(line.X2), MathTool.mmToRevit(line.Y2), 0.0));
        }

        /// <summary>
        /// Builds a section symbol from a shape code 0–11 and a parameter array. Lengths are
        /// converted with mmToRevit and passed to each shape's constructor in the order its case
        /// sets up. An unknown code returns null, and param must be long enough for the chosen case
        /// or indexing throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SymbolParam CreateSymbol(string name, int type, double[] param)
        {
            // π to 14 decimals; the angles below are fractions of it, so 0.4π is 72°, 0.3π is 54°
            // and π/6 is 30°.
            double num = 3.14159265358979;
            switch (type)
            {
                case 0:
                    return new Sphere(name, 0.0, 0.0, MathTool.mmToRevit(param[0]));
                case 1:
                    // Square: both sides take param[0].
                    return new HyRectangle(name, 0.0, 0.0, MathTool.mmToRevit(param[0]), MathTool.mmToRevit(param[0]));
                case 2:
                    {
                        // With s as the converted param[0] and s = 1, the values passed are cos
                        // 72°·s = 0.309, s/2 = 0.5 twice, the same 0.309, cos 54°·s = 0.588, sin
                        // 72°·s − 0.688 = 0.263, and tan 54°·s/2 = 0.688, in that order.
                        double num2 = MathTool.mmToRevit(param[0]);
                        double num3 = Math.Cos(0.4 * num) * num2;
                        double num4 = num2 / 2.0;
                        double num5 = num4;
                        double num6 = num3;
                        double num7 = Math.Cos(0.3 * num) * num2;
                        double num8 = Math.Tan(0.3 * num) * num2 / 2.0;
                        double num9 = Math.Sin(0.4 * num) * num2 - num8;
                        return new Pentagon(name, 0.0, 0.0, num3, num4, num5, num6, num7, num9, num8);
                    }
                case 3:
                    {
                        // num2 is half of param[0], and num11 is num2·tan 30°. A converted
                        // param[0] of 2 gives num2 = 1, num11 = 0.577 and num12 = 1.155.
                        double num2 = MathTool.mmToRevit(param[0]) / 2.0;
                        double num10 = num2;
                        double num11 = Math.Tan(num / 6.0) * num2;
                        double num12 = num11 * 2.0;
                        double num13 = num11;
                        return new Sexangle(name, 0.0, 0.0, num11, num12, num13, num2, num10);
                    }
                case 4:
                    {
                        double num14 = MathTool.mmToRevit(param[0]);
                        double num15 = MathTool.mmToRevit(param[1]);
                        // param[2] is used as an angle in radians and is not converted. With
                        // param[2] = π/3 and a converted param[1] of 1, the cosine term is cos
                        // 120° = −0.5 and the sine term is sin 120° = 0.866; the cosine term is
                        // negative for any angle below π/2.
                        double num16 = param[2];
                        double num17 = Math.Cos(num - num16) * num15;
                        double num18 = num14;
                        double num19 = num17;
                        double num20 = Math.Sin(num - num16) * num15;
                        double num21 = num20;
                        return new Sexangle(name, 0.0, 0.0, num17, num18, num19, num20, num21);
                    }
                case 5:
                    {
                        // The five converted lengths are only reordered for Sexangle2, which
                        // receives param[2], param[1], param[0], param[1], param[4] and param[3].
                        double num22 = MathTool.mmToRevit(param[0]);
                        double num23 = MathTool.mmToRevit(param[1]);
                        double num24 = MathTool.mmToRevit(param[2]);
                        double num25 = MathTool.mmToRevit(param[3]);
                        double num26 = MathTool.mmToRevit(param[4]);
                        double num27 = num23;
                        double num28 = num22;
                        double num29 = num23;
                        double num30 = num24;
                        double num31 = num26;
                        double num32 = num25;
                        return new Sexangle2(name, 0.0, 0.0, num30, num27, num28, num29, num31, num32);
                    }
                case 6:
                    {
                        double num33 = MathTool.mmToRevit(param[0]);
                        // For a converted param[0] of W, num34 = W/(2+√2) and num35 = W/(2+2√2),
                        // because sin(π/4) = √2/2. W = 1 gives 0.293 and 0.207, and these two
                        // values fill the eight Octagon slots in a fixed pattern.
                        double num34 = num33 / (2.0 + 2.0 * Math.Sin(num / 4.0));
                        double num35 = num33 / (2.0 + 4.0 * Math.Sin(num / 4.0));
                        double num36 = num35;
                        double num37 = num34;
                        double num38 = num34;
                        double num39 = num35;
                        double num40 = num35;
                        double num41 = num34;
                        return new Octagon(name, 0.0, 0.0, num34, num35, num36, num37, num38, num39, num40, num41);
                    }
                case 7:
                    {
                        // Rectangle with two independent sides, unlike the square of code 1.
                        double num42 = MathTool.mmToRevit(param[0]);
                        double num43 = MathTool.mmToRevit(param[1]);
                        return new HyRectangle(name, 0.0, 0.0, num42, num43);
                    }
                case 8:
                    {
                        // TShape receives the first five converted values as param[2], param[0],
                        // param[1], param[3] and param[4].
                        double num44 = MathTool.mmToRevit(param[0]);
                        double num45 = MathTool.mmToRevit(param[1]);
                        double num46 = MathTool.mmToRevit(param[2]);
                        double num47 = MathTool.mmToRevit(param[3]);
                        double num48 = MathTool.mmToRevit(param[4]);
                        MathTool.mmToRevit(param[5]);
                        MathTool.mmToRevit(param[6]);
                        double num49 = num46;
                        double num50 = num44;
                        double num51 = num45;
                        double num52 = num47;
                        double num53 = num48;
                        return new TShape(name, 0.0, 0.0, num49, num50, num51, num52, num53);
                    }
                case 9:
                    {
                        // LShape receives param[2], param[3], param[0] and param[1], in that
                        // order.
                        double num54 = MathTool.mmToRevit(param[0]);
                        double num55 = MathTool.mmToRevit(param[1]);
                        double num56 = MathTool.mmToRevit(param[2]);
                        double num57 = MathTool.mmToRevit(param[3]);
                        return new LShape(name, 0.0, 0.0, num56, num57, num54, num55);
                    }
                case 10:
                    {
                        double num58 = MathTool.mmToRevit(param[0]);
                        double num59 = MathTool.mmToRevit(param[1]);
                        double num60 = MathTool.mmToRevit(param[2]);
                        double num61 = MathTool.mmToRevit(param[3]);
                        double num62 = MathTool.mmToRevit(param[4]);
                        double num63 = MathTool.mmToRevit(param[5]);
                        // param[8] is a selector, not a length. A value within 0.1 of 1 (for
                        // example 0.95 or 1.05) picks ZShape2, and anything else picks ZShape.
                        // Both receive param[1], param[0], param[2], param[5], and half of
                        // param[4] twice.
                        double num64 = param[8];
                        bool flag = false;
                        if (Math.Abs(num64 - 1.0) < 0.1)
                        {
                            flag = true;
                        }
                        if (!flag)
                        {
                            double num65 = num59;
                            double num66 = num58;
                            double num67 = num60;
                            double num68 = num63;
                            double num69 = num62 / 2.0;
                            double num70 = num69;
                            return new ZShape(name, 0.0, 0.0, num65, num66, num67, num68, num69, num70);
                        }
                        double num71 = num59;
                        double num72 = num58;
                        double num73 = num60;
                        double num74 = num63;
                        double num75 = num62 / 2.0;
                        double num76 = num75;
                        return new ZShape2(name, 0.0, 0.0, num71, num72, num73, num74, num75, num76);
                    }
                case 11:
                    {
                        // CShape receives param[1], param[0], param[2], param[4], param[3] and
                        // param[5].
                        double num77 = MathTool.mmToRevit(param[0]);
                        double num78 = MathTool.mmToRevit(param[1]);
                        double num79 = MathTool.mmToRevit(param[2]);
                        double num80 = MathTool.mmToRevit(param[3]);
                        double num81 = MathTool.mmToRevit(param[4]);
                        double num82 = MathTool.mmToRevit(param[5]);
                        return new CShape(name, 0.0, 0.0, num78, num77, num79, num81, num80, num82);
                    }
                default:
                    return null;
            }
        }

        /// <summary>
        /// Packs the list into one unmanaged block of count consecutive Curve4C structs, which the
        /// caller owns. The pointer fields inside each Curve4C are copied as values, so the flag,
        /// line and arc blocks they point to are shared, not duplicated.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CloseExport Curve4CToCloseExport(List<Curve4C> curve)
        {
            Curve4C curve4C = default(Curve4C);
            CloseExport result = new CloseExport
            {
                count = curve.Count
            };
            result.ClosedCurves = Marshal.AllocHGlobal(result.count * Marshal.SizeOf<Curve4C>(curve4C));
            for (int i = 0; i < result.count; i++)
            {
                IntPtr intPtr = result.ClosedCurves + i * Marshal.SizeOf<Curve4C>(curve4C);
                // fDeleteOld is false because the block is freshly allocated and holds nothing to
                // release.
                Marshal.StructureToPtr(curve[i], intPtr, false);
            }
            return result;
        }

        /// <summary>
        /// Rebuilds one closed loop from a Curve4C. Flags, lines and arcs are read in stored order,
        /// converted with mmToRevit to Z=0, and chained so that each curve starts where the
        /// previous one ended. insertPoint receives the summed start points divided by the number
        /// of curves built. Returns null, with insertPoint still null, when there are no curves or
        /// anything throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static global::Autodesk.Revit.DB.CurveArrArray Curve4CToCurve(Curve4C column, out global::Autodesk.Revit.DB.XYZ insertPoint)
        {
            insertPoint = null;
            CurveArrArray result;
            try
            {
                int num = column.lineSize;
                int num2 = column.arcSize;
                // lineSize and arcSize also serve as the loop counters. The loop ends only when
                // both reach zero, so the flag bytes must hold exactly that many non-zero and zero
                // entries.
                if (num + num2 == 0)
                {
                    result = null;
                }
                else
                {
                    int num3 = 0;
                    int num4 = 0;
                    // One scratch buffer serves both kinds, so ArcExport and LineExport must each
                    // fit in 512 bytes.
                    byte[] array = new byte[512];
                    int num5 = 0;
                    int num6 = 0;
                    int num7 = 0;
                    CurveArrArray curveArrArray = new CurveArrArray();
                    CurveArray curveArray = new CurveArray();
                    double num8 = 0.0;
                    double num9 = 0.0;
                    global::Autodesk.Revit.DB.XYZ xyz = new global::Autodesk.Revit.DB.XYZ();
                    for (; ; )
                    {
                        if (num == 0 && num2 == 0)
                        {
                            break;
                        }
                        int num10 = num5;
                        num5 = num10 + 1;
                        // Each curve has one flag byte in lineOrarc, in drawing order. Zero means
                        // the next arc from arc and non-zero means the next line from line.
                        // Each array keeps its own cursor (num7 and num6).
                        byte b = Marshal.ReadByte(column.lineOrarc + num10 * Marshal.SizeOf<byte>(0));
                        Array.Clear(array, 0, 512);
                        if (!Convert.ToBoolean(b))
                        {
                            ArcExport arcExport = default(ArcExport);
                            num10 = num7;
                            num7 = num10 + 1;
                            Marshal.Copy(column.arc + num10 * Marshal.SizeOf<ArcExport>(arcExport), array, 0, Marshal.SizeOf<ArcExport>(arcExport));
                            arcExport = (ArcExport)ParamsHelper.BytesToStruct(array, arcExport.GetType());
                            global::Autodesk.Revit.DB.Arc arc = null;
                            // SafeCreateCurve returns null for angles Arc.Create rejects; such
                            // arcs are counted in num4 and left out of the loop and the divisor.
                            arc = ParamsHelper.SafeCreateCurve(new global::Autodesk.Revit.DB.XYZ(MathTool.mmToRevit(arcExport.CenterX), MathTool.mmToRevit(arcExport.CenterY), 0.0), MathTool.mmToRevit(arcExport.Radius), arcExport.StartAngle, arcExport.EndAngle, new global::Autodesk.Revit.DB.XYZ(1.0, 0.0, 0.0), new global::Autodesk.Revit.DB.XYZ(0.0, 1.0, 0.0));
                            Array.Clear(array, 0, 512);
                            num2--;
                            if (arc == null)
                            {
                                num4++;
                            }
                            else if (Math.Abs(arc.ApproximateLength / arc.Radius - 6.2831853071795862) >= 0.01)
                            {
                                // Chaining rule: when the second curve arrives and neither of its
                                // ends lies within mmToRevit(1.0) of the first curve's end, the
                                // first curve is reversed so that the pair can meet at its other
                                // end.
                                if (curveArray.Size == 1 && arc.GetEndPoint(0).DistanceTo(xyz) > MathTool.mmToRevit(1.0) && arc.GetEndPoint(1).DistanceTo(xyz) > MathTool.mmToRevit(1.0))
                                {
                                    global::Autodesk.Revit.DB.Curve firstCurve = curveArray[0];
                                    ParamsHelper.ReverseCurve(ref firstCurve);
                                    xyz = firstCurve.GetEndPoint(1);
                                    curveArray.Clear();
                                    curveArray.Append(firstCurve);
                                }
                                // After that check, an arc whose start is more than mmToRevit(1.0)
                                // from the previous end is rebuilt through its swapped ends and
                                // the midpoint from CalculatMidPoint, so it keeps its shape but
                                // runs the other way.
                                if (arc.GetEndPoint(0).DistanceTo(xyz) > MathTool.mmToRevit(1.0) && curveArray.Size > 0)
                                {
                                    global::Autodesk.Revit.DB.XYZ xyz2 = arc.GetEndPoint(1);
                                    global::Autodesk.Revit.DB.XYZ endPoint = arc.GetEndPoint(0);
                                    global::Autodesk.Revit.DB.XYZ xyz3 = ParamsHelper.CalculatMidPoint(arc);
                                    arc = global::Autodesk.Revit.DB.Arc.Create(xyz2, endPoint, xyz3);
                                }
                                // Each curve's start is summed after any reversal of that curve.
                                // The first curve's start is summed before a later reversal of it,
                                // and the sums stay in Revit units.
                                num8 += arc.GetEndPoint(0).X;
                                num9 += arc.GetEndPoint(0).Y;
                                curveArray.Append(arc);
                                xyz = arc.GetEndPoint(1);
                            }
                            else
                            {
                                // Reached when the arc's length divided by its radius is within
                                // 0.01 of 2π, that is, for a full circle. The circle is appended
                                // as two half circles about the same center, 0 to π and π to 2π.
                                // These halves add nothing to num8 or num9 and do not move xyz.
                                global::Autodesk.Revit.DB.Arc upperHalf = global::Autodesk.Revit.DB.Arc.Create(arc.Center, arc.Radius, 0.0, 3.14159265358979, new global::Autodesk.Revit.DB.XYZ(1.0, 0.0, 0.0), new global::Autodesk.Revit.DB.XYZ(0.0, 1.0, 0.0));
                                global::Autodesk.Revit.DB.Arc lowerHalf = global::Autodesk.Revit.DB.Arc.Create(arc.Center, arc.Radius, 3.14159265358979, 6.2831853071795862, new global::Autodesk.Revit.DB.XYZ(1.0, 0.0, 0.0), new global::Autodesk.Revit.DB.XYZ(0.0, 1.0, 0.0));
                                curveArray.Append(upperHalf);
                                curveArray.Append(lowerHalf);
                            }
                        }
                        else
                        {
                            LineExport lineExport = default(LineExport);
                            num10 = num6;
                            num6 = num10 + 1;
                            Marshal.Copy(column.line + num10 * Marshal.SizeOf<LineExport>(lineExport), array, 0, Marshal.SizeOf<LineExport>(lineExport));
                            lineExport = (LineExport)ParamsHelper.BytesToStruct(array, lineExport.GetType());
                            // The line branch mirrors the arc branch; a line that SafeCreateCurve
                            // cannot build, such as one with coincident ends, is counted in num3.
                            global::Autodesk.Revit.DB.Line line = ParamsHelper.SafeCreateCurve(new global::Autodesk.Revit.DB.XYZ(MathTool.mmToRevit(lineExport.X1), MathTool.mmToRevit(lineExport.Y1), 0.0), new global::Autodesk.Revit.DB.XYZ(MathTool.mmToRevit(lineExport.X2), MathTool.mmToRevit(lineExport.Y2), 0.0), null) as global::Autodesk.Revit.DB.Line;
                            Array.Clear(array, 0, 512);
                            num--;
                            if (line != null)
                            {
                                // Example in mm: line A from (0,0) to (10,0), then B from (0,5) to
                                // (0,0). Both ends of B are far from (10,0), so A becomes
                                // (10,0)→(0,0) and xyz becomes (0,0).
                                if (curveArray.Size == 1 && line.GetEndPoint(0).DistanceTo(xyz) > MathTool.mmToRevit(1.0) && line.GetEndPoint(1).DistanceTo(xyz) > MathTool.mmToRevit(1.0))
                                {
                                    global::Autodesk.Revit.DB.Curve firstCurve = curveArray[0];
                                    ParamsHelper.ReverseCurve(ref firstCurve);
                                    xyz = firstCurve.GetEndPoint(1);
                                    curveArray.Clear();
                                    curveArray.Append(firstCurve);
                                }
                                // Continuing the example, B's start (0,5) is 5 mm from (0,0), so B
                                // is rebuilt as (0,0)→(0,5) from the exported ends swapped.
                                if (curveArray.Size > 0 && line.GetEndPoint(0).DistanceTo(xyz) > MathTool.mmToRevit(1.0))
                                {
                                    line = (ParamsHelper.SafeCreateCurve(new global::Autodesk.Revit.DB.XYZ(MathTool.mmToRevit(lineExport.X2), MathTool.mmToRevit(lineExport.Y2), 0.0), new global::Autodesk.Revit.DB.XYZ(MathTool.mmToRevit(lineExport.X1), MathTool.mmToRevit(lineExport.Y1), 0.0), null) as global::Autodesk.Revit.DB.Line);
                                }
                                num8 += line.GetEndPoint(0).X;
                                num9 += line.GetEndPoint(0).Y;
                                curveArray.Append(line);
                                xyz = line.GetEndPoint(1);
                            }
                            else
                            {
                                num3++;
                            }
                        }
                    }
                    // The divisor counts only the curves actually built, so skipped ones do not
                    // enter the average. A full circle counts once in the divisor but contributes
                    // no start point.
                    int num11 = column.lineSize - num3 + (column.arcSize - num4);
                    insertPoint = new global::Autodesk.Revit.DB.XYZ(num8 / (double)num11, num9 / (double)num11, 0.0);
                    // All curves go into one CurveArray, so a non-null result holds a single loop.
                    curveArrArray.Append(curveArray);
                    result = curveArrArray;
                }
            }
            catch (Exception)
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Serializes curves into the Curve4C layout. A counting pass sizes three unmanaged blocks,
        /// and a writing pass fills flags, line exports and arc exports in list order. The caller
        /// owns all three blocks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Curve4C CurveToCurve4C(List<global::Autodesk.Revit.DB.Curve> curList)
        {
            Curve4C result = new Curve4C
            {
                lineSize = 0,
                arcSize = 0
            };
            for (int i = 0; i < curList.Count; i++)
            {
                // Curves whose type name differs from the line name are counted if they are arcs.
                // Any other curve (an ellipse or a spline) takes no flag byte and writes nothing.
                if (curList[i].GetType().Name != btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(2142))
                {
                    if (curList[i] is global::Autodesk.Revit.DB.Arc)
                    {
                        result.arcSize++;
                    }
                }
                else
                {
                    result.lineSize++;
                }
            }
            LineExport lineExport = default(LineExport);
            ArcExport arcExport = default(ArcExport);
            // There is one flag byte per line or arc, in the order of curList. Arcs
            // write 0 and lines write 1, which the readers above rely on.
            result.lineOrarc = Marshal.AllocHGlobal(result.lineSize + result.arcSize);
            // With no lines (or no arcs), the matching block is requested with a size of zero.
            result.line = Marshal.AllocHGlobal(result.lineSize * Marshal.SizeOf<LineExport>(lineExport));
            result.arc = Marshal.AllocHGlobal(result.arcSize * Marshal.SizeOf<ArcExport>(arcExport));
            int num = 0;
            int num2 = 0;
            for (int j = 0; j < curList.Count; j++)
            {
                if (curList[j].GetType().Name != btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(2142))
                {
                    global::Autodesk.Revit.DB.Arc arc = curList[j] as global::Autodesk.Revit.DB.Arc;
                    if (arc != null)
                    {
                        // The flag index num + num2 is the number of curves written so far, so
                        // flags stay contiguous when curves of other types are skipped.
                        Marshal.WriteByte(result.lineOrarc + (num + num2) * Marshal.SizeOf<byte>(0), Convert.ToByte(false));
                        ArcExport arcExport2 = ParamsHelper.ConvertArc(arc);
                        // Each kind has its own cursor, so the k-th zero flag pairs with the k-th
                        // ArcExport, which is how Curve4CToCurve reads them. For example, Line,
                        // Arc, Line gives flags 1, 0, 1, with lines in slots 0 and 1 and the arc
                        // in slot 0.
                        IntPtr ptr = result.arc + num2 * Marshal.SizeOf<ArcExport>(arcExport);
                        Marshal.StructureToPtr(arcExport2, ptr, true);
                        num2++;
                    }
                }
                else
                {
                    Marshal.WriteByte(result.lineOrarc + (num + num2) * Marshal.SizeOf<byte>(0), Convert.ToByte(true));
                    global::Autodesk.Revit.DB.Line line = curList[j] as global::Autodesk.Revit.DB.Line;
                    if (line != null)
                    {
                        LineExport lineExport2 = ParamsHelper.ConvertLine(line);
                        IntPtr ptr2 = result.line + num * Marshal.SizeOf<LineExport>(lineExport);
                        Marshal.StructureToPtr(lineExport2, ptr2, true);
                        num++;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Copies the CurveArray into a list and delegates, so both overloads produce the same
        /// layout.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Curve4C CurveToCurve4C(CurveArray curList)
        {
            List<global::Autodesk.Revit.DB.Curve> list = new List<global::Autodesk.Revit.DB.Curve>();
            for (int i = 0; i < curList.Size; i++)
            {
                list.Add(curList[i]);
            }
            return ParamsHelper.CurveToCurve4C(list);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static WallMidLine CurveToWall(List<global::Autodesk.Revit.DB.Curve> curList, List<double> widths)
        {
            // The two lists must have the same length, because a width is taken by its curve's
            // index j.
            if (curList.Count != widths.Count)
            {
                throw new Exception(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(2154));
            }
            WallMidLine result;
            WallMidLine wallMidLine = default(WallMidLine);
            try
            {
                wallMidLine.lineSize = 0;
                wallMidLine.arcSize = 0;
                for (int i = 0; i < curList.Count; i++)
                {
                    if (curList[i] is global::Autodesk.Revit.DB.Line)
                    {
                        wallMidLine.lineSize++;
                    }
                    else if (curList[i] is global::Autodesk.Revit.DB.Arc)
                    {
                        wallMidLine.arcSize++;
                    }
                }
                LineExport lineExport = default(LineExport);
                ArcExport arcExport = default(ArcExport);
                double num = 0.0;
                double num2 = 0.0;
                wallMidLine.line = Marshal.AllocHGlobal(wallMidLine.lineSize * Marshal.SizeOf<LineExport>(lineExport));
                wallMidLine.arc = Marshal.AllocHGlobal(wallMidLine.arcSize * Marshal.SizeOf<ArcExport>(arcExport));
                wallMidLine.lineWidth = Marshal.AllocHGlobal(wallMidLine.lineSize * Marshal.SizeOf<double>(num));
                wallMidLine.arcWidth = Marshal.AllocHGlobal(wallMidLine.arcSize * Marshal.SizeOf<double>(num2));
                int num3 = 0;
                int num4 = 0;
                for (int j = 0; j < curList.Count; j++)
                {
                    if (curList[j] is global::Autodesk.Revit.DB.Line)
                    {
                        global::Autodesk.Revit.DB.Line line = curList[j] as global::Autodesk.Revit.DB.Line;
                        if (line != null)
                        {
                            LineExport lineExport2 = ParamsHelper.ConvertLine(line);
                            IntPtr ptr = wallMidLine.line + num3 * Marshal.SizeOf<LineExport>(lineExport);
                            Marshal.StructureToPtr(lineExport2, ptr, true);
                            num = MathTool.RevitTomm(widths[j]);
                            IntPtr ptr2 = wallMidLine.lineWidth + num3 * Marshal.SizeOf<double>(num);
                            Marshal.StructureToPtr(num, ptr2, true);
                            num3++;
                        }
                    }
                    else if (curList[j] is global::Autodesk.Revit.DB.Arc)
                    {
                        global::Autodesk.Revit.DB.Arc arc = curList[j] as global::Autodesk.Revit.DB.Arc;
                        if (arc != null)
                        {
                            ArcExport arcExport2 = ParamsHelper.ConvertArc(arc);
                            IntPtr ptr3 = wallMidLine.arc + num4 * Marshal.SizeOf<ArcExport>(arcExport);
                            Marshal.StructureToPtr(arcExport2, ptr3, true);
                            num2 = MathTool.RevitTomm(widths[j]);
                            IntPtr ptr4 = wallMidLine.arcWidth + num4 * Marshal.SizeOf<double>(num2);
                            Marshal.StructureToPtr(num2, ptr4, true);
                            num4++;
                        }
                    }
                }
                result = wallMidLine;
            }
            catch (Exception)
            {
                // A failure partway returns the struct as filled so far, including blocks already
                // allocated.
                result = wallMidLine;
            }
            return result;
        }

        /// <summary>
        /// Groups doors and windows by name concatenated with door type, then builds one
        /// DoorWindowsParam per group. Each group holds every member's location, direction, type
        /// and door flag in input order, and takes its name from its first member.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DoorWindowsParam[] doorTodoors(DoorWindowParam[] doorAry)
        {
            Dictionary<string, List<int>> dictionary = new Dictionary<string, List<int>>();
            for (int i = 0; i < doorAry.GetLength(0); i++)
            {
                List<int> obj = new List<int>();
                // The int type is appended through string concatenation, so name "D" with type 3
                // gives the key "D3".
                dictionary.TryGetValue(doorAry[i]._Name + doorAry[i]._nDoorType, out obj);
                if (obj != null)
                {
                    dictionary.Remove(doorAry[i]._Name + doorAry[i]._nDoorType);
                }
                else
                {
                    obj = new List<int>();
                }
                obj.Add(i);
                dictionary.Add(doorAry[i]._Name + doorAry[i]._nDoorType, obj);
            }
            List<DoorWindowsParam> list = new List<DoorWindowsParam>();
            foreach (KeyValuePair<string, List<int>> keyValuePair in dictionary)
            {
                List<int> value = keyValuePair.Value;
                global::Autodesk.Revit.DB.XYZ[] array = new global::Autodesk.Revit.DB.XYZ[value.Count];
                bool flag = true;
                int[] array2 = new int[value.Count];
                int[] array3 = new int[value.Count];
                int[] array4 = new int[value.Count];
                string text = string.Empty;
                for (int j = 0; j < value.Count; j++)
                {
                    array[j] = doorAry[value[j]]._Location;
                    array2[j] = doorAry[value[j]]._nDoorDir;
                    array3[j] = doorAry[value[j]]._nDoorType;
                    array4[j] = doorAry[value[j]]._nIsDoor;
                    if (flag)
                    {
                        text = doorAry[value[j]]._Name;
                        flag = false;
                    }
                }
                // The other arguments are fixed for every group: two empty strings, a default
                // TMPoint, 0.0 and false.
                DoorWindowsParam item = new DoorWindowsParam(text, string.Empty, string.Empty, array, default(TMPoint), 0.0, false, array2, array3, array4);
                list.Add(item);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Releases the slot block allocated by NewJHStrAry4C. The struct is passed by value, so
        /// the caller's copy still holds the freed pointer and must not be read or freed again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void FreeJHStrAry4C(JHStrAry4C strAry)
        {
            Marshal.FreeHGlobal(strAry.DataPtr);
        }

        /// <summary>
        /// Projects a line or arc onto Z=0. Returns null for any other curve type or when the
        /// flattened curve cannot be built, for example a vertical line whose ends coincide in
        /// plan.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static global::Autodesk.Revit.DB.Curve Get2DCurve(global::Autodesk.Revit.DB.Curve curve)
        {
            global::Autodesk.Revit.DB.Curve result;
            try
            {
                if (curve is global::Autodesk.Revit.DB.Line)
                {
                    global::Autodesk.Revit.DB.Line line = curve as global::Autodesk.Revit.DB.Line;
                    global::Autodesk.Revit.DB.XYZ endPoint = line.GetEndPoint(0);
                    endPoint = new global::Autodesk.Revit.DB.XYZ(endPoint.X, endPoint.Y, 0.0);
                    global::Autodesk.Revit.DB.XYZ endPoint2 = line.GetEndPoint(1);
                    endPoint2 = new global::Autodesk.Revit.DB.XYZ(endPoint2.X, endPoint2.Y, 0.0);
                    try
                    {
                        result = global::Autodesk.Revit.DB.Line.CreateBound(endPoint, endPoint2);
                        return result;
                    }
                    catch
                    {
                        result = null;
                        return result;
                    }
                }
                if (!(curve is global::Autodesk.Revit.DB.Arc))
                {
                    result = null;
                }
                else
                {
                    global::Autodesk.Revit.DB.Arc arc = curve as global::Autodesk.Revit.DB.Arc;
                    // An arc whose center lies within 0.001 of Z=0 is returned unchanged; its
                    // plane is not checked.
                    if (Math.Abs(arc.Center.Z) <= 0.001)
                    {
                        result = arc;
                    }
                    else
                    {
                        if (arc.IsBound)
                        {
                            global::Autodesk.Revit.DB.XYZ endPoint3 = arc.GetEndPoint(0);
                            endPoint3 = new global::Autodesk.Revit.DB.XYZ(endPoint3.X, endPoint3.Y, 0.0);
                            double endParameter = arc.GetEndParameter(0);
                            double endParameter2 = arc.GetEndParameter(1);
                            // The parameter midpoint gives a third point on the arc, so the two
                            // flattened ends plus this point fix the new arc.
                            global::Autodesk.Revit.DB.XYZ xyz = arc.Evaluate((endParameter + endParameter2) / 2.0, false);
                            xyz = new global::Autodesk.Revit.DB.XYZ(xyz.X, xyz.Y, 0.0);
                            global::Autodesk.Revit.DB.XYZ endPoint4 = arc.GetEndPoint(1);
                            endPoint4 = new global::Autodesk.Revit.DB.XYZ(endPoint4.X, endPoint4.Y, 0.0);
                            try
                            {
                                result = global::Autodesk.Revit.DB.Arc.Create(endPoint3, endPoint4, xyz);
                                return result;
                            }
                            catch
                            {
                                result = null;
                                return result;
                            }
                        }
                        // An unbound arc becomes a full circle at Z=0 with the same radius, in the
                        // XY plane.
                        global::Autodesk.Revit.DB.XYZ xAxis = new global::Autodesk.Revit.DB.XYZ(1.0, 0.0, 0.0);
                        global::Autodesk.Revit.DB.XYZ center = new global::Autodesk.Revit.DB.XYZ(arc.Center.X, arc.Center.Y, 0.0);
                        result = global::Autodesk.Revit.DB.Arc.Create(center, arc.Radius, 0.0, 6.2831853071795862, xAxis, new global::Autodesk.Revit.DB.XYZ(0.0, 1.0, 0.0));
                    }
                }
            }
            catch (Exception)
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Returns the angle from +X to direction measured counterclockwise about +Z, in [0, 2π);
        /// for example, (0,−1,0) gives 3π/2. Only the direction's projection onto the XY plane
        /// matters.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetAngle(global::Autodesk.Revit.DB.XYZ direction)
        {
            return new global::Autodesk.Revit.DB.XYZ(1.0, 0.0, 0.0).AngleOnPlaneTo(direction, new global::Autodesk.Revit.DB.XYZ(0.0, 0.0, 1.0));
        }

        /// <summary>
        /// Builds column groups from parallel lists that each need at least count entries. Indices
        /// are grouped by name plus offset text, and each group yields one ColumnsParam with the
        /// first member's symbol, name and converted offset, plus one ColumnParam per member.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ColumnsParam> GetCommonParam(List<string> names, List<int> shapeList, List<double> rotateList, List<pointExport> pointList, List<StructureAPI.DataType.ColumnParam> paramList, List<double> OffSetList, int count)
        {
            Dictionary<string, SymbolParam> dictionary = new Dictionary<string, SymbolParam>();
            for (int i = 0; i < count; i++)
            {
                if (!dictionary.ContainsKey(names[i]))
                {
                    SymbolParam symbolParam = ParamsHelper.CreateSymbol(names[i], shapeList[i], paramList[i].param);
                    dictionary.Add(names[i], symbolParam);
                }
            }
            Dictionary<string, List<int>> dictionary2 = new Dictionary<string, List<int>>();
            for (int i = 0; i < count; i++)
            {
                List<int> obj = new List<int>();
                string key = names[i];
                double num = OffSetList[i];
                // The key appends the offset's ToString text, so "C1" with 500 gives "C1500"; that
                // text follows the current culture's number format.
                dictionary2.TryGetValue(key + num.ToString(), out obj);
                if (obj != null)
                {
                    string key2 = names[i];
                    double offset = OffSetList[i];
                    dictionary2.Remove(key2 + offset.ToString());
                }
                else
                {
                    obj = new List<int>();
                }
                obj.Add(i);
                string key3 = names[i];
                num = OffSetList[i];
                dictionary2.Add(key3 + num.ToString(), obj);
            }
            List<ColumnsParam> list = new List<ColumnsParam>();
            Dictionary<string, List<int>>.Enumerator enumerator2 = dictionary2.GetEnumerator();
            while (enumerator2.MoveNext())
            {
                List<int> value = enumerator2.Current.Value;
                ColumnParam[] array = new ColumnParam[value.Count];
                bool flag = true;
                SymbolParam symbol = new SymbolParam();
                string symbolName = string.Empty;
                for (int j = 0; j < value.Count; j++)
                {
                    int num3 = value[j];
                    // Points are converted with mmToRevit and placed at Z=0; rotation is passed as
                    // given.
                    ColumnParam columnParam = new ColumnParam(new global::Autodesk.Revit.DB.XYZ(MathTool.mmToRevit(pointList[num3].X), MathTool.mmToRevit(pointList[num3].Y), 0.0), rotateList[num3], 0.0, 0.0, string.Empty);
                    array[j] = columnParam;
                    if (flag)
                    {
                        // CreateSymbol returns null for an unknown shape code, and that null then
                        // becomes the group's symbol.
                        symbol = ParamsHelper.CreateSymbol(names[num3], shapeList[num3], paramList[num3].param);
                        symbolName = names[num3];
                        flag = false;
                    }
                }
                ColumnsParam item = new ColumnsParam(symbol, symbolName, string.Empty, MathTool.mmToRevit(OffSetList[value[0]]), array, string.Empty);
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// Reads ArcSize consecutive ArcExport structs starting at ArcPtr and converts each with
        /// ConvertToArc. An arc that Arc.Create rejects throws out of this method instead of being
        /// skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<global::Autodesk.Revit.DB.Curve> JHArcAryToList(JHArcAry4C arcs)
        {
            List<global::Autodesk.Revit.DB.Curve> list = new List<global::Autodesk.Revit.DB.Curve>();
            ArcExport arcExport = default(ArcExport);
            byte[] array = new byte[512];
            for (int i = 0; i < arcs.ArcSize; i++)
            {
                Marshal.Copy(arcs.ArcPtr + i * Marshal.SizeOf<ArcExport>(arcExport), array, 0, Marshal.SizeOf<ArcExport>(arcExport));
                arcExport = (ArcExport)ParamsHelper.BytesToStruct(array, arcExport.GetType());
                list.Add(ParamsHelper.ConvertToArc(arcExport));
                Array.Clear(array, 0, 512);
            }
            return list;
        }

        /// <summary>
        /// Splits a block of ArySize fixed-width slots, each ElemBytes long, into strings decoded
        /// with the default encoding, the same encoding NewJHStrAry4C writes with.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> JHStrAry4CToString(JHStrAry4C jhStrAry)
        {
            List<string> list = new List<string>();
            byte[] array = new byte[jhStrAry.ElemBytes];
            IntPtr intPtr = jhStrAry.DataPtr;
            for (int i = 0; i < jhStrAry.ArySize; i++)
            {
                Marshal.Copy(intPtr, array, 0, jhStrAry.ElemBytes);
                string text = Encoding.Default.GetString(array);
                // The text stops at the first zero byte. Every slot must contain one, because
                // IndexOf returns −1 otherwise and Substring then throws.
                text = text.Substring(0, text.IndexOf('\0'));
                list.Add(text);
                intPtr += jhStrAry.ElemBytes;
            }
            return list;
        }

        /// <summary>
        /// Copies the widths unchanged, with no unit conversion, into a new unmanaged block of
        /// doubles that the caller owns; WidthArrayToList reads it back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static WidthArray ListToWidthArray(List<double> widthArr)
        {
            WidthArray result = default(WidthArray);
            int count = widthArr.Count;
            double num = 0.0;
            result.widthSize = count;
            result.widths = Marshal.AllocHGlobal(count * Marshal.SizeOf<double>(num));
            for (int i = 0; i < count; i++)
            {
                num = widthArr[i];
                IntPtr ptr = result.widths + i * Marshal.SizeOf<double>(num);
                Marshal.StructureToPtr(num, ptr, true);
            }
            return result;
        }

        /// <summary>
        /// Writes each point's X and Y, converted with RevitTomm, as consecutive pointExport
        /// structs in a block the caller owns; Z is dropped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JHPointAry4C NewJHPointAry4C(global::Autodesk.Revit.DB.XYZ[] points)
        {
            JHPointAry4C jhpointAry4C = default(JHPointAry4C);
            pointExport structure = default(pointExport);
            jhpointAry4C.ArySize = points.Length;
            jhpointAry4C.DataPtr = Marshal.AllocHGlobal(jhpointAry4C.ArySize * Marshal.SizeOf<pointExport>(structure));
            IntPtr ptr = jhpointAry4C.DataPtr;
            for (int i = 0; i < jhpointAry4C.ArySize; i++)
            {
                pointExport structure2 = new pointExport
                {
                    X = MathTool.RevitTomm(points[i].X),
                    Y = MathTool.RevitTomm(points[i].Y)
                };
                Marshal.StructureToPtr(structure2, ptr, true);
                ptr += Marshal.SizeOf<pointExport>(structure);
            }
            return jhpointAry4C;
        }

        /// <summary>
        /// Uses 400-byte slots.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JHStrAry4C NewJHStrAry4C(string[] strAry)
        {
            return ParamsHelper.NewJHStrAry4C(400, strAry);
        }

        /// <summary>
        /// Lays strings out in ArySize slots of elemBytes bytes each. With elemBytes of 0 or less,
        /// nothing is allocated and DataPtr keeps its default zero.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JHStrAry4C NewJHStrAry4C(int elemBytes, string[] strAry)
        {
            JHStrAry4C result = new JHStrAry4C
            {
                ArySize = strAry.Length,
                ElemBytes = elemBytes
            };
            if (result.ElemBytes > 0)
            {
                result.DataPtr = Marshal.AllocHGlobal(result.ArySize * result.ElemBytes);
                IntPtr ptr = result.DataPtr;
                for (int i = 0; i < result.ArySize; i++)
                {
                    // The slot is zeroed first so the text ends in zero bytes. A longer encoded
                    // string is cut so a terminating zero remains.
                    byte[] bytes = new byte[result.ElemBytes];
                    Marshal.Copy(bytes, 0, ptr, bytes.Length);
                    byte[] bytes2 = Encoding.Default.GetBytes(strAry[i]);
                    // Example: with 400-byte slots, a string that encodes to 450 bytes keeps its
                    // first 399 bytes, and the 400th byte stays zero.
                    Marshal.Copy(bytes2, 0, ptr, Math.Min(bytes2.Length, result.ElemBytes - 1));
                    ptr += result.ElemBytes;
                }
            }
            return result;
        }

        /// <summary>
        /// Reverses a curve in place by recreating it with its ends swapped. Both tests compare the
        /// type name with strings from ol99ukmDA, and the second test runs on the curve as it
        /// stands after the first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReverseCurve(ref global::Autodesk.Revit.DB.Curve curve)
        {
            if (curve.GetType().Name == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(2198))
            {
                global::Autodesk.Revit.DB.Arc arc = curve as global::Autodesk.Revit.DB.Arc;
                global::Autodesk.Revit.DB.XYZ endPoint = curve.GetEndPoint(1);
                global::Autodesk.Revit.DB.XYZ endPoint2 = curve.GetEndPoint(0);
                // The curve is rebuilt as an arc through its swapped ends and the point
                // CalculatMidPoint returns, so the shape is kept while the direction flips.
                global::Autodesk.Revit.DB.XYZ xyz = ParamsHelper.CalculatMidPoint(arc);
                curve = global::Autodesk.Revit.DB.Arc.Create(endPoint, endPoint2, xyz);
            }
            if (curve.GetType().Name == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(2142))
            {
                global::Autodesk.Revit.DB.XYZ endPoint3 = curve.GetEndPoint(1);
                global::Autodesk.Revit.DB.XYZ endPoint4 = curve.GetEndPoint(0);
                // A line is rebuilt from its end to its start.
                curve = global::Autodesk.Revit.DB.Line.CreateBound(endPoint3, endPoint4);
            }
        }

        /// <summary>
        /// Builds one FloorsParam per room in the same order, with 150.0 and 0.0 as the last two
        /// arguments for every floor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloorsParam[] roomToFloors(RoomsParam[] roomAry)
        {
            int length = roomAry.GetLength(0);
            FloorsParam[] array = new FloorsParam[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = new FloorsParam(roomAry[i]._Name, roomAry[i]._TagType, roomAry[i]._Location, 150.0, 0.0);
            }
            return array;
        }

        /// <summary>
        /// Groups rooms by name and emits one RoomsParam per distinct name, holding all members'
        /// locations in input order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RoomsParam[] roomTorooms(RoomParam[] roomAry)
        {
            Dictionary<string, List<int>> dictionary = new Dictionary<string, List<int>>();
            for (int i = 0; i < roomAry.GetLength(0); i++)
            {
                List<int> obj = new List<int>();
                // Same TryGetValue pattern as BeamToBeams: a missing key yields null, which starts
                // a new list.
                dictionary.TryGetValue(roomAry[i]._Name, out obj);
                if (obj != null)
                {
                    dictionary.Remove(roomAry[i]._Name);
                }
                else
                {
                    obj = new List<int>();
                }
                obj.Add(i);
                dictionary.Add(roomAry[i]._Name, obj);
            }
            List<RoomsParam> list = new List<RoomsParam>();
            foreach (KeyValuePair<string, List<int>> keyValuePair in dictionary)
            {
                List<int> value = keyValuePair.Value;
                TMPoint[] array = new TMPoint[value.Count];
                bool flag = true;
                string name = string.Empty;
                for (int j = 0; j < value.Count; j++)
                {
                    array[j] = roomAry[value[j]]._Location;
                    if (flag)
                    {
                        name = roomAry[value[j]]._Name;
                        flag = false;
                    }
                }
                list.Add(new RoomsParam(name, string.Empty, array));
            }
            return list.ToArray();
        }

        /// <summary>
        /// Rotates point by angle radians, right-handed, about an axis through the origin. For
        /// example, (1,0,0) turned by π/2 about +Z gives (0,1,0).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static global::Autodesk.Revit.DB.XYZ RotateTo(global::Autodesk.Revit.DB.XYZ point, double angle, global::Autodesk.Revit.DB.XYZ axis)
        {
            global::Autodesk.Revit.DB.Transform transform = global::Autodesk.Revit.DB.Transform.CreateRotationAtPoint(axis, angle, new global::Autodesk.Revit.DB.XYZ(0.0, 0.0, 0.0));
            return ParamsHelper.TransformPoint(point, transform);
        }

        /// <summary>
        /// Builds an arc from firstPt to secondPt that follows the given arc. A ray from the arc's
        /// plan center through the chord midpoint is intersected with the flattened arc, and the
        /// first hit becomes the third point. Returns null if there is no hit or anything throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static global::Autodesk.Revit.DB.Arc SafeCreateArcAtArc(global::Autodesk.Revit.DB.Arc arc, global::Autodesk.Revit.DB.XYZ firstPt, global::Autodesk.Revit.DB.XYZ secondPt)
        {
            global::Autodesk.Revit.DB.Arc result;
            global::Autodesk.Revit.DB.XYZ xyz = (firstPt + secondPt) / 2.0;
            global::Autodesk.Revit.DB.IntersectionResultArray intersectionResultArray = null;
            global::Autodesk.Revit.DB.Line line = null;
            try
            {
                global::Autodesk.Revit.DB.XYZ xyz2 = arc.Center;
                xyz2 = new global::Autodesk.Revit.DB.XYZ(xyz2.X, xyz2.Y, 0.0);
                global::Autodesk.Revit.DB.XYZ xyz3 = new global::Autodesk.Revit.DB.XYZ(xyz.X, xyz.Y, 0.0) - xyz2;
                // The ray is 1000 times the center-to-midpoint offset, so it reaches past the arc.
                // For example, center (0,0), radius 10 and ends (10,0) and (0,10) give midpoint
                // (5,5), a ray to (5000,5000), and a hit near (7.07,7.07). If the midpoint
                // coincides with the center, the line cannot be built and the catch returns null.
                global::Autodesk.Revit.DB.Curve curve = global::Autodesk.Revit.DB.Line.CreateBound(xyz2, xyz2 + xyz3 * 1000.0);
                line = (curve as global::Autodesk.Revit.DB.Line);
                if (line == null || line.Intersect(ParamsHelper.Get2DCurve(arc), out intersectionResultArray) != SetComparisonResult.Overlap || intersectionResultArray == null || intersectionResultArray.Size <= 0)
                {
                    result = null;
                }
                else
                {
                    global::Autodesk.Revit.DB.XYZ xyzpoint = intersectionResultArray[0].XYZPoint;
                    // The hit takes firstPt's Z, so all three points of the new arc share one
                    // height.
                    xyzpoint = new global::Autodesk.Revit.DB.XYZ(xyzpoint.X, xyzpoint.Y, firstPt.Z);
                    result = (global::Autodesk.Revit.DB.Arc)ParamsHelper.SafeCreateCurve(firstPt, secondPt, xyzpoint);
                }
            }
            catch (Exception)
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Copies a line or arc to height dZval, keeping its plan end points; an arc keeps its
        /// shape through its parameter midpoint. Any other curve type, or ends that cannot form a
        /// curve, gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static global::Autodesk.Revit.DB.Curve SafeCreateByCurve(global::Autodesk.Revit.DB.Curve WallCurve, double dZval = 0.0)
        {
            global::Autodesk.Revit.DB.XYZ endPoint = WallCurve.GetEndPoint(0);
            global::Autodesk.Revit.DB.XYZ endPoint2 = WallCurve.GetEndPoint(1);
            if (WallCurve is global::Autodesk.Revit.DB.Line)
            {
                return ParamsHelper.SafeCreateCurve(new global::Autodesk.Revit.DB.XYZ(endPoint.X, endPoint.Y, dZval), new global::Autodesk.Revit.DB.XYZ(endPoint2.X, endPoint2.Y, dZval), null) as global::Autodesk.Revit.DB.Line;
            }
            if (!(WallCurve is global::Autodesk.Revit.DB.Arc))
            {
                return null;
            }
            global::Autodesk.Revit.DB.Arc arc = WallCurve as global::Autodesk.Revit.DB.Arc;
            double endParameter = arc.GetEndParameter(0);
            double endParameter2 = arc.GetEndParameter(1);
            global::Autodesk.Revit.DB.XYZ xyz = arc.Evaluate((endParameter + endParameter2) / 2.0, false);
            xyz = new global::Autodesk.Revit.DB.XYZ(xyz.X, xyz.Y, dZval);
            return ParamsHelper.SafeCreateCurve(new global::Autodesk.Revit.DB.XYZ(endPoint.X, endPoint.Y, dZval), new global::Autodesk.Revit.DB.XYZ(endPoint2.X, endPoint2.Y, dZval), xyz) as global::Autodesk.Revit.DB.Arc;
        }

        /// <summary>
        /// Builds a three-point arc when pointOnArc is given and a bound line otherwise. It returns
        /// null instead of throwing when Revit rejects the points, for example collinear arc points
        /// or line ends that are too close.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static global::Autodesk.Revit.DB.Curve SafeCreateCurve(global::Autodesk.Revit.DB.XYZ end0, global::Autodesk.Revit.DB.XYZ end1, global::Autodesk.Revit.DB.XYZ pointOnArc = null)
        {
            global::Autodesk.Revit.DB.Curve result;
            if (pointOnArc != null)
            {
                try
                {
                    result = global::Autodesk.Revit.DB.Arc.Create(end0, end1, pointOnArc);
                }
                catch
                {
                    result = null;
                }
            }
            else
            {
                try
                {
                    result = global::Autodesk.Revit.DB.Line.CreateBound(end0, end1);
                }
                catch
                {
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Calls Arc.Create and turns any exception into null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static global::Autodesk.Revit.DB.Arc SafeCreateCurve(global::Autodesk.Revit.DB.XYZ center, double radius, double startAngle, double endAngle, global::Autodesk.Revit.DB.XYZ xAxis, global::Autodesk.Revit.DB.XYZ yAxis)
        {
            global::Autodesk.Revit.DB.Arc result;
            try
            {
                result = global::Autodesk.Revit.DB.Arc.Create(center, radius, startAngle, endAngle, xAxis, yAxis);
            }
            catch
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Shows a message box whose text and caption come from ol99ukmDA.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShowNoFileInfo()
        {
            MessageBox.Show(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(2208), btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(2254));
        }

        /// <summary>
        /// Rebuilds one loop from a SpecialColumn with the same chaining as Curve4CToCurve. It has
        /// no try block, null filtering or full-circle splitting, so exceptions from
        /// Line.CreateBound and Arc.Create reach the caller. insertPoint is the summed start points
        /// divided by lineSize + arcSize.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static global::Autodesk.Revit.DB.CurveArrArray SpecialToCurve(SpecialColumn column, out global::Autodesk.Revit.DB.XYZ insertPoint)
        {
            int num = column.lineSize;
            int num2 = column.arcSize;
            byte[] array = new byte[512];
            int num3 = 0;
            int num4 = 0;
            int num5 = 0;
            CurveArrArray curveArrArray = new CurveArrArray();
            CurveArray curveArray = new CurveArray();
            double num6 = 0.0;
            double num7 = 0.0;
            global::Autodesk.Revit.DB.XYZ xyz = new global::Autodesk.Revit.DB.XYZ();
            while (num != 0 || num2 != 0)
            {
                // num3 indexes flags, num4 lines and num5 arcs; one flag is read per curve.
                byte b = Marshal.ReadByte(column.lineOrarc + num3 * Marshal.SizeOf<byte>(0));
                Array.Clear(array, 0, 512);
                if (Convert.ToBoolean(b))
                {
                    LineExport lineExport = default(LineExport);
                    Marshal.Copy(column.line + num4 * Marshal.SizeOf<LineExport>(lineExport), array, 0, Marshal.SizeOf<LineExport>(lineExport));
                    lineExport = (LineExport)ParamsHelper.BytesToStruct(array, lineExport.GetType());
                    global::Autodesk.Revit.DB.Line line = global::Autodesk.Revit.DB.Line.CreateBound(new global::Autodesk.Revit.DB.XYZ(MathTool.mmToRevit(lineExport.X1), MathTool.mmToRevit(lineExport.Y1), 0.0), new global::Autodesk.Revit.DB.XYZ(MathTool.mmToRevit(lineExport.X2), MathTool.mmToRevit(lineExport.Y2), 0.0));
                    // The first curve is reversed here, as in Curve4CToCurve, when the second
                    // curve meets neither of its ends within mmToRevit(1.0).
                    if (curveArray.Size == 1 && line.GetEndPoint(0).DistanceTo(xyz) > MathTool.mmToRevit(1.0) && line.GetEndPoint(1).DistanceTo(xyz) > MathTool.mmToRevit(1.0))
                    {
                        global::Autodesk.Revit.DB.Curve firstCurve = curveArray[0];
                        ParamsHelper.ReverseCurve(ref firstCurve);
                        xyz = firstCurve.GetEndPoint(1);
                        curveArray.Clear();
                        curveArray.Append(firstCurve);
                    }
                    if (line.GetEndPoint(0).DistanceTo(xyz) > MathTool.mmToRevit(1.0) && curveArray.Size > 0)
                    {
                        // A line whose start is more than mmToRevit(1.0) from the previous end is
                        // rebuilt from its exported ends swapped.
                        line = global::Autodesk.Revit.DB.Line.CreateBound(new global::Autodesk.Revit.DB.XYZ(MathTool.mmToRevit(lineExport.X2), MathTool.mmToRevit(lineExport.Y2), 0.0), new global::Autodesk.Revit.DB.XYZ(MathTool.mmToRevit(lineExport.X1), MathTool.mmToRevit(lineExport.Y1), 0.0));
                    }
                    Array.Clear(array, 0, 512);
                    num4++;
                    num--;
                    num6 += line.GetEndPoint(0).X;
                    num7 += line.GetEndPoint(0).Y;
                    curveArray.Append(line);
                    xyz = line.GetEndPoint(1);
                }
                else
                {
                    ArcExport arcExport = default(ArcExport);
                    Marshal.Copy(column.arc + num5 * Marshal.SizeOf<ArcExport>(arcExport), array, 0, Marshal.SizeOf<ArcExport>(arcExport));
                    arcExport = (ArcExport)ParamsHelper.BytesToStruct(array, arcExport.GetType());
                    global::Autodesk.Revit.DB.Arc arc = global::Autodesk.Revit.DB.Arc.Create(new global::Autodesk.Revit.DB.XYZ(MathTool.mmToRevit(arcExport.CenterX), MathTool.mmToRevit(arcExport.CenterY), 0.0), MathTool.mmToRevit(arcExport.Radius), arcExport.StartAngle, arcExport.EndAngle, new global::Autodesk.Revit.DB.XYZ(1.0, 0.0, 0.0), new global::Autodesk.Revit.DB.XYZ(0.0, 1.0, 0.0));
                    Array.Clear(array, 0, 512);
                    if (curveArray.Size == 1 && arc.GetEndPoint(0).DistanceTo(xyz) > MathTool.mmToRevit(1.0) && arc.GetEndPoint(1).DistanceTo(xyz) > MathTool.mmToRevit(1.0))
                    {
                        global::Autodesk.Revit.DB.Curve firstCurve = curveArray[0];
                        ParamsHelper.ReverseCurve(ref firstCurve);
                        xyz = firstCurve.GetEndPoint(1);
                        curveArray.Clear();
                        curveArray.Append(firstCurve);
                    }
                    // An arc that starts away from the previous end is rebuilt through its swapped
                    // ends and its CalculatMidPoint point.
                    if (arc.GetEndPoint(0).DistanceTo(xyz) > MathTool.mmToRevit(1.0) && curveArray.Size > 0)
                    {
                        global::Autodesk.Revit.DB.XYZ xyz2 = arc.GetEndPoint(1);
                        global::Autodesk.Revit.DB.XYZ endPoint = arc.GetEndPoint(0);
                        global::Autodesk.Revit.DB.XYZ xyz3 = ParamsHelper.CalculatMidPoint(arc);
                        arc = global::Autodesk.Revit.DB.Arc.Create(xyz2, endPoint, xyz3);
                    }
                    num5++;
                    num2--;
                    num6 += arc.GetEndPoint(0).X;
                    num7 += arc.GetEndPoint(0).Y;
                    curveArray.Append(arc);
                    xyz = arc.GetEndPoint(1);
                }
                num3++;
            }
            // With no curves the loop is skipped, and both coordinates become NaN from 0/0.
            insertPoint = new global::Autodesk.Revit.DB.XYZ(num6 / (double)(column.lineSize + column.arcSize), num7 / (double)(column.lineSize + column.arcSize), 0.0);
            curveArrArray.Append(curveArray);
            return curveArrArray;
        }

        /// <summary>
        /// Applies transform as x·BasisX + y·BasisY + z·BasisZ + Origin, so the origin offset is
        /// included. For the π/2 rotation about +Z, BasisX is (0,1,0) and BasisY is (−1,0,0), so
        /// (1,0,0) maps to (0,1,0).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static global::Autodesk.Revit.DB.XYZ TransformPoint(global::Autodesk.Revit.DB.XYZ point, global::Autodesk.Revit.DB.Transform transform)
        {
            double x = point.X;
            double y = point.Y;
            double z = point.Z;
            global::Autodesk.Revit.DB.XYZ basisX = transform.BasisX;
            global::Autodesk.Revit.DB.XYZ basisY = transform.BasisY;
            global::Autodesk.Revit.DB.XYZ basisZ = transform.BasisZ;
            global::Autodesk.Revit.DB.XYZ origin = transform.Origin;
            double x2 = x * basisX.X + y * basisY.X + z * basisZ.X + origin.X;
            double y2 = x * basisX.Y + y * basisY.Y + z * basisZ.Y + origin.Y;
            double z2 = x * basisX.Z + y * basisY.Z + z * basisZ.Z + origin.Z;
            return new global::Autodesk.Revit.DB.XYZ(x2, y2, z2);
        }

        /// <summary>
        /// Groups walls by width rounded to an integer and emits one WallsParam per group with all
        /// member curves and the first member's width converted with mmToRevit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static WallsParam[] WallToWalls(WallParam[] wallAry)
        {
            Dictionary<int, List<int>> dictionary = new Dictionary<int, List<int>>();
            for (int i = 0; i < wallAry.GetLength(0); i++)
            {
                try
                {
                    WallParam wallParam = wallAry[i];
                    // Null entries are skipped, and the empty catch skips any entry whose grouping
                    // throws.
                    if (wallParam != null)
                    {
                        List<int> obj = new List<int>();
                        // (int)(w + 0.5) rounds half up for positive widths, so 199.6 and 200.4
                        // both give key 200. The group keeps its first member's unrounded width:
                        // if 199.6 comes first, both walls get 199.6.
                        dictionary.TryGetValue((int)(wallParam._Width + 0.5), out obj);
                        if (obj != null)
                        {
                            dictionary.Remove((int)(wallParam._Width + 0.5));
                        }
                        else
                        {
                            obj = new List<int>();
                        }
                        obj.Add(i);
                        dictionary.Add((int)(wallParam._Width + 0.5), obj);
                    }
                }
                catch (Exception)
                {
                }
            }
            List<WallsParam> list = new List<WallsParam>();
            foreach (KeyValuePair<int, List<int>> keyValuePair in dictionary)
            {
                List<int> value = keyValuePair.Value;
                bool flag = true;
                global::Autodesk.Revit.DB.Curve[] array = new global::Autodesk.Revit.DB.Curve[value.Count];
                double param = 0.0;
                for (int j = 0; j < value.Count; j++)
                {
                    array[j] = wallAry[value[j]]._Curve;
                    if (flag)
                    {
                        param = wallAry[value[j]]._Width;
                        flag = false;
                    }
                }
                WallsParam item = new WallsParam(array, string.Empty, string.Empty, MathTool.mmToRevit(param), 0.0, false, string.Empty);
                list.Add(item);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Reads widthSize doubles back from the block in order, unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<double> WidthArrayToList(WidthArray widthArr)
        {
            List<double> list = new List<double>();
            int widthSize = widthArr.widthSize;
            for (int i = 0; i < widthSize; i++)
            {
                double num = 0.0;
                num = Marshal.PtrToStructure<double>(widthArr.widths + i * Marshal.SizeOf<double>(num));
                list.Add(num);
            }
            return list;
        }

        /// <summary>
        /// Copies each column's location, rotation and concrete level, with 0.0 as the third
        /// argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static CapParam[] GetCapParams(ColumnParam[] columns)
        {
            CapParam[] array = new CapParam[columns.GetLength(0)];
            for (int i = 0; i < columns.GetLength(0); i++)
            {
                CapParam capParam = new CapParam(columns[i]._Location, columns[i]._Rotate, 0.0, columns[i]._strConcreteLevel);
                array[i] = capParam;
            }
            return array;
        }

        /// <summary>
        /// Pile counterpart of GetCapParams, built from the same fields.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static PileParam[] GetPileParams(ColumnParam[] columns)
        {
            PileParam[] array = new PileParam[columns.GetLength(0)];
            for (int i = 0; i < columns.GetLength(0); i++)
            {
                PileParam pileParam = new PileParam(columns[i]._Location, columns[i]._Rotate, 0.0, columns[i]._strConcreteLevel);
                array[i] = pileParam;
            }
            return array;
        }
    }
}
