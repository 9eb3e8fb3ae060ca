/*
 * Code-behind for a dialog window that builds its XAML content and then applies the toolkit's
 * shared dialog setup.
 */
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

namespace Sollanix.BIM.Decoration.Modeling.View
{
    /// <summary>
    /// RoomCreationSettingForm.xaml 的交互逻辑
    /// </summary>
    public partial class RoomCreationSettingForm : BaseWindow
    {
        public RoomCreationSettingForm()
        {
            InitializeComponent();
            ShareFunctions.InitDialogBehavior(this);
        }
    }
}
