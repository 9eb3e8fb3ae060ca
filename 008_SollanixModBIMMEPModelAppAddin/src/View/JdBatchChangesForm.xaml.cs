/*
 * Code-behind for a window defined in XAML. The constructor only builds its markup.
 */
using System.Windows;


namespace Sollanix.ModBIM.MEPModel.AppAddin.View
{
    /// <summary>
    /// JdBatchChangesForm.xaml 的交互逻辑
    /// </summary>
    public partial class JdBatchChangesForm : Window
    {
        public JdBatchChangesForm()
        {
            InitializeComponent();
        }
    }
}
