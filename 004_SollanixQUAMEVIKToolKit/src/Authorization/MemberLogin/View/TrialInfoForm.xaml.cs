/*
 * Hosts the trial application form. It builds a TrialInfoViewModel from the user name, product
 * code and version, and binds it as DataContext. The view model's Submit receives this window,
 * closes it and sets DialogResult on success.
 */
using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin.ViewModel;
using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin;
using System.Windows;
using System.Windows.Controls;

namespace Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin.View
{
    /// <summary>
    /// TrialInfoForm.xaml 的交互逻辑
    /// </summary>
    public partial class TrialInfoForm : Window
    {
        private TrialInfoViewModel account;
        public TrialInfoForm(string userName, string productCode, string version)
        {
            InitializeComponent();
            account = new TrialInfoViewModel(userName, productCode, version);
            DataContext = account;
        }

        /// <summary>
        /// Reports the CanApplyTrial answer taken once in the view model constructor. It stays
        /// false when that constructor threw before the answer arrived.
        /// </summary>
        public bool VersionCanTrail
        {
            get
            {
                return account.CanTrail;
            }
        }

        private void ButtonCancle_OnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
