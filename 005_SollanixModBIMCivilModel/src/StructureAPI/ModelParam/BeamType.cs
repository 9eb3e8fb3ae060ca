/*
 * A value-type record of a beam's name, TMPoint size and offset; copies of a BeamType do not share
 * later field changes.
 */
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam
{
    public struct BeamType
    {
        public string _Name;

		public TMPoint _Size;

		public double _offset;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BeamType(string name, TMPoint size, double offset)
		{
			_Name = name;
			_Size = size;
			_offset = offset;
		}
	}
}
