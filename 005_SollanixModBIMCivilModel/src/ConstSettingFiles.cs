namespace Sollanix.ModBIM.CivilModel
{
    /// <summary>
    /// 配置文件名，位于数据目录的配置子目录下
    /// </summary>
    public static class ConstSettingFiles
    {
        /// <summary>
        /// 圈梁设置
        /// </summary>
        public const string RingBeamSettingFile = "RingBeamSetting.xml";
    }
}
