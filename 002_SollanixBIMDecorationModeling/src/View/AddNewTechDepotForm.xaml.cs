/*
 * Code-behind for a dialog window that loads its XAML layout first and then applies the toolkit's
 * shared dialog setup.
 */
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

namespace Sollanix.BIM.Decoration.Modeling.View
{
    /// <summary>
    /// AddNewTechDepotForm.xaml 的交互逻辑
    /// </summary>
    public partial class AddNewTechDepotForm : BaseWindow
    {
        public AddNewTechDepotForm()
        {
            InitializeComponent();
            ShareFunctions.InitDialogBehavior(this);
        }
    }
}
