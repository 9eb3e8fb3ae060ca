/*
 * Describes one segment from a start point to an end point, with width, height and offset values
 * and two integer codes. The constructor stores param1, param2 and param3 as _Width, _Hight and
 * _Offset in that order. If the optional arguments are omitted, the offset is 0, _nDuctSign is -1
 * and _nDuctType is 0.
 */
namespace Sollanix.ModBIM.MEPModel.API.ModelParam
{
    using System.Runtime.CompilerServices;
    using Autodesk.Revit.DB;

    public class InstanceParam
    {
        // Fields
        public XYZ _EndPoint;
        public double _Hight;
        public int _nDuctSign;
        public int _nDuctType;
        public double _Offset;
        public XYZ _StartPoint;
        public double _Width;

        // Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public InstanceParam(XYZ startpoint, XYZ endpoint, double param1, double param2, double param3 = 0.0, int nDuctSign = -1, int nductType = 0)
        {
            this._StartPoint = startpoint;
            this._EndPoint = endpoint;
            this._Width = param1;
            this._Hight = param2;
            this._Offset = param3;
            this._nDuctSign = nDuctSign;
            this._nDuctType = nductType;
        }
    }
}
