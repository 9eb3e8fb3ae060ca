using Sollanix.QUAMEVIK.ToolKit.Utils.ExceptionManager;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.Utils
{
    /// <summary>
    /// Shared names for families, folders and parameters. Family and parameter lookups compare
    /// against these strings, so changing a value breaks matching against existing family files.
    /// </summary>
    public class CivilConst : ConstData
    {
        #region 异常处理
        /// <summary>
        /// One exception helper is shared by the whole module. It is created once by the static
        /// constructor below.
        /// </summary>
        public static ExceptionHelper g_ExceptionHelper;
        #endregion

        #region 对象开始

        //rfa结尾文件
        public const string RFANameExt = "*.rfa";

        /// <summary>
        /// 资源中的族库文件夹名称
        /// </summary>
        public const string ResourceFamilyLibrariesFolderName = "FamilyLibraries";
        /// <summary>
        /// 资源中的结构文件夹名称
        /// </summary>
        public const string ResourceStructureFolderName = "建筑结构";
        /// <summary>
        /// 建筑结构数据文件夹名称
        /// </summary>
        public const string ProDataFolderName = "CivilModel";
        /// <summary>
        /// 后浇带对象
        /// </summary>
        public const string PouringBelt = "后浇带";

        /// <summary>
        /// 常规模型名称
        /// </summary>
        public const string ConventionalModel = "常规模型";
        /// <summary>
        /// 墙体圆形预留洞
        /// </summary>
        public const string WallCircleReservedHole = "HM_墙体圆形预留洞";
        /// <summary>
        /// 墙体矩形预留洞
        /// </summary>
        public const string WallRectReservedHole = "HM_墙体方形预留洞";
        /// <summary>
        /// 梁体圆形预留洞
        /// </summary>
        public const string BeamCircleReservedHole = "HM_梁体圆形预留洞";
        /// <summary>
        /// 梁体矩形预留洞
        /// </summary>
        public const string BeamRectReservedHole = "HM_梁体方形预留洞";
        /// <summary>
        /// 楼板圆形预留洞
        /// </summary>
        public const string BoardCircleReservedHole = "HM_楼板圆形预留洞";
        /// <summary>
        /// 楼板矩形预留洞
        /// </summary>
        public const string BoardRectReservedHole = "HM_楼板方形预留洞";
        /// <summary>
        ///  预留洞
        /// </summary>
        public const string S_ReservedHole = "预留洞";
        /// <summary>
        /// 管道
        /// </summary>
        public const string S_Pipe = "管道";
        /// <summary>
        /// 风管
        /// </summary>
        public const string S_Duct = "风管";
        /// <summary>
        /// 桥架
        /// </summary>
        public const string S_CableTray = "桥架";
        /// <summary>
        /// 直径
        /// </summary>
        public const string S_Diameter = "直径";
        /// <summary>
        /// 外径
        /// </summary>
        public const string S_OuterDiameter = "外径";
        /// <summary>
        /// 偏移量
        /// </summary>
        public const string S_OffSet = "偏移量";
        /// <summary>
        /// 宽度
        /// </summary>

        public const string S_Width = "宽度";
        /// <summary>
        /// 高度
        /// </summary>
        public const string S_Height = "高度";

        /// <summary>
        /// 圆形套管内径
        /// </summary>
        public const string S_CircleCasingInterDiameter = "圆形套管内径";

        /// <summary>
        /// 方形套管内宽度
        /// </summary>
        public const string S_RectCasingWidth = "方形套管内宽度";

        /// <summary>
        /// 方形套管内高度
        /// </summary>
        public const string S_RectCasingHeight = "方形套管内高度";
        /// <summary>
        /// 洞口与套管间距
        /// </summary>
        public const string S_HoleCasingDistance = "洞口与套管间距";


        /// <summary>
        /// 套管显示
        /// </summary>
        public const string S_CasingVisable = "套管显示";
        #endregion 对象结束

        /// <summary>
        /// This runs before the first access to any static member of CivilConst, so
        /// g_ExceptionHelper is ready before use. The const fields are built into callers and do
        /// not trigger it.
        /// </summary>
        static CivilConst()
        {
            // Replacing this instance affects every caller that reads the shared field.
            g_ExceptionHelper = new ExceptionHelper();
        }
    }
}
