/*
 * Folder names and a family file pattern for MEP resources, added to the constants inherited from
 * ConstData.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using RevitApplication = Autodesk.Revit.ApplicationServices.Application;


namespace Sollanix.ModBIM.MEPModel.Utils
{
    public class MepConst : ConstData
    {
        public const string ResourceFamilyLibrariesFolderName = "FamilyLibraries";
        /// <summary>
        /// Holds a wildcard search pattern, not a bare extension.
        /// </summary>
        public const string RFANameExt = "*.rfa";
        public const string ResourceStructureFolderName = "建筑结构";
        public const string ProDataFolderName = "MEPModel";
       
    }
}
