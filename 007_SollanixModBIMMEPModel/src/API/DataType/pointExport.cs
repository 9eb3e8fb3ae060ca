/*
 * Packed two-double layout of 16 bytes, with X at offset 0 and Y at 8.
 */
using System.Runtime.InteropServices;

namespace Sollanix.ModBIM.MEPModel.API.DataType
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct pointExport
	{
        public double X;

        public double Y;
    }
}
