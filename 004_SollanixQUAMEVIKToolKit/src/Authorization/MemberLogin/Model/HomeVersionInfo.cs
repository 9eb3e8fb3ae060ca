/*
 * Holds one version string as a plain settable property with no checks.
 */
namespace Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin.Model
{
    public class HomeVersionInfo
    {
        public string SollanixHomeVersion { get; set; }
    }
}
