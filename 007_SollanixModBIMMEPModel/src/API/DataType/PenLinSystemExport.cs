/*
 * Packed int-plus-pointer pair; pipeSystem follows systemNum at offset 4 without padding.
 */
using System;
using System.Runtime.InteropServices;

namespace Sollanix.ModBIM.MEPModel.API.DataType
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct PenLinSystemExport
	{
		public int systemNum;

		public IntPtr pipeSystem;
	}
}
