/*
 * Bundles two MEP curves, two points and a bend direction into one object; the constructor only
 * copies its arguments into public fields, which callers may later change.
 */
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;

namespace Sollanix.ModBIM.MEPModel.Utils
{
    public class MuliBendData
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MuliBendData(MEPCurve needMoveMep, MEPCurve unMoveMep, XYZ firstPt, XYZ secondPt, EnumBendDirection eBendDirection)
        {
            _needMoveMep = needMoveMep;
            _unMoveMep = unMoveMep;
            _firstPt = firstPt;
            _secondPt = secondPt;
            _eBendDirection = eBendDirection;
        }

        public MEPCurve _needMoveMep;
        public MEPCurve _unMoveMep;
        public XYZ _firstPt;
        public XYZ _secondPt;
        public EnumBendDirection _eBendDirection;
    }
}
