/*
 * Starts the add-in on Revit application objects built here, then reads its ribbon back. It
 * expects one push button per public, non-abstract command class other than BaseCommand, each
 * button's class loadable as an IExternalCommand, and each button image present in the runner's
 * folder. Without a licence, only the account buttons may be enabled. A second test runs the
 * login, trial, about and help commands without a licence and expects each to fail, with no
 * product in the normal login state. The InstalledData fixture copies the login configs in place
 * before the tests run.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media.Imaging;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.ModBIM.MEPModel.AppAddin.Command;
using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Xunit;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Tests
{
    public class AddinTests : IClassFixture<InstalledData>
    {
        [Fact]
        public void Startup_MenuHoldsEveryCommand_LoggedOut()
        {
            // WPF registers the pack scheme when it loads; Mono has no WPF, so the host does it here.
            if (!UriParser.IsKnownScheme("pack")) UriParser.Register(new GenericUriParser(GenericUriParserOptions.GenericAuthority), "pack", -1);
            // uiApplication is kept so the panels that OnStartup adds through the controlled
            // application can be read back.
            var uiApplication = new UIApplication(new Application());
            var application = new UIControlledApplication(uiApplication, new AddInId(Guid.NewGuid(), "MEPModel"));

            Assert.Equal(Result.Succeeded, new AppAddin().OnStartup(application));

            // Cast throws on any ribbon item that is not a PushButton, so every item in the menu
            // must be a push button.
            var buttons = uiApplication.GetRibbonPanels("MenuContent").SelectMany(p => p.GetItems()).Cast<PushButton>().ToList();
            var commands = PublicCommands().Select(t => t.FullName);
            // Both sides are sorted, so ribbon order does not matter, but a missing, extra or
            // duplicated button fails.
            Assert.Equal(commands.OrderBy(c => c), buttons.Select(b => b.ClassName).OrderBy(c => c));
            // With true, GetType throws on a class name the assembly lacks, instead of handing
            // null to CreateInstance.
            Assert.All(buttons, b => Assert.IsAssignableFrom<IExternalCommand>(Activator.CreateInstance(typeof(AppAddin).Assembly.GetType(b.ClassName, true))));
            // Each image is looked for beside the add-in (the runner loads a shadow copy of it).
            string beside = Path.GetDirectoryName(typeof(AppAddin).Assembly.Location);
            // The image URI starts with the add-in's directory; cutting off that many characters
            // leaves the relative part, which is then appended to the runner's base directory.
            Assert.All(buttons, b => Assert.True(File.Exists(AppDomain.CurrentDomain.BaseDirectory + ((BitmapImage)b.Image).UriSource.OriginalString.Substring(beside.Length)), b.Name));
            // Without a licence only the account buttons anyone may use stay enabled.
            Assert.Equal(new[] { "MemberLogin", "Help", "About" }, buttons.Where(b => b.Enabled && b.Visible).Select(b => b.Name));
        }

        // The windows' types don't load under Mono; the commands do.
        private static Type[] PublicCommands()
        {
            // When some types fail to load, GetTypes throws, so the types that did load are taken
            // from the exception and the null slots left by failed types are dropped.
            Type[] types;
            try { types = typeof(AppAddin).Assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            return types.Where(t =>
            {
                // Checking interfaces can still hit a type that won't load; such a type is left
                // out and the test goes on. BaseCommand is excluded, so it needs no button.
                try { return t.IsPublic && !t.IsAbstract && typeof(IExternalCommand).IsAssignableFrom(t) && t != typeof(BaseCommand); }
                catch (TypeLoadException) { return false; }
            }).ToArray();
        }

        [Fact]
        public void LoginTrialAboutHelp_WithoutLicence_AreRefused()
        {
            var application = new StandIn().UiApp;
            foreach (var command in new[] { "MemberLoginCommand", "ApplyTrialCommand", "AboutMemberCommand", "AboutCommand", "HelpCommand" })
                Assert.Equal(Result.Failed, StandIn.Run(command, application));
            Assert.All(new[] { ProductType.MEP, ProductType.MEPReconstructToolkit, ProductType.Revit },
                p => Assert.NotEqual(ProductLoginState.Normal, LoginController.Instance.GetLoginState(p)));
        }
    }
}
