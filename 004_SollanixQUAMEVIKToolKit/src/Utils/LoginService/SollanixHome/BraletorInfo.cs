using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.LoginService.SollanixHome
{
    /// <summary>
    /// Where the installed licence and SSO libraries are found:
    /// Common Program Files\sollanix\&lt;product_name&gt;\&lt;version_in_regedit&gt;.
    /// </summary>
    public static class BraletorInfo
    {
        public const string product_name = "SollanixBIM";

        public const string version_in_regedit = "1.0";

        public const string dll_hmlicense_name = ConstData.SollanixHmLicDll;
    }
}
