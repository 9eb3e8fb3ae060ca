namespace ModBIM.Properties
{
    /// <summary>
    /// Names that the 3D presentation view compares with Revit's category, family and class names,
    /// and the name of its transaction.
    /// </summary>
    public static class Resources
    {
        public static string ShowElementsIn3DView_Utils_ChangeDisplayStyle_演示模式修改事务 => "演示模式修改事务";
        public static string ShowElementsIn3DView_Utils_SetFloorEleInvisible_楼板 => "楼板";
        public static string SKETCH_ID_结构板边线 => "结构板边线";
        /// <summary>Separator between the level kind and the level name in a work plane's name.</summary>
        public static string ShowElementsIn3DView_Utils_SetRailingEleInvisible_stairs_ => ":";
        public static string ShowElementsIn3DView_Utils_SetRailingEleInvisible_坡道 => "坡道";
        public static string ShowElementsIn3DView_Utils_AddSpecialEleToColl_CurtainSystemTypeName => "Autodesk.Revit.DB.CurtainSystem";
        public static string ShowElementsIn3DView_Utils_AddSpecialEleToColl_CurtainSystemCategory => "幕墙系统";
        public static string ShowElementsIn3DView_Utils_AddSpecialEleToColl_HostedSweepTypeName => "Autodesk.Revit.DB.HostedSweep";
        public static string ShowElementsIn3DView_Utils_AddSpecialEleToColl_HostedSweepCategory1 => "墙饰条";
        public static string ShowElementsIn3DView_Utils_AddSpecialEleToColl_HostedSweepCategory2 => "分隔条";
        public static string ShowElementsIn3DView_Utils_AddSpecialEleToColl_WallFoundationTypeName => "Autodesk.Revit.DB.WallFoundation";
        public static string ShowElementsIn3DView_Utils_AddSpecialEleToColl_WallFoundationFamilyName => "条形基础";
    }
}
