/*
 * A singleton that checks the member's licence, either through a USB key reached via
 * NetDogManager's HmLic or through the online login form. DoValidateLicense first makes sure the
 * key's ini file exists. It tries the key only when OfflineFirst is set, the key DLL file is
 * present and the key reports ready. The key failures handled in LoginNetDog fall back to
 * LoginOnline. A key login that succeeds fills each ProductInfo's Res and LoginState from the
 * key's feature queries and starts NetDogManager's check thread. The online path shows
 * MemberLoginForm, so that form must be assigned before validation.
 */
using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin.Model;
using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin.View;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;

namespace Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin
{
    public class LoginManager
    {
        private static LoginManager loginManagerInstance;
        /// <summary>
        /// True only while the session came from the USB key. LoginController reads it to choose
        /// between key and online logout and member info.
        /// </summary>
        public bool LoginedOffLine;
        private MemberLoginForm memberLoginForm;
        private NetDogManager netDogManagerObj;
        public int mcRestOfDays;
        public int qdRestOfDays;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private LoginManager()
        {
            netDogManagerObj = new NetDogManager();
            LoginedOffLine = false;
        }

        public static LoginManager Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                //初始化当前的单实例
                if (loginManagerInstance == null)
                {
                    loginManagerInstance = new LoginManager();
                }

