/*
 * Loads login settings from XML files in a shared Data folder and writes some of them back:
 * products, provinces, cities, member server addresses, proxy, saved users, home version and
 * system config. One lazily created object is reached through Instance. Each data property parses
 * its file on first read and caches the result in a private field, so later reads return the same
 * object. The save methods write into XML trees kept by the loaders, so ProxyInfo must be read
 * before SaveProxyInfo, UserInfoList before SaveUserInfo, and GetElementByName before
 * SaveSystemConfig has anything to write. Passwords are decrypted on load and encrypted on save,
 * and both sides pass the same second argument to StringEncryption.
 */
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin.Model
{
    /// <summary>
    /// 登录配置
    /// </summary>
    public class LoginConfig
    {
        /// <summary>
        /// Backing field for Instance; it stays null until the first access creates the one object
        /// that every caller shares.
        /// </summary>
        private static LoginConfig loginConfig;

        /// <summary>
        /// 会员登录代理服务器配置信息
        /// </summary>
        private ProxyInfo memberLogProxyInfo;

        /// <summary>
        /// 会员登录服务器配置信息
        /// </summary>
        private MemberLogServerInfo memberLogServerInfo;

        /// <summary>
        /// 代理服务器配置的XML节点
        /// </summary>
        private XElement proxyInfoRootXElement;

        /// <summary>
        /// 系统配置的XML节点
        /// </summary>
        private XElement systemConfigXElement;

        /// <summary>
        /// 用户信息列表
        /// </summary>
        private List<UserInfo> userInfoList;

        /// <summary>
        /// 用户信息文件的XML节点
        /// </summary>
        private XElement userInfoRootXElement;

        /// <summary>
        /// 首页版本信息
        /// </summary>
        private HomeVersionInfo versionInfo;

        /// <summary>
        /// 省份信息
        /// </summary>
        private Dictionary<string, string> provinceInfo;

        /// <summary>
        /// 城市信息
        /// </summary>
        private List<CityInfo> cityInfo;
        /// <summary>
        /// 所有产品信息
        /// </summary>
        private List<ProductInfo> allProductInfo;

        /// <summary>
        /// 离线优先设置在系统配置中的节点类型
        /// </summary>
        public const string ConstOfflineNode = "OffLineSetting";

        /// <summary>
        /// 试用申请的提示信息
        /// </summary>
        public LoginErrorMessage LoginErrorMessage { get; } = new LoginErrorMessage();

        /// <summary>
        /// 登录配置的静态属性
        /// </summary>
        public static LoginConfig Instance
        {
            get
            {
                // Created on first use without locking; later calls get the same object, so the
                // cached data below is shared by all callers.
                if (loginConfig == null)
                {
                    loginConfig = new LoginConfig();
                }

                return loginConfig;
            }
        }
        /// <summary>
        /// 所有产品信息
        /// </summary>
        public List<ProductInfo> AllProductInfo
        {
            get
            {
                // The list is built once. If the file is missing the field stays null, so each
                // later read retries the load and shows the message again.
                if (allProductInfo == null)
                {
                    string configFilePath = GetPathByConfigFileName(MessageStr.LoginConfig_ProductInfoFileeName);
                    // An empty path means the PublicResources data folder was not found; together
                    // with File.Exists this picks between loading and the message box in the else
                    // branch.
                    if (!string.IsNullOrEmpty(configFilePath) && File.Exists(configFilePath))
                    {
                        // Load runs before the field is set, so malformed XML throws out of the
                        // getter and leaves allProductInfo null for a later retry.
                        var proDoc = XElement.Load(configFilePath);
                        allProductInfo = new List<ProductInfo>();
                        // A product element missing any of the ten attributes makes Attribute
                        // return null and .Value throw. The catch ends the loop there, keeping the
                        // products already added and skipping the rest.
                        try
                        {
                            foreach (var pro in proDoc.Elements(MessageStr.LoginConfig_ProXElementName))
                            {
                                ProductInfo proModel = new ProductInfo();
                                proModel.AddinFileName = pro.Attribute(MessageStr.LoginConfig_AddInFileNameAttName).Value;
                                proModel.AssemblyFileName = pro.Attribute(MessageStr.LoginConfig_AseemblyFileNameAttName).Value;
                                proModel.Guid = pro.Attribute(MessageStr.LoginConfig_GuidAttName).Value;
                                proModel.FileName = pro.Attribute(MessageStr.LoginConfig_FileNameAttName).Value;
                                proModel.MemberTypeCode = pro.Attribute(MessageStr.LoginConfig_MemberTypeCodeAttName).Value;
                                proModel.FullClassName = pro.Attribute(MessageStr.LoginConfig_FullClassNameAttName).Value;
                                proModel.ProductName = pro.Attribute(MessageStr.LoginConfig_ProductNameAttName).Value;
                                proModel.ProductCode = pro.Attribute(MessageStr.LoginConfig_ProductCodeAttName).Value;
                                proModel.AppId = pro.Attribute(MessageStr.LoginConfig_AppIdAttName).Value;
                                proModel.FeatureID = pro.Attribute(MessageStr.LoginConfig_FeatureIdAttName).Value;
                                allProductInfo.Add(proModel);
                            }
                        }
                        catch (NullReferenceException ex)
                        {
                        }
                    }
                    else
                    {
                        // After the message the getter returns null, so callers must handle a null
                        // list.
                        MessageBox.Show(string.Format(MessageStr.Config_ConfigPathLoadNull, MessageStr.LoginConfig_ProductInfoFileeName));
                    }
                }
                return allProductInfo;
            }
        }
        /// <summary>
        /// 省份信息
        /// </summary>
        public Dictionary<string, string> ProvinceInfo
        {
            get
            {
                // Same lazy pattern as AllProductInfo: parsed once, cached, and retried only while
                // the field is still null.
                if (provinceInfo == null)
                {
                    string configFilePath = GetPathByConfigFileName(MessageStr.LoginConfig_ProvinceCodeFileeName);
                    if (!string.IsNullOrEmpty(configFilePath) && File.Exists(configFilePath))
                    {
                        var pDoc = XElement.Load(configFilePath);
                        provinceInfo = new Dictionary<string, string>();
                        try
                        {
                            // Each element adds one entry keyed by its code attribute. A repeated
                            // code makes Dictionary.Add throw ArgumentException, which the catch
                            // does not handle, so it leaves the getter while the partly filled
                            // dictionary is already cached.
                            foreach (var pEle in pDoc.Elements(MessageStr.LoginConfig_ResCodeXElementName))
                            {
                                string code = pEle.Attribute(MessageStr.LoginConfig_PCodeAttName).Value;
                                string name = pEle.Attribute(MessageStr.LoginConfig_AttValueAttName).Value;
                                provinceInfo.Add(code, name);
                            }
                        }
                        catch (NullReferenceException ex)
                        {
                        }
                    }
                    else
                    {
                        MessageBox.Show(string.Format(MessageStr.Config_ConfigPathLoadNull, MessageStr.LoginConfig_ProvinceCodeFileeName));
                    }
                }
                return provinceInfo;
            }
        }

        /// <summary>
        /// 城市信息
        /// </summary>
        public List<CityInfo> CityInfo
        {
            get
            {
                if (cityInfo == null)
                {
                    string configFilePath = GetPathByConfigFileName(MessageStr.LoginConfig_CityCodeFileName);
                    if (!string.IsNullOrEmpty(configFilePath) && File.Exists(configFilePath))
                    {
                        var cityDoc = XElement.Load(configFilePath);
                        cityInfo = new List<CityInfo>();
                        try
                        {
                            // Each element becomes one CityInfo holding its PID and city name, in
                            // file order, with duplicates kept.
                            foreach (var cEle in cityDoc.Elements(MessageStr.LoginConfig_CityXElementName))
                            {
                                CityInfo city = new CityInfo();
                                city.PID = cEle.Attribute(MessageStr.LoginConfig_PIDAttName).Value;
                                city.CityName = cEle.Attribute(MessageStr.LoginConfig_CityAttName).Value;
                                cityInfo.Add(city);
                            }
                        }
                        catch (NullReferenceException ex)
                        {
                        }
                    }
                    else
                    {
                        MessageBox.Show(string.Format(MessageStr.Config_ConfigPathLoadNull, MessageStr.LoginConfig_CityCodeFileName));
                    }
                }

                return cityInfo;
            }
        }

        /// <summary>
        /// 会员登录服务器配置信息
        /// </summary>
        public MemberLogServerInfo MemberLogServerInfo
        {
            get
            {
                // Same lazy load as above; this object is created before parsing, so it is cached
                // even when parsing stops early.
                if (memberLogServerInfo == null)
                {
                    string configFilePath = GetPathByConfigFileName(MessageStr.MemberLogonInfo_ConfigFileName);
                    if (!string.IsNullOrEmpty(configFilePath) && File.Exists(configFilePath))
                    {
                        var proxyContentXe = XElement.Load(configFilePath);
                        memberLogServerInfo = new MemberLogServerInfo();
                        // A missing attribute stops filling at that point, and the remaining
                        // server fields keep their defaults in the cached object.
                        try
                        {
                            // If the root has a child with the expected name, the attributes are
                            // read from that child. Otherwise the root itself is used as the
                            // server entry, so both layouts load.
                            var serverInfoXElement = proxyContentXe.Element(MessageStr.MemberLogonInfo_ROOTXELEMENTNAME) ??
                            proxyContentXe;
                            memberLogServerInfo.SollanixHomeIP = serverInfoXElement.Attribute(MessageStr.MemberLogonInfo_HYMAKETOHOMEIPATTNAME).Value;
                            memberLogServerInfo.SollanixLoginIP =
                                serverInfoXElement.Attribute(MessageStr.MemberLogonInfo_HYMAKELOGINIPATTNAME).Value;
                            memberLogServerInfo.HomeName = serverInfoXElement.Attribute(MessageStr.MemberLogonInfo_HOMENAMEATTNAME).Value;
                            // Reaching this line means the attribute existed, because a missing
                            // one already threw at .Value, so the prefix is always added; for
                            // example site becomes /site.
                            if (memberLogServerInfo.HomeName != null)
                            {
                                memberLogServerInfo.HomeName = "/" + memberLogServerInfo.HomeName;
                            }
                            memberLogServerInfo.SollanixRegIP = serverInfoXElement.Attribute(MessageStr.MemberLogonInfo_HYMAKEREGIPATTNAME).Value;
                            // The reset value gets the same leading slash, e.g. reset becomes
                            // /reset. The other address values are stored exactly as written.
                            memberLogServerInfo.SollanixResetIP =
                                @"/" + serverInfoXElement.Attribute(MessageStr.MemberLogonInfo_HYMAKERESETIPATTNAME).Value;
                            memberLogServerInfo.SollanixWeiboIP =
                                serverInfoXElement.Attribute(MessageStr.MemberLogonInfo_HYMAKEWEIBOIPATTNAME).Value;
                        }
                        catch (NullReferenceException ex)
                        {
                        }
                    }
                    else
                    {
                        MessageBox.Show(string.Format(MessageStr.Config_ConfigPathLoadNull,
                            MessageStr.MemberLogonInfo_ConfigFileName));
                    }
                }
                return memberLogServerInfo;
            }
        }

        /// <summary>
        /// 代理服务器配置信息
        /// </summary>
        public ProxyInfo ProxyInfo
        {
            get
            {
                if (memberLogProxyInfo == null)
                {
                    string configFilePath = GetPathByConfigFileName(MessageStr.ProxyInfo_ConfigFileName);
                    if (!string.IsNullOrEmpty(configFilePath) && File.Exists(configFilePath))
                    {
                        // The loaded root is kept in a field because SaveProxyInfo edits and saves
                        // this same tree rather than building a new file.
                        proxyInfoRootXElement = XElement.Load(configFilePath);
                        memberLogProxyInfo = new ProxyInfo();
                        try
                        {
                            var proxyXElement = proxyInfoRootXElement.Element(MessageStr.ProxyInfo_ProxyXElementName);
                            // Without a proxy element the returned ProxyInfo keeps its default
                            // values, and SaveProxyInfo creates the element later.
                            if (proxyXElement != null)
                            {
                                memberLogProxyInfo.ProxyIP =
                                    proxyXElement.Attribute(MessageStr.ProxyInfo_ProxyIPAttName).Value;
                                memberLogProxyInfo.ProxyPort =
                                       proxyXElement.Attribute(MessageStr.ProxyInfo_ProxyPortAttName).Value;
                                memberLogProxyInfo.UserName =
                                    proxyXElement.Attribute(MessageStr.ProxyInfo_UserNameAttName).Value;
                                memberLogProxyInfo.PWD = proxyXElement.Attribute(MessageStr.ProxyInfo_PWDAttName).Value;
                                // An empty stored password is left empty rather than decrypted,
                                // which matches SaveProxyInfo writing an empty string for an empty
                                // password.
                                if (!string.IsNullOrEmpty(memberLogProxyInfo.PWD))
                                {
                                    // This second argument must match the one passed to MD5Encrypt
                                    // in SaveProxyInfo and SaveUserInfo, or saved passwords will
                                    // not read back.
                                    memberLogProxyInfo.PWD = StringEncryption.MD5Decrypt(memberLogProxyInfo.PWD, "123456");
                                }
                                memberLogProxyInfo.IsEnable =
                                       proxyXElement.Attribute(MessageStr.ProxyInfo_IsEnableAttName).Value;
                                memberLogProxyInfo.IsLogin = proxyXElement.Attribute(MessageStr.ProxyInfo_IsLoginAttName).Value;
                            }
                        }
                        catch (NullReferenceException ex)
                        {
                        }
                    }
                    else
                    {
                        MessageBox.Show(string.Format(MessageStr.Config_ConfigPathLoadNull, MessageStr.ProxyInfo_ConfigFileName));
                    }
                }

                return memberLogProxyInfo;
            }
        }

        /// <summary>
        /// 用户信息列表
        /// </summary>
        public List<UserInfo> UserInfoList
        {
            get
            {
                // LoadUserInfo also keeps the XML tree that SaveUserInfo edits. If the file is
                // missing, the list stays null and null is returned.
                if (userInfoList == null)
                {
                    LoadUserInfo();
                }

                return userInfoList;
            }
        }

        /// <summary>
        /// 首页版本信息
        /// </summary>
        public HomeVersionInfo HomeVersionInfo
        {
            get
            {
                if (versionInfo == null)
                {
                    string configFilePath = GetPathByConfigFileName(MessageStr.VersionConfig_ConfigFileName);
                    if (!string.IsNullOrEmpty(configFilePath) && File.Exists(configFilePath))
                    {
                        var versionContentXe = XElement.Load(configFilePath);
                        versionInfo = new HomeVersionInfo();
                        try
                        {
                            // Only the text of the version child is read. If that child is
                            // missing, Element returns null and the catch leaves
                            // SollanixHomeVersion unset.
                            versionInfo.SollanixHomeVersion =
                                 versionContentXe.Element(MessageStr.VersionConfig_VERSIONEXELEMENTNAME).Value;
                        }
                        catch (NullReferenceException ex)
                        {
                        }
                    }
                    else
                    {
                        MessageBox.Show(string.Format(MessageStr.Config_ConfigPathLoadNull, MessageStr.VersionConfig_ConfigFileName));
                    }
                }

                return versionInfo;
            }
        }

        /// <summary>
        /// 获取System Config
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public XElement GetElementByName(string name)
        {
            // The first load here only establishes that the file exists; the block below reloads
            // it on every call.
            if (systemConfigXElement == null)
            {
                string configFilePath = GetPathByConfigFileName(MessageStr.SystemConfigFileName);
                if (!string.IsNullOrEmpty(configFilePath) && File.Exists(configFilePath))
                {
                    systemConfigXElement = XElement.Load(configFilePath);
                }
            }

            if (systemConfigXElement != null)
            {
                // The tree is cleared and reread from disk on each call, so the result reflects
                // the current file. Edits made to an earlier returned element are lost unless
                // SaveSystemConfig ran in between.
                systemConfigXElement.RemoveAll();
                string configFilePath = GetPathByConfigFileName(MessageStr.SystemConfigFileName);
                systemConfigXElement = XElement.Load(configFilePath);
                // Searches the children of every SystemConfig_XElementName element in document
                // order and returns the first whose type attribute equals name exactly, e.g.
                // ConstOfflineNode. A child without that attribute throws NullReferenceException
                // out of the method.
                foreach (var e in systemConfigXElement.Elements(MessageStr.SystemConfig_XElementName).Elements())
                {
                    if (e.Attribute(MessageStr.SystemConfig_XElementTypeAttrName).Value.Equals(name))
                    {
                        return e;
                    }
                }
            }

            // Reached when the file was never found or no child has the requested type.
            return null;
        }

        /// <summary>
        /// 以configFilePath存在Xml文件的方式保存配置信息
        /// </summary>
        public void SaveProxyInfo()
        {
            // Needs ProxyInfo to have been read first, because proxyInfoRootXElement and
            // memberLogProxyInfo are only set there; otherwise this line throws.
            var proxyXel = proxyInfoRootXElement.Element(MessageStr.ProxyInfo_ProxyXElementName);
            if (proxyXel == null)
            {
                proxyXel = new XElement(MessageStr.ProxyInfo_ProxyXElementName);
                proxyInfoRootXElement.Add(proxyXel);
            }

            // SetAttributeValue adds missing attributes and removes any attribute given a null
            // value, so null properties drop out of the saved element.
            proxyXel.SetAttributeValue(MessageStr.ProxyInfo_ProxyIPAttName, memberLogProxyInfo.ProxyIP);
            proxyXel.SetAttributeValue(MessageStr.ProxyInfo_ProxyPortAttName, memberLogProxyInfo.ProxyPort);
            proxyXel.SetAttributeValue(MessageStr.ProxyInfo_UserNameAttName, memberLogProxyInfo.UserName);
            proxyXel.SetAttributeValue(MessageStr.ProxyInfo_PWDAttName, !string.IsNullOrEmpty(memberLogProxyInfo.PWD)
                ? StringEncryption.MD5Encrypt(memberLogProxyInfo.PWD, "123456")
                : string.Empty);
            proxyXel.SetAttributeValue(MessageStr.ProxyInfo_IsEnableAttName, memberLogProxyInfo.IsEnable);
            proxyXel.SetAttributeValue(MessageStr.ProxyInfo_IsLoginAttName, memberLogProxyInfo.IsLogin);
            // The whole loaded tree is written back, so other content of the proxy file is kept.
            proxyInfoRootXElement.Save(GetPathByConfigFileName(MessageStr.ProxyInfo_ConfigFileName));
        }

        /// <summary>
        /// 保存
        /// </summary>
        public void SaveSystemConfig()
        {
            // Only a tree loaded by GetElementByName can be saved; before that call nothing is
            // written.
            if (systemConfigXElement != null)
            {
                systemConfigXElement.Save(GetPathByConfigFileName(MessageStr.SystemConfigFileName));
            }
        }

        /// <summary>
        /// 保存用户信息
        /// </summary>
        /// <param name="userIndex"></param>
        public void SaveUserInfo(int userIndex)
        {
            // The update branch runs only when the index lies within both userInfoList and the XML
            // user elements. -1, or an index at or past either count, falls to the add branch.
            if (userIndex != -1 && userIndex < userInfoList.Count &&
                userIndex < userInfoRootXElement.Elements(MessageStr.UserInfo_XElementName).Count())
            {
                var updateUserEle = userInfoRootXElement.Elements(MessageStr.UserInfo_XElementName).ElementAt(userIndex);
                var updateUserInfo = userInfoList[userIndex];
                if (updateUserEle != null && updateUserInfo != null)
                {
                    // Assigning Attribute(...).Value requires the attribute to exist already. A
                    // user element missing one throws NullReferenceException, which is not caught
                    // here.
                    updateUserEle.Attribute(MessageStr.UserInfo_UserNameAttName).Value = updateUserInfo.UserName;
                    updateUserEle.Attribute(MessageStr.UserInfo_PWDAttName).Value = !string.IsNullOrEmpty(updateUserInfo.PWD)
                        ? StringEncryption.MD5Encrypt(updateUserInfo.PWD, "123456")
                        : string.Empty;
                    updateUserEle.Attribute(MessageStr.UserInfo_RememberPWDAttName).Value =
                        updateUserInfo.RememberPWD ? MessageStr.LoginConfig_CommonAgree : MessageStr.LoginConfig_CommonRefuse;
                    updateUserEle.Attribute(MessageStr.UserInfo_AutoLoginAttName).Value =
                        updateUserInfo.AutoLogin ? MessageStr.LoginConfig_CommonAgree : MessageStr.LoginConfig_CommonRefuse;
                    // The edited element is removed and reinserted ahead of all other users, so
                    // the last saved user comes first. For example, updating index 2 of three
                    // users moves it to index 0 in the file, while userInfoList is not reordered
                    // here.
                    updateUserEle.Remove();
                    if (userInfoRootXElement.Elements(MessageStr.UserInfo_XElementName).Any())
                    {
                        userInfoRootXElement.Elements(MessageStr.UserInfo_XElementName).First().AddBeforeSelf(updateUserEle);
                    }
                    else
                    {
                        userInfoRootXElement.Add(updateUserEle);
                    }
                }
            }
            else
            {
                // The add branch always takes the first list entry, so callers must insert the new
                // user at index 0 of UserInfoList before calling. An empty list makes First throw.
                XElement newUserXEle = new XElement(MessageStr.UserInfo_XElementName);
                var addUserInfo = userInfoList.First();
                if (addUserInfo != null)
                {
                    newUserXEle.SetAttributeValue(MessageStr.UserInfo_UserNameAttName, addUserInfo.UserName);
                    newUserXEle.SetAttributeValue(MessageStr.UserInfo_PWDAttName, !string.IsNullOrEmpty(addUserInfo.PWD)
                        ? StringEncryption.MD5Encrypt(addUserInfo.PWD, "123456")
                        : string.Empty);
                    newUserXEle.SetAttributeValue(MessageStr.UserInfo_RememberPWDAttName,
                        addUserInfo.RememberPWD ? MessageStr.LoginConfig_CommonAgree : MessageStr.LoginConfig_CommonRefuse);
                    newUserXEle.SetAttributeValue(MessageStr.UserInfo_AutoLoginAttName,
                        addUserInfo.AutoLogin ? MessageStr.LoginConfig_CommonAgree : MessageStr.LoginConfig_CommonRefuse);
                    // The new element is also placed first, keeping the most recently saved user
                    // at the top of the file.
                    if (userInfoRootXElement.Elements(MessageStr.UserInfo_XElementName).Any())
                    {
                        userInfoRootXElement.Elements(MessageStr.UserInfo_XElementName).First().AddBeforeSelf(newUserXEle);
                    }
                    else
                    {
                        userInfoRootXElement.Add(newUserXEle);
                    }
                }
            }

            // Both branches end by writing the whole tree. userInfoRootXElement is null unless
            // UserInfoList loaded the file, so that must happen first.
            userInfoRootXElement.Save(GetPathByConfigFileName(MessageStr.UserInfo_ConfigFileName));
        }

        /// <summary>
        /// 获得插件公共文件存储路径
        /// </summary>
        /// <returns></returns>
        internal string GetConfigFolder()
        {
            // Stays an empty string when the PublicResources data folder is not found, which
            // GetPathByConfigFileName passes on as an empty path.
            string configPath = string.Empty;
            string dataPath = FolderVisitor.GetDataFolderByName("PublicResources");
            if (!string.IsNullOrEmpty(dataPath))
            {
                // For a data folder D this gives D\Data.
                configPath = Path.Combine(dataPath, "Data");
            }

            return configPath;
        }

        /// <summary>
        /// 读取用户配置文件
        /// </summary>
        private void LoadUserInfo()
        {
            // Only the UserInfoList getter calls this, and only while the list field is null.
            string configFilePath = GetPathByConfigFileName(MessageStr.UserInfo_ConfigFileName);
            if (!string.IsNullOrEmpty(configFilePath) && File.Exists(configFilePath))
            {
                // The tree is kept for SaveUserInfo, which assumes its user elements line up by
                // index with userInfoList.
                userInfoRootXElement = XElement.Load(configFilePath);
                // An existing list would be cleared and reused, so references already held by
                // callers would stay valid.
                if (userInfoList == null)
                {
                    userInfoList = new List<UserInfo>();
                }
                else
                {
                    userInfoList.Clear();
                }

                // A user element missing an attribute ends the loop there: earlier users are
                // loaded and later ones skipped. The list can then be shorter than the XML, which
                // SaveUserInfo's bounds check allows for.
                try
                {
                    foreach (var e in userInfoRootXElement.Elements(MessageStr.UserInfo_XElementName))
                    {
                        if (e != null)
                        {
                            var newUserInfo = new UserInfo();
                            newUserInfo.UserName = e.Attribute(MessageStr.UserInfo_UserNameAttName).Value;
                            newUserInfo.PWD = e.Attribute(MessageStr.UserInfo_PWDAttName).Value;
                            if (!string.IsNullOrEmpty(newUserInfo.PWD))
                            {
                                // Decrypted with the same second argument that the save methods
                                // pass to MD5Encrypt.
                                newUserInfo.PWD = StringEncryption.MD5Decrypt(newUserInfo.PWD, "123456");
                            }
                            // Only an exact match with LoginConfig_CommonAgree reads as true; any
                            // other text, including an empty value, reads as false.
                            newUserInfo.RememberPWD =
                            MessageStr.LoginConfig_CommonAgree.Equals(
                                    e.Attribute(MessageStr.UserInfo_RememberPWDAttName).Value);
                            newUserInfo.AutoLogin =
                                MessageStr.LoginConfig_CommonAgree.Equals(
                                    e.Attribute(MessageStr.UserInfo_AutoLoginAttName).Value);
                            userInfoList.Add(newUserInfo);
                        }
                    }
                }
                catch (NullReferenceException ex)
                {
                }
            }
            else
            {
                // The list and userInfoRootXElement stay null, so the message appears again on
                // each access.
                MessageBox.Show(string.Format(MessageStr.Config_ConfigPathLoadNull, MessageStr.UserInfo_ConfigFileName));
            }
        }

        /// <summary>
        /// 获得配置文件路径
        /// </summary>
        /// <param name="configFileName"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal string GetPathByConfigFileName(string configFileName)
        {
            string configPath = string.Empty;
            // For example, data folder D and name N give D\Data\N. An empty base folder yields an
            // empty string, which every loader checks with IsNullOrEmpty before File.Exists.
            string configBaseFolder = GetConfigFolder();
            if (!string.IsNullOrEmpty(configBaseFolder))
            {
                configPath = Path.Combine(configBaseFolder, configFileName);
            }

            return configPath;
        }
    }
}
