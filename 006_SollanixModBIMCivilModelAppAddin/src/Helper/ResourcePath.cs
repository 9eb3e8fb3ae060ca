/*
 * Holds resource folder paths and loads string resources from XAML resource dictionaries.
 * GetResourceDictionary keeps one shared dictionary across calls and returns it to
 * GetStringFromResourceDictionary or other callers.
 */
using System;
using System.IO;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Helper
{
	public class ResourcePath
	{
		public static readonly string PackApplication = "PACK_APPLICATION";
		public static readonly string ResourceFolder = "/Resources";
		/// <summary>
		/// Folder paths build on ResourceFolder, so ResourceIconFolder is "/Resources/Icon".
		/// </summary>
		public static readonly string ResourceFileFolder = ResourceFolder + "/File";
		public static readonly string ResourceIconFolder = ResourceFolder + "/Icon";
		public static readonly string ResourceImageFolder = ResourceFolder + "/Image";
		public static readonly string ResourceLanguageFolder = ResourceFolder + "/Language";
		public static readonly string ResourceSysDataFolder = ResourceFolder + "/SysData";
		private static System.Windows.ResourceDictionary resourceDictionary;
		private static string rsDictionaryPath = string.Empty;

		// define public method for independency
		public static System.Windows.ResourceDictionary GetResourceDictionary(string resourceDictionaryPath)
		{
			if (resourceDictionary == null)
			{
				resourceDictionary = new System.Windows.ResourceDictionary();
			}
			// Reloads only when nothing is loaded or the path changed; the same instance is
			// returned, so a dictionary obtained earlier now holds the new path's contents.
			if (resourceDictionary.Source == null || rsDictionaryPath != resourceDictionaryPath)
			{
				resourceDictionary.Source = new Uri(resourceDictionaryPath, UriKind.Relative);
				rsDictionaryPath = resourceDictionaryPath;
			}
			return resourceDictionary;
		}

		public static string GetStringFromResourceDictionary(System.Windows.ResourceDictionary resourceDictionary, string keyName)
		{
			string str = null;
			// Null comes back for a null dictionary, an empty key, a missing key or a non-string
			// value.
			if (resourceDictionary != null && !string.IsNullOrEmpty(keyName) &&
				resourceDictionary.Contains(keyName))
			{
				object val = resourceDictionary[keyName];
				if (val != null && val is string)
				{
					str = val as string;
				}
			}
			return str;
		}
	}
}
