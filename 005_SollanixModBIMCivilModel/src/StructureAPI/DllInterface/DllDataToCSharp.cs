/*
 * Converts geometry and element data between Revit objects and flat records exchanged with native
 * code through Marshal. Going out, Revit lines and arcs become LineExport and ArcExport records
 * via MathTool.RevitTomm, with Z dropped. They are packed into AllocHGlobal blocks (Curve4C,
 * CloseExport, WallMidLine, WidthArray, JHStrAry4C, JHPointAry4C) that the caller owns and must
 * free. Coming in, those blocks are read back through byte buffers and BytesToStruct and chained
 * into connected CurveArrays with an averaged insert point. Element records for beams, walls,
 * doors, rooms and columns are merged by a key into per-group parameter objects. The Safe* helpers
 * wrap Revit curve construction so that a failure returns null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Autodesk.Revit.DB;
using DevExpress.Xpf.Core;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.StructureAPI.DataType;
using Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam;
using Sollanix.ModBIM.CivilModel.Utils;

namespace Sollanix.ModBIM.CivilModel.StructureAPI.DllInterface
{
    /// <summary>
    /// 和c++dll传输数据格式的精确转换
    /// </summary>
	public class DllDataToCSharp
	{
        /// <summary>
        /// 梁的形式转换
        /// </summary>
        /// <param name="beamAry"></param>
        /// <returns></returns>
        public static BeamsParam[] BeamToBeams(BeamParam[] beamAry)
		{
			// Groups beam indices by a BeamType key built from name, size and offset. Whether two
			// beams share a group depends on BeamType's own equality, and each list keeps its
			// indices in input order.
			Dictionary<BeamType, List<int>> dictionary = new Dictionary<BeamType, List<int>>();
			for (int i = 0; i < beamAry.GetLength(0); i++)
			{
				// An exception while building the key or the list for one beam is swallowed, so
				// that beam is left out of every group.
				try
				{
					List<int> list = new List<int>();
					BeamType key = new BeamType(beamAry[i]._Name, beamAry[i]._Size, beamAry[i]._offset);
					// TryGetValue sets list to null when the key is absent, which discards the
					// list made above, and the else branch then starts a fresh one. Removing and
					// re-adding the key stores the extended list under the same key.
					dictionary.TryGetValue(key, out list);
					if (list != null)
					{
						dictionary.Remove(key);
					}
					else
					{
						list = new List<int>();
					}
					list.Add(i);
					dictionary.Add(key, list);
				}
				catch (Exception)
				{
				}
			}
			List<BeamsParam> list2 = new List<BeamsParam>();
			using (Dictionary<BeamType, List<int>>.Enumerator enumerator = dictionary.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					// Each group becomes one BeamsParam. The curve, _YuanWeioffset and
					// _YuanWeiSize are gathered from every beam, while name, offset and _Size come
					// from the group's first beam only.
					List<int> value = enumerator.Current.Value;
					bool flag = true;
					Curve[] curves = new Curve[value.Count];
					string text = string.Empty;
					double offset = 0.0;
					double[] yuanWeioffset = new double[value.Count];
					TMPoint yuanWeiSize = default(TMPoint);
					TMPoint[] array = new TMPoint[value.Count];
					for (int j = 0; j < value.Count; j++)
					{
						curves[j] = beamAry[value[j]]._Curve;
						yuanWeioffset[j] = beamAry[value[j]]._YuanWeioffset;
						array[j] = beamAry[value[j]]._YuanWeiSize;
						if (flag)
						{
							text = beamAry[value[j]]._Name;
							offset = beamAry[value[j]]._offset;
							yuanWeiSize = beamAry[value[j]]._Size;
							flag = false;
						}
					}
					// The group's name is passed for both of the first two string arguments.
					BeamsParam item = new BeamsParam(curves, text, text, yuanWeiSize, offset, array, yuanWeioffset, string.Empty);
					list2.Add(item);
				}
			}
			return list2.ToArray();
		}

        /// <summary>
        /// 传入一个字节数组，和结构体，输出对象的结构体
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="strcutType"></param>
        /// <returns></returns>
        public static object BytesToStruct(byte[] bytes, Type strcutType)
		{
			// The buffer holds exactly the marshalled size of the type, so bytes must have at
			// least that many elements or Marshal.Copy throws; extra bytes are ignored. Callers in
			// this file pass 512-byte buffers, so every record read this way must fit in 512
			// bytes.
			int num = Marshal.SizeOf(strcutType);
			IntPtr intPtr = Marshal.AllocHGlobal(num);
			object result;
			try
			{
				Marshal.Copy(bytes, 0, intPtr, num);
				result = Marshal.PtrToStructure(intPtr, strcutType);
			}
			finally
			{
				// The unmanaged buffer is freed even when the copy or PtrToStructure throws. The
				// returned object is a new managed instance and does not refer to the freed
				// memory.
				Marshal.FreeHGlobal(intPtr);
			}
			return result;
		}

		public static object BytesToStruct(byte[] bytes, Type strcutType, int size)
		{
			// The buffer is at least the marshalled size of the type, so a short input still
			// yields a full structure. Example: a 24-byte type read with size 16 gets a 24-byte
			// buffer whose last 8 bytes are zero.
			int alloc = Math.Max(size, Marshal.SizeOf(strcutType));
			IntPtr intPtr = Marshal.AllocHGlobal(alloc);
			object result;
			try
			{
				// AllocHGlobal memory is not cleared, so the whole buffer is zero-filled first and
				// any field beyond size reads as zero. bytes must still hold at least size
				// elements.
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
        /// 计算中点坐标
        /// </summary>
        /// <param name="arc"></param>
        /// <returns></returns>
        public static XYZ CalculatMidPoint(Arc arc)
		{
			// Finds the point halfway along the arc's sweep. It rotates the start vector about +Z
			// by half the swept angle and scales the result back to the radius.
			XYZ normal = arc.Normal;
			XYZ endPoint = arc.GetEndPoint(0);
			XYZ endPoint2 = arc.GetEndPoint(1);
			XYZ center = arc.Center;
			// When the normal points down the ends are swapped. The sweep from endPoint to
			// endPoint2 then runs counterclockwise about +Z, the direction AngleOnPlaneTo measures
			// in.
			if (normal.Z < 0.0)
			{
				XYZ xyz = endPoint;
				endPoint = endPoint2;
				endPoint2 = xyz;
			}
			XYZ xyz2 = endPoint - center;
			double length = xyz2.GetLength();
			XYZ xyz3 = xyz2.Normalize();
			// Both angles are measured from +X about +Z and lie in the range 0 to 2π.
			double num = XYZ.BasisX.AngleOnPlaneTo(endPoint - center, XYZ.BasisZ);
			double num2 = XYZ.BasisX.AngleOnPlaneTo(endPoint2 - center, XYZ.BasisZ);
			// When the sweep crosses the +X axis, the start angle is moved down by one full turn.
			// Example: start 350° (6.109) and end 10° (0.175) give a start of −0.175 and a half
			// sweep of 0.175, so the rotated start vector lands at 0°.
			if (num > num2)
			{
				num -= 6.28318530717959;
			}
			// Example without a wrap: start 0 and end π/2 give a half sweep of π/4, so the result
			// lies at 45° on the circle.
			double num3 = (num2 - num) / 2.0;
			XYZ xyz4 = RotateTo(xyz3, num3, XYZ.BasisZ).Normalize();
			return center + xyz4 * length;
		}

        /// <summary>
        /// 柱子转柱帽形式
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        public static CapsParam[] ColumnsToCaps(ColumnsParam[] column)
		{
			// Builds one CapsParam per column in the same order and keeps the column's own offset;
			// placements are copied through ToCapParams.
			CapsParam[] array = new CapsParam[column.GetLength(0)];
			for (int i = 0; i < column.GetLength(0); i++)
			{
				CapsParam capsParam = new CapsParam(column[i]._SymbolParam, column[i]._Name, column[i]._SymbolName, column[i]._Offset, ToCapParams(column[i]._ColumnParam), column[i]._strConcreteLevel);
				array[i] = capsParam;
			}
			return array;
		}

        /// <summary>
        /// 柱子转桩形式
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        public static PilesParam[] ColumnsToPiles(ColumnsParam[] column)
		{
			// Works like ColumnsToCaps, but each PilesParam gets an offset of 0.0 and its
			// placements come from ToPileParams.
			PilesParam[] array = new PilesParam[column.GetLength(0)];
			for (int i = 0; i < column.GetLength(0); i++)
			{
				PilesParam pilesParam = new PilesParam(column[i]._SymbolParam, column[i]._Name, column[i]._SymbolName, 0.0, ToPileParams(column[i]._ColumnParam), column[i]._strConcreteLevel);
				array[i] = pilesParam;
			}
			return array;
		}

        /// <summary>
        /// 弧format转换，整体的弧形转换，输出ExportArc，
        /// </summary>
        /// <param name="arc"></param>
        /// <returns></returns>
        public static ArcExport ConvertArc(Arc arc)
		{
			// Centre and radius go through MathTool.RevitTomm. Z is dropped, so the record
			// describes the arc's projection onto the XY plane.
			ArcExport result = default(ArcExport);
			result.CenterX = MathTool.RevitTomm(arc.Center.X);
			result.CenterY = MathTool.RevitTomm(arc.Center.Y);
			result.Radius = MathTool.RevitTomm(arc.Radius);
			XYZ xyz = null;
			double num;
			double num2;
			// An unbound arc is a full circle and is written with angles 0 to 2π. Otherwise each
			// end's angle comes from GetAngle and lies in 0 to 2π.
			if (!arc.IsBound)
			{
				num = 0.0;
				num2 = 6.28318530717959;
			}
			else
			{
				xyz = arc.GetEndPoint(0) - arc.Center;
				XYZ xyz2 = arc.GetEndPoint(1) - arc.Center;
				num = GetAngle(xyz);
				num2 = GetAngle(xyz2);
			}
			// For a normal with Z ≤ 0 the angles are swapped and IsReverse is set to 1, so
			// StartAngle to EndAngle still runs counterclockwise. Example: a clockwise arc from
			// 90° to 0° is stored as StartAngle 0, EndAngle π/2, IsReverse 1.
			if (arc.Normal.Z <= 0.0)
			{
				result.StartAngle = num2;
				result.EndAngle = num;
				result.IsReverse = 1;
			}
			else
			{
				result.StartAngle = num;
				result.EndAngle = num2;
				result.IsReverse = 0;
			}
			return result;
		}

		public static string ConvertCadFile(string filePath)
		{
			string result;
			// text starts as the input path and is replaced only on the branch that runs the
			// external program.
			string text = filePath;
			try
			{
				FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				// Reads the first six bytes of the file, decodes them with the system default
				// encoding and compares them with a value looked up from ol99ukmDA. A shorter file
				// leaves the rest of the buffer zero.
				byte[] array = new byte[6];
				fileStream.Read(array, 0, 6);
				fileStream.Close();
				if (Encoding.Default.GetString(array) == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1870))
				{
					// Every path built here lies under the parent of the folder that holds the
					// executing assembly.
					string directoryName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
					text = Directory.GetParent(directoryName).FullName + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1886);
					// Starts an external program with the input path and the output path text in
					// its arguments. The call blocks until the program exits and then returns the
					// output path.
					Process process = new Process();
					process.StartInfo.FileName = Directory.GetParent(directoryName).FullName + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(1940);
					string text2 = Directory.GetParent(directoryName).FullName + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(2020);
					process.StartInfo.Arguments = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(2070) + text2 + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(2102) + filePath + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(2126) + text + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(2136);
					process.Start();
					process.WaitForExit();
					return text;
				}
				result = filePath;
			}
			catch
			{
				// Any failure to open the file, read it or start the process falls back to
				// returning the original path.
				result = filePath;
			}
			return result;
		}

        /// <summary>
        /// 线的格式转换
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public static LineExport ConvertLine(Line line)
		{
			// Only X and Y of each end are written, converted with MathTool.RevitTomm; Z is
			// dropped.
			return new LineExport
			{
				X1 = MathTool.RevitTomm(line.GetEndPoint(0).X),
				Y1 = MathTool.RevitTomm(line.GetEndPoint(0).Y),
				X2 = MathTool.RevitTomm(line.GetEndPoint(1).X),
				Y2 = MathTool.RevitTomm(line.GetEndPoint(1).Y)
			};
		}

		public static Arc ConvertToArc(ArcExport arcExport)
		{
			// Reverses ConvertArc for a counterclockwise arc in the XY plane at Z 0. Angles are
			// measured from +X toward +Y and are used exactly as stored.
			return Arc.Create(new XYZ(MathTool.mmToRevit(arcExport.CenterX), MathTool.mmToRevit(arcExport.CenterY), 0.0), MathTool.mmToRevit(arcExport.Radius), arcExport.StartAngle, arcExport.EndAngle, new XYZ(1.0, 0.0, 0.0), new XYZ(0.0, 1.0, 0.0));
		}
		public static Line ConvertToLine(LineExport lineExp)
		{
			// Returns null when Revit rejects the endpoints, for example when they are too close
			// together.
			Line result = null;
			try
			{
				result = Line.CreateBound(new XYZ(MathTool.mmToRevit(lineExp.X1), MathTool.mmToRevit(lineExp.Y1), 0.0), new XYZ(MathTool.mmToRevit(lineExp.X2), MathTool.mmToRevit(lineExp.Y2), 0.0));
			}
			catch (Exception)
			{
				result = null;
			}
			return result;
		}
		public static SymbolParam CreateSymbol(string name, int type, DataType.ColumnParam parameters)
		{
			// num holds π and is used only by the pentagon case.
			double num = 3.141592653589793;
			// Maps a numeric shape code to a profile placed at 0,0. Each value read from
			// parameters.param is converted with MathTool.mmToRevit, and codes outside 0 to 10
			// return null.
			switch (type)
			{
			case 0:
				return new Sphere(name, 0.0, 0.0, MathTool.mmToRevit(parameters.param[0]));
			case 1:
			{
				double width = MathTool.mmToRevit(parameters.param[0]);
				double height = MathTool.mmToRevit(parameters.param[1]);
				return new HyRectangle(name, 0.0, 0.0, width, height);
			}
			case 2:
			{
				// The pentagon is derived from the single value param[0], called r here, using
				// 0.3π (54°) and 0.4π (72°). Example with r = 1: x5_ and x2_ = cos72° ≈ 0.309, x4_
				// and x3_ = 0.5, x0_ = cos54° ≈ 0.588, num3 = tan54°/2 ≈ 0.688, and x = sin72° −
				// num3 ≈ 0.263.
				double num2 = MathTool.mmToRevit(parameters.param[0]);
				double x5_ = Math.Cos(0.4 * num) * num2;
				double x4_ = num2 * 0.5;
				double x3_ = x4_;
				double x2_ = x5_;
				double x0_ = Math.Cos(0.3 * num) * num2;
				double num3 = Math.Tan(0.3 * num) * num2 * 0.5;
				double x = Math.Sin(0.4 * num) * num2 - num3;
				return new Pentagon(name, 0.0, 0.0, x5_, x4_, x3_, x2_, x0_, x, num3);
			}
			case 3:
			{
				double num4 = MathTool.mmToRevit(parameters.param[0]);
				double height2 = MathTool.mmToRevit(parameters.param[1]);
				// offsetY reuses param[0] instead of reading a separate value.
				double offsetY = num4;
				double x7_ = MathTool.mmToRevit(parameters.param[2]);
				double width = MathTool.mmToRevit(parameters.param[3]);
				return new Sexangle(name, 0.0, 0.0, num4, height2, offsetY, x7_, width);
			}
			case 4:
			{
				double x8_ = MathTool.mmToRevit(parameters.param[0]);
				double height3 = MathTool.mmToRevit(parameters.param[1]);
				double x9_ = MathTool.mmToRevit(parameters.param[2]);
				// x10_ repeats the height taken from param[1].
				double x10_ = height3;
				double x11_ = MathTool.mmToRevit(parameters.param[3]);
				double x12_ = MathTool.mmToRevit(parameters.param[4]);
				return new Sexangle2(name, 0.0, 0.0, x8_, height3, x9_, x10_, x11_, x12_);
			}
			case 5:
			{
				double x13_ = MathTool.mmToRevit(parameters.param[0]);
				// param[1] and param[3] are halved. Each half and the full value before it are
				// each passed twice.
				double num5 = MathTool.mmToRevit(parameters.param[1]) * 0.5;
				double x14_ = num5;
				double x15_ = x13_;
				double x16_ = MathTool.mmToRevit(parameters.param[2]);
				double num6 = MathTool.mmToRevit(parameters.param[3]) * 0.5;
				double x17_ = num6;
				double x18_ = x16_;
				return new Octagon(name, 0.0, 0.0, x13_, num5, x14_, x15_, x16_, num6, x17_, x18_);
			}
			case 6:
			{
				double x19_ = MathTool.mmToRevit(parameters.param[0]);
				double x20_ = MathTool.mmToRevit(parameters.param[1]);
				double x21_ = MathTool.mmToRevit(parameters.param[2]);
				double x22_ = MathTool.mmToRevit(parameters.param[3]);
				double x23_ = MathTool.mmToRevit(parameters.param[4]);
				return new TShape(name, 0.0, 0.0, x19_, x20_, x21_, x22_, x23_);
			}
			case 7:
			{
				double x24_ = MathTool.mmToRevit(parameters.param[0]);
				double x25_ = MathTool.mmToRevit(parameters.param[1]);
				double x26_ = MathTool.mmToRevit(parameters.param[2]);
				double x27_ = MathTool.mmToRevit(parameters.param[3]);
				return new LShape(name, 0.0, 0.0, x24_, x25_, x26_, x27_);
			}
			case 8:
			{
				double x28_ = MathTool.mmToRevit(parameters.param[0]);
				double x29_ = MathTool.mmToRevit(parameters.param[1]);
				double x30_ = MathTool.mmToRevit(parameters.param[2]);
				double x31_ = MathTool.mmToRevit(parameters.param[3]);
				double x32_ = MathTool.mmToRevit(parameters.param[4]);
				double x33_ = MathTool.mmToRevit(parameters.param[5]);
				return new ZShape(name, 0.0, 0.0, x28_, x29_, x30_, x31_, x32_, x33_);
			}
			case 9:
			{
				double x34_ = MathTool.mmToRevit(parameters.param[0]);
				double x35_ = MathTool.mmToRevit(parameters.param[1]);
				double x36_ = MathTool.mmToRevit(parameters.param[2]);
				double x37_ = MathTool.mmToRevit(parameters.param[3]);
				double x38_ = MathTool.mmToRevit(parameters.param[4]);
				double x39_ = MathTool.mmToRevit(parameters.param[5]);
				return new ZShape2(name, 0.0, 0.0, x34_, x35_, x36_, x37_, x38_, x39_);
			}
			case 10:
			{
				double x40_ = MathTool.mmToRevit(parameters.param[0]);
				double x41_ = MathTool.mmToRevit(parameters.param[1]);
				double x42_ = MathTool.mmToRevit(parameters.param[2]);
				double x43_ = MathTool.mmToRevit(parameters.param[3]);
				double x44_ = MathTool.mmToRevit(parameters.param[4]);
				double x45_ = MathTool.mmToRevit(parameters.param[5]);
				return new CShape(name, 0.0, 0.0, x40_, x41_, x42_, x43_, x44_, x45_);
			}
			default:
				return null;
			}
		}
        /// <summary>
        /// 4类型的曲线转close类型
        /// </summary>
        /// <param name="curve"></param>
        /// <returns></returns>
        public static CloseExport Curve4CToCloseExport(List<Curve4C> curve)
        {
            // This default Curve4C only supplies the marshalled size of one record.
            var curve4C = new Curve4C();

            CloseExport result = new CloseExport()
            {
                count = curve.Count
            };

            // One contiguous unmanaged block holds count records back to back. The caller owns
            // ClosedCurves and must free it; an empty list still calls AllocHGlobal with a size of
            // 0.
            result.ClosedCurves = Marshal.AllocHGlobal(result.count * Marshal.SizeOf(curve4C));
            for (int i = 0; i < result.count; i++)
            {
                //定位内存地址分配的偏移
                var iAddress = result.ClosedCurves + i * Marshal.SizeOf(curve4C);
                // fDeleteOld is false because the block is freshly allocated and holds no earlier
                // structure to release.
                Marshal.StructureToPtr( curve[i],iAddress,false);
            }

            return result;
        }

        /// <summary>
        /// 曲线格式转换，最重要，三个细分方法: 转换弧，转换线，判断是否重复，重复就拼凑一下，最后没了就输出。
        /// </summary>
        /// <param name="column"></param>
        /// <param name="insertPoint"></param>
        /// <returns></returns>
        public static CurveArrArray Curve4CToCurve(Curve4C column, out XYZ insertPoint)
        {
            // insertPoint stays null on every path that returns null.
            insertPoint = null;
            try
            {
                int num = column.lineSize;
                int num2 = column.arcSize;
                // A record with no segments returns null without reading any pointer.
                if (num + num2 != 0)
                {
                    int num3 = 0;
                    int num4 = 0;
                    // Every LineExport and ArcExport is copied through this 512-byte buffer, so
                    // both records must fit in it. The buffer is cleared before and after each
                    // use.
                    byte[] array = new byte[512];
                    int num5 = 0;
                    int num6 = 0;
                    int num7 = 0;
                    CurveArrArray curveArrArray = new CurveArrArray();
                    CurveArray curveArray = new CurveArray();
                    double num8 = 0.0;
                    double num9 = 0.0;
                    XYZ xyz = new XYZ();
                    // Each pass reads one flag byte from lineOrarc in order: nonzero takes the
                    // next LineExport, zero the next ArcExport. The loop ends when both remaining
                    // counts reach zero, so the flags must match lineSize and arcSize. num5, num6
                    // and num7 index flags, lines and arcs.
                    while (num != 0 || num2 != 0)
                    {
                        int index = num5++;
                        // Marshal.SizeOf of a byte is 1, so this reads the flag at position index.
                        byte b = Marshal.ReadByte(column.lineOrarc + index * Marshal.SizeOf<byte>(255));
                        Array.Clear(array,0, 512);
                        if (Convert.ToBoolean(b))
                        {
                            LineExport lineExport = default(LineExport);
                            int index2 = num6++;
                            Marshal.Copy(column.line + index2 * Marshal.SizeOf(lineExport), array, 0, Marshal.SizeOf(lineExport));
                            lineExport = (LineExport)BytesToStruct(array, lineExport.GetType());
                            // A line Revit cannot build comes back null and is counted in num3,
                            // which keeps it out of the averaged insert point.
                            Line line = (Line)SafeCreateCurve(new XYZ(MathTool.mmToRevit(lineExport.X1), MathTool.mmToRevit(lineExport.Y1), 0.0), new XYZ(MathTool.mmToRevit(lineExport.X2), MathTool.mmToRevit(lineExport.Y2), 0.0), null);
                            Array.Clear(array,0, 512);
                            num--;
                            if (line == null)
                            {
                                num3++;
                            }
                            else
                            {
                                // xyz is the end of the last appended curve. If the chain holds
                                // only its first curve and the new one touches neither end within
                                // 1 mm, the first curve is reversed so the chain continues from
                                // its other end. Example: (0,0)→(1000,0) followed by
                                // (0,1000)→(0,0) reverses the first to (1000,0)→(0,0) and leaves
                                // xyz at (0,0).
                                if (curveArray.Size == 1 && line.GetEndPoint(0).DistanceTo(xyz) > MathTool.mmToRevit(1.0) && line.GetEndPoint(1).DistanceTo(xyz) > MathTool.mmToRevit(1.0))
                                {
                                    Curve curve = curveArray[0];
                                    ReverseCurve(ref curve);
                                    xyz = curve.GetEndPoint(1);
                                    curveArray.Clear();
                                    curveArray.Append(curve);
                                }
                                // A segment whose start is more than 1 mm from the chain's end is
                                // rebuilt with its ends swapped. In the example above, the second
                                // line becomes (0,0)→(0,1000).
                                if (line.GetEndPoint(0).DistanceTo(xyz) > MathTool.mmToRevit(1.0) && curveArray.Size > 0)
                                {
                                    line = (Line)SafeCreateCurve(new XYZ(MathTool.mmToRevit(lineExport.X2), MathTool.mmToRevit(lineExport.Y2), 0.0), new XYZ(MathTool.mmToRevit(lineExport.X1), MathTool.mmToRevit(lineExport.Y1), 0.0), null);
                                }
                                // The start point of each kept segment is added to the sums for
                                // the insert point.
                                num8 += line.GetEndPoint(0).X;
                                num9 += line.GetEndPoint(0).Y;
                                curveArray.Append(line);
                                xyz = line.GetEndPoint(1);
                            }
                        }
                        else
                        {
                            ArcExport arcExport = default(ArcExport);
                            int index3 = num7++;
                            // Arcs are read from their own array with their own counter,
                            // independent of the line index.
                            Marshal.Copy(column.arc + index3 * Marshal.SizeOf(arcExport), array, 0, Marshal.SizeOf(arcExport));
                            arcExport = (ArcExport)BytesToStruct(array, arcExport.GetType());
                            Arc arc = null;
                            // The stored angles are used as they are, counterclockwise in the XY
                            // plane at Z 0.
                            arc = (Arc)SafeCreateCurve(new XYZ(MathTool.mmToRevit(arcExport.CenterX), MathTool.mmToRevit(arcExport.CenterY), 0.0), MathTool.mmToRevit(arcExport.Radius), arcExport.StartAngle, arcExport.EndAngle, new XYZ(1.0, 0.0, 0.0), new XYZ(0.0, 1.0, 0.0));
                            Array.Clear(array,0, 512);
                            num2--;
                            // A failed arc is counted in num4. An arc whose length over radius is
                            // within 0.01 of 2π is treated as a full circle; any shorter arc joins
                            // the chain the same way a line does.
                            if (arc == null)
                            {
                                num4++;
                            }
                            else if (Math.Abs(arc.ApproximateLength / arc.Radius - 6.283185307179586) >= 0.01)
                            {
                                if (curveArray.Size == 1 && arc.GetEndPoint(0).DistanceTo(xyz) > MathTool.mmToRevit(1.0) && arc.GetEndPoint(1).DistanceTo(xyz) > MathTool.mmToRevit(1.0))
                                {
                                    Curve curve2 = curveArray[0];
                                    ReverseCurve(ref curve2);
                                    xyz = curve2.GetEndPoint(1);
                                    curveArray.Clear();
                                    curveArray.Append(curve2);
                                }
                                if (arc.GetEndPoint(0).DistanceTo(xyz) > MathTool.mmToRevit(1.0) && curveArray.Size > 0)
                                {
                                    // The arc is reversed by rebuilding it through its swapped
                                    // ends and its midpoint, which keeps the same circle and the
                                    // same bulge.
                                    XYZ end = arc.GetEndPoint(1);
                                    XYZ end2 = arc.GetEndPoint(0);
                                    XYZ midPoint = CalculatMidPoint(arc);
                                    arc = Arc.Create(end, end2, midPoint);
                                }
                                num8 += arc.GetEndPoint(0).X;
                                num9 += arc.GetEndPoint(0).Y;
                                curveArray.Append(arc);
                                xyz = arc.GetEndPoint(1);
                            }
                            else
                            {
                                // A full circle is appended as two half arcs, 0 to π and π to 2π,
                                // and the chain end xyz is not moved.
                                Arc arc0 = Arc.Create(arc.Center, arc.Radius, 0.0, Math.PI, new XYZ(1.0, 0.0, 0.0), new XYZ(0.0, 1.0, 0.0));
                                Arc arc1 = Arc.Create(arc.Center, arc.Radius, 3.14159265358979, 6.28318530717959, new XYZ(1.0, 0.0, 0.0), new XYZ(0.0, 1.0, 0.0));
                                num8 += arc.Center.X;
                                num9 += arc.Center.Y;
                                curveArray.Append(arc0);
                                curveArray.Append(arc1);
                            }
                        }
                    }
                    // Only segments that produced geometry count toward the average. A full circle
                    // counts once and adds its centre as its point.
                    int validCount = column.lineSize - num3 + (column.arcSize - num4);
                    insertPoint = new XYZ(num8 / validCount, num9 / validCount, 0.0);
                    // All segments go into one loop, so a successful result holds a single
                    // CurveArray.
                    curveArrArray.Append(curveArray);
                    return curveArrArray;
                }
                return null;
            }
            catch (Exception)
            {
            }
            // This is reached only after an exception in the block above; the exception is
            // swallowed and null is returned.
            return null;
        }
		public static Curve4C CurveToCurve4C(List<Curve> curList)
		{
			// Both counts start at zero and are filled by the first pass, before any memory is
			// sized.
			Curve4C result = new Curve4C
			{
				lineSize = 0,
				arcSize = 0
			};
			for (int i = 0; i < curList.Count; i++)
			{
				// Any curve whose type name differs from the line type is an arc or is left out.
				// A curve that is neither line nor arc (an ellipse or a spline) is not counted,
				// flagged or written, so the flags and sizes agree with the data.
				if (curList[i].GetType().Name != btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(2142))
				{
					if (curList[i] is Arc)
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
			// Three unmanaged blocks are allocated: one flag byte per line or arc, a packed LineExport
			// array and a packed ArcExport array. The caller must free all three.
			result.lineOrarc = Marshal.AllocHGlobal(result.lineSize + result.arcSize);
			result.line = Marshal.AllocHGlobal(result.lineSize * Marshal.SizeOf(lineExport));
			result.arc = Marshal.AllocHGlobal(result.arcSize * Marshal.SizeOf(arcExport));
			int num = 0;
			int num2 = 0;
			for (int j = 0; j < curList.Count; j++)
			{
				if (curList[j].GetType().Name != btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(2142))
				{
					Arc arc = curList[j] as Arc;
					if (arc != null)
					{
						// The flag is written at the curve's position among written segments (num
						// + num2), not at its index in curList, so skipped curves leave no gap.
						// Arcs get 0 and lines get 1.
						Marshal.WriteByte(result.lineOrarc + (num + num2) * Marshal.SizeOf(Convert.ToByte(false)), Convert.ToByte(false));
						// Each arc record goes into the arc block at index num2, so its angles and
						// IsReverse follow ConvertArc's counterclockwise rule.
						ArcExport arcExport2 = DllDataToCSharp.ConvertArc(arc);
						IntPtr intPtr = result.arc + num2 * Marshal.SizeOf(arcExport);
						Marshal.StructureToPtr(arcExport2, intPtr, true);
						num2++;
					}
				}
				else
				{
					Marshal.WriteByte(result.lineOrarc + (num + num2) * Marshal.SizeOf(Convert.ToByte(false)), Convert.ToByte(true));
					Line line = curList[j] as Line;
					if (line != null)
					{
						LineExport lineExport2 = DllDataToCSharp.ConvertLine(line);
						IntPtr intPtr2 = result.line + num * Marshal.SizeOf(lineExport);
						Marshal.StructureToPtr(lineExport2, intPtr2, true);
						num++;
					}
				}
			}
			return result;
		}
		public static Curve4C CurveToCurve4C(CurveArray curList)
		{
			// Copies the CurveArray into a list in order and delegates, so both overloads produce
			// the same layout and the same ownership.
			List<Curve> list = new List<Curve>();
			for (int i = 0; i < curList.Size; i++)
			{
				list.Add(curList[i]);
			}
			return DllDataToCSharp.CurveToCurve4C(list);
		}
        /// <summary>
        /// 曲线转墙
        /// </summary>
        /// <param name="curList"></param>
        /// <param name="widths"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public static WallMidLine CurveToWall(List<Curve> curList, List<double> widths)
		{
			// Each curve needs its own width at the same index. A count mismatch throws before any
			// memory is allocated.
			if (curList.Count != widths.Count)
			{
				throw new Exception(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(2154));
			}
			WallMidLine result;
			WallMidLine wallMidLine = default(WallMidLine);
			try
			{
				// Only lines and arcs are counted; any other curve and its width are skipped in
				// both passes.
				wallMidLine.lineSize = 0;
				wallMidLine.arcSize = 0;
				for (int i = 0; i < curList.Count; i++)
				{
					if (curList[i] is Line)
					{
						wallMidLine.lineSize++;
					}
					else if (curList[i] is Arc)
					{
						wallMidLine.arcSize++;
					}
				}
				LineExport lineExport = default(LineExport);
				ArcExport arcExport = default(ArcExport);
				double arcWidth_ = 0.0;
				double lineWidth_ = 0.0;
				// Allocates four unmanaged blocks, two of records and two of doubles, all owned
				// and freed by the caller. The width of the i-th line sits at index i of
				// lineWidth, and the width of the i-th arc at index i of arcWidth.
				wallMidLine.line = Marshal.AllocHGlobal(wallMidLine.lineSize * Marshal.SizeOf(lineExport));
				wallMidLine.arc = Marshal.AllocHGlobal(wallMidLine.arcSize * Marshal.SizeOf(arcExport));
				wallMidLine.lineWidth = Marshal.AllocHGlobal(wallMidLine.lineSize * Marshal.SizeOf(lineWidth_));
				wallMidLine.arcWidth = Marshal.AllocHGlobal(wallMidLine.arcSize * Marshal.SizeOf(arcWidth_));
				int num = 0;
				int num2 = 0;
				for (int j = 0; j < curList.Count; j++)
				{
					if (curList[j] is Line)
					{
						Line line = curList[j] as Line;
						if (line != null)
						{
							LineExport lineExport2 = DllDataToCSharp.ConvertLine(line);
							IntPtr intPtr = wallMidLine.line + num * Marshal.SizeOf(lineExport);
							Marshal.StructureToPtr(lineExport2, intPtr, true);
							// arcWidth_ holds this line's width, converted with
							// MathTool.RevitTomm. It is written to the lineWidth block at the
							// line's own index; lineWidth_ plays the same role for arcs below.
							arcWidth_ = MathTool.RevitTomm(widths[j]);
							IntPtr intPtr2 = wallMidLine.lineWidth + num * Marshal.SizeOf(arcWidth_);
							Marshal.StructureToPtr(arcWidth_, intPtr2, true);
							num++;
						}
					}
					else if (curList[j] is Arc)
					{
						Arc arc = curList[j] as Arc;
						if (arc != null)
						{
							ArcExport arcExport2 = DllDataToCSharp.ConvertArc(arc);
							IntPtr intPtr3 = wallMidLine.arc + num2 * Marshal.SizeOf(arcExport);
							Marshal.StructureToPtr(arcExport2, intPtr3, true);
							lineWidth_ = MathTool.RevitTomm(widths[j]);
							IntPtr intPtr4 = wallMidLine.arcWidth + num2 * Marshal.SizeOf(lineWidth_);
							Marshal.StructureToPtr(lineWidth_, intPtr4, true);
							num2++;
						}
					}
				}
				result = wallMidLine;
			}
			catch (Exception)
			{
				// After an exception the partly filled structure is returned, along with whatever
				// blocks were already allocated.
				result = wallMidLine;
			}
			return result;
		}

        /// <summary>
        /// 门形式转换，都是判断类型和去重
        /// </summary>
        /// <param name="doorAry"></param>
        /// <returns></returns>
        public static DoorWindowsParam[] doorTodoors(DoorWindowParam[] doorAry)
		{
			// Groups doors and windows by the name followed by the door type number as text.
			// Example: name "D1" with type 2 gives the key "D12".
			Dictionary<string, List<int>> dictionary = new Dictionary<string, List<int>>();
			for (int i = 0; i < doorAry.GetLength(0); i++)
			{
				List<int> list = new List<int>();
				dictionary.TryGetValue(doorAry[i]._Name + doorAry[i]._nDoorType, out list);
				if (list != null)
				{
					dictionary.Remove(doorAry[i]._Name + doorAry[i]._nDoorType);
				}
				else
				{
					list = new List<int>();
				}
				list.Add(i);
				dictionary.Add(doorAry[i]._Name + doorAry[i]._nDoorType, list);
			}
			List<DoorWindowsParam> list2 = new List<DoorWindowsParam>();
			using (Dictionary<string, List<int>>.Enumerator enumerator = dictionary.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					// Location, direction, door type and door flag are kept for every item. Only
					// the name comes from the group's first item, and the remaining constructor
					// arguments are fixed defaults.
					List<int> value = enumerator.Current.Value;
					XYZ[] array = new XYZ[value.Count];
					bool flag = true;
					int[] doorDirs = new int[value.Count];
					int[] doorTypes = new int[value.Count];
					int[] isDoors = new int[value.Count];
					string text = string.Empty;
					for (int j = 0; j < value.Count; j++)
					{
						array[j] = doorAry[value[j]]._Location;
						doorDirs[j] = doorAry[value[j]]._nDoorDir;
						doorTypes[j] = doorAry[value[j]]._nDoorType;
						isDoors[j] = doorAry[value[j]]._nIsDoor;
						if (flag)
						{
							text = doorAry[value[j]]._Name;
							flag = false;
						}
					}
					DoorWindowsParam item = new DoorWindowsParam(text, string.Empty, string.Empty, array, default(TMPoint), 0.0, false, doorDirs, doorTypes, isDoors);
					list2.Add(item);
				}
			}
			return list2.ToArray();
		}

		public static void FreeJHStrAry4C(JHStrAry4C strAry)
		{
			// Frees the block allocated by NewJHStrAry4C; call it once per array, after the data
			// is no longer read.
			Marshal.FreeHGlobal(strAry.DataPtr);
		}
        /// <summary>
        /// 计算向量的角度，弧度表示
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        public static double GetAngle(XYZ vector)
		{
			// Returns the angle from +X to the vector about +Z, in the range 0 to 2π; only X and Y
			// matter. Example: (0,1,0) gives π/2 and (0,−1,0) gives 3π/2.
			return new XYZ(1.0, 0.0, 0.0).AngleOnPlaneTo(vector, new XYZ(0.0, 0.0, 1.0));
		}

		public static List<ColumnsParam> GetCommonParam(List<string> names, List<int> shapeList, List<double> rotateList, List<pointExport> pointList, List<DataType.ColumnParam> paramList, List<double> offSetList, int count)
		{
			// Builds one profile per distinct name from the first item that carries it. The first
			// count entries of every list are read, so each list must hold at least count items.
			Dictionary<string, SymbolParam> dictionary = new Dictionary<string, SymbolParam>();
			for (int i = 0; i < count; i++)
			{
				if (!dictionary.ContainsKey(names[i]))
				{
					SymbolParam value = DllDataToCSharp.CreateSymbol(names[i], shapeList[i], paramList[i]);
					dictionary.Add(names[i], value);
				}
			}
			Dictionary<string, List<int>> dictionary2 = new Dictionary<string, List<int>>();
			// The group key is the name, then the offset as text, then (for shape code 1 only)
			// param[0] and param[1] joined by a looked-up separator. Other shapes group by name
			// and offset alone, and Double.ToString follows the current culture.
			for (int j = 0; j < count; j++)
			{
				List<int> list = new List<int>();
				string key = names[j];
				double num = offSetList[j];
				int num2 = shapeList[j];
				string text = string.Empty;
				if (num2 == 1)
				{
					text = paramList[j].param[0].ToString() + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(936) + paramList[j].param[1].ToString();
				}
				string key2 = key + num.ToString() + text;
				dictionary2.TryGetValue(key2, out list);
				if (list != null)
				{
					dictionary2.Remove(key2);
				}
				else
				{
					list = new List<int>();
				}
				list.Add(j);
				dictionary2.Add(key2, list);
			}
			List<ColumnsParam> list2 = new List<ColumnsParam>();
			using (Dictionary<string, List<int>>.Enumerator enumerator = dictionary2.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					// Each group's profile, name and offset come from its first member. Every
					// member adds a ColumnParam at its point, converted with MathTool.mmToRevit
					// and set to Z 0, with its own rotation.
					List<int> value = enumerator.Current.Value;
					ModelParam.ColumnParam[] array = new ModelParam.ColumnParam[value.Count];
					bool flag = true;
					SymbolParam symbolParam = new SymbolParam();
					string text2 = string.Empty;
					for (int l = 0; l < value.Count; l++)
					{
						int index = value[l];
						ModelParam.ColumnParam columnParam = new ModelParam.ColumnParam(new XYZ(MathTool.mmToRevit(pointList[index].X), MathTool.mmToRevit(pointList[index].Y), 0.0), rotateList[index], 0.0, 0.0, string.Empty);
						array[l] = columnParam;
						if (flag)
						{
							symbolParam = DllDataToCSharp.CreateSymbol(names[index], shapeList[index], paramList[index]);
							text2 = names[index];
							flag = false;
						}
					}
					ColumnsParam columnsParam = new ColumnsParam(symbolParam, text2, string.Empty, MathTool.mmToRevit(offSetList[value[0]]), array, string.Empty);
					list2.Add(columnsParam);
				}
			}
			return list2;
		}

		public static List<Curve> JHArcAryToList(JHArcAry4C arcs)
		{
			List<Curve> list = new List<Curve>();
			// Reads ArcSize records from consecutive positions of ArcPtr through a 512-byte buffer
			// that is cleared after each record.
			ArcExport arcExport = default(ArcExport);
			byte[] bytes = new byte[512];
			for (int i = 0; i < arcs.ArcSize; i++)
			{
				IntPtr intPtr = arcs.ArcPtr + i * Marshal.SizeOf(arcExport);
				try
				{
					// A failed copy is swallowed and leaves the buffer as it was: all zero from
					// the previous clear.
					Marshal.Copy(intPtr, bytes, 0, Marshal.SizeOf(arcExport));
				}
				catch (Exception)
				{
				}
				arcExport = (ArcExport)DllDataToCSharp.BytesToStruct(bytes, arcExport.GetType());
				// ConvertToArc builds each arc counterclockwise at Z 0 from the stored angles.
				list.Add(DllDataToCSharp.ConvertToArc(arcExport));
				Array.Clear(bytes, 0, 512);
			}
			return list;
		}

		public static List<string> JHStrAry4CToString(JHStrAry4C jhStrAry)
		{
			List<string> list = new List<string>();
			// The ArySize strings sit back to back in slots of ElemBytes bytes each, the layout
			// NewJHStrAry4C writes. Each slot is decoded with the system default encoding.
			byte[] array = new byte[jhStrAry.ElemBytes];
			IntPtr intPtr = jhStrAry.DataPtr;
			for (int i = 0; i < jhStrAry.ArySize; i++)
			{
				Marshal.Copy(intPtr, array, 0, jhStrAry.ElemBytes);
				string text = Encoding.Default.GetString(array);
				// Text is cut at its first NUL. Example: a 400-byte slot holding "abc" followed by
				// zeros decodes to "abc".
				if (text.IndexOf('\0') > 0)
				{
					text = text.Substring(0, text.IndexOf('\0'));
				}
				list.Add(text);
				intPtr += jhStrAry.ElemBytes;
			}
			return list;
		}

		public static WidthArray ListToWidthArray(List<double> widthArr)
		{
			WidthArray result = default(WidthArray);
			int count = widthArr.Count;
			double num = 0.0;
			result.widthSize = count;
			// The doubles are written back to back in one block owned by the caller;
			// WidthArrayToList reads this layout.
			result.widths = Marshal.AllocHGlobal(count * Marshal.SizeOf(num));
			for (int i = 0; i < count; i++)
			{
				num = widthArr[i];
				IntPtr intPtr = result.widths + i * Marshal.SizeOf(num);
				Marshal.StructureToPtr(num, intPtr, true);
			}
			return result;
		}

		public static JHPointAry4C NewJHPointAry4C(XYZ[] points)
		{
			JHPointAry4C result = default(JHPointAry4C);
			pointExport pointExport_ = default(pointExport);
			result.ArySize = points.Length;
			// Writes one pointExport per point, back to back, keeping only X and Y converted with
			// MathTool.RevitTomm. The caller frees DataPtr.
			result.DataPtr = Marshal.AllocHGlobal(result.ArySize * Marshal.SizeOf(pointExport_));
			IntPtr intPtr = result.DataPtr;
			for (int i = 0; i < result.ArySize; i++)
			{
				Marshal.StructureToPtr(new pointExport
				{
					X = MathTool.RevitTomm(points[i].X),
					Y = MathTool.RevitTomm(points[i].Y)
				}, intPtr, true);
				intPtr += Marshal.SizeOf(pointExport_);
			}
			return result;
		}

		public static JHStrAry4C NewJHStrAry4C(string[] strAry)
		{
			// Uses 400-byte slots, so any string whose encoded form is 400 bytes or longer is cut
			// to 399 bytes.
			return DllDataToCSharp.NewJHStrAry4C(400, strAry);
		}

		/// <summary>
		/// Each string takes elemBytes bytes in the system default encoding, zero-filled. Text as
		/// long as the slot or longer is cut so that a terminator stays. A size of 0 or less leaves
		/// DataPtr unset.
		/// </summary>
		public static JHStrAry4C NewJHStrAry4C(int elemBytes, string[] strAry)
		{
			JHStrAry4C result = default(JHStrAry4C);
			result.ArySize = strAry.Length;
			result.ElemBytes = elemBytes;
			if (result.ElemBytes > 0)
			{
				// The block is ArySize times ElemBytes bytes; free it with FreeJHStrAry4C.
				result.DataPtr = Marshal.AllocHGlobal(result.ArySize * result.ElemBytes);
				IntPtr intPtr = result.DataPtr;
				for (int i = 0; i < result.ArySize; i++)
				{
					byte[] array = new byte[result.ElemBytes];
					// Each slot is zero-filled first and then receives at most ElemBytes − 1
					// bytes, so its last byte stays NUL. Example: with ElemBytes 4, "abcdef" is
					// stored as "abc" followed by a NUL.
					Marshal.Copy(array, 0, intPtr, array.Length);
					byte[] bytes = Encoding.Default.GetBytes(strAry[i]);
					Marshal.Copy(bytes, 0, intPtr, Math.Min(bytes.Length, result.ElemBytes - 1));
					intPtr += (int)result.ElemBytes;
				}
			}
			return result;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReverseCurve(ref Curve curve)
		{
			// Compares the curve's runtime type name with the string from ol99ukmDA(2198). On a
			// match, the curve is rebuilt through its swapped ends and CalculatMidPoint, so it
			// runs the other way along the same circle.
			if (curve.GetType().Name == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(2198))
			{
				XYZ endPoint = curve.GetEndPoint(1);
				XYZ endPoint2 = curve.GetEndPoint(0);
				XYZ midPoint = DllDataToCSharp.CalculatMidPoint(curve as Arc);
				curve = Arc.Create(endPoint, endPoint2, midPoint);
			}
			// A second check against ol99ukmDA(2142) rebuilds a bound line with its ends swapped.
			// A curve that matches neither is returned unchanged, and the caller's reference is
			// replaced only when a new curve is built.
			if (curve.GetType().Name == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(2142))
			{
				XYZ endPoint3 = curve.GetEndPoint(1);
				XYZ endPoint4 = curve.GetEndPoint(0);
				curve = Line.CreateBound(endPoint3, endPoint4);
			}
		}

		public static FloorsParam[] roomToFloors(RoomsParam[] roomAry)
		{
			int length = roomAry.GetLength(0);
			FloorsParam[] array = new FloorsParam[length];
			for (int i = 0; i < length; i++)
			{
				// Builds one FloorsParam per room, in input order, from name, tag type and
				// locations, with fixed numeric values for the last two arguments.
				array[i] = new FloorsParam(roomAry[i]._Name, roomAry[i]._TagType, roomAry[i]._Location, 150.0, 0.0);
			}
			return array;
		}

		public static RoomsParam[] roomTorooms(RoomParam[] roomAry)
		{
			// Groups rooms by exact name. Each group keeps every member's location and takes its
			// name from its first member.
			Dictionary<string, List<int>> dictionary = new Dictionary<string, List<int>>();
			for (int i = 0; i < roomAry.GetLength(0); i++)
			{
				List<int> list = new List<int>();
				dictionary.TryGetValue(roomAry[i]._Name, out list);
				if (list != null)
				{
					dictionary.Remove(roomAry[i]._Name);
				}
				else
				{
					list = new List<int>();
				}
				list.Add(i);
				dictionary.Add(roomAry[i]._Name, list);
			}
			List<RoomsParam> list2 = new List<RoomsParam>();
			using (Dictionary<string, List<int>>.Enumerator enumerator = dictionary.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					List<int> value = enumerator.Current.Value;
					TMPoint[] array = new TMPoint[value.Count];
					bool flag = true;
					string text = string.Empty;
					for (int j = 0; j < value.Count; j++)
					{
						array[j] = roomAry[value[j]]._Location;
						if (flag)
						{
							text = roomAry[value[j]]._Name;
							flag = false;
						}
					}
					RoomsParam item = new RoomsParam(text, string.Empty, array);
					list2.Add(item);
				}
			}
			return list2.ToArray();
		}
        /// <summary>
        /// 矩阵旋转变换
        /// </summary>
        /// <param name="vector"></param>
        /// <param name="angle"></param>
        /// <param name="axis"></param>
        /// <returns></returns>
        public static XYZ RotateTo(XYZ vector, double angle, XYZ axis)
		{
			// The rotation axis passes through the origin, so the vector's direction changes while
			// its length is kept; the angle is in radians.
			Transform transform = Transform.CreateRotationAtPoint(axis, angle, new XYZ(0.0, 0.0, 0.0));
			return DllDataToCSharp.TransformPoint(vector, transform);
		}

        /// <summary>
        /// 安全创建弧形，如果已经存在或无法创建就会抛异常，所以用try判断的安全创建法
        /// </summary>
        /// <param name="arc"></param>
        /// <param name="firstPt"></param>
        /// <param name="secondPt"></param>
        /// <returns></returns>
        public static Arc SafeCreateArcAtArc(Arc arc, XYZ firstPt, XYZ secondPt)
		{
			// xyz is the midpoint of the chord between the two given points.
			XYZ xyz = (firstPt + secondPt) / 2.0;
			IntersectionResultArray intersectionResultArray = null;
			Line line = null;
			try
			{
				XYZ center = arc.Center;
				center = new XYZ(center.X, center.Y, 0.0);
				// A ray from the centre through the chord midpoint, flattened to Z 0 and made 1000
				// times longer, is intersected with the flattened arc to find the arc's point over
				// the chord. If the chord midpoint sits on the centre, the zero-length segment
				// throws and null is returned.
				XYZ toChordMid = new XYZ(xyz.X, xyz.Y, 0.0) - center;
				Line line2 = Line.CreateBound(center, center + toChordMid * 1000.0);
				line = line2;
				// Returns null unless the ray and the arc overlap in at least one point.
				if (line2 == null || ((Curve)line).Intersect(ParamsHelper.Get2DCurve(arc), out intersectionResultArray) != SetComparisonResult.Overlap || intersectionResultArray == null || intersectionResultArray.Size <= 0)
				{
					return null;
				}
				XYZ xyZPoint = intersectionResultArray[0].XYZPoint;
				// The found point takes firstPt's height, so the new three-point arc lies level
				// with its ends.
				xyZPoint = new XYZ(xyZPoint.X, xyZPoint.Y, firstPt.Z);
				// Returns null when Revit cannot build an arc through the three points.
				return SafeCreateCurve(firstPt, secondPt, xyZPoint) as Arc;
			}
			catch (Exception)
			{
				return null;
			}
		}
        /// <summary>
        /// 获取线的参数修改z高度，返回线和arc
        /// </summary>
        /// <param name="WallCurve"></param>
        /// <param name="dZval"></param>
        /// <returns></returns>
        public static Curve SafeCreateByCurve(Curve WallCurve, double dZval = 0.0)
		
		{
			// Lays a line or an arc flat at height dZval; any other curve type gives null.
			XYZ endPoint = WallCurve.GetEndPoint(0);
			XYZ endPoint2 = WallCurve.GetEndPoint(1);
			if (WallCurve is Line)
			{
				return (Line)SafeCreateCurve(new XYZ(endPoint.X, endPoint.Y, dZval), new XYZ(endPoint2.X, endPoint2.Y, dZval), null);
			}
			if (WallCurve is Arc)
			{
				Arc arc = WallCurve as Arc;
				double endParameter = arc.GetEndParameter(0);
				double endParameter2 = arc.GetEndParameter(1);
				// The midpoint is evaluated at the middle raw parameter and flattened as well, so
				// the rebuilt arc passes over the same plan point and bulges the same way. Returns
				// null when Revit rejects the result.
				XYZ xyz = arc.Evaluate((endParameter + endParameter2) / 2.0, false);
				xyz = new XYZ(xyz.X, xyz.Y, dZval);
				return (Arc)SafeCreateCurve(new XYZ(endPoint.X, endPoint.Y, dZval), new XYZ(endPoint2.X, endPoint2.Y, dZval), xyz);
			}
			return null;
		}
        /// <summary>
        /// 安全创建线
        /// </summary>
        /// <param name="end0"></param>
        /// <param name="end1"></param>
        /// <param name="pointOnArc"></param>
        /// <returns></returns>
        public static Curve SafeCreateCurve(XYZ end0, XYZ end1, XYZ pointOnArc = null)
		{
			// With a third point a three-point arc is built, otherwise a bound line. Any exception
			// from Revit, such as one for coincident points, returns null.
			if (pointOnArc != null)
			{
				try
				{
					return Arc.Create(end0, end1, pointOnArc);
				}
				catch
				{
					return null;
				}
			}
			try
			{
				return Line.CreateBound(end0, end1);
			}
			catch
			{
				return null;
			}
		}

		public static Arc SafeCreateCurve(XYZ center, double radius, double startAngle, double endAngle, XYZ xAxis, XYZ yAxis)
		{
			try
			{
				// The centre, radius and angle form follows the same rule: any exception from
				// Arc.Create returns null.
				return Arc.Create(center, radius, startAngle, endAngle, xAxis, yAxis);
			}
			catch
			{
				return null;
			}
		}
        /// <summary>
        /// 空文件的打印
        /// </summary>
		public static void ShowNoFileInfo()
		{
			// Shows a DevExpress message box, passing two strings from ol99ukmDA as the message
			// and caption arguments.
			DXMessageBox.Show(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(2208), btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(2254));
		}

        /// <summary>
        /// 特殊曲线的转换
        /// </summary>
        /// <param name="column"></param>
        /// <param name="insertPoint"></param>
        /// <returns></returns>
        public static CurveArrArray	SpecialToCurve(SpecialColumn column, out XYZ insertPoint)
        {
            // Chains segments the same way as Curve4CToCurve, but builds them with
            // Line.CreateBound and Arc.Create directly and has no try block. A segment Revit
            // rejects therefore throws to the caller.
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
            XYZ xyz = new XYZ();
            // num3 advances the flag index every pass, num4 the line index and num5 the arc index.
            // The loop again relies on the flags matching lineSize and arcSize.
            while (num != 0 || num2 != 0)
            {
                byte b = Marshal.ReadByte(column.lineOrarc + num3 * Marshal.SizeOf<byte>(255));
                Array.Clear(array,0, 512);
                if (Convert.ToBoolean(b))
                {
                    LineExport lineExport = default(LineExport);
                    Marshal.Copy(column.line + num4 * Marshal.SizeOf(lineExport), array, 0, Marshal.SizeOf(lineExport));
                    lineExport = (LineExport)BytesToStruct(array, lineExport.GetType());
                    Line line = Line.CreateBound(new XYZ(MathTool.mmToRevit(lineExport.X1), MathTool.mmToRevit(lineExport.Y1), 0.0), new XYZ(MathTool.mmToRevit(lineExport.X2), MathTool.mmToRevit(lineExport.Y2), 0.0));
                    if (curveArray.Size == 1 && line.GetEndPoint(0).DistanceTo(xyz) > MathTool.mmToRevit(1.0) && line.GetEndPoint(1).DistanceTo(xyz) > MathTool.mmToRevit(1.0))
                    {
                        Curve curve = curveArray[0];
                        ReverseCurve(ref curve);
                        xyz = curve.GetEndPoint(1);
                        curveArray.Clear();
                        curveArray.Append(curve);
                    }
                    if (line.GetEndPoint(0).DistanceTo(xyz) > MathTool.mmToRevit(1.0) && curveArray.Size > 0)
                    {
                        line = Line.CreateBound(new XYZ(MathTool.mmToRevit(lineExport.X2), MathTool.mmToRevit(lineExport.Y2), 0.0), new XYZ(MathTool.mmToRevit(lineExport.X1), MathTool.mmToRevit(lineExport.Y1), 0.0));
                    }
                    Array.Clear(array,0, 512);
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
                    Marshal.Copy(column.arc + num5 * Marshal.SizeOf(arcExport), array, 0, Marshal.SizeOf(arcExport));
                    arcExport = (ArcExport)BytesToStruct(array, arcExport.GetType());
                    // There is no full-circle test here, so a closed arc record joins the chain
                    // like any other arc.
                    Arc arc = Arc.Create(new XYZ(MathTool.mmToRevit(arcExport.CenterX), MathTool.mmToRevit(arcExport.CenterY), 0.0), MathTool.mmToRevit(arcExport.Radius), arcExport.StartAngle, arcExport.EndAngle, new XYZ(1.0, 0.0, 0.0), new XYZ(0.0, 1.0, 0.0));
                    Array.Clear(array,0, 512);
                    if (curveArray.Size == 1 && arc.GetEndPoint(0).DistanceTo(xyz) > MathTool.mmToRevit(1.0) && arc.GetEndPoint(1).DistanceTo(xyz) > MathTool.mmToRevit(1.0))
                    {
                        Curve curve2 = curveArray[0];
                        ReverseCurve(ref curve2);
                        xyz = curve2.GetEndPoint(1);
                        curveArray.Clear();
                        curveArray.Append(curve2);
                    }
                    if (arc.GetEndPoint(0).DistanceTo(xyz) > MathTool.mmToRevit(1.0) && curveArray.Size > 0)
                    {
                        XYZ end = arc.GetEndPoint(1);
                        XYZ end2 = arc.GetEndPoint(0);
                        XYZ midPoint = CalculatMidPoint(arc);
                        arc = Arc.Create(end, end2, midPoint);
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
            // Every segment counts toward the average of start points. With no segments the loop
            // does not run, the sums give 0/0, and insertPoint gets NaN coordinates alongside an
            // empty loop.
            insertPoint = new XYZ(num6 / (double)(column.lineSize + column.arcSize), num7 / (double)(column.lineSize + column.arcSize), 0.0);
            curveArrArray.Append(curveArray);
            return curveArrArray;

        }

        /// <summary>
        /// 旋转矩阵变化
        /// </summary>
        /// <param name="point"></param>
        /// <param name="transform"></param>
        /// <returns></returns>
        public static XYZ TransformPoint(XYZ point, Transform transform)
		{
			double x = point.X;
			double y = point.Y;
			double z = point.Z;
			XYZ basisX = transform.BasisX;
			XYZ basisY = transform.BasisY;
			XYZ basisZ = transform.BasisZ;
			XYZ origin = transform.Origin;
			// Applies the full affine transform: each coordinate times its basis vector, plus the
			// origin. Example: a 90° turn about Z has BasisX (0,1,0) and BasisY (−1,0,0), so
			// (1,0,0) maps to (0,1,0).
			double x2 = x * basisX.X + y * basisY.X + z * basisZ.X + origin.X;
			double y2 = x * basisX.Y + y * basisY.Y + z * basisZ.Y + origin.Y;
			double z2 = x * basisX.Z + y * basisY.Z + z * basisZ.Z + origin.Z;
			return new XYZ(x2, y2, z2);
		}
        /// <summary>
        /// 墙的形式转换
        /// </summary>
        /// <param name="wallAry"></param>
        /// <returns></returns>
        public static WallsParam[] WallToWalls(WallParam[] wallAry)
		{
            
			// Groups walls by width truncated to int, so widths 200.2 and 200.7 share a group.
			// Null entries and entries that throw are left out.
			Dictionary<int, List<int>> dictionary = new Dictionary<int, List<int>>();
			for (int i = 0; i < wallAry.GetLength(0); i++)
			{
				try
				{
					WallParam wallParam = wallAry[i];
					if (wallParam != null)
					{
						List<int> list = new List<int>();
						dictionary.TryGetValue((int)wallParam._Width, out list);
						if (list != null)
						{
							dictionary.Remove((int)wallParam._Width);
						}
						else
						{
							list = new List<int>();
						}
						list.Add(i);
						dictionary.Add((int)wallParam._Width, list);
					}
				}
				catch (Exception)
				{
				}
			}
			List<WallsParam> list2 = new List<WallsParam>();
			using (Dictionary<int, List<int>>.Enumerator enumerator = dictionary.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					List<int> value = enumerator.Current.Value;
					bool flag = true;
					Curve[] curves = new Curve[value.Count];
					double num = 0.0;
					for (int j = 0; j < value.Count; j++)
					{
						curves[j] = wallAry[value[j]]._Curve;
						if (flag)
						{
							// The group width is the first member's untruncated width, converted
							// with MathTool.mmToRevit; every member contributes its curve.
							num = wallAry[value[j]]._Width;
							flag = false;
						}
					}
					WallsParam item = new WallsParam(curves, string.Empty, string.Empty, MathTool.mmToRevit(num), 0.0, false, string.Empty);
					list2.Add(item);
				}
			}
			return list2.ToArray();
		}
		public static List<double> WidthArrayToList(WidthArray widthArr)
		{
			List<double> list = new List<double>();
			int widthSize = widthArr.widthSize;
			for (int i = 0; i < widthSize; i++)
			{
				double value = 0.0;
				// Each width is read as 8 raw bytes at position i and reinterpreted as a double,
				// matching the doubles ListToWidthArray writes.
				value = BitConverter.Int64BitsToDouble(Marshal.ReadInt64(widthArr.widths + i * Marshal.SizeOf<double>(value)));
				list.Add(value);
			}
			return list;
		}
		private static PileParam[] ToPileParams(ModelParam.ColumnParam[] columns)
		{
			// Copies each column's location, rotation and concrete level in order, passing 0.0 as
			// the third argument.
			PileParam[] array = new PileParam[columns.GetLength(0)];
			for (int i = 0; i < columns.GetLength(0); i++)
			{
				PileParam pileParam = new PileParam(columns[i]._Location, columns[i]._Rotate, 0.0, columns[i]._strConcreteLevel);
				array[i] = pileParam;
			}
			return array;
		}
		private static CapParam[] ToCapParams(ModelParam.ColumnParam[] columns)
		{
			// Copies each column's location, rotation and concrete level in order, passing 0.0 as
			// the third argument, as ToPileParams does.
			CapParam[] array = new CapParam[columns.GetLength(0)];
			for (int i = 0; i < columns.GetLength(0); i++)
			{
				CapParam capParam = new CapParam(columns[i]._Location, columns[i]._Rotate, 0.0, columns[i]._strConcreteLevel);
				array[i] = capParam;
			}
			return array;
		}
	}
}
