namespace Sollanix.QUAMEVIK.ToolKit.Config
{
    /// <summary>
    /// 登录相关常量
    /// </summary>
    public static class LoginConstants
    {
        /// <summary>
        /// The USB key settings file, kept with the login configs.
        /// </summary>
        public const string Sollanix_HmLic_IniFile = "HmLic.ini";

        public const string Sollanix_HmLic_IniFile_OffLineSection = "HmLic";

        public const string Sollanix_HmLic_IniFile_OffLineKey = "OffLineFirst";

        /// <summary>
        /// 1 puts the USB key first, 2 the online login, as LoginMode does in CommonSetting.ini.
        /// </summary>
        public const string Sollanix_HmLic_IniFile_Enable = "1";

        public const string Sollanix_HmLic_IniFile_Disable = "2";
    }
}
