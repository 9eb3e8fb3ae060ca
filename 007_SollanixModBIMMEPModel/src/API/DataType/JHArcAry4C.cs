/*
 * Packed size-and-pointer pair, with ArcSize at offset 0 and ArcPtr at offset 4.
 */
using System;
using System.Runtime.InteropServices;

namespace Sollanix.ModBIM.MEPModel.API.DataType
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct JHArcAry4C
	{
		public int ArcSize;

		public IntPtr ArcPtr;
	}
}
