/*
 * Code-behind for a WPF window that does nothing beyond loading its XAML-defined layout on
 * construction.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;

namespace Sollanix.BIM.Decoration.Modeling.View
{
    /// <summary>
    /// MaterialSelectForm.xaml 的交互逻辑
    /// </summary>
    public partial class MaterialSelectForm : System.Windows.Window
    {
        public MaterialSelectForm()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