                return loginManagerInstance;
            }
        }

        // 获取登录界面实例
        public MemberLoginForm MemberLoginForm
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return memberLoginForm; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                memberLoginForm = value;
                // Null just clears the field; a real form is given the manager's own HmLic object.
                if (memberLoginForm == null)
                {
                    return;
                }

                memberLoginForm.HmLic = netDogManagerObj.HmLic;
            }
        }

        // 获取NetDog管理类实例
        public NetDogManager NetDogManagerObj
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return netDogManagerObj; }
        }

        #region 网键验证方法

        // 自动验证登录账号信息
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DoValidateLicense()
        {
            // Cleared first so an earlier key session does not carry over; only a key login that
            // succeeds in LoginNetDog sets it again.
            LoginedOffLine = false;
            if (!File.Exists(netDogManagerObj.Sollanix_HmLic_IniFile))
            {
                netDogManagerObj.NewIniFile();
            }

            // Without a login form nothing is validated, because the online path shows that form
            // and every key failure falls through to it.
            if (memberLoginForm == null)
            {
                return;
            }

            if (netDogManagerObj.OfflineFirst)
            {
                // 文件存在性判断
                if (File.Exists(netDogManagerObj.Sollanix_HmLic_Dll))
                {
                    // DLL存在性验证也返回可用
                    if (netDogManagerObj.HmLic.IsDogReady())
                    {
                        // 验证为可用
                        LoginNetDog();
                    }
                    else
                    {
                        // 验证用户密码
                        LoginOnline();
                    }
                }
                else
                {
                    // 验证用户密码
                    LoginOnline();
                }
            }
            else
            {
                // 验证用户密码
                LoginOnline();
            }
        }

        // 控件是否展示
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool LoginSetVisible()
        {
            // The && short-circuits, so IsEnable is asked only after the key DLL has been loaded.
            if (netDogManagerObj.HmLic.IsDllLoaded && netDogManagerObj.HmLic.IsEnable())
            {
                return true;
            }

            return false;
        }

        // 是否下载软件后使用单点登录功能
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool DoSSOValidate(string name, string pwd)
        {
            // Tries the given name and password through the form's own check. On success they stay
            // in the form; on failure the values the user had typed are put back.
            var ssoValid = false;

            var nowUser = memberLoginForm.TbUserNameBox.Text;
            var nowPwd = memberLoginForm.tbPasswordBox.Password;

            memberLoginForm.TbUserNameBox.Text = name;
            memberLoginForm.tbPasswordBox.Password = pwd;
            if (memberLoginForm.CheckUserInfo())
            {
                ssoValid = true;
            }
            else
            {
                ssoValid = false;
                memberLoginForm.TbUserNameBox.Text = nowUser;
                memberLoginForm.tbPasswordBox.Password = nowPwd;
            }

            return ssoValid;
        }

        // 用户连接USB验证
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoginNetDog()
        {
            var errStr = new StringBuilder();
            // The key's Login result picks the branch: -1 and 1 show the key's error text and fall
            // back online, and 0 means the key opened.
            switch (netDogManagerObj.HmLic.Login())
            {
                case -1:
                    // The buffer size passed for the error text is 256.
                    netDogManagerObj.HmLic.GetLastError(errStr, 256);
                    MessageBox.Show(errStr.ToString(), "提示");
                    //USB key验证失败时。判断不存在USB key
                    LoginController.Instance.DoLimitPermissionEvent(ProductLoginState.DogNotExists);
                    LoginOnline();
                    break;
                case 0:
                    var res = netDogManagerObj.HmLic.QueryFeature(
                        Convert.ToInt32(LoginController.Instance.CurProductInfo.FeatureID));
                    if (res == -1)
                    {
                        LoginController.Instance.DoLimitPermissionEvent(ProductLoginState.DogNotExists);
                        LoginOnline();
                    }
                    else if (res == 0)
                    {
                        LoginController.Instance.DoLimitPermissionEvent(ProductLoginState.DogNotExists);
                        LoginOnline();
                    }
                    else if (res >= 1)
                    {
                        // Marks an offline session, starts the key check thread, then rebuilds the
                        // usable list from every configured product's own feature query.
                        LoginController.Instance.CurrentUserName = "USBKEY OffLine User";
                        LoginedOffLine = true;
                        netDogManagerObj.RunCheckThread();
                        var lpis = LoginController.Instance.UsableProductList;
                        lpis.Clear();
                        foreach (var lpi in LoginConfig.Instance.AllProductInfo)
                        {
                            var fres = netDogManagerObj.HmLic.QueryFeature(int.Parse(lpi.FeatureID));
                            lpi.Res = fres;
                            // Example: a query result of 30 gives Res 30 and Normal, and the
                            // product joins the list; 0 gives Expire and -1 gives NoAuthority, and
                            // both stay out.
                            lpi.LoginState = GetLoginStateByRemainingDays(fres);

                            if (fres > 0)
                            {
                                lpis.Add(lpi);
                            }
                        }
                    }

                    break;
                case 1:
                    netDogManagerObj.HmLic.GetLastError(errStr, 256);
                    MessageBox.Show(errStr.ToString(), "提示");
                    LoginController.Instance.DoLimitPermissionEvent(ProductLoginState.DogNotExists);
                    LoginOnline();
                    break;
            }
        }

        // 根据产品登录权限返回登录状态
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ProductLoginState GetLoginStateByRemainingDays(int days)
        {
            // Any positive value counts as Normal. Exactly 0 means Expire, and every negative
            // value means NoAuthority.
            if (days > 0)
            {
                return ProductLoginState.Normal;
            }

            switch (days)
            {
                case 0:
                    return ProductLoginState.Expire;
                default:
                    return ProductLoginState.NoAuthority;
            }
        }

        // 线上产品权限验证
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoginOnline()
        {
            var res = 0;
            var userInfo = new StringBuilder();
            var entData = new StringBuilder();
            var ip = LoginConfig.Instance.MemberLogServerInfo.SollanixLoginIP;
            if (string.IsNullOrEmpty(ip))
            {
                ip = LoginConfig.Instance.MemberLogServerInfo.SollanixHomeIP;
            }

            if (!string.IsNullOrEmpty(ip))
            {
                ip = "http://" + ip + LoginConfig.Instance.MemberLogServerInfo.HomeName;
            }

            if (res == 0)
            {
                // 联网验证产品权限
                memberLoginForm.NeedSaveUserInfo = true;

                // With auto login ticked and nobody logged in yet, the stored credentials are
                // checked without a dialog, and the form opens only if that check fails. In every
                // other case the form opens modally.
                if (memberLoginForm.CkAutoLogin.IsChecked.Value &&
                    string.IsNullOrEmpty(LoginController.Instance.CurrentUserName))
                {
                    if (!memberLoginForm.CheckUserInfo())
                    {
                        memberLoginForm.ShowDialog();
                        var createResult = LoginController.Instance.CurProductInfo.Res;
                    }
                }
                else
                {
                    memberLoginForm.ShowDialog();
                    var createResult = LoginController.Instance.CurProductInfo.Res;
                }
            }
        }

        #endregion
    }
}
