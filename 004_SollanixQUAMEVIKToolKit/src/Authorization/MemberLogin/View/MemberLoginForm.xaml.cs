/*
 * Runs a WPF login window that fills its name, password, checkbox and proxy fields from
 * LoginConfig, sends the trimmed credentials to the login service, and turns the returned code
 * into success, a prompt to kick another session, or an error message. After a login is accepted
 * it queries each configured product's remaining days to rebuild the usable product list. It can
 * write the user entry, proxy settings and the auto-login and offline attributes back through
 * LoginConfig, then closes through DialogResult and Hide. A second grid, swapped with the main
 * grid, edits and tests the proxy and stores the offline-first mode in an ini file and in the
 * system config. The LoginConfig, LoginController, LoginManager and LicenseManager singletons hold
 * the shared state.
 */
#pragma warning disable 1591

namespace Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin.View
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interop;
    using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin.Model;
    using Sollanix.QUAMEVIK.ToolKit.Config;
    using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
    using Sollanix.QUAMEVIK.ToolKit.Utils.LoginService.SollanixHome;
    using System.Xml.Linq;

    /// <summary>
    /// MemberLoginForm.xaml 的交互逻辑
    /// </summary>
    public partial class MemberLoginForm : Window
    {
        /// <summary>
        /// Static, so every instance of the form shares it; it is set together with lastUserName
        /// only when CheckUserInfo ends in success.
        /// </summary>
        private static string lastPassWord;

        private static string lastUserName;

        /// <summary>
        /// Backing field of NeedSaveUserInfo; the constructor sets it true, so a successful login
        /// saves the user entry unless a caller sets it false first.
        /// </summary>
        private bool js;

        /// <summary>
        /// Backing store for HmLic; it is set and read only through that property here.
        /// </summary>
        private HmLic FHmLic;

        /// <summary>
        /// Holds the request built by the latest proxy test in btnCheckLink_Click; each test
        /// replaces it.
        /// </summary>
        private HttpWebRequest FHttpWebRequest;

        /// <summary>
        /// Keeps the switchuser argument passed to the constructor.
        /// </summary>
        private bool fSwitchUser;

        /// <summary>
        /// Order matters: InitializeComponent creates the named controls that InitProxySetting and
        /// InitLoginSetting fill, and the form then registers itself with LoginManager so other
        /// code can reach it.
        /// </summary>
        public MemberLoginForm(bool switchuser)
        {
            this.NeedSaveUserInfo = true;
            this.fSwitchUser = switchuser;
            this.InitializeComponent();
            this.InitProxySetting();
            this.InitLoginSetting();
            LicenseManager.InitLoginStatusThread();
            LoginManager.Instance.MemberLoginForm = this;
        }

        /// <summary>
        /// Lets the user drag the window by pressing the left button on any part of it that passes
        /// the mouse-down event up.
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        public bool NeedSaveUserInfo
        {
            get
            {
                return this.js;
            }

            set
            {
                this.js = value;
            }
        }

        public HmLic HmLic
        {
            get
            {
                return this.FHmLic;
            }

            set
            {
                this.FHmLic = value;
            }
        }

        /// <summary>
        /// Returns true only when the login service accepts the credentials and
        /// AfterLoginSuccessfully also succeeds; each failure path shows a message box and returns
        /// false. Name and password are trimmed before both the empty check and the login, so input
        /// made only of spaces counts as empty.
        /// </summary>
        public bool CheckUserInfo()
        {
            bool ret = false;
            string txtUserName = this.TbUserNameBox.Text.Trim();
            string txtUserPwd = this.tbPasswordBox.Password.Trim();
            try
            {
                if (this.TbUserNameBox.Text.Trim() == string.Empty)
                {
                    MessageBox.Show("用户名不能为空");
                    this.TbUserNameBox.Focus();
                }
                else if (this.tbPasswordBox.Password.Trim() == string.Empty)
                {
                    MessageBox.Show("密码不能为空");
                    this.tbPasswordBox.Focus();
                }
                else
                {
                    // LoginEvent returns the raw service code: 0 means accepted, -5 means the
                    // account seems to be logged in elsewhere, and any other value is a failure
                    // whose text is fetched from the service.
                    int _result = this.LoginEvent(txtUserName, txtUserPwd);
                    if (_result == 0)
                    {
                        ret = this.AfterLoginSuccessfully();
                    }
                    else if (_result == -5)
                    {
                        if (MessageBox.Show("您可能已经在别处登录，是否要挤掉对方上线？", "提示信息", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                        {
                            // Passes this window's native handle so the service's kick-user dialog
                            // is owned by this form; a false result leaves ret false and shows no
                            // further message.
                            if (SollanixHome.SollanixHome_ShowKickUser(new WindowInteropHelper(this).Handle))
                            {
                                ret = this.AfterLoginSuccessfully();
                            }
                        }
                    }
                    else
                    {
                        // The buffer holds 256 characters and the same size is passed to the
                        // service; an empty result gets a fixed fallback message.
                        StringBuilder err = new StringBuilder(256);
                        SollanixHome.SollanixHome_GetLastError(err, 256);
                        if (err.ToString() == string.Empty)
                        {
                            MessageBox.Show("登陆失败，无相关错误信息");
                        }
                        else
                        {
                            MessageBox.Show(err.ToString());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception on the login path, including from the native calls, is shown with
                // its message and leaves ret false.
                MessageBox.Show("执行登陆过程失败：" + e.Message);
            }
            // The credentials are remembered only after success, so a failed attempt never
            // overwrites the last good pair.
            if (ret)
            {
                lastUserName = txtUserName;
                lastPassWord = txtUserPwd;
            }

            return ret;
        }

        /// <summary>
        /// Prefills from the first stored user, which is where SaveUserInfo inserts a new user. The
        /// password is restored only when that entry has RememberPWD or AutoLogin set, because
        /// auto-login implies a remembered password.
        /// </summary>
        public void InitLoginSetting()
        {
            if (LoginConfig.Instance.UserInfoList.Any())
            {
                UserInfo UserInfo = LoginConfig.Instance.UserInfoList.First();
                if (UserInfo != null)
                {
                    this.TbUserNameBox.Text = UserInfo.UserName;
                    this.CkRemeberPwd.IsChecked = UserInfo.RememberPWD || UserInfo.AutoLogin;
                    if (this.CkRemeberPwd.IsChecked.Value)
                    {
                        this.tbPasswordBox.Password = UserInfo.PWD;
                    }
                }
            }

            // The auto-login box follows the AutoLogin attribute of the SystemParameter node and
            // is checked only for the exact lowercase string "true".
            XElement SysConfig = LoginConfig.Instance.GetElementByName("SystemParameter");
            if (SysConfig != null && SysConfig.Attribute("AutoLogin").Value.Equals("true"))
            {
                this.CkAutoLogin.IsChecked = true;
            }
            else
            {
                this.CkAutoLogin.IsChecked = false;
            }

            // grpLoginSet is collapsed in both branches. Only the restart warning differs: it is
            // collapsed when LoginSetVisible returns true and otherwise hidden, which keeps its
            // layout space.
            if (LoginManager.Instance.LoginSetVisible())
            {
                this.grpLoginSet.Visibility = Visibility.Collapsed;
                this.lbRestartWarning.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.grpLoginSet.Visibility = Visibility.Collapsed;
                this.lbRestartWarning.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// IsEnable is stored as the string "true" or "false", and putting the literal first makes
        /// a null value read as disabled. When the proxy is enabled, all four fields are copied in;
        /// when it is disabled, the fields are only disabled and keep whatever text they had.
        /// </summary>
        public void InitProxySetting()
        {
            if ("true".Equals(LoginConfig.Instance.ProxyInfo.IsEnable))
            {
                this.cbUseProxy.IsChecked = true;
                this.tbAddress.Text = LoginConfig.Instance.ProxyInfo.ProxyIP;
                this.tbPort.Text = LoginConfig.Instance.ProxyInfo.ProxyPort;
                this.tbUserName.Text = LoginConfig.Instance.ProxyInfo.UserName;
                this.tbPwd.Password = LoginConfig.Instance.ProxyInfo.PWD;
            }
            else
            {
                this.SetProxyTextBoxEnable(false);
            }
        }

        /// <summary>
        /// Enables or disables the four proxy inputs and the connection-test button together so
        /// they stay in step.
        /// </summary>
        public void SetProxyTextBoxEnable(bool aValue)
        {
            this.tbAddress.IsEnabled = aValue;
            this.tbPort.IsEnabled = aValue;
            this.tbUserName.IsEnabled = aValue;
            this.tbPwd.IsEnabled = aValue;
            this.btnCheckLink.IsEnabled = aValue;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool AfterLoginSuccessfully()
        {
            bool ret = true;
            List<ProductInfo> products = LoginController.Instance.UsableProductList;
            products.Clear();
            foreach (ProductInfo pInfo in LoginConfig.Instance.AllProductInfo)
            {
                // The query result serves two purposes: GetLoginStateByRemainingDays turns 30 into
                // Normal, 0 into Expire and -1 into NoAuthority, and pInfo.Res keeps the raw
                // number for the checks below.
                int res = SollanixHome.SollanixHome_QueryFeature(int.Parse(pInfo.MemberTypeCode));
                pInfo.Res = res;
                pInfo.LoginState = this.GetLoginStateByRemainingDays(res);
                if (res > 0)
                {
                    products.Add(pInfo);
                }
            }

            // Saving happens before the product decision, so the user and proxy settings are
            // written even when the current product then turns out to have no rights.
            if (this.NeedSaveUserInfo)
            {
                this.SaveUserInfo();
            }

            LoginController.Instance.CurrentUserName = this.TbUserNameBox.Text.Trim();
            // Reads the Res value that the loop above set on the current product, assuming
            // CurProductInfo is one of the objects in AllProductInfo.
            int ret2 = LoginController.Instance.CurProductInfo.Res;
            if (ret2 > 0)
            {
                if (LicenseManager.DoValidateRegister())
                {
                    // DialogResult is set only while the window is visible; Hide runs in both
                    // cases.
                    if (this.Visibility == Visibility.Visible)
                    {
                        this.DialogResult = true;
                    }

                    this.Hide();
                }
                else
                {
                    ret = false;
                    MessageBox.Show("当前产品未激活，请重新激活产品", "提示信息", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }
            else if (ret2 == 0)
            {
                // A result of exactly 0 maps to Expire; the trial request carries the trimmed user
                // name, the product code and the current version.
                if (MessageBox.Show("当前用户没有使用此产品的权限, 您是否想申请试用?", "提示", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    LoginController.Instance.DoApplyTrialEvent(this.TbUserNameBox.Text.Trim(), LoginController.Instance.CurProductInfo.ProductCode, LoginController.Instance.CurProductVersion);
                }
            }
            else
            {
                // Negative results land here; the message uses a generic word when there is no
                // current product name.
                string productName = LoginController.Instance.CurProductInfo == null ? "产品" : LoginController.Instance.CurProductInfo.ProductName;
                if (MessageBox.Show(string.Format("您所在用户组暂无<{0}>产品权限，若符合试用条件，请点击【马上申请】,通过系统直接申请产品试用权限！", productName), "提示", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    LoginController.Instance.DoApplyTrialEvent(this.TbUserNameBox.Text.Trim(), LoginController.Instance.CurProductInfo.ProductCode, LoginController.Instance.CurProductVersion);
                }
            }

            return ret;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private ProductLoginState GetLoginStateByRemainingDays(int days)
        {
            if (days > 0)
            {
                return ProductLoginState.Normal;
            }

            if (days != 0)
            {
                return ProductLoginState.NoAuthority;
            }

            return ProductLoginState.Expire;
        }

        /// <summary>
        /// Discards edits on the setting grid by reloading the checkbox and all proxy fields from
        /// LoginConfig, then returns to the main grid. The inputs are disabled again only when the
        /// stored proxy is off; when it is on, they keep their current enabled state.
        /// </summary>
        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
            if (LoginConfig.Instance.ProxyInfo.IsEnable == "true")
            {
                this.cbUseProxy.IsChecked = true;
            }
            else
            {
                this.cbUseProxy.IsChecked = false;
                this.SetProxyTextBoxEnable(false);
            }

            this.tbAddress.Text = LoginConfig.Instance.ProxyInfo.ProxyIP;
            this.tbPort.Text = LoginConfig.Instance.ProxyInfo.ProxyPort;
            this.tbUserName.Text = LoginConfig.Instance.ProxyInfo.UserName;
            this.tbPwd.Password = LoginConfig.Instance.ProxyInfo.PWD;
            this.SetMainGridVisble(true);
        }

        [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "btnCheckLink")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void btnCheckLink_Click(object sender, RoutedEventArgs e)
        {
            // The test runs only when validation passes and the proxy box is checked; with no
            // proxy the button does nothing. CheckProxyInput has already made sure the port parses
            // as a positive int before int.Parse sees it.
            if (this.CheckProxyInput())
            {
                if (this.cbUseProxy.IsChecked == true)
                {
                    this.FHttpWebRequest = (HttpWebRequest)WebRequest.Create("http://www.baidu.com");
                    WebProxy tmpProxy = new WebProxy(this.tbAddress.Text.Trim(), int.Parse(this.tbPort.Text.Trim()));

                    this.FHttpWebRequest.Proxy = tmpProxy;
                    try
                    {
                        // GetResponse throws on network or HTTP errors, and the catch turns that
                        // into the failure message; a response that does return counts as success
                        // and the proxy settings are then saved.
                        if (this.FHttpWebRequest.GetResponse().ToString() == string.Empty)
                        {
                            MessageBox.Show("链接失败", "提示信息");
                        }
                        else
                        {
                            MessageBox.Show("链接成功", "提示信息");
                            this.SaveProxyInfo();
                        }
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("链接失败", "提示信息");
                    }
                }
            }
        }

        private void btnNetSetting_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Proxy settings are saved and the main grid shown only when the proxy input is valid. The
        /// offline mode below is written either way, so an invalid proxy leaves the setting grid
        /// open while the mode is still stored.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (this.CheckProxyInput())
            {
                this.SaveProxyInfo();
                this.SetMainGridVisble(true);
            }

            string newOfflineType;
            string chnOffLineFirstValue;
            // Offline-first is stored as LoginMode "1" and anything else as "2", and
            // GetOffLineFirst reads it back by comparing with "1". The same choice goes as "true"
            // or "false" into the offline node of the system config.
            if (this.cbOfflineFirst.IsChecked.Value)
            {
                newOfflineType = "1";
                chnOffLineFirstValue = "true";
            }
            else
            {
                newOfflineType = "2";
                chnOffLineFirstValue = "false";
            }

            string commonSet = LoginConfig.Instance.GetPathByConfigFileName("CommonSetting.ini");
            // When the settings ini file does not exist, neither the ini value nor the config
            // attribute is written.
            if (File.Exists(commonSet))
            {
                Ini.Write(commonSet, "FRSD2015|Sollanix", "LoginMode", newOfflineType, string.Empty); // 新的写入到配置文件中去
                this.WriteOffLineFirstToStbFile(chnOffLineFirstValue);
            }
        }

        private void cbOfflineFirst_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Checking the box reloads the saved proxy values before enabling the inputs. Unchecking
        /// disables the inputs and clears all four fields, so a later SaveProxyInfo stores empty
        /// values.
        /// </summary>
        private void cbUseProxy_Click(object sender, RoutedEventArgs e)
        {
            if (this.cbUseProxy.IsChecked == true)
            {
                this.InitProxySetting();
                this.SetProxyTextBoxEnable(true);
            }
            else
            {
                this.SetProxyTextBoxEnable(false);
                this.tbAddress.Text = string.Empty;
                this.tbPort.Text = string.Empty;
                this.tbPwd.Password = string.Empty;
                this.tbUserName.Text = string.Empty;
            }
        }

        /// <summary>
        /// Validation applies only when the proxy is in use and otherwise returns true at once.
        /// Address and port must not be blank and the port must parse as a positive int, so "0",
        /// "-1" and "abc" are rejected; there is no upper limit.
        /// </summary>
        private bool CheckProxyInput()
        {
            if (this.cbUseProxy.IsChecked == true)
            {
                if (this.tbAddress.Text.Trim() == string.Empty)
                {
                    MessageBox.Show("代理服务器地址不能为空");
                    return false;
                }

                if (this.tbPort.Text.Trim() == string.Empty)
                {
                    MessageBox.Show("代理服务器端口不能为空");
                    return false;
                }

                int tmp;
                if (int.TryParse(this.tbPort.Text.Trim(), out tmp))
                {
                    if (tmp <= 0)
                    {
                        MessageBox.Show("端口号不正确");
                        return false;
                    }
                }
                else
                {
                    MessageBox.Show("端口号不正确");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Linear search by exact, case-sensitive match on the trimmed name; returns the first
        /// matching index, or -1 when there is none.
        /// </summary>
        private int CheckUserExist()
        {
            for (int i = 0; i < LoginConfig.Instance.UserInfoList.Count; i++)
            {
                if (LoginConfig.Instance.UserInfoList[i].UserName == this.TbUserNameBox.Text.Trim())
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Keeps the two checkboxes consistent: turning auto-login on also turns remember password
        /// on, and CkRemeberPwd_Click turns auto-login off when remember password is turned off.
        /// </summary>
        private void CkAutoLogin_Click(object sender, RoutedEventArgs e)
        {
            if (this.CkAutoLogin.IsChecked.Value)
            {
                this.CkRemeberPwd.IsChecked = true;
            }
        }

        private void CkRemeberPwd_Click(object sender, RoutedEventArgs e)
        {
            if (this.CkRemeberPwd.IsChecked == false)
            {
                this.CkAutoLogin.IsChecked = false;
            }
        }

        /// <summary>
        /// Closing through the image sets DialogResult to false, so a ShowDialog caller sees a
        /// cancel.
        /// </summary>
        private void closeImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// True only when the ini file exists and LoginMode reads exactly "1".
        /// </summary>
        private bool GetOffLineFirst()
        {
            bool ret = false;
            string commonSet = LoginConfig.Instance.GetPathByConfigFileName("CommonSetting.ini");
            if (File.Exists(commonSet))
            {
                string setStr = Ini.ReadValue(commonSet, "FRSD2015|Sollanix", "LoginMode");
                ret = "1".Equals(setStr);
            }

            return ret;
        }

        private void lbResetPwd_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Process.Start(LoginConfig.Instance.MemberLogServerInfo.SollanixResetIP);
        }

        /// <summary>
        /// Applies the proxy when it is checked, then picks the server, preferring the login
        /// address and using the home address when that is null or empty. When both are empty, no
        /// URL is set and the service keeps whatever it had. The product guid and version come from
        /// LoginController.
        /// </summary>
        private int LoginEvent(string userName, string passWord)
        {
            if (this.cbUseProxy.IsChecked == true)
            {
                SollanixHome.SollanixHome_EnableHttpProxy(this.tbAddress.Text.Trim(), this.tbUserName.Text.Trim(), this.tbPwd.Password.Trim(), int.Parse(this.tbPort.Text.Trim()));
            }

            string ipString = LoginConfig.Instance.MemberLogServerInfo.SollanixLoginIP;
            if (string.IsNullOrEmpty(ipString))
            {
                ipString = LoginConfig.Instance.MemberLogServerInfo.SollanixHomeIP;
            }

            if (!string.IsNullOrEmpty(ipString))
            {
                SollanixHome.SollanixHome_SetURL("http://" + ipString + LoginConfig.Instance.MemberLogServerInfo.HomeName);
            }

            // Returns the service's status code unchanged for CheckUserInfo to interpret.
            return SollanixHome.SollanixHome_Login(userName, passWord, LoginController.Instance.CurProductInfo.Guid, LoginController.Instance.CurProductVersion);
        }

        /// <summary>
        /// Used by both the login image and the Return key in Window_KeyDown; the bool from
        /// CheckUserInfo is dropped because that method reports its own failures.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private void LoginImageMouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            this.CheckUserInfo();
        }

        private void registerImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Process.Start(LoginConfig.Instance.MemberLogServerInfo.SollanixRegIP);
        }

        /// <summary>
        /// Copies the proxy checkbox state into LoginConfig.ProxyInfo and persists it; when the
        /// proxy is off, the stored values are blanked and the service's HTTP proxy is also turned
        /// off.
        /// </summary>
        private void SaveProxyInfo()
        {
            if (this.cbUseProxy.IsChecked == true)
            {
                LoginConfig.Instance.ProxyInfo.ProxyIP = this.tbAddress.Text.Trim();
                LoginConfig.Instance.ProxyInfo.ProxyPort = this.tbPort.Text.Trim();
                LoginConfig.Instance.ProxyInfo.UserName = this.tbUserName.Text.Trim();
                LoginConfig.Instance.ProxyInfo.PWD = this.tbPwd.Password.Trim();
                LoginConfig.Instance.ProxyInfo.IsEnable = "true";
            }
            else
            {
                LoginConfig.Instance.ProxyInfo.ProxyIP = string.Empty;
                LoginConfig.Instance.ProxyInfo.ProxyPort = string.Empty;
                LoginConfig.Instance.ProxyInfo.UserName = string.Empty;
                LoginConfig.Instance.ProxyInfo.PWD = string.Empty;
                LoginConfig.Instance.ProxyInfo.IsEnable = "false";
                SollanixHome.SollanixHome_DisableHttpProxy();
            }

            LoginConfig.Instance.SaveProxyInfo();
        }

        /// <summary>
        /// Updates the entry for the current name, or inserts a new one at index 0 so
        /// InitLoginSetting shows it first next time. It then saves the user list with the found
        /// index (-1 for a new entry), the proxy settings and two config attributes.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private void SaveUserInfo()
        {
            int index = this.CheckUserExist();
            List<UserInfo> UserInfoList = LoginConfig.Instance.UserInfoList;
            if (index != -1)
            {
                UserInfo User = UserInfoList[index];
                User.PWD = this.tbPasswordBox.Password.Trim();
                User.RememberPWD = this.CkRemeberPwd.IsChecked == true;
                User.AutoLogin = this.CkAutoLogin.IsChecked == true;
            }
            else
            {
                UserInfo user = new UserInfo();
                user.UserName = this.TbUserNameBox.Text.Trim();
                user.PWD = this.tbPasswordBox.Password.Trim();
                user.RememberPWD = this.CkRemeberPwd.IsChecked == true;
                user.AutoLogin = this.CkAutoLogin.IsChecked == true;
                UserInfoList.Insert(0, user);
            }

            LoginConfig.Instance.SaveUserInfo(index);
            this.SaveProxyInfo();

            // InitLoginSetting reads this AutoLogin attribute of SystemParameter to preset the
            // auto-login box.
            XElement SysConfig = LoginConfig.Instance.GetElementByName("SystemParameter");
            if (this.CkAutoLogin.IsChecked.Value)
            {
                SysConfig.SetAttributeValue("AutoLogin", "true");
            }
            else
            {
                SysConfig.SetAttributeValue("AutoLogin", "false");
            }

            LoginConfig.Instance.SaveSystemConfig();
            // The offline node also has an attribute named AutoLogin, but here it holds the
            // offline-first choice, the same value WriteOffLineFirstToStbFile writes.
            XElement OfflineStatusConfig = LoginConfig.Instance.GetElementByName(LoginConfig.ConstOfflineNode);
            if (this.cbOfflineFirst.IsChecked.Value)
            {
                OfflineStatusConfig.SetAttributeValue("AutoLogin", "true");
            }
            else
            {
                OfflineStatusConfig.SetAttributeValue("AutoLogin", "false");
            }

            LoginConfig.Instance.SaveSystemConfig();
        }

        /// <summary>
        /// Shows exactly one of the main and setting grids at a time; Hidden keeps the layout space
        /// of the other grid.
        /// </summary>
        private void SetMainGridVisble(bool visible)
        {
            if (visible)
            {
                this.mainGrid.Visibility = Visibility.Visible;
                this.settingGrid.Visibility = Visibility.Hidden;
            }
            else
            {
                this.mainGrid.Visibility = Visibility.Hidden;
                this.settingGrid.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Opens the setting grid and enables the proxy inputs to match the stored proxy flag
        /// rather than the checkbox.
        /// </summary>
        private void settingImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.SetMainGridVisble(false);
            if (LoginConfig.Instance.ProxyInfo.IsEnable == "true")
            {
                this.SetProxyTextBoxEnable(true);
            }
            else
            {
                this.SetProxyTextBoxEnable(false);
            }
        }

        /// <summary>
        /// Selects all text on focus so typing replaces the old value.
        /// </summary>
        private void tbPasswordBox_GotFocus(object sender, RoutedEventArgs e)
        {
            (e.Source as PasswordBox).SelectAll();
        }

        private void TbUserNameBox_GotFocus(object sender, RoutedEventArgs e)
        {
            (e.Source as TextBox).SelectAll();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Return runs the action of whichever grid is visible: login on the main grid, OK on the
        /// setting grid.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (this.mainGrid.Visibility == Visibility.Visible)
                {
                    this.LoginImageMouseLeftButtonDown(sender, e);
                }
                else if (this.settingGrid.Visibility == Visibility.Visible)
                {
                    this.btnOK_Click(sender, e);
                }
            }
        }

        /// <summary>
        /// Writes the given "true" or "false" to the AutoLogin attribute of the offline node and
        /// saves the system config right away.
        /// </summary>
        private void WriteOffLineFirstToStbFile(string chnOffLineFirstValue)
        {
            XElement OfflineStatusConfig = LoginConfig.Instance.GetElementByName(LoginConfig.ConstOfflineNode);
            OfflineStatusConfig.SetAttributeValue("AutoLogin", chnOffLineFirstValue);
            LoginConfig.Instance.SaveSystemConfig();
        }
    }
}
