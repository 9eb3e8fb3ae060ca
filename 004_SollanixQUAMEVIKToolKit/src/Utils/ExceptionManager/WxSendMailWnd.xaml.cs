/*
 * Code-behind of the report dialog. It sets the prompt texts after InitializeComponent. Each of
 * the two buttons closes it by setting DialogResult, true to send and false to skip, and
 * ShowMessageAskSendMail reads that through ShowDialog.
 */
using System.Windows;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.ExceptionManager
{
    /// <summary>
    /// WxSendMailWnd.xaml 的交互逻辑
    /// </summary>
    public partial class WxSendMailWnd
    {
        public WxSendMailWnd()
        {
            InitializeComponent();
            Initialize();
        }

        private void Initialize()
        {
            tbMessage.Text = "不好意思，软件出问题啦，您要是不介意请通过邮件发送下面的错误消息。";
            lbQuestion.Content = "您可以编辑输入想对我们说的话:";
        }

        private void NoSendMail_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void SendMail_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
