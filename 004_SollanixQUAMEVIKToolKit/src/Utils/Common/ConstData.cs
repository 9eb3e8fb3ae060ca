
/*
 * Holds shared constants: ID path and name separators, resource folder names, database and data
 * file names, menu texts and a message box title.
 */
namespace Sollanix.QUAMEVIK.ToolKit.Utils.Common
{
    /// <summary>
    /// Being const, these values are compiled into every assembly that references them, so changing
    /// one means rebuilding those assemblies too.
    /// </summary>
    public class ConstData
    {  
        public const string BimCommonPath = "Common";
        public const char C_IDPath_Separator = '/';
        /// <summary>
        /// 名称分隔符
        /// </summary>
        public const char C_ModelMappingItemNameSeparator = '-';
        public const string ResourceFileName = "File";
        public const string ResourceIconName = "Icon";
        public const string ResourceImageName = "Image";
        public const string ResourceLanguageName = "Language";
        public const string ResourceRDLCName = "RDLC";
        /// <summary>
        /// The leading semicolon follows the WPF resource URI form assemblyName;component/path, so
        /// an assembly name goes before it and a resource folder name after it.
        /// </summary>
        public const string ResourceRootName = ";component/Resources/";
        public const string ResourceRuleDataName = "Rules";
        /// <summary>
        /// Shares its stem with SystemDataDbName, which adds the .db extension; the two must be
        /// changed together to stay matched.
        /// </summary>
        public const string ResourceSysDataName = "ZXSysData";
        public const string ModelItemDataDbName = "ModelItemData.db";
        public const string SystemDataFolderName = "System";
        public const string DefalutAreaDataDbName = "DefaultArea.db";
        public const string SystemDataDbName = "ZXSysData.db";
        public const string ShareParamTxtName = "SharedParameterDef.txt";
        public const string MenuLoadError = "菜单配置文件异常";
        public const string MenuOtherTool = "其它工具";
        public const string MenuWordSymbol = "文字尺寸符号";
        public const string SysCostItemDataFileName = "SysCostItems.xml";
        public const string DebugOnly = "DebugOnly";
        /// <summary>
        /// 基线
        /// </summary>
        public const string BaseLine = "基线";
        public const string MessageBoxTitle = "示例BIM产品";
        public const string SollanixHmLicDll = "HmLic.dll";
        public const string SollanixHomeCfgIni = "HomeCfg.ini";
    }
}
