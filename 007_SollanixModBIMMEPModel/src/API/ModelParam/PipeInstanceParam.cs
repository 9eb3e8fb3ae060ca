using Autodesk.Revit.DB;

namespace Sollanix.ModBIM.MEPModel.API.ModelParam
{
    /// <summary>
    /// 管子实例参数
    /// </summary>
    public class PipeInstanceParam
    {

        /// <summary>
        /// 起点
        /// </summary>
        public XYZ _StartPoint;
        /// <summary>
        /// 终点
        /// </summary>
        public XYZ _EndPoint;
        /// <summary>
        /// 管子直径
        /// </summary>
        public double _Diameter;
        /// <summary>
        /// 标识 衡量管道 下        1  上  -1
        /// </summary>
        public int _sign;
        
        /// <summary>
        /// The sign defaults to -1, which the field comment reads as "up", so omitting it makes an
        /// upper pipe.
        /// </summary>
        public PipeInstanceParam(XYZ startpoint, XYZ endpoint, double diameter, int sign = -1)
        {
            _StartPoint = startpoint;
            _EndPoint = endpoint;
            _Diameter = diameter;
            // No check limits sign to 1 or -1; any other value is stored unchanged.
            _sign = sign;
        }
    }
}
