/*
 * Declares the engine's exported functions for P/Invoke, all cdecl with strings marshalled as
 * ANSI. Each Get call takes a drawing path, JHStrAry4C layer name lists and a drawing scale, and
 * returns a bool; all but GetAxisData also take selected positions and merge lengths. A caller
 * reads the filled export struct, then passes that same struct to its Free call.
 */
using Sollanix.ModBIM.MEPModel.API.DataType;
using System.Runtime.InteropServices;

namespace Sollanix.ModBIM.MEPModel.API.DllInterface
{
	/// <summary>
	/// Entry points of the native drawing recognition engine. Each Get call fills its export
	/// struct through ref; what it points to belongs to the engine and goes back through the
	/// matching Free call.
	/// </summary>
	public static class ExchangeInterface
	{
		/// <summary>
		/// Each declaration loads this library by name on its first call; if the library or an
		/// entry point is not found, that call throws DllNotFoundException or
		/// EntryPointNotFoundException.
		/// </summary>
		private const string CoreDll = "Sollanix.Bim5d.Model.CadServices.Core.dll";

		/// <summary>
		/// The bool return and isDan have no MarshalAs, so they cross as 4-byte Win32 BOOL values.
		/// Arguments go by position, so their order must match the native signature.
		/// </summary>
		[DllImport(CoreDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public static extern bool GetDianLanData(string filePath, JHStrAry4C lineLayers, JHStrAry4C textLayers, JHPointAry4C selPos, int maxLen, bool isDan, int defHeight, WidthArray widths, ref DianLanSystemExport dianLanSystemExport, double scale);

		[DllImport(CoreDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public static extern bool GetFengGuanData(string filePath, JHStrAry4C fengLayers, JHStrAry4C midLineLayers, JHStrAry4C textLayers, JHPointAry4C selPos, int maxLen, int defHeight, WidthArray widths, ref FengGuanSystemExport fengGuanSystemExport, double scale);

		/// <summary>
		/// Takes the struct GetFengGuanData filled by ref, so the engine gets back the pointers it
		/// allocated.
		/// </summary>
		[DllImport(CoreDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public static extern void FreeFengGuan(ref FengGuanSystemExport fengGuanSystemExport);

		[DllImport(CoreDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public static extern bool GetPipeTransformData(string filePath, JHStrAry4C hengLayers, JHStrAry4C textLayers, JHPointAry4C selPos, int maxMergeLen, double huSepLength, ref PipeSystemExport pipeSystemExport, double scale);

		/// <summary>
		/// Releases what GetPipeTransformData put in the struct.
		/// </summary>
		[DllImport(CoreDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public static extern void FreePipe(ref PipeSystemExport pipeSystemExport);

		/// <summary>
		/// bFlag also crosses as a 4-byte BOOL; the ref struct sits mid-list here, not last.
		/// </summary>
		[DllImport(CoreDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public static extern bool GetPenLinData(string filePath, JHStrAry4C lineLayers, JHStrAry4C circLayers, JHStrAry4C textLayers, JHPointAry4C selPos, int mainPipeMaxMergeLen, int maxMergeLen, double huSepLength, bool bFlag, ref PenLinSystemExport penLinSystemExport, int pentouCrossType, int nPenTouDim, double scale);

		[DllImport(CoreDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public static extern bool GetAxisData(string filePath, JHStrAry4C axisLayers, JHStrAry4C textLayers, ref AxisExport axisExport, double scale);

		/// <summary>
		/// Releases what GetAxisData put in the struct.
		/// </summary>
		[DllImport(CoreDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public static extern void FreeAxis(ref AxisExport axisExport);

		/// <summary>
		/// Releases the images the engine keeps from the drawings it has read.
		/// </summary>
		[DllImport(CoreDll, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public static extern void FreeImages();
	}
}
