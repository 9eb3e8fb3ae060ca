/*
 * Packed size-and-pointer pair with the same layout as JHArcAry4C.
 */
using System;
using System.Runtime.InteropServices;

namespace Sollanix.ModBIM.MEPModel.API.DataType
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct JHPointAry4C
	{
		public int ArySize;

		public IntPtr DataPtr;
	}
}
