using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

namespace Sollanix.QUAMEVIK.ToolKit.Config
{
    /// <summary>
    /// Reads an add-in's version and copyright from its JSON config. The name given is either a
    /// config file path (rooted, or relative to the toolkit's folder) or a product folder name,
    /// whose Config\AdConfig.json under the SollaNix data folder wins over the copy shipped with the
    /// toolkit.
    /// </summary>
    public class ConfigManager
    {
        /// <summary>
        /// 默认产品数据文件夹名称
        /// </summary>
        public static string AppName { get; set; } = "SmartBIM";

        public ConfigManager(string configName)
        {
            var file = GetConfigFilePath(configName);
            var content = new ConfigContent();
            if (File.Exists(file))
            {
                using (var stream = File.OpenRead(file))
                {
                    content = (ConfigContent)new DataContractJsonSerializer(typeof(ConfigContent)).ReadObject(stream);
                }
            }

            VersionInfo = content.VersionInfo ?? new VersionInfo();
            CopyrightInfo = content.CopyrightInfo ?? new CopyrightInfo();
        }

        public VersionInfo VersionInfo { get; }

        public CopyrightInfo CopyrightInfo { get; }

        private static string GetConfigFilePath(string configName)
        {
            var shipped = Path.Combine(FolderVisitor.AppFolder, ConfigName.SystemConfig);
            if (string.IsNullOrEmpty(configName))
            {
                return shipped;
            }

            if (Path.HasExtension(configName))
            {
                return Path.IsPathRooted(configName) ? configName : Path.Combine(FolderVisitor.AppFolder, configName);
            }

            var productConfig = Path.Combine(FolderVisitor.GetDataFolderByName(configName), ConfigName.SystemConfig);
            return File.Exists(productConfig) ? productConfig : shipped;
        }

        [DataContract]
        private class ConfigContent
        {
            [DataMember]
            public VersionInfo VersionInfo { get; set; }

            [DataMember]
            public CopyrightInfo CopyrightInfo { get; set; }
        }
    }
}
