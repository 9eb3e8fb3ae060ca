/*
 * Bare window that closes itself when any mouse button is pressed anywhere inside it, so one click
 * dismisses it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin.View
{
    /// <summary>
    /// WeixinCodeForm.xaml 的交互逻辑
    /// </summary>
    public partial class WeixinCodeForm : Window
    {
        public WeixinCodeForm()
        {
            InitializeComponent();
        }
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }
    }
}
