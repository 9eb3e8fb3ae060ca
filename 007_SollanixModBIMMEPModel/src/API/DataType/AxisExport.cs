/*
 * Packed native layout of two counts, four unmanaged pointers and an inline JHStrAry4C, with no
 * padding between fields.
 */
using System;
using System.Runtime.InteropServices;

namespace Sollanix.ModBIM.MEPModel.API.DataType
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct AxisExport
	{
		public int LineCount;

		public int arcCount;

		public IntPtr Lines;

		public IntPtr Arcs;

		public IntPtr LineBubbles;

		public IntPtr ArcBubbles;

		public JHStrAry4C Names;
	}
}
