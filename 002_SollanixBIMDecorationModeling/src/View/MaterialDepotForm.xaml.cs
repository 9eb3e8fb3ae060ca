/*
 * Code-behind for a dialog deriving from the plain WPF Window; it loads its XAML, then applies the
 * shared dialog setup.
 */
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using System.Windows;

namespace Sollanix.BIM.Decoration.Modeling.View
{
    /// <summary>
    /// MaterialDepotForm.xaml 的交互逻辑
    /// </summary>
    public partial class MaterialDepotForm : Window
    {
        public MaterialDepotForm()
        {
            InitializeComponent();
            ShareFunctions.InitDialogBehavior(this);
        }
    }
}
