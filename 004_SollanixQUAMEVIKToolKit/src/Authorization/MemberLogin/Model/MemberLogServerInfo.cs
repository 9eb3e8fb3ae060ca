/*
 * Groups a home name and five address strings as plain settable properties; nothing here validates
 * or parses them.
 */
namespace Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin.Model
{
    public class MemberLogServerInfo
    {
        public string HomeName { get; set; }

        public string SollanixHomeIP { get; set; }

        public string SollanixLoginIP { get; set; }

        public string SollanixRegIP { get; set; }

        public string SollanixResetIP { get; set; }

        public string SollanixWeiboIP { get; set; }

    }
}
