/*
 * An entity2 subtype with only an empty constructor and no members.
 */
namespace Sollanix.ModBIM.CivilModel.Utils.Geometry
{
    public class axis22 : entity2
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public axis22()
        {

        }
    }
}
