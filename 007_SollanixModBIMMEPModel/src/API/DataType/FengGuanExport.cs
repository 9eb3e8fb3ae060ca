/*
 * Same packed layout as DianLanExport plus a trailing nDuctType pointer; reordering any field
 * shifts every later offset and breaks the interop layout.
 */
using System;
using System.Runtime.InteropServices;

namespace Sollanix.ModBIM.MEPModel.API.DataType
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct FengGuanExport
	{
		public int FengGuanNum;

		public IntPtr startPt;

		public IntPtr endPt;

		public IntPtr width;

		public IntPtr height;

		public IntPtr fenguanSign;

		public IntPtr allLinkList;

		public int linkListCount;

		public IntPtr systemName;

		public IntPtr nDuctType;
	}
}
