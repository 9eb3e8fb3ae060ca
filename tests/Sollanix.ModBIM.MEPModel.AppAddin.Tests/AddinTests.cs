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
