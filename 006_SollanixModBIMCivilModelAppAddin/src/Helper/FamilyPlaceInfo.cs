using Autodesk.Revit.DB;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Helper
{
    /// <summary>
    /// 族的放置方式与主体类型，决定CAD块转换时族实例放到什么构件上
    /// </summary>
    public class FamilyPlaceInfo
    {
        /// <summary>
        /// 族的放置类型
        /// </summary>
        public FamilyPlacementType _placeType = FamilyPlacementType.Invalid;

        /// <summary>
        /// 主体类型参数的值
        /// </summary>
        public int _iHostType;

        /// <summary>
        /// 主体类型的显示文字
        /// </summary>
        public string _strHost = string.Empty;
    }
}
