/*
 * Places one column instance: point and rotation go to InstanceParam, while bottom and top offsets
 * and a concrete level are kept on this class.
 */
using Autodesk.Revit.DB;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam
{
    public class ColumnParam : InstanceParam
    {
		public double _BottomOffset;

		public double _TopOffset;

		public string _strConcreteLevel;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ColumnParam(XYZ point, double rotate, double bOffset, double tOffset, string strConcreteLevel) : base(point, rotate)
		{
			_BottomOffset = bOffset;
			_TopOffset = tOffset;
			_strConcreteLevel = strConcreteLevel;
		}
	}

}
