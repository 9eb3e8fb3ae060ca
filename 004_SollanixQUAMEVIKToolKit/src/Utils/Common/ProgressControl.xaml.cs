/*
 * Code-behind that loads the progress control's XAML; ProgressWindow reads its DataContext as a
 * ProgressViewModel.
 */
using System.Windows.Controls;


namespace Sollanix.QUAMEVIK.ToolKit.Utils.Common
{
    /// <summary>
    /// ProgressControl.xaml 的交互逻辑
    /// </summary>
    public partial class ProgressControl : UserControl
    {
        public ProgressControl()
        {
            InitializeComponent();
        }
    }
}
