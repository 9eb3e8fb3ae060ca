/*
 * Declares P/Invoke entry points into two native libraries. These read CAD drawing files and fill
 * export structs for axes, beams, columns, walls, windows and doors, sheets and more. Most Get
 * calls take a file path, arrays of layer names and a ref struct to fill, and return a bool; the
 * void ones give no success flag. Each filled struct is meant to be handed back to the Free call
 * for its type before it is dropped. All calls use cdecl and ANSI strings. CheckIs64System is a
 * managed guard built on the 64-bit check.
 */
using Sollanix.ModBIM.CivilModel.StructureAPI.DataType;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;

namespace Sollanix.ModBIM.CivilModel.StructureAPI.DllInterface
{
	public static class ExchangeInterface
	{
		/// <summary>
		/// Free calls take the struct by ref, so the native side receives the same instance that
		/// the matching Get call filled rather than a copy.
		/// </summary>
		[DllImport("Sollanix.Bim5d.Model.CadServices.Core.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public static extern void FreeAxis(ref AxisExport axisExport);

		[DllImport("Sollanix.Bim5d.Model.CadServices.Core.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public static extern void FreeBeam(ref BeamExport beamExport);

		[DllImport("Sollanix.Bim5d.Model.CadServices.Core.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public static extern void FreeCapTrans(ref CapTransExport capTransExport);

		/// <summary>
		/// FreeClosed, FreePostCap and FreeRoomFloor live in the second library. GetClosed,
		/// GetCloseFromDwg, GetPostCapData and GetRoomFloorData, which fill those structs, are in
		/// the same library.
		/// </summary>
		[DllImport("TMCADTrans4JZ.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public static extern void FreeClosed(ref CloseExport closeExport);

		[DllImport("Sollanix.Bim5d.Model.CadServices.Core.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public static extern void FreeColumn(ref ColumnExport columnExport);

		/// <summary>
		/// EntryPoint binds this managed name to the native FreeWinDoor export. It is in the same
		/// library as GetHyWinDoorData, which fills a WinDoorExport.
		/// </summary>
		[DllImport("Sollanix.Bim5d.Model.CadServices.Core.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "FreeWinDoor")]
		public static extern void FreeHyWinDoor(ref WinDoorExport winDoorExport);

		[DllImport("TMCADTrans4JZ.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public static extern void FreePostCap(ref PostCapExport postCapExport);

		[DllImport("TMCADTrans4JZ.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public static extern void FreeRoomFloor(ref RoomFloorExport roomFloorExport);

		[DllImport("Sollanix.Bim5d.Model.CadServices.Core.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public static extern void FreeWall(ref WallExport wallExport);

		[DllImport("Sollanix.Bim5d.Model.CadServices.Core.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public static extern void FreeSheet(ref SheetExport sheetExport);

		[DllImport("Sollanix.Bim5d.Model.CadServices.Core.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public static extern void FreeImages();

		/// <summary>
		/// walls and columns are passed by value, so the native side only reads them; the result
		/// arrives in beamExport and must be released with FreeBeam.
		/// </summary>
		[DllImport("Sollanix.Bim5d.Model.CadServices.Core.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public static extern bool GetBeamData(string filePath, JHStrAry4C beamLayerArr, JHStrAry4C textLayerArr, WallMidLine walls, CloseExport columns, bool isKua, bool bBreakSingleBeam, int maxWidth, ref BeamExport beamExport, double scale);

		/// <summary>
		/// Bool returns use default marshaling as a 4-byte Win32 BOOL. CharSet.Ansi converts
		/// filePath to the system code page, so path characters outside that code page may not
		/// arrive intact.
		/// </summary>
		[DllImport("Sollanix.Bim5d.Model.CadServices.Core.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public static extern bool GetCapTransData(string filePath, JHStrAry4C lineLayers, JHStrAry4C textLayers, int type, ref CapTransExport capTransExport, double sacle);

		/// <summary>
		/// Two points are passed by value next to the path. The table lands in sheetExport, whose
		/// matching release is FreeSheet.
		/// </summary>
		[DllImport("Sollanix.Bim5d.Model.CadServices.Core.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public static extern bool GetSheetData(string filePath, pointExport start, pointExport end, ref SheetExport sheetExport, double sacle);

		/// <summary>
		/// This call returns void, so success can only be judged from outParam. inParam is passed
		/// by ref, while the point array is passed by value.
		/// </summary>
		[DllImport("TMCADTrans4JZ.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public static extern void GetClosed(ref Curve4C inParam, JHPointAry4C columnLoctionArray, ref CloseExport outParam, bool isYiJian, double dMinArea);

		[DllImport("TMCADTrans4JZ.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public static extern void GetCloseFromDwg(string filePath, JHStrAry4C layer, ref CloseExport outParam, bool isYiJian, double dMinArea);

		[DllImport("Sollanix.Bim5d.Model.CadServices.Core.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "GetColumnData")]
		public static extern bool GetColumnData(string filePath, JHStrAry4C lineLayers, JHStrAry4C textLayerArr, int type, ref ColumnExport columnExport, double scale);

		/// <summary>
		/// EntryPoint maps GetHyAxisData to the native GetAxisData export; its result is released
		/// with FreeAxis.
		/// </summary>
		[DllImport("Sollanix.Bim5d.Model.CadServices.Core.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "GetAxisData")]
		public static extern bool GetHyAxisData(string filePath, JHStrAry4C axisLayerArr, JHStrAry4C textLayerArr, ref AxisExport axisExport, double sacle);

		/// <summary>
		/// Unlike GetBeamData, this call takes walls by ref, so the native call may write back into
		/// it.
		/// </summary>
		[DllImport("Sollanix.Bim5d.Model.CadServices.Core.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "GetWinDoorData")]
		public static extern bool GetHyWinDoorData(string filePath, JHStrAry4C windoorLayerArr, JHStrAry4C textLayerArr, bool bIsHaveDimsion, ref WallMidLine walls, ref WinDoorExport winDoorExport, double sacle);

		/// <summary>
		/// This call and the other Get calls in the second library take no scale argument.
		/// </summary>
		[DllImport("TMCADTrans4JZ.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "GetPostCapData")]
		public static extern bool GetPostCapData(string filePath, JHStrAry4C lineLayers, JHStrAry4C textLayers, int type, ref PostCapExport postCapExport);

		/// <summary>
		/// Fills an int and a string array through ref and reports no success flag.
		/// </summary>
		[DllImport("TMCADTrans4JZ.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public static extern void GetProInfo(ref int int_0, ref JHStrAry4C jhstrAry4C_0);

		[DllImport("TMCADTrans4JZ.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public static extern bool GetRoomFloorData(string filePath, JHStrAry4C textLayerArr, ref RoomFloorExport roomFloorExport);

		[DllImport("Sollanix.Bim5d.Model.CadServices.Core.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "GetWallData")]
		public static extern bool GetWallData(string filePath, JHStrAry4C wallLayerArr, JHStrAry4C winDoorLayerArr, WidthArray PreWidth, ref WallExport wallExport, double sacle);

		/// <summary>
		/// Has the same shape as GetHyWinDoorData minus the scale, but is bound to the second
		/// library's own export.
		/// </summary>
		[DllImport("TMCADTrans4JZ.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public static extern bool GetWinDoorData(string filePath, JHStrAry4C windoorLayerArr, JHStrAry4C textLayerArr, bool bIsHaveDimsion, ref WallMidLine walls, ref WinDoorExport winDoorExport);

		[DllImport("TMCADTrans4JZ.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public static extern bool GetWindoorTest(string filePath, JHStrAry4C winDoorLayer, JHStrAry4C textLayers, JHStrAry4C wallLayers, ref WinDoorExport winDoorExport);

		/// <summary>
		/// Passes a window handle into the core library as a raw IntPtr.
		/// </summary>
		[DllImport("Sollanix.Bim5d.Model.CadServices.Core.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public static extern void InitApplicationHandle(IntPtr hwnd);

		/// <summary>
		/// Environment.Is64BitOperatingSystem checks the OS, not the process, so a 32-bit process
		/// on 64-bit Windows still passes. Otherwise the method shows the message at
		/// RevApp.TextRes[6002] and returns false.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool CheckIs64System()
		{
			if (Environment.Is64BitOperatingSystem)
			{
				return true;
			}
			DevExpress.Xpf.Core.DXMessageBox.Show(RevApp.TextRes[6002], "CADDwg Toolbox", MessageBoxButton.OK, MessageBoxImage.Asterisk);
			return false;
		}
	}
}
