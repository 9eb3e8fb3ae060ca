/*
 * About dialog that shows its name elements, applies the shared dialog behaviour from
 * ShareFunctions, and closes when its close image is clicked.
 */
using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin.ViewModel;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using System.Windows;
using System.Windows.Input;

namespace Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin.View
{
    /// <summary>
    /// WXAboutView.xaml 的交互逻辑
    /// </summary>
    public partial class WXAboutView : Window
    {
        public WXAboutView()
        {
            InitializeComponent();
            // Both elements are made visible in code, whatever the XAML sets for them.
            this.bim5d.Visibility = Visibility.Visible;
            this.lbAppName.Visibility = Visibility.Visible;
            ShareFunctions.InitDialogBehavior(this);
        }

        private void ImgClose_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }
    }
}
