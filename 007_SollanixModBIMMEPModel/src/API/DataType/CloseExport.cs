/*
 * Packed native layout pairing an int count with one unmanaged pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace Sollanix.ModBIM.MEPModel.API.DataType
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CloseExport
	{
		public int count;

		public IntPtr ClosedCurves;
	}
}
