/*
 * Packed int-plus-pointer layout, field for field identical to DianLanSystemExport.
 */
using System;
using System.Runtime.InteropServices;

namespace Sollanix.ModBIM.MEPModel.API.DataType
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct FengGuanSystemExport
	{
		public int systemNum;

		public IntPtr FG;
	}
}
