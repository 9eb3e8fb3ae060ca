namespace Sollanix.QUAMEVIK.Model.BusiModel.DataManager
{
    /// <summary>
    /// Shared dialog titles and messages for saving projects.
    /// </summary>
    public static class DocumentConst
    {
        /// <summary>
        /// Name of the project data folder; renaming it hides data saved under the old name.
        /// </summary>
        public const string SData = "Data";
        /// <summary>
        /// File name inside the data folder; existing projects are only found if this stays
        /// unchanged.
        /// </summary>
        public const string SRapDataFlieName = "data.mgdat";

        /// <summary>
        /// 是否保存当前工程？
        /// </summary>
        public const string SaveProjectQuestion = "是否保存当前工程？";
        /// <summary>
        /// 工程保存成功
        /// </summary>
        public const string SaveProjectSuccess = "工程保存成功!";
        /// <summary>
        /// 工程出现异常，保存失败
        /// </summary>
        public const string SaveProjectFail = "工程出现异常，保存失败！";
        /// <summary>
        /// 询问
        /// </summary>
        public const string Question = "询问";
        /// <summary>
        /// 提示
        /// </summary>
        public const string Information = "提示";
        /// <summary>
        /// 是否保存切换前的工程
        /// </summary>
        public const string SavePreviousProjectQuestion = "是否保存切换前的工程？";

    }
}
