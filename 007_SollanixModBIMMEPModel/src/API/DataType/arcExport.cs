using System.Runtime.InteropServices;

namespace Sollanix.ModBIM.MEPModel.API.DataType
{
	/// <summary>
	/// An arc in millimetres: centre, radius, then the start and end angles
	/// in radians, counterclockwise from +X. The native record ends with a reverse flag, kept so
	/// that arrays of arcs have the engine's stride.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct arcExport
	{
		public double centerx;

		public double centery;

		public double radius;

		public double startAngle;

		public double endAngle;

		public int isReverse;
	}
}
