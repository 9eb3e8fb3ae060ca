/*
 * Packed layout interleaving three int counts with seven pointers; since Pack = 1 removes padding,
 * pipeCount sits at offset 8 in a 64-bit process.
 */
using System;
using System.Runtime.InteropServices;

namespace Sollanix.ModBIM.MEPModel.API.DataType
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct PenLinExport
	{
		public IntPtr startPoint;

		public int pipeCount;

		public IntPtr pipeLine;

		public IntPtr guanJing;

		public IntPtr circleNum;

		public int crossCount;

		public IntPtr cross;

		public IntPtr crossNum;

		public int penTouCount;

		public IntPtr penTou;
	}
}
