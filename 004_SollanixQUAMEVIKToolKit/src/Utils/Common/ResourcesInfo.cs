/*
 * Builds pack-relative paths to the assembly's Resource subfolders. It also caches one
 * ResourceDictionary that is reloaded only when a different path is requested. ResourceFolder
 * falls back to the current assembly's component Resource folder until a non-empty value is set,
 * and the File, Icon, Image and Language folders follow whichever base is active.
 */
using System;
using System.IO;
using System.Windows;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.Common
{
    public static class ResourcesInfo
    {
        public static readonly string PackApplication = @"pack://application:,,,/";
        public static string ResourceFolder
        {
            get
            {
                if (string.IsNullOrEmpty(resourceFolder))
                {
                    // Example: for an assembly named Tool the default is
                    // /Tool;component/Resource/, and ResourceIconFolder then becomes
                    // /Tool;component/Resource/Icon/.
                    return "/" + AssemblyInfo.CurrentAssemblyName + ";component/Resource/";
                }
                return resourceFolder;
            }
            set
            {
                resourceFolder = value;
            }
        }

        public static string ResourceFileFolder
        {
            get { return ResourceFolder + @"File/"; }
        }
        public static string ResourceIconFolder
        {
            get { return ResourceFolder + @"Icon/"; }
        }
        public static string ResourceImageFolder
        {
            get { return ResourceFolder + @"Image/"; }
        }
        public static string ResourceLanguageFolder
        {
            get { return ResourceFolder + @"Language/"; }
        }

        private static ResourceDictionary resourceDictionary;

        private static string rsDictionaryPath = string.Empty;

        private static string resourceFolder = string.Empty;

        /// <summary>
        /// A repeat call with the same path returns the cached dictionary unchanged. A new path
        /// reassigns Source on that same shared object, so callers still holding the earlier
        /// reference see the change.
        /// </summary>
        public static ResourceDictionary GetResourceDictionary(string resourceDictionaryPath)
        {
            if (resourceDictionary == null)
            {
                resourceDictionary = new ResourceDictionary();

            }
            if (resourceDictionary.Source == null || rsDictionaryPath != resourceDictionaryPath)
            {
                resourceDictionary.Source =
                    new Uri(resourceDictionaryPath, UriKind.Relative);
                rsDictionaryPath = resourceDictionaryPath;
            }
            return resourceDictionary;
        }

        /// <summary>
        /// Returns null when the dictionary or key is missing, the key is empty, or the stored
        /// value is not a string.
        /// </summary>
        public static string GetStringFromResourceDictionary(ResourceDictionary resourceDictionary, string keyName)
        {
            string rsString = null;
            if (resourceDictionary != null &&
                !string.IsNullOrEmpty(keyName) &&
                resourceDictionary.Contains(keyName))
            {
                object obj = resourceDictionary[keyName];
                if (obj != null && obj is string)
                {
                    rsString = obj as string;
                }
            }

            return rsString;
        }
    }
}
