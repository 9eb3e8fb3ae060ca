/*
 * An entity subtype with only an empty constructor and no members.
 */
namespace Sollanix.ModBIM.CivilModel.Utils.Geometry
{
    public class axis : entity
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public axis()
        {

        }
    }
}
