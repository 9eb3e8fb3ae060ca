/*
 * Runs six account, trial, help and user commands by name on a fresh StandIn session with no
 * licence. It then checks that none of the three products reaches the Normal login state, and that
 * each command but SwitchUserCommand returns something other than Succeeded.
 */
using System.Linq;
using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Xunit;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Tests
{
    public class AccountTests : IClassFixture<InstalledData>
    {
        [Fact]
        public void LoginTrialAboutHelpAndSwitchUser_WithoutLicence_LeaveEveryProductSignedOut()
        {
            var application = new StandIn();
            var results = new[] { "MemberLoginCommand", "ApplyTrialCommand", "AboutMemberCommand", "AboutCommand", "HelpCommand", "SwitchUserCommand" }
                .ToDictionary(c => c, c => application.Run(c));

            Assert.All(new[] { ProductType.CM, ProductType.Structure, ProductType.BIMFinishing },
                p => Assert.NotEqual(ProductLoginState.Normal, LoginController.Instance.GetLoginState(p)));
            // SwitchUserCommand's result is not checked; only its effect on the login states above
            // is.
            Assert.All(results.Where(r => r.Key != "SwitchUserCommand"), r => Assert.NotEqual(Autodesk.Revit.UI.Result.Succeeded, r.Value));
        }
    }
}
