/*
 * A singleton that drives product login. It records which product and version are in use, runs the
 * licence check through LoginManager, and reports success from that product's Res value. Creating
 * the instance first adds the home service folder to the front of the process PATH. Login state is
 * kept on the ProductInfo objects in LoginConfig.AllProductInfo. DoLimitPermissionEvent downgrades
 * all of them at once, and PublishLoginStateChangedMessage tells UI subscribers to read the state
 * again. The trial, about, member-info and help windows are opened from here too. Logout and
 * member info choose between the USB key path and the online path by LoginManager.LoginedOffLine.
 */
using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin.Model;
using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin.View;
using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin.ViewModel;
using Sollanix.QUAMEVIK.ToolKit.Message;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.QUAMEVIK.ToolKit.Utils.LoginService.SollanixHome;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin
{
    public class LoginController
    {
        /// <summary>
        /// Created on first access through Instance; the getter takes no lock.
        /// </summary>
        private static LoginController loginControllerInstance;
        private ProductType currentLoginProduct;
        private string currentUserName;
        private List<ProductInfo> usableProductList;
        private string curProductVersion;
        private ProductInfo curProductInfo;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private LoginController()
        {
            currentLoginProduct = ProductType.CivilModel;
            // Starts as an empty list, so DoLimitPermissionEvent can call Clear on it before any
            // login has run.
            UsableProductList = new List<ProductInfo>();
        }

        public static LoginController Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (loginControllerInstance == null)
                {
                    // Runs only on the first access, before the instance exists, so PATH is
                    // adjusted once per process.
                    SetSollanixHomePathToEnvironmentVariable();
                    loginControllerInstance = new LoginController();
                }

                return loginControllerInstance;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetSollanixHomePath()
        {
            // The folder is "SollanixCorp" under Common Program Files, then a subfolder named by
            // the configured home version.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), "SollanixCorp",
                LoginConfig.Instance.HomeVersionInfo.SollanixHomeVersion);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetSollanixHomePathToEnvironmentVariable()
        {
            // Only the process-level PATH is changed; the user and machine settings are not
            // touched.
            var path = Environment.GetEnvironmentVariable("PATH", EnvironmentVariableTarget.Process);
            var homePath = GetSollanixHomePath();
            // The case-insensitive substring test stops repeated calls from adding the folder
            // twice. A null PATH is left unset. Example: PATH "C:\Windows" becomes "<home
            // folder>;C:\Windows".
            if (path != null && path.IndexOf(homePath, StringComparison.OrdinalIgnoreCase) < 0)
            {
                Environment.SetEnvironmentVariable("PATH", homePath + ";" + path,
                    EnvironmentVariableTarget.Process);
            }
        }

        public string CurrentUserName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return currentUserName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { currentUserName = value; }
        }

        // 可使用的产品列表
        internal List<ProductInfo> UsableProductList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return usableProductList; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { usableProductList = value; }
        }

        // 当前使用产品的版本号
        internal string CurProductVersion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return curProductVersion; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { curProductVersion = value; }
        }

        // 当前使用产品
        internal ProductInfo CurProductInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return curProductInfo; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { curProductInfo = value; }
        }

        /// <summary>
        /// Stores the product and the normalised version, looks up its ProductInfo, then lets
        /// LoginManager validate by USB key or online form, and those paths update Res. Returns
        /// true only when the current product's Res is positive; after DoLimitPermissionEvent it is
        /// -1, so the result is false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool MemberLogin(ProductType currProductType, string version)
        {
            currentLoginProduct = currProductType;

            CurProductVersion = GetVersionNum(version);
            InitCurProductInfo();
            var memberLogin = new MemberLoginForm(false);

            LoginManager.Instance.DoValidateLicense();

            Instance.PublishLoginStateChangedMessage();

            return Instance.CurProductInfo.Res > 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProductLoginState GetLoginState(ProductType productType)
        {
            var loginState = ProductLoginState.NotLoggedIn;
            // Compares the enum name with ProductCode, ignoring case. A product not in the
            // configuration reports NotLoggedIn.
            var curProductInfo =
                LoginConfig.Instance.AllProductInfo.FirstOrDefault(pi => pi.ProductCode.Equals(productType.ToString(), StringComparison.OrdinalIgnoreCase));
            if (curProductInfo != null)
            {
                loginState = curProductInfo.LoginState;
            }

            return loginState;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ApplyTrial(ProductType currProductType, string version)
        {
            currentLoginProduct = currProductType;
            CurProductVersion = GetVersionNum(version);
            InitCurProductInfo();
            // Passes CurrentUserName as it stands; before any login it is still null.
            DoApplyTrialEvent(CurrentUserName, currProductType.ToString(), CurProductVersion);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MemberLogout()
        {
            // The home service logout always runs. The key check thread is cancelled and the key
            // logged out only when the session came from the USB key.
            SollanixHome.SollanixHome_Logout();
            if (LoginManager.Instance.LoginedOffLine)
            {
                LoginManager.Instance.NetDogManagerObj.CancelCheckThread();
                LoginManager.Instance.NetDogManagerObj.HmLic.Logout();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowAboutMember()
        {
            // A key session shows member details from the key library. Otherwise the home service
            // shows them, with the main window as parent.
            if (LoginManager.Instance.LoginedOffLine)
            {
                LoginManager.Instance.NetDogManagerObj.HmLic.ShowMemberInfo(ShareFunctions.MainWindowHandle);
                return;
            }

            SollanixHome.SollanixHome_ShowInfo(ShareFunctions.MainWindowHandle, null, null, null);
        }

        // 调用关于窗口展示 2018.01.10
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowAbout(string appName, string appFolder)
        {
            WXAboutView view = new WXAboutView();
            AboutViewModel model = new AboutViewModel(appName, appFolder);
            view.DataContext = model;
            view.ShowDialog();
        }

        // 调用帮助文档展示 2018.01.19
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowHelp(string productName, string helpName)
        {
            // Process.Start with a file path lets the shell open the help file with its associated
            // application.
            Process.Start(Path.Combine(FolderVisitor.GetDataFolderByName(productName), helpName));
        }

        // 启动时自动登录
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool NeedAutoLogin()
        {
            var autoLoginAttr = LoginConfig.Instance
                .GetElementByName("SystemParameter")?.Attribute("AutoLogin");
            // Auto login applies only when the login form stored "true" and nobody is logged in
            // yet. A missing element or attribute means no auto login.
            return autoLoginAttr != null && autoLoginAttr.Value.Equals("true") && string.IsNullOrEmpty(CurrentUserName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void DoApplyTrialEvent(string userName, string productCode, string version)
        {
            var trialInfoForm = CreateTrialInfoForm(userName, productCode, version);
            // A product or version that cannot be trialled gets a message box, and the trial form
            // never opens.
            if (!trialInfoForm.VersionCanTrail)
            {
                MessageBox.Show("暂时无法试用该版本，请和service@vendor.example联系。");
                return;
            }

            // ShowDialog returns a nullable bool; only an explicit true logs out of the home
            // service and publishes the change.
            if (trialInfoForm.ShowDialog() == true)
            {
                SollanixHome.SollanixHome_Logout();
                Instance.PublishLoginStateChangedMessage();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void PublishLoginStateChangedMessage()
        {
            try
            {
                UIMessageBus.GetInstance().PublishMessage(new LoginStateChangedMessage());
            }
            catch (Exception ex)
            {
                // Publishing errors are shown to the user instead of thrown, so callers such as
                // MemberLogin still go on to return their result.
                MessageBox.Show("消息通知失败！\n错误信息：" + ex.Message + ".\n内部错误信息： " + ex.InnerException?.Message, "提示");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void DoLimitPermissionEvent(ProductLoginState loginState)
        {
            // Empties the usable list and sets every configured product's Res to -1 with the given
            // state. Until a new login fills them in again, MemberLogin's Res > 0 test fails for
            // every product.
            UsableProductList.Clear();
            foreach (var productInfo in LoginConfig.Instance.AllProductInfo)
            {
                productInfo.LoginState = loginState;
                productInfo.Res = -1;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private TrialInfoForm CreateTrialInfoForm(string userName, string productCode, string version)
        {
            var trialInfoForm = new TrialInfoForm(userName, productCode, version);
            // While the login form is on screen, the trial form is owned by it and kept out of the
            // taskbar; otherwise it opens as a separate window.
            if (LoginManager.Instance.MemberLoginForm.IsVisible)
            {
                trialInfoForm.Owner = LoginManager.Instance.MemberLoginForm;
                trialInfoForm.ShowInTaskbar = false;
            }

            return trialInfoForm;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetVersionNum(string version)
        {
            if (string.IsNullOrEmpty(version))
            {
                return string.Empty;
            }

            var versionNum = version.ToUpper().Split('(')[0];
            // 是否包含 V 字母
            if (versionNum.IndexOf('V') >= 0)
            {
                return versionNum.Substring(1);
            }

            return versionNum;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitCurProductInfo()
        {
            // An exact, case-sensitive match on the enum name, unlike GetLoginState. With no
            // match, CurProductInfo becomes null.
            CurProductInfo = LoginConfig.Instance.AllProductInfo.FirstOrDefault(pi =>
                pi.ProductCode.Equals(currentLoginProduct.ToString()));
        }
    }
}
