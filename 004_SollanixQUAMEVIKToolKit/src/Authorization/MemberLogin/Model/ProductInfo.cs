/*
 * Describes one product with settable strings for files, names, codes and ids, plus a login state
 * and an integer Res. Only LoginState gets a starting value.
 */
using System;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

namespace Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin.Model
{
    public class ProductInfo
    {
        public ProductInfo()
        {
            // Every new instance starts as NotLoggedIn, whatever the enum's default value is.
            LoginState = ProductLoginState.NotLoggedIn;
        }

        public string AddinFileName { get; set; }
        public string AssemblyFileName { get; set; }
        public string DisplayName { get; set; }
        public string FileName { get; set; }
        public string FullClassName { get; set; }
        public string Guid { get; set; }
        public string InstallLocation { get; set; }
        public string MemberTypeCode { get; set; }
        public string ProductName { get; set; }
        public string ProductCode { get; set; }
        public ProductLoginState LoginState { get; set; }
        public int Res { get; set; }
        public string AppId { get; set; }
        //产品功能标志
        public string FeatureID { get; set; }
    }
}
