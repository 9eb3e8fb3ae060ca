/*
 * Describes a batch of beams drawn along an array of Revit curves. It holds one name, beam name,
 * size and offset, per-item arrays of second sizes and offsets, and a concrete level.
 */
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;

namespace Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam
{
    public class BeamsParam
    {
		public Curve[] _Curve;

		public string _Name;

		public string _BeamName;

		public TMPoint _Size;

		public double _offset;

		public TMPoint[] _YuanWeiSize;

		public double[] _YuanWeioffset;

		/// <summary>
		/// Always false after construction; callers that want it set must assign this field
		/// afterwards.
		/// </summary>
		public bool _bUseSameNameFamilySymbol;

		public string _strConcreteLevel;

		public string Name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _Name;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BeamsParam(Curve[] curve, string name, string BeamName, TMPoint size, double Offset, TMPoint[] YuanWeisize, double[] YuanWeiOffset, string strConcreteLevel = "")
		{
			_Curve = curve;
			_Name = name;
			_BeamName = BeamName;
			_Size = size;
			_offset = Offset;
			_YuanWeiSize = YuanWeisize;
			_YuanWeioffset = YuanWeiOffset;
			_bUseSameNameFamilySymbol = false;
			_strConcreteLevel = strConcreteLevel;
		}
	}
}
