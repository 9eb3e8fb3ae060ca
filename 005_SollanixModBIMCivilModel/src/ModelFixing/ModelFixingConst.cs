/*
 * Defines one shared string constant holding the structure wall parameter value.
 */
namespace Sollanix.ModBIM.CivilModel.ModelFixing
{
    public class ModelFixingConst
    {
        /// <summary>
        /// 结构参数
        /// </summary>
        public const string StructureWallParam = "结构";
    }
}
