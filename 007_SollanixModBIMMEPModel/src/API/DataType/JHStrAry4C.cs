/*
 * Packed layout of two ints and a pointer, so DataPtr sits at offset 8; AxisExport embeds it
 * inline.
 */
using System;
using System.Runtime.InteropServices;

namespace Sollanix.ModBIM.MEPModel.API.DataType
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct JHStrAry4C
	{
		public int ArySize;

		public int ElemBytes;

		public IntPtr DataPtr;
	}
}
