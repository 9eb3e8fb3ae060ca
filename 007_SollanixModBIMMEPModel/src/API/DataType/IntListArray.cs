/*
 * Packed int size and pointer pair; with Pack = 1 the struct is 12 bytes in a 64-bit process and 8
 * in a 32-bit one.
 */
using System;
using System.Runtime.InteropServices;

namespace Sollanix.ModBIM.MEPModel.API.DataType
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct IntListArray
	{
		public int nlistSize;

		public IntPtr listVal;
	}
}
