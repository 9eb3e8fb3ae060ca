namespace Sollanix.ModBIM.CivilModel.Utils.Geometry
{
    /// <summary>
    /// 圆
    /// </summary>
    public class circle : entity
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public circle()
        {

        }
    }
}
