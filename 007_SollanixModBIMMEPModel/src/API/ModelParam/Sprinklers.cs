/*
 * Describes one group of sprinklers: an array of positions that share a single symbol name and an
 * integer elevation offset, all assigned unchanged by the constructor.
 */
using Autodesk.Revit.DB;

namespace Sollanix.ModBIM.MEPModel.API.ModelParam
{
    /// <summary>
    /// 喷淋
    /// </summary>
    public class Sprinklers
    {
        /// <summary>
        /// 喷淋坐标
        /// </summary>
        public XYZ[] _MySprinklerPos;

        /// <summary>
        /// 喷淋符号名字
        /// </summary>
        public string _MySprinklerSyambolName;

        /// <summary>
        /// 标高偏移量
        /// </summary>
        public int _MyOffset;

        public Sprinklers(XYZ[] SprinklerPos, string SprinklerSyambolName, int offset)
        {
            _MySprinklerPos = SprinklerPos;
            _MySprinklerSyambolName = SprinklerSyambolName;
            _MyOffset = offset;
        }
    }
}
