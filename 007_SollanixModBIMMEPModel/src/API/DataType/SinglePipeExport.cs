/*
 * Packed layout of two pointers followed by an int, haveVerPipe, which lands at offset 16 in a
 * 64-bit process.
 */
using System;
using System.Runtime.InteropServices;

namespace Sollanix.ModBIM.MEPModel.API.DataType
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct SinglePipeExport
	{
		public IntPtr startPoint;

		public IntPtr endPoint;

		public int haveVerPipe;
	}
}
