/*
 * Names data-directory subfolders; FolderNames holds the one for images.
 */
namespace Sollanix.ModBIM.CivilModel.AppAddin
{
    /// <summary>
    /// 数据目录的名称
    /// </summary>
    public static class DataLinks
    {
        public static class FolderNames
        {
            public const string DataImages = "DataImages";
        }
    }
}
