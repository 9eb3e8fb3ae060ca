/*
 * Code-behind for a default-width window whose constructor only builds the XAML-defined content.
 */
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using System.Windows;
using System.Windows.Controls;

namespace Sollanix.ModBIM.CivilModel.AppAddin.View
{
    /// <summary>
    /// DefaultWidthForm.xaml interaction logic
    /// </summary>
    public partial class DefaultWidthForm : Window
    {
        public DefaultWidthForm()
        {
            InitializeComponent();
        }
    }
}
