/*
 * Code-behind for a dialog window that loads its XAML layout and afterwards applies the toolkit's
 * shared dialog setup.
 */
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

namespace Sollanix.BIM.Decoration.Modeling.View
{
    /// <summary>
    /// RoomDecorationSettingForm.xaml 的交互逻辑
    /// </summary>
    public partial class RoomDecorationSettingForm : BaseWindow
    {
        public RoomDecorationSettingForm()
        {
            InitializeComponent();
            ShareFunctions.InitDialogBehavior(this);
        }
    }
}
