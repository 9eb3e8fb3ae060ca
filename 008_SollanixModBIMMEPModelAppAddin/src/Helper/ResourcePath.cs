/*
 * Centralizes resource locations: the pack URI prefix, the PluginsResource folder beside the
 * assembly, and relative Resources subfolder paths. GetResourceDictionary keeps one static
 * ResourceDictionary and repoints its Source only when the requested path differs from the
 * previous one. Every caller therefore shares that instance, and a call with another path changes
 * what earlier callers hold. GetStringFromResourceDictionary returns a keyed value only when it is
 * a string.
 */
using System;
using System.IO;
using System.Windows;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Helper
{
    public class ResourcePath
    {
        public static readonly string PackApplication = @"pack://application:,,,/";

        /// <summary>
        /// 插件资源根目录：插件程序集旁的 PluginsResource 文件夹，每个插件的资源在以其程序集命名的子目录中
        /// </summary>
        public static readonly string PluginsResource = Path.Combine(Path.GetDirectoryName(typeof(ResourcePath).Assembly.Location), "PluginsResource") + Path.DirectorySeparatorChar;

        public static readonly string ResourceFolder = "Resources/";

        /// <summary>
        /// Concatenates to "Resources/Files/"; the icon, image, language and SysData folders follow
        /// the same pattern.
        /// </summary>
        public static readonly string ResourceFileFolder = ResourceFolder + "Files/";

        public static readonly string ResourceIconFolder = ResourceFolder + "Icons/";

        public static readonly string ResourceImageFolder = ResourceFolder + "Images/";

        public static readonly string ResourceLanguageFolder = ResourceFolder + "Languages/";

        public static readonly string ResourceSysDataFolder = ResourceFolder + "SysData/";

        private static ResourceDictionary resourceDictionary = null;

        /// <summary>
        /// Path last loaded into the shared dictionary, so repeated requests for the same path skip
        /// reloading.
        /// </summary>
        private static string rsDictionaryPath = string.Empty;

        public static ResourceDictionary GetResourceDictionary(string resourceDictionaryPath)
        {
            if (resourceDictionary == null)
            {
                resourceDictionary = new ResourceDictionary();
            }

            // A null Source covers first use. A changed path reloads the dictionary from a
            // relative Uri, replacing the previous contents.
            if (resourceDictionary.Source == null || rsDictionaryPath != resourceDictionaryPath)
            {
                resourceDictionary.Source = new Uri(resourceDictionaryPath, UriKind.Relative);
                rsDictionaryPath = resourceDictionaryPath;
            }

            return resourceDictionary;
        }

        public static string GetStringFromResourceDictionary(ResourceDictionary resourceDictionary, string keyName)
        {
            string result = null;

            // A null dictionary, a null or empty key, a missing key or a non-string value all
            // yield null.
            if (resourceDictionary != null && !string.IsNullOrEmpty(keyName) && resourceDictionary.Contains(keyName))
            {
                var resource = resourceDictionary[keyName];
                if(resource != null && resource is string)
                {
                    result = resource as string;
                }
            }
            
            return result;
        }
    }
}
