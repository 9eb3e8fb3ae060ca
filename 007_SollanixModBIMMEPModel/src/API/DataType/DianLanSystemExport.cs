/*
 * Packed layout of an int systemNum followed directly by one pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace Sollanix.ModBIM.MEPModel.API.DataType
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct DianLanSystemExport
	{
		public int systemNum;

		public IntPtr FG;
	}
}
