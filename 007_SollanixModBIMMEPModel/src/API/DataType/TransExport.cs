/*
 * Packed pair of doubles, 16 bytes, identical in layout to pointExport.
 */
using System.Runtime.InteropServices;

namespace Sollanix.ModBIM.MEPModel.API.DataType
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct TransExport
	{
        public double X;

        public double Y;
    }
}
