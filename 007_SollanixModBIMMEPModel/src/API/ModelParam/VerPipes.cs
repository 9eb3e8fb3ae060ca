/*
 * Bundles a vertical pipe type setting object with its pipe instance parameters, its connector
 * points and its accessory positions.
 */
using Autodesk.Revit.DB;

namespace Sollanix.ModBIM.MEPModel.API.ModelParam
{
    /// <summary>
    /// 立管实例参数
    /// </summary>
    public class VerPipes
    {
        /// <summary>
        /// 垂直管线类型参数
        /// </summary>
        public VerPileClassParam _MyVerPipeClassParam;

        /// <summary>
        /// 垂直管线实例参数的集合，一个集合产生一个管子实例
        /// </summary>
        public PipeInstanceParam[] _MyPipeInstanceParam;


        /// <summary>
        /// 垂直管与水平管的连接处的坐标
        /// </summary>
        public MyXYZ[] _MyConnectorPos;

        /// <summary>
        /// 管件的位置
        /// </summary>
        public XYZ[] _MyAccessoryPos;

        /// <summary>
        /// The arrays kept in fields are stored by reference and shared with the caller. No
        /// argument is checked for null.
        /// </summary>
        public VerPipes(VerPileClassParam myVerPipeClassParam, PipeInstanceParam[] myPipeInstanceParam, MyXYZ[] myConnectorPos, XYZ[] mySprinklerPos, XYZ[] myAccessoryPos)
        {
            _MyVerPipeClassParam = myVerPipeClassParam;
            _MyPipeInstanceParam = myPipeInstanceParam;
            // Each MyXYZ entry pairs a point with an integer count.
            _MyConnectorPos = myConnectorPos;
            _MyAccessoryPos = myAccessoryPos;
        }
    }
}
