/*
 * Packed int size and pointer pair, laid out exactly like IntListArray.
 */
using System;
using System.Runtime.InteropServices;

namespace Sollanix.ModBIM.MEPModel.API.DataType
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct WidthArray
	{
		public int widthSize;

		public IntPtr widths;
	}
}
