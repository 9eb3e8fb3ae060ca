/*
 * Dialog window code-behind; the constructor builds the XAML content first, so the shared dialog
 * initializer receives the window with its content in place.
 */
using System.Windows.Controls;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

namespace Sollanix.BIM.Decoration.Modeling.View
{
    /// <summary>
    ///     TechnologyDepotForm.xaml 的交互逻辑
    /// </summary>
    public partial class TechnologyDepotForm : BaseWindow
    {
        public TechnologyDepotForm()
        {
            InitializeComponent();
            ShareFunctions.InitDialogBehavior( this );
        }
    }
}
