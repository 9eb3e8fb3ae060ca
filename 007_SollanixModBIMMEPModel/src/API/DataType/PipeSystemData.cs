/*
 * Packed layout of two int counts and six pointers; field order must stay as declared, since
 * sequential layout fixes each offset by declaration order.
 */
using System;
using System.Runtime.InteropServices;

namespace Sollanix.ModBIM.MEPModel.API.DataType
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct PipeSystemData
	{
		public IntPtr startPoint;

		public int pipeCount;

		public IntPtr pipeLine;

		public IntPtr guanJing;

		public IntPtr systemName;

		public IntPtr pipeSign;

		public int linkListCount;

		public IntPtr allLinkList;
	}
}
