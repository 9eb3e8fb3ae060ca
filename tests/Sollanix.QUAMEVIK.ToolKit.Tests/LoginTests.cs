/*
 * Checks the toolkit's login, configuration and message-bus code against the login configs that
 * LoginData copies into the common data folder. The tests share singletons:
 * LoginController.Instance, LoginConfig.Instance and the buses. So each test that changes shared
 * state restores it or removes what it wrote: the auto-login flag is set back, the ini file and
 * the product data folder are deleted, and listeners are removed from the buses.
 */
using System;
using System.IO;
using System.Linq;
using Hellang.MessageBus;
using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin;
using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin.Model;
using Sollanix.QUAMEVIK.ToolKit.Config;
using Sollanix.QUAMEVIK.ToolKit.Message;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Xunit;

namespace Sollanix.QUAMEVIK.ToolKit.Tests
{
    /// <summary>
    /// xUnit builds LoginData once before this class's tests and disposes it after them; it deletes
    /// the copied folder only if it created it.
    /// </summary>
    public class LoginTests : IClassFixture<LoginData>
    {
        private class LoginListener : IHandle<LoginStateChangedMessage>
        {
            public int Count;

            // Handled where published: under Mono a dispatcher invoking on its own thread never returns.
            public void Handle(LoginStateChangedMessage message) => Count++;
        }

        [Fact]
        public void WithoutLicence_NoProductIsSignedIn_AndALostSessionRevokesEveryRight()
        {
            // With no licence every listed product starts NotLoggedIn, and HmLic.IsDogReady is
            // false.
            var products = new[] { ProductType.CM, ProductType.BIMFinishing, ProductType.Structure, ProductType.MEP, ProductType.MEPReconstructToolkit, ProductType.Revit };
            Assert.All(products, p => Assert.Equal(ProductLoginState.NotLoggedIn, LoginController.Instance.GetLoginState(p)));
            Assert.False(new NetDogManager().HmLic.IsDogReady());

            var listener = new LoginListener();
            UIMessageBus.GetInstance().Subcribe(listener);
            // A lost connection publishes exactly one LoginStateChangedMessage, moves every
            // product to Lost and sets Res to -1 on every product info.
            LicenseManager.ShowNetExceptionMsg();
            // The listener is unsubscribed right away so the shared bus keeps no listener for
            // later tests.
            UIMessageBus.GetInstance().UnSubcribe(listener);

            Assert.Equal(1, listener.Count);
            Assert.All(products, p => Assert.Equal(ProductLoginState.Lost, LoginController.Instance.GetLoginState(p)));
            Assert.All(LoginConfig.Instance.AllProductInfo, p => Assert.Equal(-1, p.Res));
        }

        [Fact]
        public void AutoLogin_FollowsTheFlagTheLoginFormStores()
        {
            Assert.False(LoginController.Instance.NeedAutoLogin());
            // The flag is saved as the login form stores it, and the finally block writes false
            // back so the shared config is left as it was.
            LoginConfig.Instance.GetElementByName("SystemParameter").SetAttributeValue("AutoLogin", "true");
            LoginConfig.Instance.SaveSystemConfig();
            try
            {
                Assert.True(LoginController.Instance.NeedAutoLogin());
            }
            finally
            {
                LoginConfig.Instance.GetElementByName("SystemParameter").SetAttributeValue("AutoLogin", "false");
                LoginConfig.Instance.SaveSystemConfig();
            }
        }

        [Fact]
        public void OfflineFirst_IsWrittenAndReadUnderTheSameSectionAndKey()
        {
            var netDog = new NetDogManager();
            netDog.NewIniFile();
            Assert.True(netDog.OfflineFirst);
            netDog.OfflineFirst = false;
            Assert.False(netDog.OfflineFirst);
            // False is stored as the string 2 under the offline section and key, the same ones the
            // getter reads.
            Assert.Equal("2", Ini.ReadValue(netDog.Sollanix_HmLic_IniFile, LoginConstants.Sollanix_HmLic_IniFile_OffLineSection, LoginConstants.Sollanix_HmLic_IniFile_OffLineKey));
            File.Delete(netDog.Sollanix_HmLic_IniFile);
        }

        [Fact]
        public void ConfigManager_ReadsTheShippedConfigUnlessTheProductHasItsOwn()
        {
            // The runner copies the assemblies elsewhere, so the shipped file is named by its full path.
            var shipped = new ConfigManager(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigName.SystemConfig));
            Assert.Equal("V1.0.0", shipped.VersionInfo.AppVersion);
            Assert.Equal("Sollanix", shipped.CopyrightInfo.CompanyName);

            // A product's own AdConfig.json in its data folder's Config replaces the shipped file,
            // so CompanyName, absent from it, comes back null rather than from the shipped config.
            var own = Path.Combine(FolderVisitor.GetDataFolderByName("ToolKitTestProduct"), "Config");
            Directory.CreateDirectory(own);
            File.WriteAllText(Path.Combine(own, "AdConfig.json"), "{\"VersionInfo\":{\"AppVersion\":\"V2.1(Beta)\"},\"CopyrightInfo\":{\"Year\":\"2020\"}}");
            try
            {
                var config = new ConfigManager("ToolKitTestProduct");
                Assert.Equal("V2.1(Beta)", config.VersionInfo.AppVersion);
                Assert.Equal("2020", config.CopyrightInfo.Year);
                Assert.Null(config.CopyrightInfo.CompanyName);
            }
            finally
            {
                // This deletes the whole product data folder, the parent of Config.
                Directory.Delete(Path.GetDirectoryName(own), true);
            }
        }

        [Fact]
        public void BusiMessageBus_DeliversToSubscribersUntilCleared()
        {
            var bus = BusiMessageBus.GetInstance();
            var document = new BusiListener();
            bus.Subcribe(document);
            var message = BusiMessage.GetInstance();
            message.Type = MessageKind.ObjectAdded;
            // The same message is published before and after ClearSubcribe; only the first reaches
            // the listener, and IsDocSubcribe turns false.
            bus.PublishMessage(message);
            bus.ClearSubcribe(document);
            bus.PublishMessage(message);

            Assert.Equal(new[] { MessageKind.ObjectAdded }, document.Received.ToArray());
            Assert.False(bus.IsDocSubcribe);
        }

        private class BusiListener : IHandle<BusiMessage>
        {
            public readonly System.Collections.Generic.List<MessageKind> Received = new System.Collections.Generic.List<MessageKind>();

            /// <summary>
            /// Records each message's type in arrival order.
            /// </summary>
            public void Handle(BusiMessage message) => Received.Add(message.Type);
        }
    }
}
