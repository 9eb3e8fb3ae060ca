/*
 * Reports AutoCAD-related information from two sources, the Windows registry and a drawing file's
 * header. GetAllCADVersion runs the private GetCADPaths scan over two Uninstall key paths under
 * HKEY_LOCAL_MACHINE, then merges and sorts the display names it finds. GetCADVersion works
 * separately: it opens a DWG file and maps the six-character tag at its start to a release name.
 * No state is kept between calls, so each call reopens the registry keys or the file it needs.
 */
using Sollanix.QUAMEVIK.ToolKit.Utils.ExceptionManager;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.Utils
{
    public class CADUtil
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetAllCADVersion()
        {
            List<string> listStr = new List<string>();
            // The native Uninstall path is scanned first and the Wow6432Node path second. No
            // duplicates are removed, so a product registered under both paths appears twice.
            List<string> list_32 = GetCADPaths(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall");
            if (list_32 != null && list_32.Count > 0)
            {
                listStr.AddRange(list_32);
            }
            List<string> list_64 = GetCADPaths(@"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall");
            if (list_64 != null && list_64.Count > 0)
            {
                listStr.AddRange(list_64);
            }
            // Sorting uses the default culture-aware string comparer, so entries are ordered by
            // display name and not by the key they came from.
            listStr.Sort();
            return listStr;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetCADVersion(string strDwgFullPath)
        {
            // FileShare.ReadWrite lets the header be read while another process has the drawing
            // open for writing. A missing path makes the constructor throw rather than return
            // null.
            FileStream fs = new FileStream(strDwgFullPath, FileMode.Open,
                    FileAccess.Read, FileShare.ReadWrite);
            byte[] Byte = new byte[6];
            fs.Read(Byte, 0, 6);
            fs.Close();

            // The tag is tested with Contains in the order below. Any tag not listed falls through
            // to null, so callers must handle a null result.
            string strHead = Encoding.Default.GetString(Byte);

            if (strHead.Length < 6)
            {
                return null;
            }
            //Autocad 2000, Autocad 2000i, Autocad 2002
            if (strHead.Contains("AC1015"))
            {
                return "AutoCAD 2000";
            }
            //Autocad 2004.2005.2006
            else if (strHead.Contains("AC1018"))
            {
                return "AutoCAD 2004";
            }
            //ACAD 2007.2008. 2009
            else if (strHead.Contains("AC1021"))
            {
                return "AutoCAD 2007";
            }
            //Autocad 2010.2011.2012
            else if (strHead.Contains("AC1024"))
            {
                return "AutoCAD 2010";
            }
            else if (strHead.Contains("AC1027"))
            {
                return "AutoCAD 2013";
            }
            else if (strHead.Contains("AC1032"))
            {
                return "AutoCAD 2018";
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<string> GetCADPaths(string keyPath)
        {
            List<string> list = new List<string>();
            Microsoft.Win32.RegistryKey uninstallKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyPath);
            if (null != uninstallKey)
            {
                foreach (string str in uninstallKey.GetSubKeyNames())
                {
                    // Only uninstall subkeys whose name is longer than one character and starts
                    // with an upper-case 'R' are opened. The test is case-sensitive.
                    if (str.Length > 1 && Convert.ToChar(str[0]).Equals('R'))
                    {
                        string str_path = keyPath + "\\" + str;
                        Microsoft.Win32.RegistryKey productKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(str_path);
                        if (null != productKey)
                        {
                            foreach (string sCheckStr in productKey.GetSubKeyNames())
                            {
                                // A child key qualifies only when its last four characters are
                                // exactly ZRXS, compared case-sensitively. Names shorter than four
                                // characters are skipped by the length test.
                                if (sCheckStr.Length >= 4 && sCheckStr.Substring(sCheckStr.Length - 4).Equals("ZRXS"))
                                {
                                    string strInfo = str_path + "\\" + sCheckStr;
                                    Microsoft.Win32.RegistryKey CAD_Key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(strInfo);
                                    if (null != CAD_Key)
                                    {
                                        // DisplayName is cast straight to string, so a key without
                                        // that value adds a null entry to the list.
                                        list.Add((string)CAD_Key.GetValue("DisplayName"));
                                        CAD_Key.Close();
                                    }
                                }
                            }
                            productKey.Close();
                        }
                    }
                }
                uninstallKey.Close();
            }
            return list;
        }
    }
}
