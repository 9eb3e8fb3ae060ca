/*
 * Holds proxy settings as plain strings; even the enable and login flags and the port are text,
 * not bool or int.
 */
namespace Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin.Model
{
    public class ProxyInfo
    {
        public string IsEnable { get; set; }

        public string IsLogin { get; set; }

        public string ProxyIP { get; set; }

        public string ProxyPort { get; set; }

        public string PWD { get; set; }

        public string UserName { get; set; }
    }
}
