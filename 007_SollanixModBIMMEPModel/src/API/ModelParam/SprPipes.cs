/*
 * Bundles one sprinkler pipe type setting object with the pipe instance parameters that use it and
 * with an array of accessory positions.
 */
using Autodesk.Revit.DB;

namespace Sollanix.ModBIM.MEPModel.API.ModelParam
{
    /// <summary>
    /// 喷淋管线实例参数
    /// </summary>
    public class SprPipes
    {
        /// <summary>
        /// 管线类型参数
        /// </summary>
        public SprPileClassParam _MySprPipeClassParam;

        /// <summary>
        /// 管线实例参数的集合，一个集合对应一个管线实例
        /// </summary>
        public PipeInstanceParam[] _MyPipeInstanceParam;

        /// <summary>
        /// 管件的位置
        /// </summary>
        public XYZ[] _MyAccessoryPos;

        /// <summary>
        /// All three arguments are stored by reference without null checks, so the arrays stay
        /// shared with the caller.
        /// </summary>
        public SprPipes(SprPileClassParam mySprPipeClassParam, PipeInstanceParam[] myPipeInstanceParam, XYZ[] myAccessoryPos)
        {
            _MySprPipeClassParam = mySprPipeClassParam;
            _MyPipeInstanceParam = myPipeInstanceParam;
            _MyAccessoryPos = myAccessoryPos;
        }
    }
}
