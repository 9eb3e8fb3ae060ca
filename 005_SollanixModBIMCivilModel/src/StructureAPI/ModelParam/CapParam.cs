/*
 * Places one cap instance: the point and rotation go to InstanceParam, and an offset and concrete
 * level are kept here.
 */
using Autodesk.Revit.DB;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam
{
    public class CapParam : InstanceParam
    {
		public double _Offset;

		public string _strConcreteLevel;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CapParam(XYZ point, double rotate, double offset, string strConcreteLevel) : base(point, rotate)
		{
			_Offset = offset;
			_strConcreteLevel = strConcreteLevel;
		}
	}
}
