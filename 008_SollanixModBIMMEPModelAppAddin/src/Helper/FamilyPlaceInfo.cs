using Autodesk.Revit.DB;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Helper
{
    /// <summary>
    /// 族的放置方式及其主体
    /// </summary>
    public class FamilyPlaceInfo
    {
        public FamilyPlacementType _placeType;

        /// <summary>
        /// 主体类型：1 墙，2 天花板，3 楼板
        /// </summary>
        public int _iHostType;

        public string _strHost;
    }
}
