/*
 * Notification window with three actions: reopen the login dialog, open the configured reset
 * address, or just close. Closing it by any path runs Window_Closed, which publishes a login-state
 * change through LoginController and then calls LicenseManager.KillProc.
 */
using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin.Model;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using System.Diagnostics;

namespace Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin.View
{
    /// <summary>
    /// TickedoutNotifyForm.xaml 的交互逻辑
    /// </summary>
    public partial class TickedoutNotifyForm : Window
    {
        private Boolean isdone = false;
        [DllImport("user32.dll")]
        static extern int SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);


        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
        public TickedoutNotifyForm()
        {
            InitializeComponent();
        }

        private void label1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Process.Start hands the configured reset address to the shell, which opens it with
            // its default handler.
            Process.Start(LoginConfig.Instance.MemberLogServerInfo.SollanixResetIP);
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            isdone = true;
            // Close raises Closed synchronously, so Window_Closed's publish and KillProc run
            // before the login dialog below opens.
            Close();
            MemberLoginForm login = new MemberLoginForm(true);
            login.ShowDialog();
            // Publishes again once the modal login dialog returns, whatever that dialog's outcome.
            LoginController.Instance.PublishLoginStateChangedMessage();
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            //杀死窗口，发布退出消息
            LoginController.Instance.PublishLoginStateChangedMessage();
            LicenseManager.KillProc();
        }
    }
}
