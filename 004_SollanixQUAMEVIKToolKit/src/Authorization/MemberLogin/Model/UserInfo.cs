/*
 * Holds a user name and password plus two login option flags.
 */
namespace Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin.Model
{
    public class UserInfo
    {
        public UserInfo()
        {
            // Both flags are set to false explicitly, matching the bool default; the name and
            // password start null.
            RememberPWD = false;
            AutoLogin = false;
        }
        /// <summary>
        /// 自动登录
        /// </summary>
        public bool AutoLogin { get; set; }

        public string PWD { get; set; }

        /// <summary>
        /// 记住密码
        /// </summary>
        public bool RememberPWD { get; set; }

        public string UserName { get; set; }
    }
}
