using System.IO;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.Common
{
    /// <summary>
    /// 程序集信息类
    /// </summary>
    public static class AssemblyInfo
    {
        /// <summary>
        /// 当前程序集文件名
        /// </summary>
        public static string CurrentAssemblyFileName => Path.GetFileName(CurrentAssemblyFilePath);

        /// <summary>
        /// 当前程序集文件名[不带扩展名]
        /// </summary>
        public static string CurrentAssemblyFileNameWithoutExtension => Path.GetFileNameWithoutExtension(CurrentAssemblyFilePath);

        /// <summary>
        /// 当前程序集文件路径
        /// </summary>
        public static string CurrentAssemblyFilePath
        {
            get
            {
                string result = null;
                var currentAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                if(currentAssembly != null)
                {
                    result = currentAssembly.Location;
                }
                return result;
            }
        }

        /// <summary>
        /// 当前程序集的版本
        /// </summary>
        public static string CurrentAssemblyFileVersion
        {
            get
            {
                string result = null;
                var currentAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                if(currentAssembly != null)
                {
                    var assemlyName = currentAssembly.GetName();
                    if(assemlyName != null)
                    {
                        result = assemlyName.Version.ToString();
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// 当前程序集所在目录
        /// </summary>
        public static string CurrentAssemblyFolderPath => Path.GetDirectoryName(CurrentAssemblyFilePath);
        
        /// <summary>
        /// 当前程序集名称
        /// </summary>
        public static string CurrentAssemblyName
        {
            get
            {
                string result = null;
                var currentAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                if(currentAssembly != null)
                {
                    var assemlyName = currentAssembly.GetName();
                    if(assemlyName != null)
                    {
                        result = assemlyName.Name;
                    }
                }
                return result;
            }
        }
    }
}
