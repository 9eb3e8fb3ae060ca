/*
 * Gathers, in one place, the names used when reading and writing the login XML configs: file
 * names, element names and attribute names, grouped by config file through their prefixes. They
 * are const fields, so their text is copied into every assembly that uses them. Changing a value
 * therefore takes effect in another assembly only after that assembly is rebuilt. Renaming a value
 * also stops matching the existing XML files that use the old name.
 */
namespace Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin.Model
{
    /// <summary>
    /// File, element and attribute names of the login configs in PublicResources\Data, and the
    /// message shown when one is missing.
    /// </summary>
    public static class MessageStr
    {
        /// <summary>
        /// A format string whose {0} is filled with the missing file's path through String.Format.
        /// </summary>
        public const string Config_ConfigPathLoadNull = "未找到配置文件：{0}";

        /// <summary>
        /// The product, province and city lists are kept in three separate XML files.
        /// </summary>
        public const string LoginConfig_ProductInfoFileeName = "ProductInfo.xml";
        public const string LoginConfig_ProvinceCodeFileeName = "ProvinceCode.xml";
        public const string LoginConfig_CityCodeFileName = "CityCode.xml";
        /// <summary>
        /// Element names for entries in the product, province and city files, in that order.
        /// </summary>
        public const string LoginConfig_ProXElementName = "Product";
        public const string LoginConfig_ResCodeXElementName = "Province";
        public const string LoginConfig_CityXElementName = "City";
        /// <summary>
        /// Attributes read from product and code entries.
        /// </summary>
        public const string LoginConfig_AddInFileNameAttName = "AddinFileName";
        public const string LoginConfig_AseemblyFileNameAttName = "AssemblyFileName";
        public const string LoginConfig_GuidAttName = "Guid";
        public const string LoginConfig_FileNameAttName = "FileName";
        public const string LoginConfig_MemberTypeCodeAttName = "MemberTypeCode";
        public const string LoginConfig_FullClassNameAttName = "FullClassName";
        public const string LoginConfig_ProductNameAttName = "ProductName";
        public const string LoginConfig_ProductCodeAttName = "ProductCode";
        public const string LoginConfig_AppIdAttName = "AppId";
        public const string LoginConfig_FeatureIdAttName = "FeatureId";
        public const string LoginConfig_PCodeAttName = "PCode";
        public const string LoginConfig_AttValueAttName = "Value";
        public const string LoginConfig_PIDAttName = "PID";
        public const string LoginConfig_CityAttName = "City";
        /// <summary>
        /// Two fixed texts, Agree and Refuse, kept alongside the login config names.
        /// </summary>
        public const string LoginConfig_CommonAgree = "Agree";
        public const string LoginConfig_CommonRefuse = "Refuse";

        /// <summary>
        /// Server settings file, with one root element and one attribute per server entry.
        /// </summary>
        public const string MemberLogonInfo_ConfigFileName = "MemberLogonInfo.xml";
        public const string MemberLogonInfo_ROOTXELEMENTNAME = "ServerInfo";
        public const string MemberLogonInfo_HYMAKETOHOMEIPATTNAME = "HomeIP";
        public const string MemberLogonInfo_HYMAKELOGINIPATTNAME = "LoginIP";
        public const string MemberLogonInfo_HOMENAMEATTNAME = "HomeName";
        public const string MemberLogonInfo_HYMAKEREGIPATTNAME = "RegIP";
        public const string MemberLogonInfo_HYMAKERESETIPATTNAME = "ResetIP";
        public const string MemberLogonInfo_HYMAKEWEIBOIPATTNAME = "WeiboIP";

        /// <summary>
        /// Proxy settings file. Its UserName and PWD attribute constants are separate from the
        /// UserInfo ones with the same text, so changing one leaves the other file's name as it is.
        /// </summary>
        public const string ProxyInfo_ConfigFileName = "ProxyInfo.xml";
        public const string ProxyInfo_ProxyXElementName = "Proxy";
        public const string ProxyInfo_ProxyIPAttName = "ProxyIP";
        public const string ProxyInfo_ProxyPortAttName = "ProxyPort";
        public const string ProxyInfo_UserNameAttName = "UserName";
        public const string ProxyInfo_PWDAttName = "PWD";
        public const string ProxyInfo_IsEnableAttName = "IsEnable";
        public const string ProxyInfo_IsLoginAttName = "IsLogin";

        /// <summary>
        /// Saved user entry, with its remember-password and auto-login flags as attributes.
        /// </summary>
        public const string UserInfo_ConfigFileName = "UserInfo.xml";
        public const string UserInfo_XElementName = "User";
        public const string UserInfo_UserNameAttName = "UserName";
        public const string UserInfo_PWDAttName = "PWD";
        public const string UserInfo_RememberPWDAttName = "RememberPWD";
        public const string UserInfo_AutoLoginAttName = "AutoLogin";

        /// <summary>
        /// Version file and the element that holds its version.
        /// </summary>
        public const string VersionConfig_ConfigFileName = "VersionConfig.xml";
        public const string VersionConfig_VERSIONEXELEMENTNAME = "SollanixHomeVersion";

        /// <summary>
        /// System settings file, whose Type attribute tells the settings elements apart.
        /// </summary>
        public const string SystemConfigFileName = "SystemConfig.xml";
        public const string SystemConfig_XElementName = "Settings";
        public const string SystemConfig_XElementTypeAttrName = "Type";
    }
}
