/*
 * Code-behind for a form defined in XAML. It only builds the markup, with no logic of its own.
 */
using System.Windows.Controls;
using System.Windows;
using DevExpress.Xpf.Grid;

namespace Sollanix.ModBIM.MEPModel.AppAddin.View
{
    /// <summary>
    /// DefaultWidthForm.xaml 的交互逻辑
    /// </summary>
    public partial class DefaultWidthForm
    {
        public DefaultWidthForm()
        {
            InitializeComponent();
        }


    }
}
