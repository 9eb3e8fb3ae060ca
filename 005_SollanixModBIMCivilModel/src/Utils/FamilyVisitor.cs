/*
 * Builds file paths to template family (.rfa) files. GetFamilyPath joins the structure folder, a
 * subfolder named after the type, and a file name made from shape plus type. The structure folder
 * is the "revit" subfolder of a families directory under the "AddIns" data folder that
 * FolderVisitor returns.
 */
using System.IO;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using System.Runtime.CompilerServices;


namespace Sollanix.ModBIM.CivilModel.Utils
{
    public class FamilyVisitor
    {
        //默认安装的revit版本
        public static string CurrentRevitVersion;
        //默认的revit版本
        public static string DefaultRevitVersion;
        static FamilyVisitor()
        {
            DefaultRevitVersion = "2016";
        }

        //获取模板族文件
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetFamilyPath(string shape, string type)
        {
            // The type is used twice: once as the subfolder and once as the file name suffix. For
            // example, shape "Rect" and type "Beam" give "RectBeam.rfa" in the "Beam" subfolder.
            string fileName = shape + type + ".rfa";
            string paths;


            paths = Path.Combine(GetStructurePath(), type, fileName);

            return paths;
        }

        /// <summary>
        /// 获取模板主路径
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetStructurePath()
        {
            return Path.Combine(GetTemplateFamilyDirectory(), "revit");

        }

        /// <summary>
        /// 获取族目录
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetTemplateFamilyDirectory()
        {
            return Path.Combine(FolderVisitor.GetDataFolderByName("AddIns"), @"BIM.Civil.Structural\Families");
        }

    }
}
