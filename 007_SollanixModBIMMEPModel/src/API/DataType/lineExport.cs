/*
 * Packed four-double layout of 32 bytes, holding X1, Y1, X2 and Y2 in that order.
 */
using System.Runtime.InteropServices;

namespace Sollanix.ModBIM.MEPModel.API.DataType
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct lineExport
	{
		public double X1;

		public double Y1;

		public double X2;

		public double Y2;
	}
}
