/*
 * Moves data between Revit geometry and flat unmanaged structures shared with a native library,
 * converting coordinates through MathTool's RevitTomm and mmToRevit. On the outgoing side it
 * writes into HGlobal blocks that the caller owns and must free: strings go into fixed-size slots,
 * while points, widths, lines and arcs go into packed arrays, and a flag byte per curve tells
 * lines from arcs. On the incoming side it copies each record out of a native pointer through
 * BytesToStruct and rebuilds Revit lines, arcs and curve loops, reversing curves so that each loop
 * runs end to start. It also picks a key from a threshold table, fills in missing heights, builds
 * pipe parameters from line data, and runs an external converter on binary DXF files.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using Sollanix.ModBIM.MEPModel.API.DataType;
using Sollanix.ModBIM.MEPModel.API.ModelParam;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace Sollanix.ModBIM.MEPModel.API.DllInterface
{
    /// <summary>
    /// Holds only static helpers and no fields, so calls need no set order. The helpers are tied
    /// together by the unmanaged memory they allocate, fill and read back.
    /// </summary>
    public class DllDataToCSharp
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
public DllDataToCSharp()
        {
        }
        /// <summary>
        /// 功能，将4C字符串数组结构解析为字符串列表
        /// </summary>
        /// <param name="jhStrAry"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
public static List<string> JHStrAry4CToString(JHStrAry4C jhStrAry)
        {
            // Each string sits in its own slot of ElemBytes bytes, so slot i starts at DataPtr + i
            // * ElemBytes. With ElemBytes 400, slots start at offsets 0, 400 and 800. Each slot is
            // decoded with the system default code page.
            List<string> strings = new List<string>();
            // One scratch buffer serves every slot, because each copy overwrites all ElemBytes
            // bytes of it.
            byte[] ss = new byte[jhStrAry.ElemBytes];
            IntPtr s = jhStrAry.DataPtr;
            for (int i = 0; i < jhStrAry.ArySize; i++)
            {
                Marshal.Copy(s, ss, 0, jhStrAry.ElemBytes);
                string ss1 = System.Text.Encoding.Default.GetString(ss);
                //ss1 是带 \0 转义序列的字符串，后边所有的内容全是多余字符，需要把\0截取掉
                ss1 = ss1.Substring(0, ss1.IndexOf('\0'));
                strings.Add(ss1);
                //因为返回结构里边只有一个只有一个指针，后边所有字符串都是挨着放的，
                //只能通过记录每一个参数占用的统一字节数进行偏移，偏移后进行新的字符串转换
                s += jhStrAry.ElemBytes;
            }
            return strings;
        }

        /// <summary>
        /// 功能，将4C整数数组结构解析为整数列表
        /// </summary>
        /// <param name="intlist"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
public static List<int> IntListArrayToList(IntListArray intlist)
        {
            // Each element is read as one marshalled int, so element j comes from listVal + j * 4.
            // The 512 passed below only sizes the scratch buffer and must cover the int.
            List<int> lists = new List<int>();

            // The size is read once into i, so the loop runs nlistSize times. A size of zero or
            // less gives an empty list.
            for (int i = intlist.nlistSize, j = 0; j < i; j++)
            {
                int value = 0;
                GetValueFromPtr(intlist.listVal, j, 512, out value);
                lists.Add(value);
            }
            return lists;
        }

        /// <summary>
        /// 从源地址 解析出对应的实体
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source">源地址</param>
        /// <param name="index">偏移量</param>
        /// <param name="maxLen">单个源数据格式占的长度</param>
        /// <param name="value">目标数据格式</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
public static void GetValueFromPtr<T>(IntPtr source, int index, int maxLen, out T value) where T : new()
        {
            // The read address is source + index * Marshal.SizeOf(T), so index counts elements,
            // not bytes. maxLen must be at least the marshalled size of T, or Marshal.Copy throws.
            byte[] data = new byte[maxLen];
            // A real instance is needed here, because Marshal.SizeOf and GetType are taken from
            // the value and not from T.
            value = new T();
            Marshal.Copy(source + index * Marshal.SizeOf(value), data, 0, Marshal.SizeOf(value));
            value = (T)BytesToStruct(data, value.GetType());
            Array.Clear(data, 0, maxLen);
        }

        /// <summary>
        /// 向字典中对应键的列表添加值，键不存在时新建列表
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="K"></typeparam>
        /// <param name="dictionary"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
public static void InsertDic<T, K>(IDictionary<T, List<K>> dictionary, T key, K value)
        {
            List<K> id01s = new List<K>();
            // TryGetValue replaces the placeholder list. A new key gets a one-element list, and an
            // existing key has the value appended, so duplicate values are kept.
            if (!dictionary.TryGetValue(key, out id01s))
            {
                id01s = new List<K> { value };
                dictionary.Add(key, id01s);
            }
            else
            {
                id01s.Add(value);
                // The list being re-stored is the same instance that was just appended to, so
                // removing the key and adding it again leaves the same contents under it.
                dictionary.Remove(key);
                dictionary.Add(key, id01s);
            }
        }

        /// <summary>
        /// 功能，将4C圆弧数组转换为Revit曲线列表
        /// </summary>
        /// <param name="arcs"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
public static List<Curve> JHArcAryToList(JHArcAry4C arcs)
        {
            // Arcs are packed back to back, so arc i starts at ArcPtr + i *
            // Marshal.SizeOf(arcExport). The 512-byte buffer must be at least that size.
            List<Curve> curves = new List<Curve>();
            arcExport arc = new arcExport();
            byte[] ss = new byte[512];
            for (int i = 0; i < arcs.ArcSize; i++)
            {
                Marshal.Copy(arcs.ArcPtr + i * Marshal.SizeOf(arc), ss, 0, Marshal.SizeOf(arc));
                arc = (arcExport)BytesToStruct(ss, arc.GetType());
                // Centre and radius are converted from millimetres to Revit units on the Z = 0
                // plane. The angles are used as stored.
                Arc a = ConvertToArc(arc);
                if (a != null)
                {
                    curves.Add(a);
                }
                // The buffer is cleared after each arc, so no bytes carry over into the next read.
                Array.Clear(ss, 0, 512);
            }
            return curves;
        }

        /// <summary>
        /// 功能，循环遍历对应点集
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
public static JHPointAry4C NewJHPointAry4C(XYZ[] points)
        {
            // The returned struct owns an HGlobal block of ArySize pointExport records, and the
            // caller must release it with Marshal.FreeHGlobal.
            JHPointAry4C jhpointAry4C = default(JHPointAry4C);
            pointExport pointer = default(pointExport);
            jhpointAry4C.ArySize = points.Length;
            jhpointAry4C.DataPtr = Marshal.AllocHGlobal(jhpointAry4C.ArySize * Marshal.SizeOf(pointer));
            IntPtr intPtr = jhpointAry4C.DataPtr;
            for (int i = 0; i < jhpointAry4C.ArySize; i++)
            {
                // Only X and Y are written, in millimetres, so the Z of every input point is
                // dropped.
                Marshal.StructureToPtr(new pointExport
                {
                    X = MathTool.RevitTomm(points[i].X),
                    Y = MathTool.RevitTomm(points[i].Y)
                },
                intPtr, true);
                intPtr += Marshal.SizeOf(pointer);
            }
            return jhpointAry4C;
        }

        /// <summary>
        /// 功能，循环遍历对应字符串
        /// </summary>
        /// <param name="strAry"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JHStrAry4C NewJHStrAry4C(string[] strAry)
        {
            // Uses 400-byte slots, so each string keeps at most 399 encoded bytes plus its
            // terminating zero.
            return DllDataToCSharp.NewJHStrAry4C(400, strAry);
        }

        /// <summary>
        /// 将字符串数组转换为结构指针类型
        /// </summary>
        /// <param name="elemBytes">字符数组单一元素占用的字节数</param>
        /// <param name="strAry">字符串数组</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
public static JHStrAry4C NewJHStrAry4C(int elemBytes, string[] strAry)
        {
            JHStrAry4C jhStrAry4C = new JHStrAry4C
            {
                ArySize = strAry.Length,
                ElemBytes = elemBytes
            };
            // When ElemBytes is zero or negative, nothing is allocated and DataPtr stays
            // IntPtr.Zero.
            if (jhStrAry4C.ElemBytes > 0)
            {
                jhStrAry4C.DataPtr = Marshal.AllocHGlobal(jhStrAry4C.ArySize * jhStrAry4C.ElemBytes);
                IntPtr intPtr = jhStrAry4C.DataPtr;
                for (int i = 0; i < jhStrAry4C.ArySize; i++)
                {
                    // The whole slot is zeroed before the string goes in. At most ElemBytes - 1
                    // bytes are copied, so the last byte always stays 0 and terminates the string.
                    // For ElemBytes 400 and a 450-byte string, bytes 0 to 398 are written and byte
                    // 399 is 0.
                    byte[] destination = new byte[jhStrAry4C.ElemBytes];
                    Marshal.Copy(destination, 0, intPtr, destination.Length);
                    // Uses the same default encoding that JHStrAry4CToString uses to decode, so a
                    // string makes the round trip intact as long as it fits in its slot.
                    byte[] bytes = Encoding.Default.GetBytes(strAry[i]);
                    Marshal.Copy(bytes, 0, intPtr, Math.Min(bytes.Length, jhStrAry4C.ElemBytes - 1));
                    intPtr += jhStrAry4C.ElemBytes;
                }
            }
            return jhStrAry4C;
        }

        /// <summary>
        /// 将坐标数据转化为4C结构数据
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
public static JHPointAry4C NewJHPointAry4C(List<XYZ> points)
        {
            return DllDataToCSharp.NewJHPointAry4C(points.ToArray());
        }

        /// <summary>
        /// 释放4C结构指针
        /// </summary>
        /// <param name="strAry"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void FreeJHStrAry4C(JHStrAry4C strAry)
        {
            // Pairs with NewJHStrAry4C. Every slot lives in the one DataPtr block, so this single
            // free releases all the strings, and the struct's pointer must not be read afterwards.
            Marshal.FreeHGlobal(strAry.DataPtr);
        }

        /// <summary>
        /// 功能，将字节数组转换为指定类型的结构体
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="strcutType"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object BytesToStruct(byte[] bytes, Type strcutType)
        {
            // bytes must hold at least Marshal.SizeOf(strcutType) bytes, or the copy throws. The
            // temporary block is freed in finally even when PtrToStructure fails.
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

        /// <summary>
        /// 功能，将字节数组按指定长度转换为指定类型的结构体
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="strcutType"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
public static object BytesToStruct(byte[] bytes, Type strcutType, int size)
        {
            // size must not be larger than bytes. A size below the marshalled layout of
            // strcutType leaves the rest of the struct zero.
            int alloc = Math.Max(size, Marshal.SizeOf(strcutType));
            // The block is the larger of size and the struct's marshalled size, so PtrToStructure
            // never reads past it. For a 40-byte struct and size 24, 40 bytes are allocated and
            // the last 16 read as zero.
            IntPtr intPtr = Marshal.AllocHGlobal(alloc);
            object result;
            try
            {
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

        /// <summary>
        /// 功能，将4C开放标准格式中的float数组转换为CSharp中的集合
        /// </summary>
        /// <param name="widthArr"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
public static List<double> WidthArrayToList(WidthArray widthArr)
        {
            List<double> widths = new List<double>();
            // Elements are read as 8-byte doubles at widths + i * 8. A widthSize of zero or less
            // returns an empty list.
            int widthSize = widthArr.widthSize;
            for (int i = 0; i < widthSize; i++)
            {
                double width = 0.0;
                width = Marshal.PtrToStructure<double>(widthArr.widths + i * Marshal.SizeOf(width));
                widths.Add(width);
            }
            return widths;
        }

        /// <summary>
        /// 功能，将CSharp中的集合转换为4C开放标准格式的宽度数组
        /// </summary>
        /// <param name="widthArr"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
public static WidthArray ListToWidthArray(List<double> widthArr)
        {
            WidthArray widthArray = default(WidthArray);
            int count = widthArr.Count;
            double widths = 0.0;
            widthArray.widthSize = count;
            // The caller owns this block of count doubles. Values are stored as given, with no
            // unit conversion.
            widthArray.widths = Marshal.AllocHGlobal(count * Marshal.SizeOf(widths));
            for (int i = 0; i < count; i++)
            {
                widths = widthArr[i];
                IntPtr intPtr = widthArray.widths + i * Marshal.SizeOf(widths);
                Marshal.StructureToPtr(widths, intPtr, true);
            }
            return widthArray;
        }

        /// <summary>
        /// 功能，将CSharp中的列表结构体转换为4C开放标准格式
        /// </summary>
        /// <param name="curve"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CloseExport Curve4CToCloseExport(List<Curve4C> curve)
        {
            Curve4C curve4C = default(Curve4C);
            // The Curve4C records are copied by value into one packed block, so the pointers
            // inside each record are copied as addresses and the blocks they point to still have
            // to be freed separately.
            CloseExport result = new CloseExport
            {
                count = curve.Count,
                ClosedCurves = Marshal.AllocHGlobal(curve.Count * Marshal.SizeOf<Curve4C>(curve4C))
            };
            for (int i = 0; i < result.count; i++)
            {
                IntPtr intPtr = result.ClosedCurves + i * Marshal.SizeOf<Curve4C>(curve4C);
                // fDeleteOld is false because the target memory was just allocated and holds no
                // earlier structure.
                Marshal.StructureToPtr(curve[i], intPtr, false);
            }
            return result;
        }

        /// <summary>
        /// 功能，将Revit直线转换为结构体
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static lineExport ConvertLine(Line line)
        {
            // Only X and Y of the two end points are exported, converted to millimetres; the Z
            // values are dropped.
            return new lineExport
            {
                X1 = MathTool.RevitTomm(line.GetEndPoint(0).X),
                Y1 = MathTool.RevitTomm(line.GetEndPoint(0).Y),
                X2 = MathTool.RevitTomm(line.GetEndPoint(1).X),
                Y2 = MathTool.RevitTomm(line.GetEndPoint(1).Y),
            };
        }

        /// <summary>
        /// 功能，将Revit圆弧转换为结构体
        /// </summary>
        /// <param name="arc"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static arcExport ConvertArc(Arc arc)
        {
            arcExport arc3D = new arcExport(); ;
            arc3D.centerx = MathTool.RevitTomm(arc.Center.X);
            arc3D.centery = MathTool.RevitTomm(arc.Center.Y);
            arc3D.radius = MathTool.RevitTomm(arc.Radius);
            // Vectors from the centre to each end give the end angles, measured counter-clockwise
            // about +Z from +X, in the range [0, 2π).
            XYZ Endponstart = arc.GetEndPoint(0) - arc.Center;
            XYZ Endponend = arc.GetEndPoint(1) - arc.Center;
            double starangle = GetAngle(Endponstart);//计算起止点的角度
            double endangle = GetAngle(Endponend);
            // When the normal points down, the arc runs clockwise in plan. Swapping the angles
            // describes the same arc counter-clockwise, so a clockwise arc from 90° to 0° is
            // exported as start 0° and end 90°.
            if (arc.Normal.Z > 0)//根据法向量方向调整起止点角度
            {
                arc3D.startAngle = starangle;
                arc3D.endAngle = endangle;
            }
            else
            {
                arc3D.startAngle = endangle;
                arc3D.endAngle = starangle;
            }
            return arc3D;
        }

        /// <summary>
        /// 功能，将结构体转换为Revit数据
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Line ConvertToLine(lineExport line)
        {
            // Returns null instead of a line when SameValue with the 1.0 argument holds for both
            // the X pair and the Y pair of ends.
            if (!MathCalcFunc.SameValue(line.X1, line.X2, 1.0) || !MathCalcFunc.SameValue(line.Y1, line.Y2, 1.0))
            {
                return Line.CreateBound(new XYZ(MathTool.mmToRevit(line.X1), MathTool.mmToRevit(line.Y1), 0.0), new XYZ(MathTool.mmToRevit(line.X2), MathTool.mmToRevit(line.Y2), 0.0));
            }
            return null;
        }

        /// <summary>
        /// 功能，将结构体转换为Revit数据
        /// </summary>
        /// <param name="arcData"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
public static Arc ConvertToArc(arcExport arcData)
        {
            // The arc is rebuilt at Z = 0 with the basis X and Y axes, so its angles run
            // counter-clockwise from +X, just as ConvertArc writes them.
            return Arc.Create(new XYZ(MathTool.mmToRevit(arcData.centerx), MathTool.mmToRevit(arcData.centery), 0.0), MathTool.mmToRevit(arcData.radius), arcData.startAngle, arcData.endAngle, new XYZ(1.0, 0.0, 0.0), new XYZ(0.0, 1.0, 0.0));
        }

        /// <summary>
        /// 功能，将结构体转换为Revit数据
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
public static XYZ ConvertToXYZ(pointExport point)
        {
            return new XYZ(MathTool.mmToRevit(point.X), MathTool.mmToRevit(point.Y), 0.0);
        }

        /// <summary>
        /// 获取向量在XY平面内相对X轴的角度
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetAngle(XYZ vector)
        {
            // AngleOnPlaneTo about +Z returns a counter-clockwise angle in [0, 2π), so the vector
            // (0, -1, 0) gives 3π/2 rather than -π/2.
            return new XYZ(1.0, 0.0, 0.0).AngleOnPlaneTo(vector, new XYZ(0.0, 0.0, 1.0));
        }

        /// <summary>
        /// Revit中绕轴计算角度后返回坐标点
        /// </summary>
        /// <param name="point"></param>
        /// <param name="angle"></param>
        /// <param name="axis"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
public static XYZ RotateTo(XYZ point, double angle, XYZ axis)
        {
            // The axis passes through the origin, so the point is rotated as a position vector
            // about the axis direction.
            Transform transform = Transform.CreateRotationAtPoint(axis, angle, new XYZ(0.0, 0.0, 0.0));
            return DllDataToCSharp.TransformPoint(point, transform);
        }

        /// <summary>
        /// 计算圆弧的中点
        /// </summary>
        /// <param name="arc"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XYZ CalculatMidPoint(Autodesk.Revit.DB.Arc arc)
        {
            XYZ normal = arc.Normal;
            XYZ endPoint = arc.GetEndPoint(0);
            XYZ endPoint2 = arc.GetEndPoint(1);
            XYZ center = arc.Center;
            // For a downward normal the ends are swapped, so the sweep is always taken
            // counter-clockwise from start to end, matching ConvertArc.
            if (normal.Z < 0.0)
            {
                XYZ temp = endPoint;
                endPoint = endPoint2;
                endPoint2 = temp;
            }
            XYZ startVector = endPoint - center;
            double length = startVector.GetLength();
            XYZ startDirection = startVector.Normalize();
            double startAngle = XYZ.BasisX.AngleOnPlaneTo(endPoint - center, XYZ.BasisZ);
            double endAngle = XYZ.BasisX.AngleOnPlaneTo(endPoint2 - center, XYZ.BasisZ);
            // A start angle above the end angle means the arc crosses +X, so 2π is taken off the
            // start. For start 270° and end 90°, start becomes -90° and the half sweep is 90°.
            // Rotating the 270° direction by 90° gives 0°, which lies on the arc.
            if (startAngle > endAngle)
            {
                startAngle -= 6.2831853071795862;
            }
            double angle = (endAngle - startAngle) / 2.0;
            // Rotating the unit start direction by half the sweep and scaling it by the radius
            // gives the point halfway along the arc. For a 0° to 90° arc of radius 2 about the
            // origin, that point is (√2, √2, 0).
            XYZ midDirection = RotateTo(startDirection, angle, XYZ.BasisZ).Normalize();
            return center + midDirection * length;
        }

        /// <summary>
        /// Applies the transform by hand as origin + x·BasisX + y·BasisY + z·BasisZ. The input is
        /// treated as a point, so the origin shift is included.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XYZ TransformPoint(XYZ point, Transform transform)
        {
            XYZ basisX = transform.BasisX;
            XYZ basisY = transform.BasisY;
            XYZ basisZ = transform.BasisZ;
            XYZ origin = transform.Origin;
            double x = point.X;
            double y = point.Y;
            double z = point.Z;
            double x2 = x * basisX.X + y * basisY.X + z * basisZ.X + origin.X;
            double y2 = x * basisX.Y + y * basisY.Y + z * basisZ.Y + origin.Y;
            double z2 = x * basisX.Z + y * basisY.Z + z * basisZ.Z + origin.Z;
            return new XYZ(x2, y2, z2);
        }

        /// <summary>
        /// Reverses a line or an arc in place through the ref parameter. An arc is rebuilt through
        /// its own midpoint with its ends swapped, so its shape is kept; any other curve type is
        /// left unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReverseCurve(ref Curve curve)
        {
            Arc arc = curve as Arc;
            if (arc != null)
            {
                XYZ endPoint = curve.GetEndPoint(1);
                XYZ startPoint = curve.GetEndPoint(0);
                XYZ midPoint = CalculatMidPoint(arc);
                curve = Arc.Create(endPoint, startPoint, midPoint);
            }
            // This test also runs after the arc branch, but a rebuilt arc's type name is not
            // "Line", so a curve is reversed at most once.
            if (curve.GetType().Name == "Line")
            {
                XYZ endPoint = curve.GetEndPoint(1);
                XYZ startPoint = curve.GetEndPoint(0);
                curve = Line.CreateBound(endPoint, startPoint);
            }
        }

        /// <summary>
        /// Walks the table in its enumeration order and returns the key of the first entry whose
        /// value is at least pentouNum. A value of -1 ends the walk and returns the key before it,
        /// or 0 if it is the first entry. For {25:1, 32:3, 40:-1}, pentouNum 2 gives 32, and
        /// pentouNum 5 reaches the -1 and also gives 32. An empty table gives 0, and when nothing
        /// matches the last key is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetGuanJing(Dictionary<int, int> DangerLevelConfigData, int pentouNum)
        {
            int result;
            if (DangerLevelConfigData.Count != 0)
            {
                int key = 0;
                using (Dictionary<int, int>.Enumerator enumerator = DangerLevelConfigData.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        KeyValuePair<int, int> keyValuePair = enumerator.Current;
                        if (keyValuePair.Value == -1)
                        {
                            result = key;
                            return result;
                        }
                        if (keyValuePair.Value >= pentouNum)
                        {
                            result = keyValuePair.Key;
                            return result;
                        }
                        key = keyValuePair.Key;
                    }
                }
                result = key;
            }
            else
            {
                result = 0;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void FormatInstance(InstanceParam[] instances)
        {
            // First pass: each distinct width is mapped to the height of the first instance with
            // that width and a non-zero height. Later instances with the same width are ignored.
            Dictionary<double, double> dictionary = new Dictionary<double, double>();
            for (int i = 0; i < instances.GetLength(0); i++)
            {
                if (instances[i]._Hight != 0.0 && !dictionary.ContainsKey(instances[i]._Width))
                {
                    dictionary.Add(instances[i]._Width, instances[i]._Hight);
                }
            }
            // Second pass, changing array elements in place: an instance with zero height takes
            // the width and height of the first mapped width, in dictionary order, that lies
            // within 5.0 of its own. With {300:200}, width 302 becomes 300 with height 200, while
            // width 310 keeps height 0.
            for (int i = 0; i < instances.GetLength(0); i++)
            {
                if (instances[i]._Hight == 0.0)
                {
                    using (Dictionary<double, double>.Enumerator enumerator = dictionary.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            KeyValuePair<double, double> keyValuePair = enumerator.Current;
                            if (Math.Abs(keyValuePair.Key - instances[i]._Width) < 5.0)
                            {
                                instances[i]._Width = keyValuePair.Key;
                                instances[i]._Hight = keyValuePair.Value;
                                break;
                            }
                        }
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SprPipes GetSprPipes(int guanjing, List<lineExport> lines)
        {
            // All pipes share one class parameter built from guanjing, two empty strings and 0.
            SprPileClassParam sprPileClassParam = new SprPileClassParam(guanjing, string.Empty, string.Empty, 0);
            PipeInstanceParam[] pipeParams = new PipeInstanceParam[lines.Count];
            for (int i = 0; i < lines.Count; i++)
            {
                // The line ends are converted from millimetres to Revit units and placed at Z = 0.
                // Every pipe gets guanjing and -1 as its last two arguments.
                XYZ pt = new XYZ(MathTool.mmToRevit(lines[i].X1), MathTool.mmToRevit(lines[i].Y1), 0.0);
                XYZ pstt = new XYZ(MathTool.mmToRevit(lines[i].X2), MathTool.mmToRevit(lines[i].Y2), 0.0);
                pipeParams[i] = new PipeInstanceParam(pt, pstt, guanjing, -1);
            }
            return new SprPipes(sprPileClassParam, pipeParams, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Curve4C CurveToCurve4C(CurveArray curList)
        {
            // Copies the CurveArray into a list, so both overloads share one export path.
            List<Curve> list = new List<Curve>();
            for (int i = 0; i < curList.Size; i++)
            {
                list.Add(curList[i]);
            }
            return DllDataToCSharp.CurveToCurve4C(list);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Curve4C CurveToCurve4C(List<Curve> curList)
        {
            Curve4C curve4C = new Curve4C
            {
                lineSize = 0,
                arcSize = 0
            };
            // First pass: counts lines and arcs so that each block can be sized before anything is
            // written.
            for (int i = 0; i < curList.Count; i++)
            {
                // Anything whose type name is not "Line" is counted if it is an arc. Any other
                // curve (an ellipse or a spline) is not counted, flagged or written.
                if (curList[i].GetType().Name != "Line")
                {
                    if (curList[i] is Autodesk.Revit.DB.Arc)
                    {
                        curve4C.arcSize++;
                    }
                }
                else
                {
                    curve4C.lineSize++;
                }
            }
            lineExport lineExport = default(lineExport);
            arcExport arcExport = new arcExport();
            // There is one flag byte per line or arc in the list's order, with line and arc data in
            // separate packed blocks. The caller owns all three HGlobal blocks.
            curve4C.lineOrarc = Marshal.AllocHGlobal(curve4C.lineSize + curve4C.arcSize);
            curve4C.line = Marshal.AllocHGlobal(curve4C.lineSize * Marshal.SizeOf<lineExport>(lineExport));
            curve4C.arc = Marshal.AllocHGlobal(curve4C.arcSize * Marshal.SizeOf<arcExport>(arcExport));
            int lineIndex = 0;
            int arcIndex = 0;
            // Second pass, in list order: the flag byte at position lineIndex + arcIndex is 1 for
            // a line and 0 for an arc, and the curve goes into the next slot of its own block. For
            // [line, arc, line] the flags are 1, 0, 1, the line block holds the two lines and the
            // arc block holds the arc.
            for (int i = 0; i < curList.Count; i++)
            {
                if (curList[i].GetType().Name != "Line")
                {
                    Autodesk.Revit.DB.Arc arc = curList[i] as Autodesk.Revit.DB.Arc;
                    if (arc != null)
                    {
                        Marshal.WriteByte(curve4C.lineOrarc + (lineIndex + arcIndex) * Marshal.SizeOf<byte>(0), Convert.ToByte(false));
                        arcExport arcExp = DllDataToCSharp.ConvertArc(arc);
                        IntPtr intPtr = curve4C.arc + arcIndex * Marshal.SizeOf<arcExport>(arcExport);
                        Marshal.StructureToPtr(arcExp, intPtr, true);
                        arcIndex++;
                    }
                }
                else
                {
                    Marshal.WriteByte(curve4C.lineOrarc + (lineIndex + arcIndex) * Marshal.SizeOf<byte>(0), Convert.ToByte(true));
                    Autodesk.Revit.DB.Line line = curList[i] as Autodesk.Revit.DB.Line;
                    if (line != null)
                    {
                        lineExport linExp = DllDataToCSharp.ConvertLine(line);
                        IntPtr intPtr = curve4C.line + lineIndex * Marshal.SizeOf<lineExport>(lineExport);
                        Marshal.StructureToPtr(linExp, intPtr, true);
                        lineIndex++;
                    }
                }
            }
            return curve4C;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CurveArrArray Curve4CToCurve(Curve4C column, out XYZ insertPoint)
        {
            // Rebuilds one loop. Flags are read in order until both counts are used up, and each
            // flag takes the next record from either the line block or the arc block. The result
            // is a single CurveArray inside the CurveArrArray.
            int linesLeft = column.lineSize;
            int arcsLeft = column.arcSize;
            byte[] data = new byte[512];
            int flagIndex = 0;
            int lineIndex = 0;
            int arcIndex = 0;
            CurveArrArray curveArrArray = new CurveArrArray();
            CurveArray curveArray = new CurveArray();
            double sumX = 0.0;
            double sumY = 0.0;
            // lastEnd is where the loop currently ends. Its starting value at the origin is never
            // tested, because both end checks need a curve already in the array.
            XYZ lastEnd = new XYZ();
            while (linesLeft != 0 || arcsLeft != 0)
            {
                // Any non-zero flag byte counts as a line, which matches the 1 and 0 written by
                // CurveToCurve4C.
                bool value = Convert.ToBoolean(Marshal.ReadByte(column.lineOrarc + flagIndex * Marshal.SizeOf<byte>(0)));
                Array.Clear(data, 0, 512);
                if (!value)
                {
                    arcExport arcExport = new arcExport();
                    Marshal.Copy(column.arc + arcIndex * Marshal.SizeOf<arcExport>(arcExport), data, 0, Marshal.SizeOf<arcExport>(arcExport));
                    arcExport = (arcExport)DllDataToCSharp.BytesToStruct(data, arcExport.GetType());
                    Autodesk.Revit.DB.Arc arc = Autodesk.Revit.DB.Arc.Create(new XYZ(MathTool.mmToRevit(arcExport.centerx), MathTool.mmToRevit(arcExport.centery), 0.0), MathTool.mmToRevit(arcExport.radius), arcExport.startAngle, arcExport.endAngle, new XYZ(1.0, 0.0, 0.0), new XYZ(0.0, 1.0, 0.0));
                    Array.Clear(data, 0, 512);
                    // A full circle, found when its length over its radius is within 0.01 of 2π,
                    // is split into two half arcs covering 0 to π and π to 2π. Its centre, not an
                    // end point, goes into the insert-point sums, and lastEnd is left unchanged.
                    if (Math.Abs(arc.ApproximateLength / arc.Radius - 6.2831853071795862) < 0.01)
                    {
                        Arc firstHalf = Autodesk.Revit.DB.Arc.Create(arc.Center, arc.Radius, 0.0, Math.PI, new XYZ(1.0, 0.0, 0.0), new XYZ(0.0, 1.0, 0.0));
                        Arc secondHalf = Autodesk.Revit.DB.Arc.Create(arc.Center, arc.Radius, Math.PI, 6.2831853071795862, new XYZ(1.0, 0.0, 0.0), new XYZ(0.0, 1.0, 0.0));
                        sumX += arc.Center.X;
                        sumY += arc.Center.Y;
                        curveArray.Append(firstHalf);
                        curveArray.Append(secondHalf);
                        arcIndex++;
                        arcsLeft--;
                    }
                    else
                    {
                        // When the loop holds exactly one curve and neither end of the new arc
                        // lies within mmToRevit(1.0) of lastEnd, that first curve is reversed so
                        // its former start becomes lastEnd. This is the only place where a curve
                        // already in the loop is flipped.
                        if (curveArray.Size == 1 && arc.GetEndPoint(0).DistanceTo(lastEnd) > MathTool.mmToRevit(1.0) && arc.GetEndPoint(1).DistanceTo(lastEnd) > MathTool.mmToRevit(1.0))
                        {
                            Curve curve = curveArray[0];
                            DllDataToCSharp.ReverseCurve(ref curve);
                            lastEnd = curve.GetEndPoint(1);
                            curveArray.Clear();
                            curveArray.Append(curve);
                        }
                        // If the arc still does not start at lastEnd, it is rebuilt through its
                        // midpoint with its ends swapped, so the loop keeps running end to start.
                        if (arc.GetEndPoint(0).DistanceTo(lastEnd) > MathTool.mmToRevit(1.0) && curveArray.Size > 0)
                        {
                            XYZ endPoint = arc.GetEndPoint(1);
                            XYZ endPoint2 = arc.GetEndPoint(0);
                            XYZ midPoint = DllDataToCSharp.CalculatMidPoint(arc);
                            arc = Autodesk.Revit.DB.Arc.Create(endPoint, endPoint2, midPoint);
                        }
                        arcIndex++;
                        arcsLeft--;
                        sumX += arc.GetEndPoint(0).X;
                        sumY += arc.GetEndPoint(0).Y;
                        curveArray.Append(arc);
                        // lastEnd is taken after any reversal, so the next curve is checked
                        // against the true end of the loop.
                        lastEnd = arc.GetEndPoint(1);
                    }
                }
                else
                {
                    lineExport lineExport = default(lineExport);
                    Marshal.Copy(column.line + lineIndex * Marshal.SizeOf<lineExport>(lineExport), data, 0, Marshal.SizeOf<lineExport>(lineExport));
                    lineExport = (lineExport)DllDataToCSharp.BytesToStruct(data, lineExport.GetType());
                    Autodesk.Revit.DB.Line line = Autodesk.Revit.DB.Line.CreateBound(new XYZ(MathTool.mmToRevit(lineExport.X1), MathTool.mmToRevit(lineExport.Y1), 0.0), new XYZ(MathTool.mmToRevit(lineExport.X2), MathTool.mmToRevit(lineExport.Y2), 0.0));
                    // Lines get the same two repairs as arcs. With (0,0)-(10,0) held and a new
                    // line (0,10)-(0,0), neither end is near (10,0), so the held line becomes
                    // (10,0)-(0,0). The new line then does not start at (0,0), so it is flipped to
                    // (0,0)-(0,10).
                    if (curveArray.Size == 1 && line.GetEndPoint(0).DistanceTo(lastEnd) > MathTool.mmToRevit(1.0) && line.GetEndPoint(1).DistanceTo(lastEnd) > MathTool.mmToRevit(1.0))
                    {
                        Curve curve = curveArray[0];
                        DllDataToCSharp.ReverseCurve(ref curve);
                        lastEnd = curve.GetEndPoint(1);
                        curveArray.Clear();
                        curveArray.Append(curve);
                    }
                    if (line.GetEndPoint(0).DistanceTo(lastEnd) > MathTool.mmToRevit(1.0) && curveArray.Size > 0)
                    {
                        // The flipped line is rebuilt from the raw millimetre values with X2 and
                        // Y2 first, instead of from the Revit line already built.
                        line = Autodesk.Revit.DB.Line.CreateBound(new XYZ(MathTool.mmToRevit(lineExport.X2), MathTool.mmToRevit(lineExport.Y2), 0.0), new XYZ(MathTool.mmToRevit(lineExport.X1), MathTool.mmToRevit(lineExport.Y1), 0.0));
                    }
                    Array.Clear(data, 0, 512);
                    lineIndex++;
                    linesLeft--;
                    // Each appended curve adds its start point, after any reversal, to the
                    // insert-point sums.
                    sumX += line.GetEndPoint(0).X;
                    sumY += line.GetEndPoint(0).Y;
                    curveArray.Append(line);
                    lastEnd = line.GetEndPoint(1);
                }
                // There is one flag per record, so the flag index grows by one whether a line or
                // an arc was read.
                flagIndex++;
            }
            // The insert point is the mean of the curve start points. For starts (0,0), (10,0),
            // (10,10) and (0,10) it is (5,5). A split full circle counts once and adds its centre
            // as its point. With no curves this is 0/0, which gives NaN.
            insertPoint = new XYZ(sumX / (double)(column.lineSize + column.arcSize), sumY / (double)(column.lineSize + column.arcSize), 0.0);
            curveArrArray.Append(curveArray);
            return curveArrArray;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MidLine CurveToMidLine(List<Curve> curList, List<double> widths)
        {
            // Each curve needs a width at the same index, and a mismatch throws before any memory
            // is allocated.
            if (curList.Count != widths.Count)
            {
                throw new Exception("曲线数量与线宽数量不一致！");
            }
            MidLine result = new MidLine
            {
                lineSize = 0,
                arcSize = 0
            };
            for (int i = 0; i < curList.Count; i++)
            {
                // As in CurveToCurve4C, a curve that is neither line nor arc is not counted.
                if (curList[i].GetType().Name != "Line")
                {
                    if (curList[i] is Autodesk.Revit.DB.Arc)
                    {
                        result.arcSize++;
                    }
                }
                else
                {
                    result.lineSize++;
                }
            }
            lineExport lineExport = default(lineExport);
            arcExport arcExport = new arcExport();
            double width = 0.0;
            double width2 = 0.0;
            // Fills four HGlobal blocks that the caller owns: line records, arc records, and
            // parallel width arrays in which width k belongs to line k or arc k. No flag bytes are
            // written, so only the order within the lines and within the arcs is kept, not how the
            // two interleave.
            result.line = Marshal.AllocHGlobal(result.lineSize * Marshal.SizeOf<lineExport>(lineExport));
            result.arc = Marshal.AllocHGlobal(result.arcSize * Marshal.SizeOf<arcExport>(arcExport));
            result.lineWidth = Marshal.AllocHGlobal(result.lineSize * Marshal.SizeOf<double>(width));
            result.arcWidth = Marshal.AllocHGlobal(result.arcSize * Marshal.SizeOf<double>(width2));
            int lineIndex = 0;
            int arcIndex = 0;
            for (int i = 0; i < curList.Count; i++)
            {
                if (curList[i].GetType().Name != "Line")
                {
                    Autodesk.Revit.DB.Arc arc = curList[i] as Autodesk.Revit.DB.Arc;
                    if (arc != null)
                    {
                        arcExport arcExp = DllDataToCSharp.ConvertArc(arc);
                        IntPtr pointer = result.arc + arcIndex * Marshal.SizeOf<arcExport>(arcExport);
                        Marshal.StructureToPtr(arcExp, pointer, true);
                        // Widths are converted to millimetres like the coordinates. The arc at
                        // list position i takes widths[i] and stores it at its own arc index.
                        width = MathTool.RevitTomm(widths[i]);
                        IntPtr pointer2 = result.arcWidth + arcIndex * Marshal.SizeOf<double>(width);
                        Marshal.StructureToPtr(width, pointer2, true);
                        arcIndex++;
                    }
                }
                else
                {
                    Autodesk.Revit.DB.Line line = curList[i] as Autodesk.Revit.DB.Line;
                    if (line != null)
                    {
                        lineExport linExp = DllDataToCSharp.ConvertLine(line);
                        IntPtr pointer = result.line + lineIndex * Marshal.SizeOf<lineExport>(lineExport);
                        Marshal.StructureToPtr(linExp, pointer, true);
                        width = MathTool.RevitTomm(widths[i]);
                        IntPtr pointer2 = result.lineWidth + lineIndex * Marshal.SizeOf<double>(width);
                        Marshal.StructureToPtr(width, pointer2, true);
                        lineIndex++;
                    }
                }
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ConvertCadFile(string filePath)
        {
            // Returns the path to use next. That is the input path unless the file begins with the
            // 18 bytes "AutoCAD Binary DXF" under the default encoding; in that case it is the
            // path of the converter's output.
            string result = filePath;
            try
            {
                FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                // Only the first 18 bytes are read. A shorter file leaves the rest of the buffer
                // zero, so the comparison fails and the input path is returned.
                byte[] bytes = new byte[18];
                fs.Read(bytes, 0, 18);
                fs.Close();
                if (Encoding.Default.GetString(bytes) == "AutoCAD Binary DXF")
                {
                    // Every path is built from the parent of the folder holding this assembly, so
                    // the CADFiles and Converter_4C folders must sit in that parent folder.
                    string directoryName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    // The output path is fixed, so each conversion overwrites the previous
                    // FromBitCad.dxf.
                    result = Directory.GetParent(directoryName).FullName.ToString() + "\\CADFiles\\FromBitCad.dxf";
                    Process process = new Process();
                    process.StartInfo.FileName = Directory.GetParent(directoryName).FullName + "\\Converter_4C\\Converter_4C.exe";
                    string dwgPath = Directory.GetParent(directoryName).FullName.ToString() + "\\CADFiles\\OriginPipe.dwg";
                    string[] arguments = new string[7];
                    arguments[0] = "binary ";
                    arguments[1] = "\"" + dwgPath + "\"";
                    arguments[2] = " ";
                    arguments[3] = "\"" + filePath + "\"";
                    arguments[4] = " ";
                    arguments[5] = "\"" + result + "\"";
                    arguments[6] = " ";
                    // The joined command line reads: binary, the quoted DWG path, the quoted input
                    // path and the quoted output path, separated by spaces.
                    process.StartInfo.Arguments = string.Concat(arguments);
                    process.Start();
                    // Blocks the calling thread until the converter exits. The exit code is not
                    // read.
                    process.WaitForExit();
                }
                else
                {
                    result = filePath;
                }
            }
            catch (Exception)
            {
                // Any exception, for example from opening the file or starting the process, falls
                // back to the input path.
                result = filePath;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShowNoFileInfo()
        {
            // Shows a modal message box with a fixed message and title, and returns once the user
            // closes it.
            MessageBox.Show("未获取到有效的CAD图纸数据", "系统提示");
        }
    }
}
