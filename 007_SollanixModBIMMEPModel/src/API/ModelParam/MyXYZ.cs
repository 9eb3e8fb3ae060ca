/*
 * Pairs a Revit XYZ point with an integer count. The constructor stores both values unchanged and
 * does nothing else.
 */
using Autodesk.Revit.DB;

namespace Sollanix.ModBIM.MEPModel.API.ModelParam
{
    public class MyXYZ
    {
        //连接处X、Y坐标
        public XYZ _Position;

        //表示连接处有几根管线相贯
        public int _IntersectionSum;

        public MyXYZ(XYZ position, int intersectionSum)
        {
            _Position = position;
            _IntersectionSum = intersectionSum;
        }
    }
}
