/*
 * Packed native layout mixing counts and pointers; Pack = 1 puts startPt at offset 4, so field
 * order must match the native struct exactly.
 */
using System;
using System.Runtime.InteropServices;

namespace Sollanix.ModBIM.MEPModel.API.DataType
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct DianLanExport
	{
		public int DianLanNum;

		public IntPtr startPt;

		public IntPtr endPt;

		public IntPtr width;

		public IntPtr height;

		public IntPtr fenguanSign;

		public IntPtr allLinkList;

		public int linkListCount;

		public IntPtr systemName;
	}
}
