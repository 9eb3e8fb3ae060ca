/*
 * Packed layout of an int proID, then a pointer at offset 4.
 */
using System;
using System.Runtime.InteropServices;

namespace Sollanix.ModBIM.MEPModel.API.DataType
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct ProExport
	{
		public int proID;

		public IntPtr proVer;
	}
}
