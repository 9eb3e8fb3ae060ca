using Sollanix.QUAMEVIK.ToolKit.Config;
using Sollanix.QUAMEVIK.ToolKit.MVVM;

namespace Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin.ViewModel
{
    public class AboutViewModel : DevBaseViewModel
    {
        #region ConfigManager

        ConfigManager configManager;
        #endregion

        #region public's

        /// <summary>
        /// Each getter reads the config manager on every call, so the view model caches none of
        /// these values.
        /// </summary>
        public string CopyrightYear
        {
            get { return configManager.CopyrightInfo.Year; }
        }
        public string CopyrightCompanyName
        {
            get { return configManager.CopyrightInfo.CompanyName; }
        }
        public string AppVersion
        {
            get { return configManager.VersionInfo.AppVersion; }
        }
        #endregion



        /// <summary>
        /// 软件名称
        /// </summary>
        public string AppName { get; set; }
        /// <summary>
        /// 关于窗口的视图模型
        /// </summary>
        /// <param name="appName"></param>
        /// <param name="appFolder"></param>
        public AboutViewModel(string appName, string appFolder)
        {
            AppName = appName;
            configManager = new Sollanix.QUAMEVIK.ToolKit.Config.ConfigManager(appFolder);
        }
    }
}
