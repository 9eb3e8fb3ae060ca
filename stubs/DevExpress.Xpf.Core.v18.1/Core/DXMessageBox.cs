// Stand-in for DevExpress.Xpf.Core: DevExpress.Xpf.Core.DXMessageBox. Shows the message through WPF's
// System.Windows.MessageBox, owned by the window holding the given element.
using System.Windows;

namespace DevExpress.Xpf.Core
{
    public static class DXMessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
            => MessageBox.Show(messageBoxText);

        public static MessageBoxResult Show(string messageBoxText, string caption)
            => MessageBox.Show(messageBoxText, caption);

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
            => MessageBox.Show(messageBoxText, caption, button);

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
            => MessageBox.Show(messageBoxText, caption, button, icon);

        public static MessageBoxResult Show(FrameworkElement owner, string messageBoxText, string caption)
            => Show(owner, messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.None);

        public static MessageBoxResult Show(FrameworkElement owner, string messageBoxText, string caption, MessageBoxButton button)
            => Show(owner, messageBoxText, caption, button, MessageBoxImage.None);

        public static MessageBoxResult Show(FrameworkElement owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            Window window = owner == null ? null : owner as Window ?? Window.GetWindow(owner);
            return window == null
                ? MessageBox.Show(messageBoxText, caption, button, icon)
                : MessageBox.Show(window, messageBoxText, caption, button, icon);
        }
    }
}
