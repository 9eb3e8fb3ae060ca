/*
 * Packed layout of two int sizes followed by four pointers, matching a native struct field for
 * field.
 */
using System;
using System.Runtime.InteropServices;

namespace Sollanix.ModBIM.MEPModel.API.DataType
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct MidLine
	{
		public int lineSize;

		public int arcSize;

		public IntPtr line;

		public IntPtr arc;

		public IntPtr lineWidth;

		public IntPtr arcWidth;
	}
}
