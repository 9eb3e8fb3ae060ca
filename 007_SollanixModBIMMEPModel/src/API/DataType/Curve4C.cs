/*
 * Packed layout of two int sizes, then three pointers, the first of them at offset 8 under Pack =
 * 1.
 */
using System;
using System.Runtime.InteropServices;

namespace Sollanix.ModBIM.MEPModel.API.DataType
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct Curve4C
	{
		public int lineSize;

		public int arcSize;

		public IntPtr lineOrarc;

		public IntPtr line;

		public IntPtr arc;
	}
}
