namespace Sollanix.QUAMEVIK.ToolKit.Revit
{
    /// <summary>
    /// All four level texts hold the same value and are static fields that can be changed, so any
    /// code can alter them at run time.
    /// </summary>
    public static class ConstLevelModel
    {
        /// <summary>
        /// 标高1
        /// </summary>
        public static string LevelStart = "标高";
        /// <summary>
        /// 标高2
        /// </summary>
        public static string LevelDis = "标高";
        /// <summary>
        /// 标高3
        /// </summary>
        public static string LevelNum = "标高";
        /// <summary>
        /// 标高4
        /// </summary>
        public static string LevelPre = "标高";
    }
}
