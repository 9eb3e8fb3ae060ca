/*
 * Window code-behind with no logic beyond construction: it loads its XAML content, then applies
 * the shared dialog setup.
 */
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

namespace Sollanix.BIM.Decoration.Modeling.View
{
    /// <summary>
    /// RoomSelectionForm.xaml 的交互逻辑
    /// </summary>
    public partial class RoomSelectionForm : BaseWindow
    {
        public RoomSelectionForm()
        {
            InitializeComponent();
            ShareFunctions.InitDialogBehavior( this );
        }
    }
}
