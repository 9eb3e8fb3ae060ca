/*
 * Carries the inputs for one symbol: the name, depth and upHeight passed to SymbolParam, plus a
 * Revit CurveArrArray and an insertion point.
 */
using Autodesk.Revit.DB;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam
{
    public class Aliens : SymbolParam
    {
        public CurveArrArray _Curve;

		public XYZ _insertPoint;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Aliens(string name, double depth, double upHeight, CurveArrArray curve, XYZ insertPoint) : base(name, depth, upHeight)
		{
			_Curve = curve;
			_insertPoint = insertPoint;
		}
	}
}
