/*
 * Code-behind for a dialog window that loads its XAML layout first and then applies the toolkit's
 * shared dialog setup.
 */
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

namespace Sollanix.BIM.Decoration.Modeling.View
{
    /// <summary>
    /// PlasteringSettingForm.xaml 的交互逻辑
    /// </summary>
    public partial class PlasteringSettingForm : BaseWindow
    {
        public PlasteringSettingForm()
        {
            InitializeComponent();
            ShareFunctions.InitDialogBehavior(this);
        }
    }
}
