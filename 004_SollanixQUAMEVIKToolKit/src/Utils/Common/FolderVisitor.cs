using System;
using System.IO;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.Common
{
    public class FolderVisitor
    {
        /// <summary>
        /// 数据模型的数据文件夹名称
        /// </summary>
        public const string DataModel = "DataModel";

        /// <summary>
        /// 数据文件夹下的配置子目录名称
        /// </summary>
        public const string AppConfig = "Config";

        /// <summary>
        /// 获取当前Addin程序的所在路径
        /// </summary>
        internal static string AppFolder
        {
            get
            {
                // Stays empty when the assembly folder path is null or empty. Callers get an empty
                // string rather than an exception in that case.
                string appFolder = string.Empty;
                string currentPath = AssemblyInfo.CurrentAssemblyFolderPath;
                if (!string.IsNullOrEmpty(currentPath))
                {
                    try
                    {
                        // FullName turns the path into an absolute form. DirectoryInfo does not
                        // require the folder to exist.
                        appFolder = new DirectoryInfo(currentPath).FullName;
                    }
                    catch (Exception)
                    {
                        // Any failure building the DirectoryInfo, such as illegal path characters,
                        // surfaces as this one plain Exception type.
                        throw new Exception("当前应用程序所在文件夹不存在");
                    }
                }
                return appFolder;
            }
        }

        /// <summary>
        /// 根据产品名称获取其子目录路径
        /// </summary>
        /// <param name="productFileName">产品名称</param>
        /// <param name="subdirectoryName">子目录名称</param>
        /// <returns>所请求的子目录的绝对路径</returns>
        public static string GetSubDataFolderByName(string productFileName, string subdirectoryName)
        {
            string parentFolder = GetDataFolderByName(productFileName);
            if (!string.IsNullOrEmpty(parentFolder))
            {
                // An empty parent passes through unchanged, so callers must check for an empty
                // result before using it as a path.
                parentFolder = Path.Combine(parentFolder, subdirectoryName);
            }
            return parentFolder;
        }

        /// <summary>
        /// 根据产品名称获取其数据文件目录路径
        /// </summary>
        /// <param name="productFileName">产品名称</param>
        public static string GetDataFolderByName(string productFileName)
        {
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            if (!string.IsNullOrEmpty(folderPath))
            {
                // Example: with ProgramData as the common folder and product "Demo", this gives
                // ProgramData\SollaNix\Demo. Nothing is created on disk. A null product name makes
                // Path.Combine throw.
                folderPath = Path.Combine(folderPath, "SollaNix", productFileName);
            }
            return folderPath;
        }


        public static string GetSollaNixDataFloder()
        {
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            if (!string.IsNullOrEmpty(folderPath))
            {
                // Same root as GetDataFolderByName. The "SollaNix" literal must match in both
                // methods.
                folderPath = Path.Combine(folderPath, "SollaNix");
            }
            return folderPath;
        }
    }
}
