/*
 * Holds the settings for a single beam along one Revit Curve: a name, a TMPoint size and offset,
 * and a second size and offset pair.
 */
using Autodesk.Revit.DB;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam
{
    public class BeamParam
    {

		public Curve _Curve;

		public string _Name;

		public double _offset;

		public TMPoint _Size;

		public double _YuanWeioffset;

		public TMPoint _YuanWeiSize;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BeamParam(Curve curve, string name, TMPoint size, double Offset, TMPoint YuanWeiSize, double YuanweiOffset)
		{
			_Curve = curve;
			_Name = name;
			_Size = size;
			_offset = Offset;
			_YuanWeiSize = YuanWeiSize;
			_YuanWeioffset = YuanweiOffset;
		}
	}
}
