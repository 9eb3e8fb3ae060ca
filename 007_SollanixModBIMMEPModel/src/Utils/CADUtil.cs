/*
 * Finds installed AutoCAD and GstarCAD installs in the local machine registry and maps a DWG file
 * header to a version code. GetAllCADVersion merges what GetCADPaths finds under each vendor key
 * and sorts the result. GetCADVersion reads six bytes from the start of the file and checks them
 * against fixed substrings.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace Sollanix.ModBIM.MEPModel.Utils
{
    public class CADUtil
    {
        /// <summary>
        /// The result holds registry Location values, not release names, and it is empty when
        /// neither vendor key exists.
        /// </summary>
        public static List<string> GetAllCADVersion()
        {
            List<string> strDwgVersion = new List<string>();

            List<string> listAutoCAD = GetCADPaths("SOFTWARE\\Autodesk\\AutoCAD");
            if (listAutoCAD != null && listAutoCAD.Count>0)
            {
                strDwgVersion.AddRange(listAutoCAD);
            }

            List<string> listZwCAD = GetCADPaths("SOFTWARE\\GstarSoft\\GstarCAD");
            if (listZwCAD != null && listZwCAD.Count > 0)
            {
                strDwgVersion.AddRange(listZwCAD);
            }
            strDwgVersion.Sort();
            return strDwgVersion;
        }

        public static string GetCADVersion(string strDwgFullPath)
        {
            // FileShare.ReadWrite lets the header be read while another process has the file open
            // for writing.
            FileStream fs = new FileStream(strDwgFullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            byte[] fileContent = new byte[6];
            fs.Read(fileContent, 0, 6);
            fs.Close();

            string version = Encoding.Default.GetString(fileContent);
            if (version.Length < 6)
                return null;

            // Checks run in this order and the first match wins. Text that matches none of them
            // returns null.
            if (version.Contains("15.05"))
                return "AC1500";

            if (version.Contains("15.06"))
                return "AC1800";

            if (version.Contains("15.07"))
                return "AC2000";

            if (version.Contains("15.08"))
                return "AC2004";

            if (version.Contains("15.09"))
                return "AC2007";

            if (version.Contains("21.3"))
                return "AC2018";

            return null;
        }

        /// <summary>
        /// Walks keyPath, then subkeys starting with R, then their subkeys ending in .dwg, and
        /// collects each Location value.
        /// </summary>
        private static List<string> GetCADPaths(string keyPath)
        {
            List<string> strCADPath = new List<string>();
            Microsoft.Win32.RegistryKey localMachine = Microsoft.Win32.Registry.LocalMachine;
            Microsoft.Win32.RegistryKey registryKey = localMachine.OpenSubKey(keyPath);
            if (registryKey is null)
                return strCADPath;

            foreach (string key in registryKey.GetSubKeyNames())
            {
                // Keys that are a lone R, or that start with any other character, are skipped.
                if (key.Length > 1 && key[0].Equals('R'))
                {
                    string itemKeyPath = keyPath + "\\" + key;
                    Microsoft.Win32.RegistryKey item = localMachine.OpenSubKey(itemKeyPath);
                    if (item != null)
                    {
                        foreach (string itemKey in item.GetSubKeyNames())
                        {
                            // The match is case-sensitive, so a subkey ending in .DWG is ignored.
                            if (itemKey.Length >= 4 && itemKey.Substring(itemKey.Length - 4).Equals(".dwg"))
                            {
                                string path = itemKeyPath + "\\" + itemKey;
                                Microsoft.Win32.RegistryKey resultReg = localMachine.OpenSubKey(path);
                                if (resultReg != null)
                                {
                                    // GetValue gives null when Location is absent, so the list can
                                    // contain null entries.
                                    strCADPath.Add((string)resultReg.GetValue("Location"));
                                    resultReg.Close();
                                }
                            }
                        }
                        item.Close();
                    }
                }
            }
            registryKey.Close();
            return strCADPath;
        }
    }

}
